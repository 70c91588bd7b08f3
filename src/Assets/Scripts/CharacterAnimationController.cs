/*
 * Plays the pet's Spine animations on track 0 and picks an idle that matches its needs.
 * SetAnimationByName crossfades from whatever is playing; when backToCurrentState is true the
 * animation plays once, and its Complete event leads OnAnimationComplete back to the status idle
 * before it runs the caller's callback. SetAnimationForCurrentState reads PlayerController's
 * status, shows or hides dirt, and chooses sleeping or a mood idle.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

public class CharacterAnimationController : MonoBehaviour {

    private SkeletonAnimation skeletonAnimation;
    private TrackEntry currentEntry;
    private bool backToCurrentState;
    private UnityAction onComplete;

    private SkeletonAnimation Anim {
        get {
            if (skeletonAnimation == null) {
                skeletonAnimation = GetComponent<SkeletonAnimation>();
                // The Complete handler is attached once, on the first access to Anim, together
                // with the cached component lookup.
                skeletonAnimation.AnimationState.Complete += OnAnimationComplete;
            }
            return skeletonAnimation;
        }
    }

    public void SetAnimationByName(string animationName, bool backToCurrentState, float mix = 0.2f, UnityAction onComplete = null) {
        string currentAnimation = GetCurrentAnimationName();
        // With nothing playing there is no animation to mix from, so the mix is only set when a
        // name is known.
        if (currentAnimation != string.Empty) Anim.AnimationState.Data.SetMix(currentAnimation, animationName, mix);

        this.backToCurrentState = backToCurrentState;
        this.onComplete = onComplete;
        // Loop is the inverse of backToCurrentState: a one-shot plays once so its end triggers the
        // return, and an idle loops.
        currentEntry = Anim.AnimationState.SetAnimation(0, animationName, !backToCurrentState);
    }

    private void OnAnimationComplete(TrackEntry entry) {
        // Completions from entries already replaced by a newer call are ignored, so an old
        // animation cannot undo a newer one.
        if (entry != currentEntry) return;

        // The callback is taken and cleared first because SetAnimationForCurrentState resets
        // onComplete to null; the callback then runs after the idle is set.
        UnityAction callback = onComplete;
        onComplete = null;
        if (backToCurrentState) SetAnimationForCurrentState();
        if (callback != null) callback();
    }

    public void SetAnimationForCurrentState() {
        CheckDirtyStatus();
        if (PlayerController.I.status.isSleeping) {
            SetAnimationByName("sleeping", false);
            return;
        }

        // The status chosen here is also stored on the player status.
        CHARACTER_STATUS characterStatus = PlayerController.I.GetCharacterStatus();
        PlayerController.I.status.currentCharacterStatus = characterStatus;
        SetAnimationByName(GetAnimationForStatus(characterStatus), false);
    }

    private string GetAnimationForStatus(CHARACTER_STATUS characterStatus) {
        switch (characterStatus) {
            case CHARACTER_STATUS.EXCELLENT:
            case CHARACTER_STATUS.HAPPY:
                return "idle_happy";
            case CHARACTER_STATUS.TIRED:
                return "idle_tired";
            case CHARACTER_STATUS.HUNGRY:
                return "idle_hungry";
            case CHARACTER_STATUS.SAD:
                return "idle_sad";
            case CHARACTER_STATUS.ANGRY:
                return "idle_angry";
            case CHARACTER_STATUS.SICK:
                return "idle_sick";
            default:
                return "idle_normal_movetail";
        }
    }

    public string GetCurrentAnimationName() {
        TrackEntry entry = Anim.AnimationState.GetCurrent(0);
        return entry == null ? string.Empty : entry.Animation.Name;
    }

    public void CheckDirtyStatus() {
        // For example, Hygiene 2999 shows assets/dirt and 3000 shows assets/hide.
        Anim.Skeleton.SetAttachment("dirt", PlayerController.I.status.Hygiene < 3000 ? "assets/dirt" : "assets/hide");
    }
}

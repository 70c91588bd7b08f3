/*
 * Previews a fixed set of animation names one at a time, with Next and Previous buttons and a text
 * label showing the current name. Start fills and sorts the list, plays the first entry through
 * characterAnimationController and shows its name. NextAnimation and PreviousAnimation move the
 * shared currentAnimationIndex by one, then play and label the new entry. Update sets each
 * button's enabled flag every frame from where that index sits in the list.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using EazyTools.SoundManager;
using DG.Tweening;

public class DevAnimationsController : MonoBehaviour 
{
    public SkeletonAnimation characterAnimation;
    public CharacterAnimationController characterAnimationController;
    public Button nextAnimationButton;
    public Button previousAnimationButton;
    public Text currentAnimationText;

    public int currentAnimationIndex = 0;
    public List<string> animations = new List<string>();

   
	void Start () 
    {
        animations.Add("idle_sad");
        animations.Add("idle_angry");
        animations.Add("sad_high");
        animations.Add("sad_medium");
        animations.Add("sad_low");
        animations.Add("angry_low");
        animations.Add("angry_high");
        animations.Add("idle_hungry");
        animations.Add("idle_normal_movetailandtalk");
        animations.Add("pet_tail");
        animations.Add("wake_up_dislike");

        // The sort runs before the first animation plays, so index 0 is the alphabetically first
        // name, "angry_high", not the first one added ("idle_sad").
        animations.Sort();

        // The index starts at 0, so there is nothing to go back to yet. Update keeps this state on
        // later frames.
        previousAnimationButton.enabled = false;
        characterAnimationController.SetAnimationByName(animations[currentAnimationIndex], false);
        currentAnimationText.text = animations[currentAnimationIndex];
	}

    void Update()
    {
        // The last-entry check runs first. With 11 names, index 10 turns Next off and Previous on.
        if(currentAnimationIndex + 1 == animations.Count)
        {
            previousAnimationButton.enabled = true;
            nextAnimationButton.enabled = false;
        }
        else if(currentAnimationIndex - 1 == -1)
        {
            nextAnimationButton.enabled = true;
            previousAnimationButton.enabled = false;
        }
        else
        {
            nextAnimationButton.enabled = true;
            previousAnimationButton.enabled = true;
        }
    }

    public void NextAnimation()
    {
        // The index is not clamped here, so staying within 0..Count-1 depends on the button states
        // Update sets.
        currentAnimationIndex++;
        characterAnimationController.SetAnimationByName(animations[currentAnimationIndex], false);
        currentAnimationText.text = animations[currentAnimationIndex];
    }

    public void PreviousAnimation()
    {
        currentAnimationIndex--;
        characterAnimationController.SetAnimationByName(animations[currentAnimationIndex], false);
        currentAnimationText.text = animations[currentAnimationIndex];
    }


}

/*
 * Drives a Spine-animated pet. It dresses the skeleton from default and equipped clothes, reads
 * touch and mouse input every frame, and applies the status changes of eating, potions, cleaning,
 * sleeping and waking. Input lets the player drag food or potions from a plate to the mouth,
 * stroke the head, body or tail, and poke the pet while it sleeps. Start registers this component
 * and its animation controller on the PlayerController singleton and then applies the clothes.
 * Update keeps touch state in fields that live across frames, and handles the begin, end and move
 * phases in that order, often returning early. A drop on the mouth calls Eat or TakePotion, and
 * their bool result decides whether the dragged image fades out or slides back; sounds are timed
 * with DOTween sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EazyTools.SoundManager;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterController : MonoBehaviour
{
    /// <summary>
    /// Public, but Start overwrites it with the SkeletonAnimation on this GameObject, as it does
    /// characterAnimationController.
    /// </summary>
    public SkeletonAnimation characterAnimation;
    public CharacterAnimationController characterAnimationController;
    
    /// <summary>
    /// The plate element being dragged. It is set when a touch begins on a ConsumableIcon collider
    /// and cleared only inside the tween callbacks that run after the drop.
    /// </summary>
    private ConsumablePlateElement selectedConsumable;
    /// <summary>
    /// Found by the name "MainCanvas" in Start; Update uses it to turn the pointer's screen
    /// position into a position on the canvas while dragging.
    /// </summary>
    private Canvas canvas;
    
    /// <summary>
    /// Optional; when set, Update fades and shrinks it as the body bone moves away from it.
    /// </summary>
    public Image shadow;
    /// <summary>
    /// The skeleton's "body" bone; if Start does not find it, Update looks it up again every frame
    /// until it does.
    /// </summary>
    private Spine.Bone mainCharacterBone;

    /// <summary>
    /// When true, Start leaves the current animation alone instead of choosing one for the pet's
    /// state.
    /// </summary>
    public bool manualMode = false;
    /// <summary>
    /// True from the moment a consumable is picked up until it is dropped; while true, Update moves
    /// the dragged image instead of handling petting.
    /// </summary>
    public bool isEating = false;

    /// <summary>
    /// Screen positions in pixels. initTouchPos keeps the last begin position until the next touch
    /// begins, and the Table check in Update reads it on every frame.
    /// </summary>
    private Vector2 initTouchPos = Vector2.zero;
    private Vector2 endTouchPos = Vector2.zero;
    private Vector2 currTouchPos = Vector2.zero;

    /// <summary>
    /// Set when a beginning touch hits FullBodyZone and cleared on release; petting and poking the
    /// sleeping pet need it.
    /// </summary>
    private bool isTouchingCharacter = false;

    /// <summary>
    /// Stays true for each frame the first touch is held without moving, so the begin handling can
    /// run on several frames in a row.
    /// </summary>
    private bool isInitTouch = false;
    private bool isEndTouch = false;
    
    /// <summary>
    /// Set by the first Moved phase; petting needs it, and a sleeping poke needs it false.
    /// </summary>
    private bool isMovingTouch = false;
    
    /// <summary>
    /// When false, Update still moves the shadow but ignores all input; Eat sets it false at one
    /// tutorial step.
    /// </summary>
    public bool interactable = true;

    /// <summary>
    /// Static, so one count is shared by every instance for the lifetime of the program. It counts
    /// only CleanABit calls that leave hygiene below 9900, and every third one grants 1 exp.
    /// </summary>
    private static int cleanABitCycles = 0;

    /// <summary>
    /// Id returned by SoundManager for the purr loop; -1 until a purr is played. It is checked with
    /// GetSoundAudio so only one purr plays at a time.
    /// </summary>
    private int purrSoundId = -1;

    /// <summary>
    /// Makes the first petting zone stick for the rest of a stroke: once FaceZone is hit, later
    /// frames keep choosing the head animation even if the pointer moves onto BodyZone. It is reset
    /// on release.
    /// </summary>
    private string lastColliderName = string.Empty;

    void Start()
    {
        characterAnimation = GetComponent<SkeletonAnimation>();
        characterAnimationController = GetComponent<CharacterAnimationController>();
        // Stores this component and its animation controller on the PlayerController singleton;
        // TakePotion's RESTORE case reads the animation controller back from there.
        Singleton<PlayerController>.I.characterAnimationController = characterAnimationController;
        Singleton<PlayerController>.I.characterController = this;
        InjectAssets();

        if (!manualMode)
            characterAnimationController.SetAnimationForCurrentState();

        // May return null; Update retries the lookup.
        mainCharacterBone = characterAnimation.skeleton.FindBone("body");
        canvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
    }

    /// <summary>
    /// Applies clothes in two passes. All default items go first, then every equipped non-default
    /// item, so an equipped item set later replaces a default in the same slot. For skins, a
    /// default always sets the skin "normal", while an equipped skin uses its slotName as the skin
    /// name.
    /// </summary>
    public void InjectAssets()
    {   
        // FIRST LOAD DEFAULTS
        List<ClothesObject> defaultsClothes = Singleton<ProductController>.I.productsClothes.FindAll(x => x.byDefault == true);
        foreach (ClothesObject defaultClothe in defaultsClothes)
        {
            Debug.Log ("LO PONEMOS DEFAULT!");
            if (defaultClothe.type == "skins")
            {
                characterAnimation.Skeleton.SetSkin("normal");
            }
            else
            {
                characterAnimation.Skeleton.SetAttachment(defaultClothe.slotName, defaultClothe.attachmentName);
            }

            // For a default of type "others", both "others" slots are then set to "assets/hide",
            // which replaces the attachment set just above if its slotName is "others".
            if (defaultClothe.type == "others")
            {
                characterAnimation.Skeleton.SetAttachment("others", "assets/hide");
                characterAnimation.Skeleton.SetAttachment("othersface", "assets/hide");
            }
            // A default jacket hides both sleeve slots.
            if (defaultClothe.type == "jackets")
            {
                characterAnimation.Skeleton.SetAttachment("sleeve_l", "assets/hide");
                characterAnimation.Skeleton.SetAttachment("sleeve_r", "assets/hide");
            }
        }

        // Items with byDefault are skipped here, since the first pass already applied them.
        List<BoughtClothesObject> equippedClothes = Singleton<PlayerController>.I.boughtClothes.FindAll(x => x.Equipped() && !x.GetProductObject().byDefault);
        foreach (BoughtClothesObject equippedClothe in equippedClothes)
        {
            ClothesObject clothesObject = Singleton<ProductController>.I.productsClothes.Find(x => x.id == equippedClothe.id);
            if (clothesObject.type == "skins")
            {
                characterAnimation.Skeleton.SetSkin(clothesObject.slotName);
            }
            else
            {
                characterAnimation.Skeleton.SetAttachment(clothesObject.slotName, clothesObject.attachmentName);
                // An equipped jacket also needs matching sleeves, named from its attachment: for
                // an attachmentName of "coat" the slots get "coat_sleeve_l" and "coat_sleeve_r".
                if (clothesObject.type == "jackets")
                {
                    characterAnimation.Skeleton.SetAttachment("sleeve_l", clothesObject.attachmentName + "_sleeve_l");
                    characterAnimation.Skeleton.SetAttachment("sleeve_r", clothesObject.attachmentName + "_sleeve_r");
                }
            }
        }
    }
    
    void Update()
    {
        
        // Within 25 units of the body bone the shadow is fully opaque at full size. Past that,
        // alpha drops by 1/200 and scale by 1/600 per unit: at a distance of 125 alpha is 0.5 and
        // scale about 0.83, and at 225 alpha reaches 0 with scale about 0.67.
        if (shadow != null)
        {
            if (mainCharacterBone == null)
                mainCharacterBone = characterAnimation.skeleton.FindBone("body");
            if (mainCharacterBone != null)
            {
                Vector3 targetPosition = mainCharacterBone.GetWorldPosition(characterAnimation.transform);
                float distance = Vector3.Distance(shadow.transform.position, targetPosition);
                shadow.color = new Color(0f, 0f, 0f, distance < 25f ? 1f : 1f - ((distance - 25f) / 200f));
                float scaleValue = distance < 25f ? 1f : 1f - ((distance - 25f) / 600f);
                shadow.transform.localScale = new Vector3(scaleValue, scaleValue, 1f);
            }
        }


        // The shadow update above runs even when input is disabled.
        if (!interactable) return;

        // When the current animation is one of these, petting plays the "_upset" versions of the
        // head and tummy animations.
        string[] upsetAnimations = new string[] { "idle_sad", "idle_tired", "idle_sick", "idle_sick_high", "idle_hungry", "idle_angry", "sad_low", "sad_medium", "sad_high", "angry_high", "angry_low", "sick_cough", "bored", "hungry" };

        // Input is skipped on any frame where the EventSystem has a selected UI object.
        if (EventSystem.current.currentSelectedGameObject != null) return;

        // The animation on track 0, read before this frame's input changes it; it is used to avoid
        // restarting petting animations and to pick upset versions.
        Spine.Animation currAnimation = GetComponent<SkeletonAnimation>().AnimationState.GetCurrent(0).animation;
        
        RaycastHit2D[] hits;

        #region OBTENCION VARIABLES

        // Begin and move are read only from the first touch, while the release below also accepts
        // a mouse button.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                isInitTouch = true;
                initTouchPos = Input.GetTouch(0).position;
            }
        }

        // Movement clears isInitTouch, so the begin handling stops once the finger moves.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                currTouchPos = Input.GetTouch(0).position;
                isInitTouch = false;
                isMovingTouch = true;
            }
        }

        if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            // The release position comes from the touch if one is active, otherwise from the
            // mouse.
            endTouchPos = Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
            isEndTouch = true;
            isInitTouch = false;            
        }


        // Every frame this replaces the value stored from the moved touch above, so the drag and
        // the petting raycast use Input.mousePosition.
        currTouchPos = Input.mousePosition;

        // While the last begin position is over a collider named Table and no movement has been
        // seen, Update returns here, before any begin, end or move handling.
        hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(initTouchPos), Vector2.zero);
        

        foreach(RaycastHit2D raycastHit in hits)
        {
            if (raycastHit.collider.name == "Table")
            {
                if (!isMovingTouch) return;                
            }
        }
        
        #endregion


        #region INPUT INIT

        // Begin handling: a touch on a consumable starts a drag and ends the frame. FullBodyZone
        // arms petting, and TailZone counts only while the pet is awake.
        if (isInitTouch)
        {
            hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(initTouchPos), Vector2.zero);
            bool hasFoundTailZone = false;
            foreach (RaycastHit2D raycastHit in hits)
            {
                if (raycastHit.collider.name == "ConsumableIcon")
                {
                    isEating = true;
                    selectedConsumable = raycastHit.collider.gameObject.transform.parent.GetComponent<ConsumablePlateElement>();
                    // With one item left the real icon is dragged and drawn on top. With more, a
                    // ghost copy using the icon's sprite fades in over 0.2 s above the icon, so
                    // the plate still shows the items that remain.
                    if (selectedConsumable.consumableObject.currentQuantity == 1)
                    {
                        selectedConsumable.ghostConsumable.gameObject.SetActive(false);
                        selectedConsumable.consumableIcon.gameObject.SetActive(true);
                        selectedConsumable.consumableIcon.GetComponent<Canvas>().sortingOrder = 1;
                    }
                    else
                    {
                        selectedConsumable.ghostConsumable.gameObject.SetActive(true);
                        selectedConsumable.ghostConsumable.DOFade(1f, 0.2f);
                        selectedConsumable.ghostConsumable.sprite = selectedConsumable.consumableIcon.sprite;
                        selectedConsumable.ghostConsumable.GetComponent<Canvas>().sortingOrder = 1;
                        selectedConsumable.consumableIcon.GetComponent<Canvas>().sortingOrder = 0;
                    }
                    // Returns at once, so no other hit on this ray, such as FullBodyZone, is
                    // handled for this touch.
                    return;
                }
                else if (raycastHit.collider.name == "FullBodyZone")
                {
                    isTouchingCharacter = true;
                }
                else if (raycastHit.collider.name == "TailZone" && !Singleton<PlayerController>.I.status.isSleeping)
                {
                    hasFoundTailZone = true;
                }
            }
            // The tail animation is not restarted while it already plays. Returning skips the end
            // and move handling for this frame.
            if (hasFoundTailZone && currAnimation.name != "pet_tail")
            {
                characterAnimationController.SetAnimationByName("pet_tail", true, 0.5f);
                return;
            }
        }
        #endregion


        #region INPUT END

        // Release: all touch flags are reset and the purr stops before the drop target is checked,
        // so a later early return cannot leave the state set.
        if (isEndTouch)
        {
            hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(endTouchPos), Vector2.zero);

            isTouchingCharacter = false;
            isInitTouch = false;
            isEndTouch = false;
            isMovingTouch = false;
            lastColliderName = string.Empty;

            if (SoundManager.GetSoundAudio(purrSoundId) != null)
                SoundManager.StopSound(purrSoundId);

            foreach (RaycastHit2D raycastHit in hits)
            {
                // A drop counts only if a drag is in progress and one of the hits at the release
                // point is MouthZone.
                if (raycastHit.collider.name == "MouthZone" && isEating && selectedConsumable != null)
                {   
                    
                    // Compares the exact runtime type, so only a BoughtPotionObject goes to
                    // TakePotion; everything else is cast to BoughtFoodObject for Eat.
                    bool isPotion = selectedConsumable.consumableObject.GetType() == typeof(BoughtPotionObject) ? true : false;
                    bool hasEaten = false;
                    if (isPotion)
                    {
                        hasEaten = TakePotion((BoughtPotionObject)selectedConsumable.consumableObject);
                    }
                    else 
                        hasEaten = Eat((BoughtFoodObject)selectedConsumable.consumableObject);

                    // Eat and TakePotion have already decremented the quantity, so 0 here means
                    // the last item was used and the real icon fades out; otherwise the ghost
                    // fades. selectedConsumable is cleared only when the 0.2 s fade ends, and the
                    // table is refreshed then.
                    if (hasEaten)
                    {                            
                        Image activeConsumable;
                        if (selectedConsumable.consumableObject.currentQuantity == 0)
                            activeConsumable = selectedConsumable.consumableIcon;
                        else
                            activeConsumable = selectedConsumable.ghostConsumable;

                        activeConsumable.DOFade(0f, 0.2f).OnComplete(()=>{

                            if (selectedConsumable.consumableObject.currentQuantity == 0)
                                selectedConsumable.consumableIcon.gameObject.SetActive(false);
                            else 
                                selectedConsumable.ghostConsumable.gameObject.SetActive(false);

                            selectedConsumable.ghostConsumable.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
                            selectedConsumable.consumableIcon.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
                            selectedConsumable = null;
                            FindObjectOfType<ConsumablesTableController>().Refresh();
                        });
                        // Returning skips the slide-back below.
                        isEating = false;
                        return;
                    }
                }
            }

            // Reached when the item was refused or dropped somewhere else. The quantity did not
            // change, so the test for 1 picks the same image as at pickup. That image slides back
            // to its anchor over 0.4 s, and then the real icon is shown again and the ghost
            // hidden.
            if (isEating)
            {   
                isEating = false;
                if (selectedConsumable != null)
                {
                    Image activeConsumable;
                    if (selectedConsumable.consumableObject.currentQuantity == 1)
                        activeConsumable = selectedConsumable.consumableIcon;
                    else
                        activeConsumable = selectedConsumable.ghostConsumable;

                    activeConsumable.GetComponent<RectTransform>().DOAnchorPos(
                        new Vector3(0, 0, 0), 0.4f, false
                        ).OnComplete(() => {

                            selectedConsumable.ghostConsumable.gameObject.SetActive(false);
                            selectedConsumable.consumableIcon.gameObject.SetActive(true);

                            selectedConsumable = null;
                        });
                }
            }

            // Releasing ends head or tummy petting by returning to the animation for the current
            // state; "pet_tail" is not in this list and is left to play.
            if (currAnimation.name == "pet_head" || currAnimation.name == "pet_tummy" 
                || currAnimation.name == "pet_head_upset" || currAnimation.name == "pet_tummy_upset")
            {   
                characterAnimationController.SetAnimationForCurrentState();
                return;
            }
        }

        #endregion


        #region INPUT MOVING

        // While dragging, the pointer is converted to canvas space and the image is placed 50
        // units below it. Returning keeps petting from running during a drag.
        if (isEating == true)
        {
            Vector2 pos;
            if (selectedConsumable != null)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    canvas.transform as RectTransform, currTouchPos, canvas.worldCamera, out pos
                    );

                Image activeConsumable;
                if (selectedConsumable.consumableObject.currentQuantity == 1)
                    activeConsumable = selectedConsumable.consumableIcon;
                else
                    activeConsumable = selectedConsumable.ghostConsumable;

                activeConsumable.GetComponent<RectTransform>().position =
                canvas.transform.TransformPoint(pos) - new Vector3(0, 50f, 0);
                return;
            }

        }

        hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(currTouchPos), Vector2.zero);

        if (isTouchingCharacter)
        {

            // Petting needs a touch that began on FullBodyZone, has moved, and a pet that is
            // awake.
            if (isMovingTouch && !Singleton<PlayerController>.I.status.isSleeping)
            {

                // While a petting animation already plays, the frame ends here. This way the
                // animation is not restarted and exp is added only once per stroke.
                if (currAnimation.name == "pet_head" || currAnimation.name == "pet_tummy" || currAnimation.name == "pet_tail" || currAnimation.name == "pet_head_upset" || currAnimation.name == "pet_tummy_upset")
                {
                    return;
                }

                // Each new stroke adds 1 exp until careCount on GC.I() reaches 3.
                if (GC.I().careCount < 3)
                {   
                    GC.I().careCount++;
                    Debug.Log ("Add Exp by caressing");
                    Singleton<PlayerController>.I.AddExp(1);
                }

                foreach (RaycastHit2D raycastHit in hits)
                {
                    if (raycastHit.collider != null)
                    {
                        // FaceZone is tested before BodyZone for each hit. Because of
                        // lastColliderName, a stroke that starts on the face stays in this branch
                        // for every later hit and frame until release.
                        if (raycastHit.collider.name == "FaceZone" || lastColliderName == "FaceZone")
                        {
                            lastColliderName = "FaceZone";
                            if (Array.Find(upsetAnimations, x => x == currAnimation.name) != null)
                            {
                                characterAnimationController.SetAnimationByName("pet_head_upset", true, 0.5f);
                            }
                            else
                            {
                                characterAnimationController.SetAnimationByName("pet_head", true, 0.5f);
                            }

                            
                            // Starts the purr only if no sound is playing under the stored id, so
                            // repeated frames do not stack purrs.
                            if (SoundManager.GetSoundAudio(purrSoundId) == null)
                                purrSoundId = SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetPurr, 0.3f);
                        }
                        else if (raycastHit.collider.name == "BodyZone" || lastColliderName == "BodyZone")
                        {
                            lastColliderName = "BodyZone";

                            if (Array.Find(upsetAnimations, x => x == currAnimation.name) != null)
                            {
                                characterAnimationController.SetAnimationByName("pet_tummy_upset", true, 0.5f);
                            }
                            else
                            {
                                characterAnimationController.SetAnimationByName("pet_tummy", true, 0.5f);
                            }
                        }
                    }
                }
            }
            else if (Singleton<PlayerController>.I.status.isSleeping && currAnimation.name == "sleeping")
            {   
                characterAnimationController.SetAnimationByName("pet_sleep", true, 0.5f, () => {

                    if (UnityEngine.Random.Range(0f, 1f) > 0.4f)
                    {
                        WakeUp(false);
                        FindObjectOfType<MainSceneController>().GetCurrentRoom().LoadRoomWithDecoration();
                    }
                    else
                    {
                        characterAnimationController.SetAnimationByName("sleeping", true, 0.5f);
                    }
                });
                return;
            }

        }
        #endregion
    }
    

    /// <summary>
    /// Pass true when the pet should already be shown asleep. This skips the blend into "sleep" and
    /// the 1.6 s delay, and only sets the flag, resets the elapsed time and starts the snore loop.
    /// </summary>
    public void GoSleep(bool isSleeping = false)
    {
        Singleton<PlayerController>.I.status.isSleeping = true;
        if (!isSleeping)
        {
            // Sets a 0.5 s mix from whatever animation is playing into "sleep", so the switch
            // blends instead of cutting.
            characterAnimation.AnimationState.Data.SetMix(characterAnimationController.GetCurrentAnimationName(), "sleep", 0.5f);
            characterAnimationController.SetAnimationByName("sleep", true, 0.5f);
        }
        // Reset here so WakeUp grants exp only for time counted after this point.
        GC.I().elapsedTimeSinceLastSession = 0f;

        Sequence mySequence;

        mySequence = DOTween.Sequence ();

        if (!isSleeping) mySequence.AppendInterval(1.6f);

        // After the delay, a nested sequence plays the sleep sound and then waits 2.41 s, looping
        // 9999 times. WakeUp stops all sounds and calls DOTween.CompleteAll.
        mySequence.AppendCallback (()=> {

            Sequence partialSleepSequence;

            partialSleepSequence = DOTween.Sequence ();
            partialSleepSequence.AppendCallback (()=> {
                SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetSleep, 0.3f);
            });
            partialSleepSequence.AppendInterval(2.41f).SetLoops (9999);
        });
    }

    /// <summary>
    /// Stops all sounds, completes every DOTween tween and clears the sleeping flag. The chosen
    /// wake animation then reloads the current room's decoration when it finishes.
    /// </summary>
    public void WakeUp(bool like)
    {   
        SoundManager.StopAllSounds();
        DOTween.CompleteAll();
        Singleton<PlayerController>.I.status.isSleeping = false;
        if (like)
            characterAnimationController.SetAnimationByName("wake_up_like", true, 0.5f, () => {
                FindObjectOfType<MainSceneController>().GetCurrentRoom().LoadRoomWithDecoration();
            });
        else 
            characterAnimationController.SetAnimationByName("wake_up_dislike", true, 0.5f, () => {
                FindObjectOfType<MainSceneController>().GetCurrentRoom().LoadRoomWithDecoration();
                
            });

        // Grants elapsedTimeSinceLastSession divided by 3600 as exp, clamped to 0..10 and
        // truncated. For example, 9000 gives 2.5 and so 2 exp, and 50000 gives 13.9 and so 10. The
        // value is then reset.
        if (GC.I().elapsedTimeSinceLastSession > 0f)
        {
            Singleton<PlayerController>.I.AddExp(
                    (int)Mathf.Clamp((float)(GC.I().elapsedTimeSinceLastSession / 3600f), 0f, 10f)
                );
            GC.I().elapsedTimeSinceLastSession = 0f;
        }
    }

    /// <summary>
    /// Always adds 300 hygiene. Happiness and the shared cycle count go up only if hygiene is still
    /// under 9900 afterwards: 9500 becomes 9800 and counts, while 9700 becomes 10000 and does not.
    /// </summary>
    public void CleanABit()
    {
        Singleton<PlayerController>.I.status.Hygiene += 300;
        characterAnimationController.CheckDirtyStatus();
        if (Singleton<PlayerController>.I.status.Hygiene < 9900)
        {
            Singleton<PlayerController>.I.status.Happiness += 100;

            cleanABitCycles++;
            if (cleanABitCycles % 3 == 0)
                Singleton<PlayerController>.I.AddExp(1);
        }
    }

    /// <summary>
    /// Returns false without using the potion when it is refused. The potion's id is compared to
    /// the POTION_TYPE values, so the id also picks the effect.
    /// </summary>
    public bool TakePotion(BoughtPotionObject boughtPotion)
    {
        PotionObject potionObject = Singleton<ProductController>.I.productsPotions.Find(x => x.id == boughtPotion.id);

        switch (potionObject.id)
        {
            case (int)PotionObject.POTION_TYPE.ENERGETIC:
                // Refused when energy is above 9000; otherwise energy is set to the maximum.
                if (Singleton<PlayerController>.I.status.Energy > 9000)
                {
                    characterAnimationController.SetAnimationByName("eat_no", true, 0.5f);

                    DOVirtual.DelayedCall(0.3f, ()=>{
                        SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetNoEat);
                    });
                    return false;
                }
                characterAnimationController.SetAnimationByName("drink_potion", true, 0.5f);
                Singleton<PlayerController>.I.status.Energy = PlayerController.MAX_STATUS_VALUE;
                break;
            case (int)PotionObject.POTION_TYPE.HUNGER:
                // Refused when Hunger is below 1000; otherwise Hunger is set to 0.
                if (Singleton<PlayerController>.I.status.Hunger < 1000)
                {
                    characterAnimationController.SetAnimationByName("eat_no", true, 0.5f);

                    DOVirtual.DelayedCall(0.3f, ()=>{
                        SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetNoEat);
                    });
                    return false;
                }
                characterAnimationController.SetAnimationByName("drink_potion", true, 0.5f);
                Singleton<PlayerController>.I.status.Hunger = 0;
                break;
            case (int)PotionObject.POTION_TYPE.INJECTION:
                // Refused unless the pet is sick; otherwise sickness is cleared.
                if (!Singleton<PlayerController>.I.status.isSick)
                {
                    characterAnimationController.SetAnimationByName("eat_no", true, 0.5f);

                    DOVirtual.DelayedCall(0.3f, ()=>{
                        SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetNoEat);
                    });

                    return false;
                }
                Singleton<PlayerController>.I.status.isSick = false;
                characterAnimationController.SetAnimationByName("drink_potion", true, 0.5f);
                break;
            // Sets all four stats to the maximum, then asks the animation controller to check the
            // dirty look again.
            case (int)PotionObject.POTION_TYPE.RESTORE:
                characterAnimationController.SetAnimationByName("drink_potion", true, 0.5f);
                Singleton<PlayerController>.I.status.Hunger = PlayerController.MAX_STATUS_VALUE;
                Singleton<PlayerController>.I.status.Hygiene = PlayerController.MAX_STATUS_VALUE;
                Singleton<PlayerController>.I.status.Energy = PlayerController.MAX_STATUS_VALUE;
                Singleton<PlayerController>.I.status.Happiness = PlayerController.MAX_STATUS_VALUE;
                Singleton<PlayerController>.I.characterAnimationController.CheckDirtyStatus();
                break;
            // Grants Level*5 plus Diamonds*5 exp, passing false as AddExp's second argument: at
            // level 4 with a 10-diamond price that is 20 + 50 = 70. It then decrements, plays the
            // sound and saves itself, and returns before the shared exp grant below.
            case (int)PotionObject.POTION_TYPE.XP:
                characterAnimationController.SetAnimationByName("drink_potion", true, 0.5f);
                Singleton<PlayerController>.I.AddExp(

                    Singleton<PlayerController>.I.Level * 5 + potionObject.price.Diamonds * 5,
                    false

                );
                boughtPotion.currentQuantity--;
                PlayDrinkSoundSequence(false, true);
                GC.I().Save();
                return true;

            // An id that matches no case still reaches the shared steps below, with no animation.
            default:
                break;
        }
        // Shared steps for accepted potions: the drink sound with the potion sting, one fewer
        // potion, Diamonds*5 exp, then a save.
        PlayDrinkSoundSequence(false, true);
        boughtPotion.currentQuantity--;
        Singleton<PlayerController>.I.AddExp((potionObject.price.Diamonds * 5));
        GC.I().Save();
        return true;
    }

    /// <summary>
    /// Returns false without using the food when it is refused. This happens when Hunger is above
    /// 9900, or sometimes for low-tasty food when Hunger is above 7000.
    /// </summary>
    public bool Eat(BoughtFoodObject boughtFood)
    {
        if (Singleton<PlayerController>.I.status.Hunger > 9900)
        {
            characterAnimationController.SetAnimationByName("eat_no", true, 0.5f);

            DOVirtual.DelayedCall(0.3f, ()=>{
                SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetNoEat);
            });
            return false;
        }

        FoodObject food = Singleton<ProductController>.I.productsFood.Find(x => x.id == boughtFood.id);


        // Picky branch. It refuses when both an int roll in [0, tasty) is below 10 and
        // Random.value is above 0.7. With tasty 20, half the rolls are below 10, so the refusal
        // chance is 0.5 × 0.3 = 15%. With tasty 8 every roll is below 10, so it is 30%. If not
        // refused, the food is eaten with the dislike animation and sound.
        if (Singleton<PlayerController>.I.status.Hunger > 7000 && food.tasty < 40)
        {
            if (UnityEngine.Random.Range(0, food.tasty) < 10 && UnityEngine.Random.value > 0.7)
            {
                characterAnimationController.SetAnimationByName("eat_no", true, 0.5f);

                DOVirtual.DelayedCall(0.3f, ()=>{
                    SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetNoEat);
                });
                return false;
            }
            else
            {
                characterAnimationController.SetAnimationByName(food.isDrinkable ? "drink_dislike" : "eat_dislike", true, 0.5f);
                PlayEatSound(food, true);
            }
        }
        else if (Singleton<PlayerController>.I.status.Hunger + food.hunger * 100 > PlayerController.MAX_STATUS_VALUE)
        {
            characterAnimationController.SetAnimationByName("eat_full", true, 0.5f);
        }
        else
        {
            characterAnimationController.SetAnimationByName(food.isDrinkable ? "drink_like" : "eat_like", true, 0.5f);
            PlayEatSound(food);
        }
        // Every accepted branch reaches this point. Hygiene drops by tasty*20, for example 600 for
        // tasty 30. Hunger rises by hunger*100, or hunger*150 while the tutorial is active.
        boughtFood.currentQuantity--;

        Singleton<PlayerController>.I.status.Hygiene -= food.tasty * 20;
        if (TUT.IsActive())
        {
            Singleton<PlayerController>.I.status.Hunger += food.hunger * 150;
        }
        else
        {
            Singleton<PlayerController>.I.status.Hunger += food.hunger * 100;
        }

        Singleton<PlayerController>.I.AddExp(food.xp);

        // Updates the daily eat-food mission only when it asks for this exact food id.
        if (Singleton<DailyMissionController>.I.currentMission.type == DAILY_MISSION_TYPE.EAT_FOOD && food.id == Singleton<DailyMissionController>.I.currentMission.idFood)
            Singleton<DailyMissionController>.I.RefreshMissionEatFood ();

        // At the tutorial's eating step, once the quantities of all bought food add up to 0, input
        // is disabled and the tutorial moves to its next step.
        if (TUT.IsActive() && Singleton<GameController>.I.currentTutorialStep == GameController.TUTORIAL_STEP.STEP_008_EAT) 
        {
            if (Singleton<PlayerController>.I.boughtFood.Sum(x => x.currentQuantity) == 0)
            {
                interactable = false;
                Singleton<GameController>.I.currentTutorialStep = GameController.TUTORIAL_STEP.STEP_009_MIMITOS_SAYS_A;
                FindObjectOfType<MainSceneController>().TutorialNextStep();
            }
        }

        return true;
    }

    /// <summary>
    /// Picks the drink or eat sound sequence from the food's isDrinkable flag.
    /// </summary>
    private void PlayEatSound(FoodObject food, bool dislike = false)
    {
        if (food.isDrinkable)
            PlayDrinkSoundSequence(dislike);
        else 
            PlayEatSoundSequence(dislike);
    }

    /// <summary>
    /// From the start of the sequence, the drink sound plays at 0.1 s, the dislike sound at 0.3 s,
    /// and the potion sting 1.5 s after the previous sound. TakePotion passes dislike false, so the
    /// sting plays at 1.6 s.
    /// </summary>
    private void PlayDrinkSoundSequence(bool dislike = false, bool isPotion = false)
    {

        Sequence eatSequence;

        eatSequence = DOTween.Sequence ();

        eatSequence.AppendInterval (0.1f);
        
        eatSequence.AppendCallback (()=>{
            SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetDrink);
        });

        if (dislike)
        {
            eatSequence.AppendInterval (0.2f);
            eatSequence.AppendCallback (()=>{
                SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetDislike);
            });
        }

        if (isPotion)
        {
            eatSequence.AppendInterval (1.5f);
            eatSequence.AppendCallback (()=>{
                SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetTakePotion);
            });
        }
    }
    /// <summary>
    /// From the start, the first eating sound plays at 0.2 s, two chewing sounds at 0.8 s and 1.2
    /// s, and the dislike sound, if asked for, at 1.4 s.
    /// </summary>
    private void PlayEatSoundSequence(bool dislike = false)
    {
        Sequence eatSequence;

        eatSequence = DOTween.Sequence ();

        eatSequence.AppendInterval (0.2f);
        
        eatSequence.AppendCallback (()=>{
            SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetStartEat);
        });

        eatSequence.AppendInterval (0.6f);
        eatSequence.AppendCallback (()=>{
            SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetEat);
        });

        eatSequence.AppendInterval (0.4f);
        eatSequence.AppendCallback (()=>{
            SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetEat);
        });

        if (dislike)
        {
            eatSequence.AppendInterval (0.2f);
            eatSequence.AppendCallback (()=>{
                SoundManager.I.PlaySound(Singleton<AudioController>.I.sfxPetDislike);
            });
        }
    }
}

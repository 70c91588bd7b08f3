/*
 * Runs the clothes shop scene: loading clears the player's sleeping flag and starting it requests
 * an interstitial ad. Choosing a slot resets every slot of another type to its inactive look and
 * makes the character re-apply its assets; going back loads the main scene.
 */
using System.Collections.Generic;
using EasyMobile;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using System.Linq;
using UnityEngine.Advertisements;
using DG.Tweening;

public class ClothesShopSceneController : GenericSceneController 
{
    public List<ClothesSlotController> slotControllers;
    public CharacterController character;

    protected override void Awake()
    {
        base.Awake();
        PlayerController.I.status.isSleeping = false;
    }

    private void Start()
    {
        AdsController.I.ShowIntersitial (delegate (ShowResult obj) {
            Debug.Log("Ad from Clothes shop showed");
        });
    }

    public void UnselectAllButtonsExceptThis(ClothesSlotController theSlot)
    {
        foreach (ClothesSlotController slot in this.slotControllers)
        {
            // Slots that share the chosen slot's type, including the chosen slot itself, keep
            // their current state.
            if (slot.type != theSlot.type)
            {
                slot.lastState = false;
                slot.gameObject.FindObject("Background").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Buttons/buttonDecorationSelectorInactive");
                // Killing any running tweens first stops an earlier scale animation from fighting
                // the 0.2-second reset to normal size.
                slot.gameObject.FindObject("Icon").transform.DOKill();
                slot.gameObject.FindObject("Icon").transform.DOScale(new Vector2(1.0f,1.0f),0.2f);
            }
        }

        this.RestoreCharacter();
    }

    public void RestoreCharacter()
    {
        this.character.InjectAssets();
    }

    public override void GoBack()
    {
        SceneLoader.I.Load("MainScene");
    }
}

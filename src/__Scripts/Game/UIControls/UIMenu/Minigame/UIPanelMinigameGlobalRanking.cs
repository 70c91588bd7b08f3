/*
 * Shows the global ranking for one minigame. Opening the panel clears old rows and asks the server
 * for ranking JSON for idMinigame, so idMinigame must be set before OpenPanel. On success, each
 * JSON entry becomes a clone of a hidden template row: numbered from 1, its Spine avatar dressed
 * from a clothes id list, and tinted differently when it is the current player. Visibility is
 * driven by CanvasGroup alpha and the shared GenericPanelController.currentLayer.
 */
using System;
using EazyTools.SoundManager;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMinigameGlobalRanking: GenericPanelController 
{
  public GameObject rankingListElement, rankingContainer;

  [HideInInspector]public int idMinigame;

  public GenericPanelController popupMinigameGlobalRankingInfo;

  private void Awake()
  {
    // The template stays inactive so it never shows as a row. CleanListElements only destroys
    // active children, so a template placed inside the container survives.
    rankingListElement.SetActive(false);
  }

  public override void OpenPanel()
  {
    base.OpenPanel();
    // Clearing before the request keeps a reopened panel from stacking new rows on the old ones.
    CleanListElements();
    ServerController.I.LoadMinigameGlobalRanking(idMinigame, OnMinigameGlobalRankingLoaded,
    (error) => 
    {
        Debug.Log(error);
        LockWhileLoadController.Hide();
    });
  }

  void OnMinigameGlobalRankingLoaded(string rankingJsonData)
  {
    // Rank numbers follow the order of the JSON children, so the server's order is the displayed
    // order.
    int index = 1;
    JSONNode dataJson = JSON.Parse(rankingJsonData);
    foreach (JSONNode element in dataJson.Children)
    {
      GameObject rankingListElementClone = GameObject.Instantiate(rankingListElement, Vector3.zero, Quaternion.identity);
      rankingListElementClone.SetActive(true);
      // Passing false keeps the clone's local transform values, so it is laid out relative to the
      // container.
      rankingListElementClone.transform.SetParent(rankingContainer.GetComponent<Transform>(), false);
      rankingListElementClone.FindObject("LabelPosition").GetComponent<Text>().text = index.ToString()+"º";
      Spine.Unity.SkeletonGraphic avatarSkeleton = rankingListElementClone.FindObject("Avatar").GetComponent<Spine.Unity.SkeletonGraphic>();

      
      string idsClothes = (string)element["idsProductClothes"];
      // For "3,0,12" this gives 3, 0 and 12, and the 0 is skipped below. Empty pieces, as in
      // "3,,12", are dropped.
      string[] ids = idsClothes.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
      foreach (string idClothe in ids)
      {
        // Any exception while parsing or applying one id is logged, and the loop goes on to the
        // next garment.
        try
        {
          if(idClothe != "0")
          {
            ClothesObject clothe = ProductController.I.productsClothes.Find(x => x.id == int.Parse(idClothe));
            // A "skins" entry swaps the whole skin by name. Other types set one attachment, and
            // jackets also set both sleeve attachments.
            if(clothe.type == "skins")
            {
              avatarSkeleton.Skeleton.SetSkin(clothe.slotName);
            }
            else
            {
              avatarSkeleton.Skeleton.SetAttachment(clothe.slotName, clothe.attachmentName);
              if(clothe.type == "jackets")
              {
                avatarSkeleton.Skeleton.SetAttachment("sleeve_l", clothe.attachmentName + "_sleeve_l");
                avatarSkeleton.Skeleton.SetAttachment("sleeve_r", clothe.attachmentName + "_sleeve_r");
              }
            }
          }      
        }
        catch (Exception e)
        {
          Debug.LogWarning("No se pudo cargar la prenda id: " + idClothe + "Exception: " + e.Message);
        }
      }
      
      
      // The row whose id matches the local player gets the highlight colours.
      if(element["id"].AsInt == PlayerController.I.id) 
      {
        rankingListElementClone.GetComponent<Image>().color = Util.HexToColor("D4EAFFFF");
        rankingListElementClone.GetComponent<Outline>().effectColor = Util.HexToColor("2F42FFCB");
      }
      else
      {
        rankingListElementClone.GetComponent<Image>().color = Util.HexToColor("FFFFFF3D");
        rankingListElementClone.GetComponent<Outline>().effectColor = Util.HexToColor("712E7ECB");
      }

      rankingListElementClone.FindObject("LabelNick").GetComponent<Text>().text = (string)element["nick"];
      rankingListElementClone.FindObject("LabelLevel").GetComponent<Text>().text = "LVL " + (string)element["level"];
      rankingListElementClone.FindObject("LabelScoreValue").GetComponent<Text>().text = (string)element["globalRecordScore"];

      index ++;
    }
  }

  public void ShowInfo()
  {
    Singleton<SoundManager>.I.PlaySound(AudioController.I.sfxUIButtonClick);
    popupMinigameGlobalRankingInfo.OpenPanel();
  }

  // Sobrescribiendo el método del PopupController para no sacar la cámara de la posición original
  public override void OnEnable()
  {
    // This does not call the base OnEnable. It makes the panel visible, moves it to last sibling
    // so it draws on top, and registers it as the current layer.
    base.gameObject.GetComponent<CanvasGroup>().alpha = 1;
    base.gameObject.transform.SetAsLastSibling();
    GenericPanelController.currentLayer = this;
  }

  public override void HidePanel()
  {
    base.gameObject.GetComponent<CanvasGroup>().alpha = 0;
    GenericPanelController.currentLayer = null;
    Singleton<SoundManager>.I.PlaySound(AudioController.I.sfxUIButtonBackClick);
    ClosePanel();
  }

  public void CleanListElements()
  {
    // Primero borramos todos los objetos hijos del contenedor
    rankingListElement.SetActive(false);
    // Only active children are removed, which leaves the inactive template in place.
    foreach(Transform child in rankingContainer.transform)
    {
      if(child.gameObject.activeInHierarchy)
      {
        GameObject.Destroy(child.gameObject);
      }
    }
  }
     
}

/*
 * Shows the global trophy ranking panel. On open it clears rows left from a previous opening,
 * fills the prize tiers from MinigameDataController, then requests the ranking from the server and
 * builds one row per player. Rows are cloned from a hidden template, each player's clothes are put
 * on a Spine avatar, and the local player's row gets its own colors. A player may appear in
 * several consecutive entries. Only the first entry of such a run makes a row, and the rest add
 * clothes ids that are only logged. Visibility is handled through the CanvasGroup alpha and the
 * shared currentLayer.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using UnityEngine.UI;
using EazyTools.SoundManager;
using SimpleJSON;
using Spine.Unity;

public class UIPanelGlobalRanking : GenericPanelController
{
    public GameObject rankingListElement;
    public GameObject rankingContainer;
    public GenericPanelController popupGlobalRankingInfo;
    /// <summary>
    /// Matched by index to globalTrophiesPrizes. That list must have at least as many entries as
    /// this one, or OpenPanel throws.
    /// </summary>
    public List<GameObject> globalPrizesElements;
    public SkeletonGraphic skeleton;
    
    void Awake()
    {
        // Hiding the template keeps it from showing as a row and lets CleanListElements tell it
        // apart from real rows.
        rankingListElement.SetActive(false);
    }

    public override void OpenPanel()
    {
        base.OpenPanel();
        // Clears old rows before the new request, so a reopened panel does not stack two rankings.
        CleanListElements();

        int i = 0;
        foreach(GameObject globalPrizeElement in globalPrizesElements)
        {
            globalPrizeElement.FindObject("LabelTrophiesQuantity").GetComponent<Text>().text = Singleton<MinigameDataController>.I.globalTrophiesPrizes[i].reachedTrophies.ToString("#,##0");
            globalPrizeElement.FindObject("LabelStickersPacksQuantity").GetComponent<Text>().text = "x"+Singleton<MinigameDataController>.I.globalTrophiesPrizes[i].amount.ToString();

            Image icon = globalPrizeElement.FindObject("StickersPackIcon").GetComponent<Image>();
            // Ids 1, 2 and 3 each pick a sprite; any other id leaves the icon's current sprite.
            if(Singleton<MinigameDataController>.I.globalTrophiesPrizes[i].idStickersPack == 1)
            {
                icon.sprite = Resources.Load<Sprite>("Sprites/Album/stickersPackCommon");               
            }
            else if(Singleton<MinigameDataController>.I.globalTrophiesPrizes[i].idStickersPack == 2)
            {
                icon.sprite = Resources.Load<Sprite>("Sprites/Album/stickersPackSpecial");               
            }
            else if(Singleton<MinigameDataController>.I.globalTrophiesPrizes[i].idStickersPack == 3)
            {
                icon.sprite = Resources.Load<Sprite>("Sprites/Album/stickersPackUnique");                                
            }
            i++;
        }
        Singleton<ServerController>.I.LoadGlobalRanking(
            OnGlobalRankingLoaded,
            (error)=>{
                Debug.Log(error);
                LockWhileLoadController.Hide();
            }
        );

    }

    private void OnGlobalRankingLoaded(string rankingJsonData)
    {
        // Rank counter. It grows once per distinct player, so ranks follow the order of the
        // server's entries.
        int i = 1;
        JSONNode rankingNode = JSONNode.Parse(rankingJsonData);
        // 0 marks that no player has been seen yet. Example: entries with ids 7, 7, 9 give row
        // "1º" for 7, then the second 7 entry adds its clothes id to the list, then 9 logs that
        // list and gets row "2º".
        int previousPlayerId = 0;
        List<int> playerClothesIds = new List<int>();
        foreach (JSONNode data in rankingNode.Children)
        {
            if(previousPlayerId != data["id"].AsInt)
            {
                // The collected ids are only logged. The last player's list is never logged
                // because no entry follows it.
                if(previousPlayerId != 0)
                {
                    Debug.Log("Equipped Clothes for player: "+previousPlayerId);
                    foreach(int c in playerClothesIds)
                    {
                        Debug.Log(c);
                    }
                }
                previousPlayerId = data["id"].AsInt;
                playerClothesIds = new List<int>();
                GameObject go =  Instantiate(rankingListElement, Vector3.zero, Quaternion.identity);
                go.SetActive(true);
                go.transform.SetParent(rankingContainer.GetComponent<RectTransform>(), false);

                go.FindObject("LabelPosition").GetComponent<Text>().text = i+"º";
                SkeletonGraphic skeleton = go.FindObject("Avatar").GetComponent<SkeletonGraphic>();
                //Clothes
                string idsProductClothes = (string)data["idsProductClothes"];
                // Empty pieces, such as those from a trailing comma, are dropped.
                string[] idsOnArray = idsProductClothes.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);                                        
                foreach( string idClothe in idsOnArray)
                {
                    try {
                        // An id of 0 is skipped. An id that int.Parse rejects throws into the
                        // catch below, which logs a warning and skips only that item.
                        if (idClothe != "0"){
                            ClothesObject clothe = Singleton<ProductController>.I.productsClothes.Find (x => x.id ==int.Parse(idClothe));
                            // A skin replaces the whole skin by name; any other item sets one
                            // slot's attachment. A jacket also sets both sleeve slots, using the
                            // attachment name plus _sleeve_l or _sleeve_r.
                            if (clothe.type == "skins")
                            {
                                skeleton.Skeleton.SetSkin(clothe.slotName);
                            }
                            else
                            {
                                skeleton.Skeleton.SetAttachment(clothe.slotName, clothe.attachmentName); 
                                if (clothe.type == "jackets")
                                {
                                    skeleton.Skeleton.SetAttachment("sleeve_l", clothe.attachmentName+"_sleeve_l");
                                    skeleton.Skeleton.SetAttachment("sleeve_r", clothe.attachmentName+"_sleeve_r");
                                }
                            }
                        }                                 
                    }catch(System.Exception e)
                    {
                        Debug.LogWarning("No se pudo cargar la prenda id: "+ idClothe+ "Exception: "+e.Message);
                    }
                }
                // Gives the local player's row distinct fill and outline colors.
                if((int)data["id"] == Singleton<PlayerController>.I.id)
                {
                    go.GetComponent<Image>().color = Util.HexToColor("D4EAFFFF");
                    go.GetComponent<Outline>().effectColor = Util.HexToColor("2F42FFCB");

                }
                else
                {
                    go.GetComponent<Image>().color = Util.HexToColor("FFFFFF3D");
                    go.GetComponent<Outline>().effectColor = Util.HexToColor("712E7ECB");
                }

                go.FindObject("LabelNick").GetComponent<Text>().text = (string)data["nick"];
                go.FindObject("LabelLevel").GetComponent<Text>().text = "LVL " + (string)data["level"];
                // Shown as the raw server string, without the thousands separators used by the
                // prize labels.
                go.FindObject("LabelTrophies").GetComponent<Text>().text = (string)data["globalTrophies"];
                i += 1;
            }
            else{
                // Later entries for the same player only contribute a clothes id.
                playerClothesIds.Add( data["idProductClothes"].AsInt);
            }
        }
    }

    /// <summary>
    /// Makes the panel fully visible, moves it above its siblings so it draws on top, and records
    /// it as currentLayer.
    /// </summary>
    public override void OnEnable()
    {
		this.gameObject.GetComponent<CanvasGroup>().alpha = 1;
        this.gameObject.transform.SetAsLastSibling();
		currentLayer = this;
    }

    public override void HidePanel()
	{
		// Reverses OnEnable: hides the panel through alpha and clears currentLayer before closing
		// it.
		this.gameObject.GetComponent<CanvasGroup>().alpha = 0;
		currentLayer = null;
		Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonBackClick);
        ClosePanel();
	}

    public void ShowInfo()
    {
        Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxUIButtonClick);
        popupGlobalRankingInfo.OpenPanel();
    }

    public void CleanListElements()
    {
        // Deactivating the template first makes its activeInHierarchy false, so the loop keeps it
        // and destroys every active row. If the container itself is inactive, no child counts as
        // active and nothing is removed.
        rankingListElement.SetActive(false);
        foreach (Transform child in rankingContainer.transform) {
             if(child.gameObject.activeInHierarchy)
             {
                // Destroy takes effect at the end of the frame, so removing children while
                // iterating the transform does not disturb the loop.
                Destroy(child.gameObject);
             }
        }
    }
}

using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using MiniJSON;
using EazyTools.SoundManager;

public class LevelPathController : MonoBehaviour 
{
	public GameObject levelElementsContainer;
	public SkeletonGraphic character;
	public Image comingSoonImage;

	public UIPanelLevelUp panelLevelUp;

	private int fromLevel = 0;

	public int[] stickersPacksIds = new int[60] {
		0, 1, 1, 2, 1, 1, 2, 1, 1, 3, 
		1, 2, 1, 2, 1, 2, 1, 2, 1, 3, 
		2, 2, 2, 2, 3, 2, 2, 2, 2, 3,
		2, 3, 2, 3, 2, 3, 2, 3, 2, 3, 
		2, 3, 2, 3, 2, 3, 2, 3, 2, 3, 
		2, 3, 2, 3, 2, 3, 2, 3, 2, 3
	};

	void Start(){ // set skins and attachments of the equipped clothes
		List<BoughtClothesObject> equippedClothes = Singleton<PlayerController>.I.boughtClothes.FindAll (x => x.equipped == true);
		foreach (BoughtClothesObject equippedCloth in equippedClothes) {
			if (equippedCloth.GetProductObject ().type == "skins") {
				character.Skeleton.SetSkin (equippedCloth.GetProductObject ().slotName);
			} else {
				character.Skeleton.SetAttachment (equippedCloth.GetProductObject ().slotName, equippedCloth.GetProductObject ().attachmentName);
			}
		}
	}

	public void ConfigurePathElements(int currentLevel){
		fromLevel = currentLevel;
		Transform mainLevelElement = null;
		foreach (Transform levelLine in levelElementsContainer.transform) {
			foreach (Transform pathElement in levelLine) { // every child has a name equal to their position in the world or a "/" in the case of path-only element
				int levelOfElement = 0;
				int.TryParse (pathElement.gameObject.name, out levelOfElement);
				if (levelOfElement > 0) {
					pathElement.gameObject.GetComponent<LevelPathElementController>().Configure(levelOfElement, fromLevel, stickersPacksIds[levelOfElement-1]);
					if (levelOfElement == fromLevel) {
						mainLevelElement = pathElement;
						character.GetComponent<RectTransform> ().position = pathElement.GetComponent<RectTransform> ().position + new Vector3 (0, 20, 0);
					}
				}
			}
		}

		float newobjectY = -mainLevelElement.position.y - 400 > 0 ? 0 : -mainLevelElement.position.y - 400;

		if (currentLevel > 5) {
			levelElementsContainer.GetComponent<RectTransform> ().position = 
				new Vector3 (
					levelElementsContainer.GetComponent<RectTransform> ().position.x,
					newobjectY, //just some offset which looks good ¯\_(ツ)_/¯
					0
				);
		}
	}

	public void AnimateFromLevelToLevel(int fromLevel, int toLevel, UnityEngine.Events.UnityAction onCompleteCallback){
		Vector3 presetPoint = Vector3.zero; // if theres a path-only element in the way, then we have to animate to it as well

		foreach (Transform levelLine in levelElementsContainer.transform) {
			foreach (Transform pathElement in levelLine) { // every child has a name equal to their position in the world
                int level = 0;
				int.TryParse(pathElement.gameObject.name, out level);
				if(level == toLevel){
					List<Vector3> positionsToAnimateTo = new List<Vector3>(); // the new position
					if(presetPoint != Vector3.zero){ // if there is a path-only element in it's way
						positionsToAnimateTo.Add(presetPoint);
					}
					positionsToAnimateTo.Add(pathElement.GetComponent<RectTransform>().position + new Vector3(0, 20, 0));
					character.GetComponent<RectTransform>().DOPath(positionsToAnimateTo.ToArray(), 3f, PathType.CatmullRom, PathMode.TopDown2D).SetEase(Ease.InOutQuad).OnComplete( () =>
						{
							Singleton<SoundManager>.I.PlaySound(Singleton<AudioController>.I.sfxMinigameStarCollect);
							DG.Tweening.DOVirtual.DelayedCall(0.8f, () =>
								{
									panelLevelUp.gameObject.SetActive(true);
									onCompleteCallback();
								}, true);
							pathElement.gameObject.GetComponent<LevelPathElementController>().Configure(level, Singleton<PlayerController>.I.Level, stickersPacksIds[level-1]);
							pathElement.DOPunchScale(new Vector3(0.3f, 0.3f, 1f), 0.5f, 10, 1f);
							panelLevelUp.Configure(Singleton<PlayerController>.I.Level, stickersPacksIds);
						}
					);
				}
				else if(pathElement.gameObject.name.Contains("/")){ //if is a path-only element, in the middle of the paths
					string[] subtLevels = pathElement.gameObject.name.Split (char.Parse ("/"));
					if (subtLevels [0] == fromLevel.ToString () && subtLevels [1] == toLevel.ToString ()) {
						presetPoint = pathElement.gameObject.transform.position;
					}
				}
			}
		}
	}
}

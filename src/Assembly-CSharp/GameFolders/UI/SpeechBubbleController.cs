/*
 * Spawns a tappable speech bubble on the forced modal canvas with a pop-in animation, and can
 * start a talk animation on the character. Tapping it fades the bubble out, runs the stored
 * callback, then destroys it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using EazyTools.SoundManager;
using UnityEngine.Events;

public class SpeechBubbleController : MonoBehaviour
{
	public Text text;
	public GameObject bubble;

	public UnityAction onClickCallback;

	// Creates a speechBubble with an optional interactable behaviour
	public static void CreateSpeechBubble(string text, Vector2 position, UnityAction onClickCallback, bool animateCharacter = true)
	{
		var instance = Instantiate(Resources.Load("Prefabs/SpeechBubble")) as GameObject;
		var speechBubbleController = instance.GetComponent<SpeechBubbleController> ();
		speechBubbleController.name = "SpeechBubbleController";
		speechBubbleController.text.text = text;
		speechBubbleController.onClickCallback = onClickCallback;
		speechBubbleController.transform.SetParent (GameObject.Find ("ForcedModalCanvas").GetComponent<Transform> (), false);

		speechBubbleController.GetComponent<CanvasGroup>().DOFade ( 1, 0.2f);
		speechBubbleController.bubble.transform.position = position;
		// Starts squashed and springs to 0.7 with an overshoot ease.
		speechBubbleController.bubble.transform.localScale = new Vector3 (0.3f, 0.2f);
		speechBubbleController.bubble.transform.DOScale (new Vector3 (0.7f, 0.7f, 0.7f), 0.2f).SetEase (Ease.OutBack);

		DOVirtual.DelayedCall (0.15f, delegate ()
		{
			if (animateCharacter)
			{
				// Random.Range with integers excludes the upper bound, so this picks talk01 to
				// talk05.
				PlayerController.I.characterAnimationController.SetAnimationByName ("talk0" + UnityEngine.Random.Range (1, 6), true, 0.2f);
			}
		}, true); // Animate Character
	}

	public void SpeechBubbleTouched()
	{
		// Disabled first so a second tap during the fade cannot run the callback twice.
		this.GetComponent<Button> ().interactable = false;
		SoundManager.I.PlaySound (AudioController.I.sfxUIButtonBackClick);
		this.bubble.transform.DOScale (new Vector3 (0.3f, 0.3f, 1), 0.2f).SetEase (Ease.InBack);
		this.GetComponent<CanvasGroup>().DOFade (0, 0.2f).OnComplete (delegate ()
		{
			if (this.onClickCallback != null)
				this.onClickCallback ();
			// Destruction waits 0.4 seconds after the callback, ignoring time scale; the callback
			// may be null.
			DOVirtual.DelayedCall (0.4f, delegate ()
			{
				DestroyObject (this.gameObject);
			}, true);
		});
	}
}

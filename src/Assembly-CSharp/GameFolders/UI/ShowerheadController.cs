/*
 * Uses only the first touch. A touch that begins on this object's collider starts a drag, moving
 * the finger makes the object follow it, and lifting the finger tweens the object back to where it
 * started.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using EazyTools.SoundManager;
using UnityEngine.Events;
using UnityEngine.Advertisements;

// The bathroom's showerhead: dragged by a finger over the pet, it washes the pet a bit at a time.
public class ShowerheadController : MonoBehaviour
{
	private Vector3 initPosition;
	private bool isDragging = false;

	void Start()
	{
		initPosition = transform.position;
	}

	void Update()
	{
		if (Input.touchCount == 0) return;

		Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
		// A 2D raycast with zero direction returns every collider under the touch point.
		RaycastHit2D[] hits = Physics2D.RaycastAll(touchPos, Vector2.zero);

		if (Input.GetTouch(0).phase == TouchPhase.Began)
		{
			foreach (RaycastHit2D raycastHit in hits)
			{
				if (raycastHit.collider.gameObject == gameObject)
					isDragging = true;
			}
		}
		else if (Input.GetTouch(0).phase == TouchPhase.Moved && isDragging)
		{
			transform.position = new Vector3(touchPos.x, touchPos.y, initPosition.z);
			foreach (RaycastHit2D raycastHit in hits)
			{
				// Runs once per moved frame while over the body zone, so washing progresses as the
				// finger moves and stops while it rests.
				if (raycastHit.collider.name == "FullBodyZone")
					Singleton<PlayerController>.I.characterController.CleanABit();
			}
		}
		else if (Input.GetTouch(0).phase == TouchPhase.Ended && isDragging)
		{
			isDragging = false;
			transform.DOMove(initPosition, 0.3f);
		}
	}
}

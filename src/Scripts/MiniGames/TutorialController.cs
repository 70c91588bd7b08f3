/*
 * Holds only a reference to one tutorial hand object.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
	public GameObject tutorialHand1;
}

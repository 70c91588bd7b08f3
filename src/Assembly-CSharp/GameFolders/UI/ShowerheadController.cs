using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using EazyTools.SoundManager;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class ShowerheadController : MonoBehaviour
{
	public ShowerheadController()
	{
	}
}

using UnityEngine;
using UnityEngine.UI;

public class CashBarController : MonoBehaviour
{
	public Text coinsText;
	public Text diamodsText;
	public Image coinIco;
	public Image diamondIco;

	//the reward animation counts the texts up by itself meanwhile
	public bool disableUpdate = false;

	void Update()
	{
		if (!disableUpdate)
		{
			coinsText.text = PlayerController.I.Coins.ToString ("#,##0");
			diamodsText.text = PlayerController.I.Diamonds.ToString ("#,##0");
		}
	}
}

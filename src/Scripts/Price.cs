/*
 * A cost in coins and diamonds. GetValue and GetSpriteIcon treat it as a coin price whenever Coins
 * is above zero, and as a diamond price otherwise.
 */
using UnityEngine;

public class Price {
	public int Coins { get; set; }
	public int Diamonds { get; set; }

	public Price(int coins, int diamonds) {
		Coins = coins;
		Diamonds = diamonds;
	}

	public int GetValue() {
		return Coins > 0 ? Coins : Diamonds;
	}

	public Sprite GetSpriteIcon() {
		return Resources.Load<Sprite>(Coins > 0 ? "Sprites/Misc/iconCoins" : "Sprites/Misc/iconDiamonds");
	}
}

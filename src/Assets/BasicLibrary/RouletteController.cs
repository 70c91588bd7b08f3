/*
 * Keeps a singleton list of roulette prizes built from a JSON array, with each entry's id, coin
 * and diamond price and chance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

public class RouletteController : Singleton<RouletteController>
{
    public List<RoulettePrize> roulettePrizes = new List<RoulettePrize>();

    public void LoadFromJSON(JSONNode roulette)
    {
        // Clearing first makes each load replace the list instead of adding to it.
        roulettePrizes.Clear();
        foreach (JSONNode item in roulette.AsArray)
        {
            RoulettePrize prize = new RoulettePrize();
            prize.id = item["id"].AsInt;
            // Coins go in the first Price argument and diamonds in the second.
            prize.prize = new Price(item["coinsPrize"].AsInt, item["diamondsPrize"].AsInt);
            prize.chance = item["chance"].AsInt;
            roulettePrizes.Add(prize);
        }
    }

    public override void ResetSingleton()
    {
        if(roulettePrizes != null)
        {
            roulettePrizes.Clear();
        }
    }
}

public class RoulettePrize
{
    public int id;
    public Price prize;
    public int chance;
}

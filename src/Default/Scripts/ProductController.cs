/*
 * Keeps the product catalogue as one list per product kind and looks products up by kind and id or
 * by predicate, with a run-time Type choosing the list by exact match. GetTypeByBoughtType maps
 * bought-product classes to their catalogue classes, and bought items are read from
 * PlayerController's lists. FillNewProducts copies ids of new, unchecked clothes and decorations
 * into GC's lists. InitProducts, also run by ResetSingleton, replaces every list with an empty
 * one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using System.Linq;

public class ProductController : Singleton<ProductController>
{
    /// <summary>
    /// Catalogue lists, one per product kind. The Type-based lookups below search exactly one of
    /// them and return null for any kind they do not list.
    /// </summary>
    public List<DiamondsObject> productsDiamonds;
    public List<CoinsObject> productsCoins;
    public List<ClothesObject> productsClothes;
    public List<DecorationObject> productsDecoration;
    public List<FarmObject> productsFarm;
    public List<FoodObject> productsFood;
    public List<PotionObject> productsPotions;
    public List<IAPObject> productsIAP;
    public List<StickersPackObject> productsStickersPacks;
    
    
    /// <summary>
    /// Assigns a fresh empty list to every catalogue field. A list reference obtained earlier keeps
    /// its old contents, while the controller itself starts empty.
    /// </summary>
    public void InitProducts()
    {
        productsDiamonds = new List<DiamondsObject>();
        productsClothes = new List<ClothesObject>();
        productsDecoration = new List<DecorationObject>();
        productsFarm = new List<FarmObject>();
        productsFood = new List<FoodObject>();
        productsPotions = new List<PotionObject>();
        productsIAP = new List<IAPObject>();
        productsCoins = new List<CoinsObject>();
        productsStickersPacks = new List<StickersPackObject>();
        productsFarm = new List<FarmObject>();
    }
       
    /// <summary>
    /// Each typed getter returns the first product with a matching id, or null when none matches.
    /// If two entries share an id, the earlier one wins.
    /// </summary>
    public PotionObject GetPotionObjectById(int id)
    {
        return productsPotions.Find(x => x.id == id);
    }
    
    public FoodObject GetFoodObjectById(int id)
    {
        return productsFood.Find(x => x.id == id);
    }
    
    public DecorationObject GetDecorationObjectById(int id)
    {
        return productsDecoration.Find(x => x.id == id);
    }
    
    public ClothesObject GetClothesObjectById(int id)
    {
        return productsClothes.Find(x => x.id == id);
    }
    
    /// <summary>
    /// Compares type with ==, so only the exact catalogue class matches. Passing
    /// typeof(ProductObject), a further subclass or a Bought class returns null. For example,
    /// typeof(FoodObject) with id 5 searches productsFood and returns its first entry with id 5, or
    /// null.
    /// </summary>
    public ProductObject GetProductObjectById(Type type, int id)
    {
        if(type == typeof(FoodObject))
        {
            return productsFood.Find(x => x.id == id);
        }
        if(type == typeof(PotionObject))
        {
            return productsPotions.Find(x => x.id == id);
        }
        else if(type == typeof(ClothesObject))
        {
            return productsClothes.Find(x => x.id == id);
        }
        else if(type == typeof(DecorationObject))
        {
           return productsDecoration.Find(x => x.id == id); 
        }
        else if(type == typeof(FarmObject))
        {
            return productsFarm.Find(x => x.id == id);
        }
        else if(type == typeof(DiamondsObject))
        {
            return productsDiamonds.Find(x => x.id == id);
        }
        else if (type == typeof(IAPObject))
        {
            return productsIAP.Find(x => x.id == id);
        }
        else if (type == typeof(CoinsObject))
        {
            return productsCoins.Find(x => x.id == id);
        }
        else if (type == typeof(StickersPackObject))
        {
            return productsStickersPacks.Find(x => x.id == id);
        }
        return null;
    }

    /// <summary>
    /// Casts the chosen list to ProductObject and copies it into a new list on every call, so one
    /// predicate over the base type runs on any kind. The predicate must cast to reach subclass
    /// fields. The first match, or null, is returned.
    /// </summary>
    public ProductObject GetProductObjectByPredicate(Type type, Predicate<ProductObject> predicate)
    {
        if (type == typeof(FoodObject))
        {
            return productsFood.Cast<ProductObject>().ToList().Find(predicate);
        }
        if (type == typeof(PotionObject))
        {
            return productsPotions.Cast<ProductObject>().ToList().Find(predicate);
        }
        else if (type == typeof(ClothesObject))
        {
            return productsClothes.Cast<ProductObject>().ToList().Find(predicate);
        }
        else if (type == typeof(DecorationObject))
        {
            return productsDecoration.Cast<ProductObject>().ToList().Find(predicate);
        }
        else if (type == typeof(FarmObject))
        {
            return productsFarm.Cast<ProductObject>().ToList().Find(predicate);
        }
        else if (type == typeof(DiamondsObject))
        {
            return productsDiamonds.Cast<ProductObject>().ToList().Find(predicate);
        }
        else if (type == typeof(IAPObject))
        {
            return productsIAP.Cast<ProductObject>().ToList().Find(predicate);
        }
        else if (type == typeof(CoinsObject))
        {
            return productsCoins.Cast<ProductObject>().ToList().Find(predicate);
        }
        else if (type == typeof(StickersPackObject))
        {
            return productsStickersPacks.Cast<ProductObject>().ToList().Find(predicate);
        }
        return null;
    }

    /// <summary>
    /// Maps a bought item to its catalogue type from its run-time class, so boughtProduct must not
    /// be null. A class deriving from a listed Bought class gets null because the checks are exact.
    /// The result suits GetProductObjectById.
    /// </summary>
    public Type GetTypeByBoughtType(BoughtProductObject boughtProduct)
    {
        Type type = boughtProduct.GetType();

        if(type == typeof(BoughtFoodObject))
        {
            return typeof(FoodObject);
        }
        if(type == typeof(BoughtPotionObject))
        {
            return typeof(PotionObject);
        }
        else if(type == typeof(BoughtClothesObject))
        {
            return typeof(ClothesObject);
        }
        else if(type == typeof(BoughtDecorationObject))
        {
           return typeof(DecorationObject); 
        }
        else if(type == typeof(BoughtFarmObject))
        {
            return typeof(FarmObject);
        }
        else if(type == typeof(BoughtDiamondsObject))
        {
            return typeof(DiamondsObject);
        }
        else if (type == typeof(BoughtIAPObject))
        {
            return typeof(IAPObject);
        }
        else if (type == typeof(BoughtCoinsObject))
        {
            return typeof(CoinsObject);
        }
        else if (type == typeof(BoughtStickersPackObject))
        {
            return typeof(StickersPackObject);
        }
        return null;
    }
    
    /// <summary>
    /// Here type is the Bought class, and the search runs over the player's owned lists on
    /// PlayerController rather than the catalogue. It returns the first owned item with the id, or
    /// null.
    /// </summary>
    public BoughtProductObject GetBoughtProductObjectById(Type type, int id)
    {
        if(type == typeof(BoughtFoodObject))
        {
            return Singleton<PlayerController>.I.boughtFood.Find(x => x.id == id);
        }
        if(type == typeof(BoughtPotionObject))
        {
            return Singleton<PlayerController>.I.boughtPotions.Find(x => x.id == id);
        }
        else if(type == typeof(BoughtClothesObject))
        {
            return Singleton<PlayerController>.I.boughtClothes.Find(x => x.id == id);
        }
        else if(type == typeof(BoughtDecorationObject))
        {
            return Singleton<PlayerController>.I.boughtDecoration.Find(x => x.id == id);
        }
        else if(type == typeof(BoughtFarmObject))
        {
            return Singleton<PlayerController>.I.boughtFarm.Find(x => x.id == id);
        }
        else if(type == typeof(BoughtDiamondsObject))
        {
            return Singleton<PlayerController>.I.boughtDiamonds.Find(x => x.id == id);
        }
        else if (type == typeof(BoughtIAPObject))
        {
            return Singleton<PlayerController>.I.boughtIAP.Find(x => x.id == id);
        }
        else if (type == typeof(BoughtCoinsObject))
        {
            return Singleton<PlayerController>.I.boughtCoins.Find(x => x.id == id);
        }
        else if(type == typeof(BoughtStickersPackObject))
        {
            return Singleton<PlayerController>.I.boughtStickersPacks.Find(x => x.id == id);
        }
        return null;
    }

    /// <summary>
    /// Only clothes and decorations are scanned. A product is added when it is flagged isNew, is
    /// not in the player's checked list and is not already in the matching GC list, so repeated
    /// calls add no duplicates.
    /// </summary>
    public void FillNewProducts()
    {
        foreach(ClothesObject prod in productsClothes)
        {
            if(prod.isNew)
            {
                 if(!Singleton<PlayerController>.I.newProductsClothesChecked.Contains(prod.id) && !GC.I().newClothes.Contains(prod.id))
                 {
                    GC.I().newClothes.Add(prod.id);
                 }
            }
        }
        foreach(DecorationObject prod in productsDecoration)
        {
            if(prod.isNew)
            {
                 if(!Singleton<PlayerController>.I.newProductsDecorationChecked.Contains(prod.id) && !GC.I().newDecorations.Contains(prod.id))
                 {
                    GC.I().newDecorations.Add(prod.id);
                 }
            }
        }
    }
    
    /// <summary>
    /// Empties the catalogue by replacing every list through InitProducts.
    /// </summary>
    public override void ResetSingleton()
    {
        InitProducts();
    }
}

/// <summary>
/// Base class for every catalogue entry. The lookups above match on id and return entries typed as
/// this class.
/// </summary>
public class ProductObject
{
    public int id;
    public string nameKey;
    public string imageName;
    public int clientVersion;
    public bool isOffer;
    public bool isNew;
    public bool available;
    public Price price;
    
    /// <summary>
    /// Uses reflection on the run-time type and returns true when a public property named
    /// levelRequired exists. Type.GetProperty without binding flags sees public properties only, so
    /// a field of that name does not count.
    /// </summary>
    public bool IsLockableByLevel()
    {
        if(GetType().GetProperty("levelRequired") != null)
            return true;
        else 
            return false;
    }
    
    public ProductObject(){}
    
}

/// <summary>
/// Catalogue entry kind stored in productsStickersPacks and resolved by typeof(StickersPackObject).
/// </summary>
public class StickersPackObject : ProductObject
{
    public int coinsMin;
    public int coinsMax;
    public int commonAmount;
    public int specialAmount;
    public int uniqueAmount;
    
    public StickersPackObject(){}
}

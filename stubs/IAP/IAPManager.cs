// Stand-in for the platform store behind IAPManager (billing). It answers unpaid: no purchase goes
// through and nothing is restored. Prices are what SetProductPriceString stored.
using System.Collections.Generic;
using UnityEngine;

public static class IAPManager
{
    public enum EProductNames
    {
        IAP_TrueGentlemen, IAP_Animal, IAP_King, IAP_Gunn, IAP_Penny, IAP_Clements, IAP_Octodad, IAP_Rami, IAP_Watson, IAP_Dave,
        IAP_Alex, IAP_Ben, IAP_Jason, IAP_Ron, IAP_GentsHats, IAP_AnimalHats, IAP_KingHats, IAP_CannonLevel, IAP_PicnicLevel,
    }

    static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

    public static void Init() { Debug.Log("Store: no store here, purchases are not paid"); }
    public static void BuyProduct(EProductNames product) { Debug.Log("Store: " + product + " not paid"); }
    public static void RestorePurchases() { Debug.Log("Store: nothing to restore"); }
    public static void SetProductPriceString(string productID, string price) { prices[productID] = price; }
    public static string GetProductPriceString(EProductNames product)
    {
        string price;
        return prices.TryGetValue(product.ToString(), out price) ? price : string.Empty;
    }
}

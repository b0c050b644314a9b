// Stand-in for the store's billing plug-in (Soomla.Store), which can't be had here: billing is not rebuilt.
// Balances are real counts, kept while the program runs. It answers unpaid: BuyMarketItem completes no
// purchase, and only a test's own call to CompletePurchase completes one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualGood[] GetGoods();
    }

    public class PurchasableVirtualItem
    {
        public string ItemId;
    }

    public class VirtualGood : PurchasableVirtualItem { }

    // A good that is bought once and kept.
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string itemId) { ItemId = itemId; }
    }

    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized;
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
    }

    public static class SoomlaStore
    {
        static IStoreAssets assets;

        public static void Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            StoreEvents.OnSoomlaStoreInitialized?.Invoke();
        }

        public static void BuyMarketItem(string productId, string payload) =>
            Host.Report("store: " + productId + " not bought (unpaid)");

        // For the tests alone: the market's answer to a paid purchase.
        public static void CompletePurchase(string itemId)
        {
            VirtualGood good = Array.Find(assets.GetGoods(), g => g.ItemId == itemId);
            VirtualGoodsStorage.balances[itemId] = VirtualGoodsStorage.GetBalance(good) + 1;
            StoreEvents.OnMarketPurchase?.Invoke(good, "", new Dictionary<string, string>());
        }
    }

    public static class StoreInventory
    {
        public static void TakeItem(string itemId, int amount) =>
            VirtualGoodsStorage.balances[itemId] = Math.Max(0, VirtualGoodsStorage.GetBalance(new VirtualGood { ItemId = itemId }) - amount);
    }

    public static class VirtualGoodsStorage
    {
        internal static readonly Dictionary<string, int> balances = new Dictionary<string, int>();
        public static int GetBalance(PurchasableVirtualItem good) => balances.TryGetValue(good.ItemId, out int n) ? n : 0;
    }
}

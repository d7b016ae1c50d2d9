/*
 * Defines the in-app purchase catalog given to Soomla's store: three single-use coin packs bought
 * through the market, grouped in one category, with no virtual currencies or currency packs. Each
 * StoreAsset pairs a product ID with an enum value and registers itself in two static lookup
 * dictionaries when constructed.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;

public class StoreAssets : IStoreAssets 
{
    public class StoreAsset
    {
        public readonly string ProductID;
        public readonly StoreAssetEnum Enum;

        public StoreAsset(string ProductID, StoreAssetEnum Enum)
        {
            this.ProductID = ProductID;
            this.Enum = Enum;
            // Dictionary.Add throws ArgumentException on a repeated enum or product ID, so each
            // asset needs unique values.
            enumDict.Add(Enum, this);
            productIdDict.Add(ProductID, this);
        }
    }

    /// <summary>
    /// These dictionaries must stay declared above the static StoreAsset fields: static
    /// initializers run in textual order, and the StoreAsset constructor adds to them.
    /// </summary>
    static Dictionary<StoreAssetEnum, StoreAsset> enumDict = new Dictionary<StoreAssetEnum, StoreAsset> ();
    static Dictionary<string, StoreAsset> productIdDict = new Dictionary<string, StoreAsset> ();

    public enum StoreAssetEnum 
    {
        Undefined,
        CoinsFirstPack,
        CoinsSecondPack,
        CoinsThirdPack
    }

    public static StoreAsset AssetWithEnum(StoreAssetEnum enumVal) 
    {
        // Throws KeyNotFoundException for a value with no registered asset, such as Undefined.
        return enumDict [enumVal];
    }

    public static StoreAsset AssetWithProductId(string productId) 
    {
        // Throws KeyNotFoundException for an unknown product ID.
        return productIdDict [productId];
    }

    static public readonly StoreAsset CoinsFirstPack = new StoreAsset ("coins_first_pack", StoreAssetEnum.CoinsFirstPack);
    static public readonly StoreAsset CoinsSecondPack = new StoreAsset ("coins_second_pack", StoreAssetEnum.CoinsSecondPack);
    static public readonly StoreAsset CoinsThirdPack = new StoreAsset ("coins_third_pack", StoreAssetEnum.CoinsThirdPack);
    /// <summary>
    /// The product ID serves both as the item ID and as the market product ID, so purchases map
    /// back through AssetWithProductId.
    /// </summary>
    public static VirtualGood COINS_FIRST_PACK_GOODS = new SingleUseVG(
        "40 Coins", 
        "40 Coins", 
        CoinsFirstPack.ProductID,
        new PurchaseWithMarket(CoinsFirstPack.ProductID, 0.99)
    );
    public static VirtualGood COINS_SECOND_PACK_GOODS = new SingleUseVG(
        "150 Coins",
        "150 Coins",
        CoinsSecondPack.ProductID,
        new PurchaseWithMarket(CoinsSecondPack.ProductID, 2.99)
    );
    public static VirtualGood COINS_THIRD_PACK_GOODS = new SingleUseVG(
        "400 Coins", 
        "400 Coins",
        CoinsThirdPack.ProductID,
        new PurchaseWithMarket(CoinsThirdPack.ProductID, 4.99)
    );

    /// <summary>
    /// The category lists goods by item ID, which here equals each pack's product ID.
    /// </summary>
    public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
            "General", new List<string>{ CoinsFirstPack.ProductID, CoinsSecondPack.ProductID, CoinsThirdPack.ProductID }
    );

    public int GetVersion() 
    {
        return 2;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[]{};
    }

    public VirtualGood[] GetGoods()
    {
        return new VirtualGood[] 
        {
            COINS_FIRST_PACK_GOODS,
            COINS_SECOND_PACK_GOODS,
            COINS_THIRD_PACK_GOODS
        };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[] {};
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[]{GENERAL_CATEGORY};
    }
}

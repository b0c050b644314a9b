using Soomla.Store;

//the game's store assets: the pro version, bought once and kept
public class soomlamy : IStoreAssets {

    public const string PRO_ITEM_ID = "pro_version";

    public static VirtualGood Pro_LTVG = new LifetimeVG(PRO_ITEM_ID);

    public VirtualGood[] GetGoods()
    {
        return new VirtualGood[] { Pro_LTVG };
    }
}

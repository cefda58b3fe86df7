/*
 * Goods kinds; Coin, at zero, is the only member and so the default.
 */
namespace FENLEVIA.BoomThrow.UI
{
    public enum GoodsType
    {
        Coin = 0
    }
}

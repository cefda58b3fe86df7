/*
 * Three result banner kinds; AdFreeCoin is zero and therefore the default.
 */
namespace FENLEVIA.BoomThrow.UI
{
    public enum ResultBannerType
    {
        AdFreeCoin,
        MpFreeCoin,
        GetNewBoom
    }
}

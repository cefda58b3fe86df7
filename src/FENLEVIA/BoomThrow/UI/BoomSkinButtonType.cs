/*
 * Two skin button kinds; RandomSkin is zero and therefore the default.
 */
namespace FENLEVIA.BoomThrow.UI
{
    public enum BoomSkinButtonType
    {
        RandomSkin,
        Skin
    }
}

/*
 * Two ways a popup can be shown: the common way or scaling up.
 */
namespace FENLEVIA.BoomThrow.Base
{
    public enum PopupShowType
    {
        Common,
        ScaleUp
    }
}

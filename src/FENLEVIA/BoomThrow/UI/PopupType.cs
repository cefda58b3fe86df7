/*
 * Popup identifiers with fixed values 0 to 3, one per popup kind.
 */
namespace FENLEVIA.BoomThrow.UI
{
    public enum PopupType
    {
        SettingPopup = 0,
        BoomGetPopup = 1,
        LoadingPoupup = 2,
        ContinuePopup = 3
    }
}

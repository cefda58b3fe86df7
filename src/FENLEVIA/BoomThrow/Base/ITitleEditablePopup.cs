/*
 * Contract letting a popup set its title from a PopupType value passed in.
 */
using FENLEVIA.BoomThrow.UI;

namespace FENLEVIA.BoomThrow.Base
{
    public interface ITitleEditablePopup
    {
        void SetTitle(PopupType popupType);
    }
}

/*
 * The dark panel behind a popup, taken from PopupManager's pool: Init puts it on top of the popups
 * shown so far (the popup then moves above it) and clears it, and it fades in and out.
 */
using FENLEVIA.BoomThrow.Base;

namespace FENLEVIA.BoomThrow.UI
{
    public class Dimming : CanvasRootObject
    {
        public void Init()
        {
            transform.SetAsLastSibling();
            SetActiveCanvasGroup(false);
        }

        public void ShowDimming()
        {
            SetActiveCanvasGroup(true, 0.2f);
        }

        public void HideDimming()
        {
            SetActiveCanvasGroup(false, 0.2f);
        }
    }
}

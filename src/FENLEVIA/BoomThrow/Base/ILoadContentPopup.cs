/*
 * Popup contract returning an IEnumerator that a caller can step through, for example as a
 * coroutine.
 */
using System.Collections;

namespace FENLEVIA.BoomThrow.Base
{
    public interface ILoadContentPopup
    {
        IEnumerator WaitforContent();
    }
}

/*
 * Contract for a section that reacts to a back press through one callback.
 */
namespace FENLEVIA.BoomThrow.Base
{
    public interface ISectionBackable
    {
        void OnPressedBack();
    }
}

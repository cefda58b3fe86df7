/*
 * Single-method contract exposing a parameterless Init step for implementing types.
 */
namespace FENLEVIA.BoomThrow
{
    public interface MPInit
    {
        void Init();
    }
}

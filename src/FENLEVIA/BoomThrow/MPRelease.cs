/*
 * Single-method contract exposing a parameterless Release step for implementing types.
 */
namespace FENLEVIA.BoomThrow
{
    public interface MPRelease
    {
        void Release();
    }
}

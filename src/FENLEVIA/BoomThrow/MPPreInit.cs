/*
 * Single-method contract exposing a parameterless PreInit step, declared apart from Init.
 */
namespace FENLEVIA.BoomThrow
{
    public interface MPPreInit
    {
        void PreInit();
    }
}

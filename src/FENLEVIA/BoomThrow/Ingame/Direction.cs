/*
 * Four directions plus None, which is zero and so the default value.
 */
namespace FENLEVIA.BoomThrow.Ingame
{
    public enum Direction
    {
        None = 0,
        Left,
        Right,
        Up,
        Down
    }
}

/*
 * Three outcome values for a boom event; SucessBoom is zero and so the default.
 */
namespace FENLEVIA.BoomThrow.Ingame
{
    public enum EventEnum
    {
        SucessBoom,
        DestoryBoom,
        FailBoom
    }
}

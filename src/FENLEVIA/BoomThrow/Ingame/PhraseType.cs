/*
 * Three phrase kinds; Cong is zero and therefore the default value.
 */
namespace FENLEVIA.BoomThrow.Ingame
{
    public enum PhraseType
    {
        Cong,
        Plus,
        ComboReward
    }
}

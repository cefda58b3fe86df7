/*
 * Boost levels: None, the default at zero, then four combo stages in order.
 */
namespace FENLEVIA.BoomThrow.Ingame
{
    public enum EffectBoostType
    {
        None,
        BoomBoostCombo1,
        BoomBoostCombo2,
        BoomBoostCombo3,
        BoomBoostCombo4
    }
}

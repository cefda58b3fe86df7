/*
 * Effect kinds with explicit values 0 to 5, so each number stays fixed if members are reordered.
 */
namespace FENLEVIA.BoomThrow.Effect
{
    public enum EffectType
    {
        ExplodeBoom = 0,
        ExplodeBoomCombo1 = 1,
        ExplodeBoomCombo2 = 2,
        ExplodeBoomCombo3 = 3,
        BonusCreate = 4,
        WallDestory = 5
    }
}

/*
 * Splits audio into two categories: background music and sound effects.
 */
namespace FENLEVIA.BoomThrow.Sound
{
    public enum SoundType
    {
        Bgm,
        SFX
    }
}

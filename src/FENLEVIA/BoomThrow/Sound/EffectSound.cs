/*
 * Nine sound effect identifiers with implicit values, so inserting a member shifts every later
 * value.
 */
namespace FENLEVIA.BoomThrow.Sound
{
    public enum EffectSound
    {
        MotorRotation,
        GameOver,
        GameResult,
        Combo,
        HoleHit,
        GetNewBoomDice,
        GetNewBoomPopup,
        Backbutton,
        ButtonClick
    }
}

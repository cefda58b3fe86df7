/*
 * An enum of two values, MotorSpeedAdd and TargetScale, numbered 0 and 1.
 */
namespace FENLEVIA.BoomThrow.Ingame
{
    public enum TotalStageDifficulyType
    {
        MotorSpeedAdd,
        TargetScale
    }
}

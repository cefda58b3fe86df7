/*
 * Static values shared across the game; except wallThinSize, which starts at 0.4, each starts at
 * its type's default.
 */
namespace FENLEVIA
{
    public static class GlobalValue
    {
        public static int newBoomId;
        public static bool isImmediatelyGetBoom;
        public static int currInterCount;
        public static bool isGoResult;
        public static bool coinRewardInResultBanner;

        public static float wallThinSize = 0.4f;
    }
}

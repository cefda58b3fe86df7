/*
 * Ranking board choices with fixed values: best score, best combo, or all boards.
 */
namespace FENLEVIA.BoomThrow.Native
{
    public enum RankingBoardType
    {
        bestScore = 0,
        bestCombo = 1,
        showAll = 2
    }
}

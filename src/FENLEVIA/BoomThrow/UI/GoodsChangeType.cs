/*
 * Three fixed-value styles for showing a goods change: count up, punch-scale once, or once.
 */
namespace FENLEVIA.BoomThrow.UI
{
    public enum GoodsChangeType
    {
        CountUp = 0,
        OncePunchScale = 1,
        Once = 2
    }
}

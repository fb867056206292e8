/*
 * Pairs two double values, X and Y, in a value type.
 */
namespace CoverStationDX
{
    internal struct Amount
    {
        public double X { get; set; }

        public double Y { get; set; }
    }
}

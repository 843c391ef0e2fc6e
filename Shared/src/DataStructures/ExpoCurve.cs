/*
 * Holds low and high dual-rate and expo settings as integers.
 */
namespace Shared.DataStructures
{
    public class ExpoCurve
    {
        public int DualRateLow;
        public int DualRateHigh;
        public int ExpoLow;
        public int ExpoHigh;
    }
}

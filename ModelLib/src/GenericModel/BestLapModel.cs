/*
 * Holds four string fields for one best-lap entry, each empty by default rather than null.
 */
namespace ModelLib.GenericModel
{
    public class BestLapModel
    {    
        public string HeatItem { get; set; } = string.Empty;
        public string LapItem { get; set; } = string.Empty;
        public string LapTimerItem { get; set; } = string.Empty;
        public string LapTimerValue { get; set; } = string.Empty;
    }
}

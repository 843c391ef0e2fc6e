namespace AirWare.UI.Views
{
    /// <summary>
    /// One row of the lap list: heat, lap number ("**" for a heat's total), the lap time as shown
    /// and its value in seconds.
    /// </summary>
    public class BestLap
    {
        public string Heat { get; set; }
        public string Lap { get; set; }
        public string LapTimer { get; set; }
        public string LapTimerValue { get; set; }
    }
}

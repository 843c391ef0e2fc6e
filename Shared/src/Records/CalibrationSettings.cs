namespace Shared.Records
{
    /// <summary>
    /// The calibrated range of one analog input; AnalogIndex counts from 1.
    /// </summary>
    public class CalibrationSettings
    {
        public byte AnalogIndex { get; set; }
        public short Min { get; set; }
        public short Neutral { get; set; }
        public short Max { get; set; }
    }
}

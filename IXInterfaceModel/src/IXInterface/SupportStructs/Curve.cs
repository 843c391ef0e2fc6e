namespace IXInterface.SupportStructs
{
    /// <summary>
    /// A curve of up to 17 points, the most either transmitter holds (IX12 7, IX20 17). On the link
    /// the point count and the mode flags share one byte: the low bits hold the count and the high
    /// bits the flags.
    /// </summary>
    public class Curve
    {
        public const byte CURVE_POINTS_MASK = 0x3F;
        public const byte CURVE_FLAGS_MASK = 0xC0;
        public const byte CURVE_SPLINE_ACTIVE = 0x40;
        public const byte CURVE_SHOW_CURVED = 0x80;

        public byte Points { get; set; }
        public bool SplineActive { get; set; }
        public bool ShowCurved { get; set; }
        public short[] X { get; set; } = new short[17];
        public short[] Y { get; set; } = new short[17];

        public Curve Copy()
        {
            Curve copy = (Curve)MemberwiseClone();
            copy.X = (short[])X.Clone();
            copy.Y = (short[])Y.Clone();
            return copy;
        }
    }
}

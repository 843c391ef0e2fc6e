/*
 * Checks ServoRangeMap's conversions between the 2048-step and 4096-step ranges. Positions and
 * pulses must round-trip over their whole range, and full scale must map to full scale rather than
 * to a plain doubling. Speeds and trim steps halve on the way to 2048 and double back, while the
 * trim mode codes pass unchanged.
 */
using IXInterface;
using Xunit;

namespace Tests.IXInterface
{
    public class ServoRangeMapTests
    {
        [Fact]
        public void PositionsSurviveBothWaysAndKeepFullScale()
        {
            // Every position from -1023 to 1023 must come back unchanged, and its 4096-range value
            // must be stable under another round trip.
            for (short v = -1023; v <= 1023; v++)
            {
                short v4096 = ServoRangeMap.To4096(v);
                Assert.Equal(v, ServoRangeMap.To2048(v4096));
                Assert.Equal(v4096, ServoRangeMap.To4096(ServoRangeMap.To2048(v4096)));
            }
            // 1023 maps to 2047, not 2046, so the top of one range meets the top of the other.
            Assert.Equal(2047, ServoRangeMap.To4096(1023));
            Assert.Equal(-1023, ServoRangeMap.To2048(-2047));
            Assert.Equal(0, ServoRangeMap.To2048(0));
        }

        [Fact]
        public void PulsesSurviveBothWaysOverTheirWholeRange()
        {
            // All 2048 pulse values round-trip; 2047 reaches 4095, the top of the wider range.
            for (ushort p = 0; p <= 2047; p++)
            {
                ushort p4096 = ServoRangeMap.PulseTo4096(p);
                Assert.Equal(p, ServoRangeMap.PulseTo2048(p4096));
            }
            Assert.Equal(4095, ServoRangeMap.PulseTo4096(2047));
            Assert.Equal(2047, ServoRangeMap.PulseTo2048(4095));
        }

        [Fact]
        public void SpeedsAndTrimStepsHalveOnTheWayOutAndTrimModeCodesPass()
        {
            Assert.Equal(300, ServoRangeMap.SpeedTo4096(ServoRangeMap.SpeedTo2048(300u)));
            // A trim step of 12 becomes 6 on the way out and comes back as 12.
            Assert.Equal(6, ServoRangeMap.TrimTo2048(12));
            Assert.Equal(12, ServoRangeMap.TrimTo4096(6));
            // 253 and up are fixed-position trim modes, not step sizes.
            Assert.Equal(254, ServoRangeMap.TrimTo2048(254));
            Assert.Equal(255, ServoRangeMap.TrimTo4096(255));
        }
    }
}

/*
 * Checks that a spline curve through (-2047,-1000), (0,0) and (2047,1000) smooths its two full
 * deflections to opposite values.
 */
using IXInterface.SupportStructs;
using Shared.DataStructures;
using Xunit;

namespace Tests.Shared
{
    public class CurveSmootherTests
    {
        [Fact]
        public void BothFullDeflectionsOfAMirroredSplineCurveMirrorEachOther()
        {
            var curve = new Curve { Points = 3, SplineActive = true };
            curve.X[0] = -2047; curve.X[1] = 0; curve.X[2] = 2047;
            curve.Y[0] = -1000; curve.Y[1] = 0; curve.Y[2] = 1000;
            var smoother = new CurveSmoother { Curve = curve };

            // Comparing against the negation tests the symmetry without assuming exact endpoint
            // outputs.
            Assert.Equal(-smoother.Smooth(-2047), smoother.Smooth(2047));
        }
    }
}

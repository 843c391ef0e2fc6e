/*
 * Maps a signed stick position to an output through a user curve held in a Curve, either by
 * straight-line segments between its points or, when SplineActive is set, through a natural cubic
 * spline. Assigning Curve runs UpdateSmooth, which first has csp_poly store segment widths in
 * cspu, second derivatives in cspp and the knot count in points, and then has csp_smoothFillTable
 * sample the spline into smoothedOutput. That order matters because the table fill reads all
 * three. Smooth then either walks the points with cps_curve or interpolates between two table
 * cells in cps_smooth, so a spline lookup does no cubic evaluation per call.
 */
using IXInterface.SupportStructs;
using System;

namespace Shared.DataStructures
{
    public class CurveSmoother
    {
        /// <summary>
        /// Number of intervals in the sampled table: half of them, 128, cover 0..2047 and the other
        /// half cover -2047..0.
        /// </summary>
        public static readonly int EXPO_STEPS = 256;

        private Curve _curve = new Curve();
        /// <summary>
        /// Knot count used by the spline code, set by csp_poly to Curve.Points when that is 3 to 7
        /// and to 3 otherwise; cps_smoothCalc and csp_smoothFillTable read it, so it only holds a
        /// real count after csp_poly has run.
        /// </summary>
        private int points;

		public Curve Curve
		{
			get
			{
				return _curve;
			}
			set
			{
				_curve = value;
                // The tables are rebuilt here only when SplineActive is already set on the
                // assigned curve; otherwise smoothedOutput keeps the previous spline, or its
                // initial zeros if none was built.
                UpdateSmooth();
			}
		}

		/// <summary>
		/// Second derivative of the spline at each knot, solved by csp_poly; the first and last
		/// used entries stay 0, which gives straight ends.
		/// </summary>
		private float[] cspp = new float[7];
        /// <summary>
        /// Width X[i+1] - X[i] of each spline interval, filled by csp_poly and used as the divisor
        /// in csp_s.
        /// </summary>
        private float[] cspu = new float[7];
        /// <summary>
        /// EXPO_STEPS + 1 sample cells, with a padding cell at each end (index 0 and
        /// EXPO_STEPS + 2).
        /// </summary>
        private short[] smoothedOutput = new short[EXPO_STEPS +  3];

        public CurveSmoother()
        {

        }

        /// <summary>
        /// Input and output share one signed scale; the spline path clamps input to ±2047, while
        /// the linear path does not.
        /// </summary>
        public short Smooth(Int16 stickPosition)
        {
            Int16 res = 0;
            if (_curve.SplineActive)
            {
                res = cps_smooth(stickPosition);
            }
            else
            {
                res = cps_curve(stickPosition);
            }
            return res;
        }

        /* Force an update to the cspline + smooth tables */
        /* NOTE: call when you change cspline curves directly via the points table */
        void UpdateSmooth()
        {
            if (_curve.SplineActive)
            {
                csp_poly();
                csp_smoothFillTable();
            }
        }

        /* calculate candidate output position based on current inputs */
        Int16 cps_curve(Int16 input)
        {
            Int16 res;
            // Points picks how many segments are searched; 0, 1 or more than 7 points return the
            // input unchanged.
            byte nPts = _curve.Points;
            if (nPts == 0)
            {
                res = input;
            }
            else if (nPts == 1)
            {
                res = input;
            }
            else if (nPts == 2)
            {
                if (input < _curve.X[1])
                    res = cps_linearInterpolation(input, _curve.X[0], _curve.Y[0], _curve.X[1], _curve.Y[1]);
                else
                    res = cps_linearInterpolation(input, _curve.X[1], _curve.Y[1], _curve.X[2], _curve.Y[2]);
            }
            else if (nPts == 3)
            {
                if (_curve.ShowCurved)
                {
                    if (input < _curve.X[1])
                        res = cps_linearInterpolation(input, _curve.X[0], _curve.Y[0], _curve.X[1], _curve.Y[1]);
                    else
                        res = cps_linearInterpolation(input, _curve.X[1], _curve.Y[1], _curve.X[2], _curve.Y[2]);
                }
                else
                {
                    // Without ShowCurved, three points act as a centre X[1] with separate gains:
                    // the offset from it is scaled by Y[2]/2047 above and Y[0]/2047 below, and
                    // Y[1] is not used. E.g. X[1]=0, Y[2]=1024 and input 2047 give 2047*1024/2047
                    // = 1024.
                    int x = input - _curve.X[1];
                    if (x > 0)
                        res = (Int16)(x * (int)_curve.Y[2] / 2047);
                    else
                        res = (Int16)(x * (int)_curve.Y[0] / 2047);
                }
            }
            else if (nPts == 4)
            {
                // The first X[k] greater than the input selects segment k-1; inputs below X[1]
                // extend the first segment and inputs at or past the last interior point extend
                // the last one, so nothing outside the end points is clamped.
                if (input < _curve.X[1])
                    res = cps_linearInterpolation(input, _curve.X[0], _curve.Y[0], _curve.X[1], _curve.Y[1]);
                else if (input < _curve.X[2])
                    res = cps_linearInterpolation(input, _curve.X[1], _curve.Y[1], _curve.X[2], _curve.Y[2]);
                else
                    res = cps_linearInterpolation(input, _curve.X[2], _curve.Y[2], _curve.X[3], _curve.Y[3]);
            }
            else if (nPts == 5)
            {
                if (input < _curve.X[1])
                    res = cps_linearInterpolation(input, _curve.X[0], _curve.Y[0], _curve.X[1], _curve.Y[1]);
                else if (input < _curve.X[2])
                    res = cps_linearInterpolation(input, _curve.X[1], _curve.Y[1], _curve.X[2], _curve.Y[2]);
                else if (input < _curve.X[3])
                    res = cps_linearInterpolation(input, _curve.X[2], _curve.Y[2], _curve.X[3], _curve.Y[3]);
                else
                    res = cps_linearInterpolation(input, _curve.X[3], _curve.Y[3], _curve.X[4], _curve.Y[4]);
            }
            else if (nPts == 6)
            {
                if (input < _curve.X[1])
                    res = cps_linearInterpolation(input, _curve.X[0], _curve.Y[0], _curve.X[1], _curve.Y[1]);
                else if (input < _curve.X[2])
                    res = cps_linearInterpolation(input, _curve.X[1], _curve.Y[1], _curve.X[2], _curve.Y[2]);
                else if (input < _curve.X[3])
                    res = cps_linearInterpolation(input, _curve.X[2], _curve.Y[2], _curve.X[3], _curve.Y[3]);
                else if (input < _curve.X[4])
                    res = cps_linearInterpolation(input, _curve.X[3], _curve.Y[3], _curve.X[4], _curve.Y[4]);
                else
                    res = cps_linearInterpolation(input, _curve.X[4], _curve.Y[4], _curve.X[5], _curve.Y[5]);
            }
            else if (nPts == 7)
            {
                if (input < _curve.X[1])
                    res = cps_linearInterpolation(input, _curve.X[0], _curve.Y[0], _curve.X[1], _curve.Y[1]);
                else if (input < _curve.X[2])
                    res = cps_linearInterpolation(input, _curve.X[1], _curve.Y[1], _curve.X[2], _curve.Y[2]);
                else if (input < _curve.X[3])
                    res = cps_linearInterpolation(input, _curve.X[2], _curve.Y[2], _curve.X[3], _curve.Y[3]);
                else if (input < _curve.X[4])
                    res = cps_linearInterpolation(input, _curve.X[3], _curve.Y[3], _curve.X[4], _curve.Y[4]);
                else if (input < _curve.X[5])
                    res = cps_linearInterpolation(input, _curve.X[4], _curve.Y[4], _curve.X[5], _curve.Y[5]);
                else
                    res = cps_linearInterpolation(input, _curve.X[5], _curve.Y[5], _curve.X[6], _curve.Y[6]);
            }
            else
                res = input;
            return res;
        }

        // linear interpolation function 
        Int16 cps_linearInterpolation(Int32 input, Int32 x1, Int32 y1, Int32 x2, Int32 y2)
        {
            // The four terms expand to (input - x1) * (y2 - y1), computed in Int32 before the
            // division.
            Int32 res = input;
            res *= y2;
            res -= input * y1;
            res -= x1 * y2;
            res += x1 * y1;
            // guard against divide by zero
            if (x1 != x2)
                res /= (x2 - x1);
            else
                res = 0;
            // Integer division truncates toward zero. E.g. x1=0, y1=0, x2=2047, y2=1024 and input
            // 1000 give 1024000/2047 = 500, plus 0 = 500. When x1 equals x2 the result is y1.
            res += y1;
            return (Int16)res;
        }

        /* read in the smoothed value */
        Int16 cps_smooth(Int16 input)
        {
            // limit the input range to [ -2047 .. 2047 ]
            if (input > 2047)
                input = 2047;
            if (input < -2047)
                input = -2047;
            // compute inputIndex as array index (round to nearest for both positive and negative numbers)
            // 256 points total. 0 for the negative end of the table, 128 for the center, 256 for the positive end
            int inputIndex = (input / 16) + 129;
            // The second cell is always one step further from the centre than the first, so the
            // pair brackets the input on either side of zero; indices stay within 1..257 and the
            // padding cells are not read here.
            int inputIndex2;
            // if input is negative, interpolate j-- for this end
            if (input < 0)
                inputIndex2 = inputIndex - 1;
            // otherwise interpolate j++ for the upper end
            else
                inputIndex2 = inputIndex + 1;

            // Each cell is treated as lying at (index - 129) * 16. E.g. input 2047 uses cells 256
            // and 257 at 2032 and 2048; input -5 uses cells 129 and 128 at 0 and -16.
            Int32 value1 = (inputIndex - 129) * 16;
            Int32 value2 = (inputIndex2 - 129) * 16;
            
            // look up table value and index - 1 (assume these are correctly bounded)
            Int32 temp = smoothedOutput[inputIndex];
            Int32 temp1 = smoothedOutput[inputIndex2];
            input = cps_linearInterpolation(input, value1, temp, value2, temp1);
            return input;
        }

        // compute piecewise polynomial coefficients
        void csp_poly()
        {
            int i;

            float[] r = new float[7];
            float[] q = new float[7];
            for (i = 0; i < 7; i++)
            {
                r[i] = 0;
                q[i] = 0;
                cspp[i] = 0;
                cspu[i] = 0;
            }

            // Fewer than 3 or more than 7 points are solved as three knots, reading X[0..2] and
            // Y[0..2] whatever Points holds.
            switch (_curve.Points)
            {
                case 3:
                    points = 3;
                    break;
                case 4:
                    points = 4;
                    break;
                case 5:
                    points = 5;
                    break;
                case 6:
                    points = 6;
                    break;
                case 7:
                    points = 7;
                    break;
                default:    // handle less than 3 cases as three point
                    points = 3;
                    break;
            }

            for (i = 1; i < (points - 1); i++)
            {
                // Diagonal of the tridiagonal system for the interior knots: twice the span of the
                // two intervals around knot i.
                r[i] = 2 * (_curve.X[i+1] - _curve.X[i-1]);
            }

            for (i = 0; i < (points -1); i++)
            {
                // compute xu_i coefficients
                cspu[i] = _curve.X[i+1] - _curve.X[i];
            }
            // Right-hand side: six times the change in slope across knot i. Equal X values give a
            // zero width here, and float division then yields infinity or NaN rather than an
            // exception.
            for (i = 1; i < (points - 1); i++)
            {
                // compute q_i coefficients
                q[i] = 6.0f * (((float)_curve.Y[i+1] - (float)_curve.Y[i])/cspu[i] - ((float)_curve.Y[i] - (float)_curve.Y[i-1]) /cspu[i-1]);
            }

            // maxima et al algorithm

            // solve the tridiagonal system
            for (i = 1; i < (points - 2); i++)
            {
                // elimination
                q[i+1] = q[i+1] - (q[i] * cspu[i] / r[i]);
                // Forward elimination of the system whose off-diagonal terms are the widths
                // cspu[i]; each row subtracts the scaled previous row from both the right-hand
                // side and the diagonal.
                r[i+1] = r[i+1] - ((cspu[i] * cspu[i]) / r[i]);
            }
            // back substitution
            // set end to straight line (f''(u) = 0)
            cspp[0] = 0;

            // Back substitution from the last interior knot down; its first pass reads cspp[points
            // - 1], which was zeroed above.
            for (i = (points - 2); i >= 1; i--)
            {
                cspp[i] = (q[i] - (cspu[i] * cspp[i+1])) / r[i];
            }
            // Both end knots keep a zero second derivative, making the spline a natural one.
            cspp[points - 1] = 0;
        }

        // helper function we need to allow us to produce a C2-spline (see Marsden's book on splines to know what this family is about)
        float csp_F(float x)
        {
            // F(t) is zero at t = 0 and t = 1, so the curvature term in csp_s vanishes at the
            // knots and the spline passes exactly through Y[i] and Y[i+1].
            return x * x * x - x;
        }

        /* evaluate interpolant at v */
        float csp_s(int i, float v)
        {
            // evaluate interpolant at v
            // two-point scaling for v within interval [x_i, x_i+1]
            float t = (v - (float)_curve.X[i]) / cspu[i];
            // A linear blend of the two knot values plus cspu[i]^2/6 times the curvature
            // correction weighted by the second derivatives at both ends; t outside 0..1
            // extrapolates the same cubic.
            return t * _curve.Y[i + 1] + (1  - t) * _curve.Y[i] + ((cspu[i] * cspu[i]) * (csp_F(t) * cspp[i + 1] + csp_F (1 - t) * cspp[i])) / 6;
        }

        // computes piecewise cubic spline
        Int16 cps_smoothCalc(Int16 input)
        {
            float output = 0;
            Int16 i = 0;
            bool found = false;
            // Picks the interval whose right knot is the first interior X above the input; inputs
            // below X[1] use interval 0.
            for (i = 1; i < (points - 1); i++)
            {
                if (input < (_curve.X[i]))
                {
                    found = true;
                    output = csp_s(i - 1, input);
                    break;
                }
            }
            // With no match the loop ends at i = points - 1, so the last interval, points - 2, is
            // extended past X[points - 2].
            if (!found)
                output = (Int16)csp_s(i - 1, input);
            // output is float, make rounded output
            if (output > 0)
                output = output + 0.5f;
            else
                output = output - 0.5f;

            return (Int16)output;
        }

        void csp_smoothFillTable()
        {
            // Step runs 0..128 inclusive, filling the centre cell 129 twice with the value at 0,
            // and 128 cells on each side.
            for (Int16 step = 0; step <= EXPO_STEPS / 2; step++)
            {
                // Sample positions are 2047*step/128, truncated by the Int16 cast; e.g. step 64
                // gives 1023.5, sampled at 1023 and stored in cell 193.
                float xx = ((float)2047 * step / (EXPO_STEPS / 2));
				smoothedOutput[(EXPO_STEPS / 2) + 1 + step] = cps_smoothCalc((Int16)xx);
				xx = ((float)-2047 * step / (EXPO_STEPS / 2));
				smoothedOutput[(EXPO_STEPS / 2) + 1 - step] = cps_smoothCalc((Int16)xx);
            }
            // wraparound end-conditions
			smoothedOutput[1] = _curve.Y[0];
			// Cells 1 and 257 hold the spline at ±2047 from the loop and are overwritten with the
			// first and last knot values.
			smoothedOutput[(EXPO_STEPS  +1 )] = _curve.Y[points - 1];
			// Copies the end values into the padding cells at 0 and 258.
			smoothedOutput[0] = smoothedOutput[1];
			smoothedOutput[EXPO_STEPS+2] = smoothedOutput[EXPO_STEPS+1];
		}

    }
}

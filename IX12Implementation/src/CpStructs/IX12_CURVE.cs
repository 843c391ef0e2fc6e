/*
 * Holds one seven-point curve and moves it between a 30-byte layout, the model interface, the
 * shared SupportStructs.Curve and JSON. A single byte, points, carries the point count in its low
 * bits and the spline and show-curved flags in its high bits. Points, CurveMode, SplineActive and
 * ShowCurved each read or rewrite only their own share of that byte. Point values go through
 * ServoRangeMap.To2048 when written to bytes and To4096 when read back, so the X and Y arrays hold
 * values on the To4096 side. The Augment object is kept with the curve but is not part of the byte
 * layout.
 */
using System.Collections.Generic;
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using IXInterface.SupportStructs;
using Newtonsoft.Json.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_CURVE : IXInterface.CPComms.ICPStruct, IXInterface.Model.ICurve {

        private byte spare1;
	
        /// <summary>
        /// Two single bytes plus seven X and seven Y values of two bytes each: 2 + 14 + 14 = 30.
        /// </summary>
        public int NumBytes()
        {
            return 30;
        }

        /// <summary>
        /// The copy is rebuilt from ToBytes. Its X and Y are therefore each value after To2048
        /// followed by To4096. Its Augment is the new default object from the field initializer,
        /// not this instance's.
        /// </summary>
        public IXInterface.CPComms.ICPStruct Copy()
        {
            IX12_CURVE tmp = new IX12_CURVE();
            tmp.FromBytes(ToBytes(), 0);
            return tmp;
        }

        public byte[] ToBytes()
        {
            int i;
            List<byte> ret = new List<byte>();

            // The raw byte goes out with the count and the flags together.
            ret.Add(points);
            ret.Add(spare1);
            // Always writes exactly seven X entries and seven Y entries, so both arrays need at
            // least seven elements.
            for (i = 0; i < 7; ++i)
            {
                short tmp = ServoRangeMap.To2048((short)X[i]);
                ret.AddRange(System.BitConverter.GetBytes(tmp));
            }
            for (i = 0; i < 7; ++i)
            {
                short tmp = ServoRangeMap.To2048((short)Y[i]);
                ret.AddRange(System.BitConverter.GetBytes(tmp));
            }
            
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int i;
            int iter = start;

            points = bytes[iter];
            iter++;
            spare1 = bytes[iter];
            iter++;
            for (i = 0; i < 7; ++i)
            {
                X[i] = ServoRangeMap.To4096(System.BitConverter.ToInt16(bytes, iter));
                iter += 2;
            }
            for (i = 0; i < 7; ++i)
            {
                Y[i] = ServoRangeMap.To4096(System.BitConverter.ToInt16(bytes, iter));
                iter += 2;
            }

            return iter;
        }

        public IXInterface.Model.ICurve Clone() { return (IXInterface.Model.ICurve)Copy(); }
        /// <summary>
        /// Setting Points keeps the current flag bits and ORs in the new count: with points at 0x45
        /// (spline flag plus 5), Points = 7 gives 0x47. CurveMode works the other way round,
        /// keeping the count bits and ORing in the new flags.
        /// </summary>
        public uint Points { get { return (uint)points & (uint)Curve.CURVE_POINTS_MASK; } set { byte pts = (byte)(points & Curve.CURVE_FLAGS_MASK); points = (byte)(value | pts); } }
        public uint CurveMode { get { return (uint)points & (uint)Curve.CURVE_FLAGS_MASK; } set { byte pts = (byte)(points & Curve.CURVE_POINTS_MASK); points = (byte)(value | pts); } }
        public int[] XValues { get { return X; } set { X = value; } }
        public int[] YValues { get { return Y; } set { Y = value; } }
        [Newtonsoft.Json.JsonIgnore]
        public IAugment Augment { get { return augment; } set { augment = (IX12_AUGMENT)value; } }

        /// <summary>
        /// Copies Math.Min(X.Length, 17) points, which is 7 with the default arrays; entries 7 to
        /// 16 of the result stay zero.
        /// </summary>
        public IXInterface.SupportStructs.Curve ToSupportCurve()
        {
            Curve tmp = new Curve();
            tmp.Points = (byte)Points;
            tmp.ShowCurved = ShowCurved;
            tmp.SplineActive = SplineActive;
            for (int ii = 0; ii < System.Math.Min(X.Length, tmp.X.Length); ++ii)
            {
                tmp.X[ii] = (short)X[ii];
                tmp.Y[ii] = (short)Y[ii];
            }

            return tmp;
        }

        /// <summary>
        /// Points is assigned first, and then each flag is set or cleared explicitly. The flag bits
        /// therefore end up matching the source's two booleans.
        /// </summary>
        public void FromSupportCurve(Curve curve)
        {
            if (curve == null)
            {
                return;
            }
            Points = curve.Points;
            ShowCurved = curve.ShowCurved;
            SplineActive = curve.SplineActive;
            for (int ii = 0; ii < System.Math.Min(X.Length, curve.X.Length); ++ii)
            {
                X[ii] = curve.X[ii];
                Y[ii] = curve.Y[ii];
            }
        }

        /// <summary>
        /// The flag bits still reach JSON through CurveMode, which Deserialize reads back.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool SplineActive
        {
            get { return (points & Curve.CURVE_SPLINE_ACTIVE) == Curve.CURVE_SPLINE_ACTIVE; }
            set
            {
                if (value)
                {
                    points |= Curve.CURVE_SPLINE_ACTIVE;
                }
                else
                {
                    // Clears only this bit: ~0x40 as a byte is 0xBF, which leaves the count and
                    // the other flag as they were.
                    points &= unchecked((byte)~Curve.CURVE_SPLINE_ACTIVE);
                }
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public bool ShowCurved
        {
            get { return (points & Curve.CURVE_SHOW_CURVED) == Curve.CURVE_SHOW_CURVED; }
            set
            {
                if (value)
                {
                    points |= Curve.CURVE_SHOW_CURVED;
                }
                else
                {
                    points &= unchecked((byte)~Curve.CURVE_SHOW_CURVED);
                }
            }
        }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            // Every key is read with the property's current value as the fallback argument.
            Points = obj["Points"].GetUIntVal(Points);

            int i;

            // If the key is missing the result is null and X is left untouched. A token that is
            // present but is not an array makes this cast throw. Only the first Min(array count,
            // array length) entries are replaced, so a short array changes just the leading
            // points.
            JArray array = (JArray)obj["XValues"];
            if (array != null)
            {
                int len = System.Math.Min(array.Count, XValues.Length);
                for (i = 0; i < len; ++i)
                {
                    int val = array[i].GetIntVal(XValues[i]);
                    // When convert4096 is set, the JSON number is treated like a byte-layout value
                    // and passed through To4096, just as FromBytes does.
                    XValues[i] = convert4096 ? IXInterface.ServoRangeMap.To4096((short)val) : val;
                }
            }

            array = (JArray)obj["YValues"];
            if (array != null)
            {
                int len = System.Math.Min(array.Count, YValues.Length);
                for (i = 0; i < len; ++i)
                {
                    int val = array[i].GetIntVal(YValues[i]);
                    YValues[i] = convert4096 ? IXInterface.ServoRangeMap.To4096((short)val) : val;
                }
            }

            CurveMode = obj["CurveMode"].GetUIntVal(CurveMode);
        }

        /// <summary>
        /// Defaults to 5 points with both flags clear. X and Y below start with five evenly spaced
        /// values from -2047 to 2047, followed by two zeros.
        /// </summary>
        private byte points = 5;
        private IX12_AUGMENT augment = new IX12_AUGMENT();
        private int[] X = new int[] { -2047, -1023, 0, 1023, 2047, 0, 0 };
        private int[] Y = new int[] { -2047, -1023, 0, 1023, 2047, 0, 0 };
    }
}

using IXInterface.SupportStructs;

namespace Shared.DataStructures
{
    /// <summary>
    /// A servo's balance curve with no balance: 7 points spread evenly over the servo range
    /// 0-4095, each Y on its X.
    /// </summary>
    public class BalanceCurve : Curve
    {
        public const byte NumPoints = 7;
        public const short MaxValue = 4095;

        public BalanceCurve()
        {
            Points = NumPoints;
            for (var i = 0; i < NumPoints; i++)
            {
                X[i] = Y[i] = (short)(i * MaxValue / (NumPoints - 1));
            }
        }
    }
}

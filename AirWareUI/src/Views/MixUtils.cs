using Android.Content;
using IXInterface.Constants;
using IXInterface.Model;
using IXInterface.SupportStructs;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Names and defaults of the programmable mixes, shared by the mixing list and the mix screens.
    /// </summary>
    public static class MixUtils
    {
        /// <summary>
        /// The default name of a mix: the programmable mix title and the mix number from 1.
        /// </summary>
        public static string GetDefaultMixName(DEVID mixId)
        {
            return $"{Android.App.Application.Context.GetString(Resource.String.Programmable_Mix)} {mixId - DEVID.MIX1 + 1}";
        }

        /// <summary>
        /// The mix's own name, or its default name while it has none.
        /// </summary>
        public static string GetMixName(IPMix mix, DEVID mixId)
        {
            return string.IsNullOrEmpty(mix.MixName) ? GetDefaultMixName(mixId) : mix.MixName;
        }

        /// <summary>
        /// A new mix's curve: three points over the whole input range (left end, offset, right end)
        /// with both rates and the offset at 0, so the mix moves nothing until it is set.
        /// </summary>
        public static Curve DefaultMixCurve()
        {
            var curve = new Curve { Points = 3 };
            curve.X[0] = -2047;
            curve.X[2] = 2047;
            return curve;
        }

        /// <summary>
        /// Puts every curve of the mix back to the default curve, kept normal or curved as the mix
        /// type (MixingListView.NormalMix or CurveMix) says. Source, target and switches stay.
        /// </summary>
        public static void ResetPMix(Context context, IPMix mix, int mixType)
        {
            var curve = DefaultMixCurve();
            curve.ShowCurved = mixType != MixingListView.NormalMix;
            foreach (var mixCurve in mix.Curve)
            {
                mixCurve.FromSupportCurve(curve);
            }
        }
    }
}

/*
 * Internal two-value direction: Horizontal is 0, Vertical is 1.
 */
using Android.Content;
using Android.Util;
using Android.Graphics;
using Android.Runtime;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace AirWare.UI.Controls
{
    internal enum Orientation
    {
        Horizontal,
        Vertical
    }
}

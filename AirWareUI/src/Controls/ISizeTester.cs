/*
 * Callback given a suggested size and the available RectF space, returning an int.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace AirWare.UI.Controls
{
    public interface ISizeTester
    {
        int OnTestSize(int suggestedSize, RectF availableSpace);
    }
}

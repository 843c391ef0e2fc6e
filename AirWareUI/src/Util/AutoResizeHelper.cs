using System;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace AirWare.UI.Util
{
    /// <summary>
    /// Fits a text view's text to its width. When IsDynamic is set, each adjustment picks the
    /// largest size from maxTextSize down to minTextSize (pixels) at which the text fits in
    /// maxLines lines.
    /// </summary>
    public class AutoResizeHelper
    {
        public TextView targetControl { get; set; }
        public float maxTextSize { get; set; }
        public float minTextSize { get; set; }
        public int maxLines { get; set; } = 1;
        public bool IsDynamic { get; set; }

        public void AdjustTextSizeIfRequired()
        {
            if (!IsDynamic || targetControl == null)
            {
                return;
            }
            int width = targetControl.Width - targetControl.PaddingLeft - targetControl.PaddingRight;
            if (width <= 0)
            {
                return;
            }

            var paint = new Paint();
            float size = maxTextSize;
            while (size > minTextSize)
            {
                paint.TextSize = size;
                if (paint.MeasureText(targetControl.Text) <= width * maxLines)
                {
                    break;
                }
                size -= 1;
            }
            targetControl.SetTextSize(ComplexUnitType.Px, Math.Max(size, minTextSize));
        }
    }
}

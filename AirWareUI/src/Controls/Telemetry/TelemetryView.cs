/*
 * Base class for telemetry widgets: holds the context, the size last recorded and a
 * theme-dependent text color, and gives subclasses text measuring and width-fitted truncation.
 * Subclasses implement ProcessTelemetry and record _width and _height in their size handling,
 * which TruncateText reads.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Color = Android.Graphics.Color;

namespace AirWare.UI.Controls.Telemetry
{
    //This class provides the base class for thye various Telemetrry views
    public abstract class TelemetryView : View
    {
        // ReSharper disable once IdentifierTypo
        protected int _width;
        protected int _height;
        protected readonly Context _context;
        protected int _txtColor;

        public Size MinimumSize { get; protected set; }
        public Color TextColor { get => GetColor(_txtColor); }

        //this is the main method 
        public abstract bool ProcessTelemetry();

        public TelemetryView(Context context) : base(context)
        {
            _context = context;
            // Until a subclass records a real size, truncation measures against this 10 px width.
            _width = 10;
            _height = 10;
            MinimumSize = null;
            _txtColor = Globals.Theme == AppTheme.Light ? Resource.Color.DarkGrey : Resource.Color.White;
        } // TelemetryView

        public TelemetryView(Context context, IAttributeSet attrset) : base(context, attrset)
        {
            _context = context;
            _width = 10;
            _height = 10;
            MinimumSize = null;
            _txtColor = Globals.Theme == AppTheme.Light ? Resource.Color.DarkGrey : Resource.Color.White;
        } // TelemetryView

        protected Color GetColor(int resource)
        {
            return AirWare.UI.Util.Utils.GetColor(_context, resource);
        }

        /// <summary>
        /// Returns a new Rect on each call; the caller owns it and may dispose it.
        /// </summary>
        protected Rect GetTextBounds(string text, Paint paint)
        {
            var r = new Rect();
            paint.GetTextBounds(text, 0, text.Length, r);
            return r;
        }

        /// <summary>
        /// Shortens text until it plus "..." fits in the width less padding on both sides. The
        /// first cut drops three characters and later cuts one each, measuring each candidate with
        /// the dots added. Text that already fits is left unchanged, and a zero width skips the
        /// check.
        /// </summary>
        protected void TruncateText(ref string text, int padding, Paint paint)
        {
            if (_width == 0)
            {
                return;
            }

            var maxWidth = _width - 2 * padding;

            var bounds = GetTextBounds(text, paint);
            if (bounds.Width() > maxWidth)
            {
                var charsToDelete = 3;
                string trimmedText = text;
                while (bounds.Width() > maxWidth && trimmedText.Length - charsToDelete >= 0)
                {
                    trimmedText = trimmedText.Substring(0, trimmedText.Length - charsToDelete);
                    var textWithDots = trimmedText + "...";
                    charsToDelete = 1;

                    bounds = GetTextBounds(textWithDots, paint);
                }
                text = trimmedText + "...";
            }
        }
    }
}

using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Colour field picked by touch: across the width the hue runs from 0 to 360 degrees, down the
    /// height the lightness runs from white through the full colour to black, at full
    /// saturation. ColorChanged is raised while the finger moves and ColorChangeDone when it
    /// lifts.
    /// </summary>
    public class HslColorPicker : View
    {
        private readonly Paint _markerPaint = new Paint { Color = Color.White, StrokeWidth = 3 };
        private float _hue;
        private float _lightness = 0.5f;

        public Color Color { get; private set; } = Color.Red;

        public event EventHandler ColorChanged;
        public event EventHandler ColorChangeDone;

        public HslColorPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Moves the marker to the colour's hue and lightness; raises no event.
        /// </summary>
        public void SetColor(Color color)
        {
            Color = color;
            float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f;
            float max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
            _lightness = (max + min) / 2;
            var hsv = new float[3];
            Color.ColorToHSV(color, hsv);
            _hue = hsv[0];
            Invalidate();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (Width <= 0 || Height <= 0)
                return false;
            _hue = 360f * Math.Max(0, Math.Min(1, e.GetX() / Width));
            _lightness = 1f - Math.Max(0, Math.Min(1, e.GetY() / Height));
            Color = FromHsl(_hue, _lightness);
            Invalidate();
            ColorChanged?.Invoke(this, EventArgs.Empty);
            if (e.Action == MotionEventActions.Up)
            {
                ColorChangeDone?.Invoke(this, EventArgs.Empty);
            }
            return true;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            float x = _hue / 360f * Width, y = (1f - _lightness) * Height;
            canvas.DrawLine(x - 10, y, x + 10, y, _markerPaint);
            canvas.DrawLine(x, y - 10, x, y + 10, _markerPaint);
        }

        private static Color FromHsl(float hue, float lightness)
        {
            float chroma = (1 - Math.Abs(2 * lightness - 1));
            float x = chroma * (1 - Math.Abs(hue / 60f % 2 - 1));
            float m = lightness - chroma / 2;
            float r = 0, g = 0, b = 0;
            switch ((int)(hue / 60) % 6)
            {
                case 0: r = chroma; g = x; break;
                case 1: r = x; g = chroma; break;
                case 2: g = chroma; b = x; break;
                case 3: g = x; b = chroma; break;
                case 4: r = x; b = chroma; break;
                default: r = chroma; b = x; break;
            }
            return Color.Argb(255, (int)((r + m) * 255), (int)((g + m) * 255), (int)((b + m) * 255));
        }
    }
}

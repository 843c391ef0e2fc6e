/*
 * Renders a horizontal bar gauge from cached bitmaps. Initialize prepares the title position, the
 * min and max label text and the reserved label space. OnSizeChanged rebuilds the foreground
 * (gradient or solid colour), background, shape-mask and style-overlay bitmaps, while SetStyle
 * rebuilds only the overlay. DrawShape composites these layers on each draw, cutting the
 * foreground to a width that follows Value. _foregroundPaint is shared: OnSizeChanged sets its
 * colour, and the same paint draws the masks, the overlays and the final bitmap.
 */
using System;
using Android.Content;
using Android.Graphics;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Controls.Telemetry
{
    internal class LinearGauge : Gauge
    {
        protected const bool _drawOutline = false;
        private const int _verticalSegmentWidth = 4;
        private const int _verticalSegmentGap = 4;
        private const int _meteredSegmentGap = 2;
        private const int _meteredSegmentCount = 6;

        protected int _minLabelSpace;
        protected int _textTopPad;
        protected int _textBottomPad;
        protected string _minValueText;
        protected string _maxValueText;
        protected Bitmap _backgroundBitmap;
        protected Bitmap _foregroundBitmap;
        protected Bitmap _overlayBitmap;
        protected Bitmap _shapeMaskBitmap;
        protected Android.Graphics.Path _path;

        protected LinearGauge(Context context) :
            base(context)
        {
            Initialize();
        }

        protected LinearGauge(Context context, Shared.ViewModels.SensorGaugeModel gaugeModel, bool inPreviewMode) :
            base(context, gaugeModel, inPreviewMode)
        {
            Initialize();
        }

        /// <summary>
        /// In preview mode no text is prepared and the label space stays at one padding. Otherwise
        /// the label space is both half-paddings plus the minimum text size, so a padding of 16
        /// gives 8 + 8 + _minTextSize.
        /// </summary>
        private void Initialize()
        {
            _path = new Android.Graphics.Path();
            _backgroundBitmap = null;
            _foregroundBitmap = null;
            _overlayBitmap = null;
            _shapeMaskBitmap = null;

            _minLabelSpace = _padding;
            if (!_inPreviewMode)
            {
                using var titleBounds = GetTextBounds(_titleText, _titleTextPaint);
                _titlePoint.X = _padding;
                _titlePoint.Y = _padding + titleBounds.Height();
                _minValueText = GetFormattedValue(_minValue) + " " + _unit;
                _maxValueText = GetFormattedValue(_maxValue) + " " + _unit;
                _textTopPad = _padding / 2;
                _textBottomPad = _padding / 2;
                _minLabelSpace = _textBottomPad + _textTopPad + _minTextSize;
            }
        }

        /// <summary>
        /// Each bitmap may still be null if the view was never sized.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _backgroundBitmap?.Dispose();
            _foregroundBitmap?.Dispose();
            _overlayBitmap?.Dispose();
            _shapeMaskBitmap?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Other styles keep the last overlay bitmap, which DrawShape ignores when the style is
        /// None.
        /// </summary>
        public override void SetStyle(GaugeOverlayStyle style)
        {
            _style = style;
            if (_style == GaugeOverlayStyle.VerticalSegment)
            {
                MakeVerticalSegmentOverlay();
            }
            else if (_style == GaugeOverlayStyle.Metered)
            {
                MakeSegmentedOverlay();
            }
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            // Each resize replaces these bitmaps, so the old ones are released first.
            _foregroundBitmap?.Dispose();
            _backgroundBitmap?.Dispose();
            _shapeMaskBitmap?.Dispose();

            _foregroundBitmap = MakeBitmap();
            _backgroundBitmap = MakeBitmap();
            _shapeMaskBitmap = MakeBitmap();

            using var foregroundCanvas = new Canvas(_foregroundBitmap);
            using var backgroundCanvas = new Canvas(_backgroundBitmap);
            using var shapeMaskCanvas = new Canvas(_shapeMaskBitmap);

            // With two or more colours the gradient runs left to right across the graph. The null
            // positions array spreads the colours evenly.
            if (_gaugeModel != null && _gaugeModel.Colors.Length > 1)
            {
                using var paint = new Paint(PaintFlags.AntiAlias);
                var shader = new LinearGradient(_graphArea.Left, _graphArea.Top, _graphArea.Right, _graphArea.Top, _gaugeModel.Colors, null, Shader.TileMode.Mirror);
                paint.SetShader(shader);
                foregroundCanvas.DrawRect(_graphArea, paint);
            }
            else
            {
                // With no model or no colours the default colour is used, otherwise the first
                // colour. This changes _foregroundPaint for every later draw that uses it.
                if (_gaugeModel == null || _gaugeModel.Colors.Length == 0)
                {
                    _foregroundPaint.Color = new Color((int)_defaultColor);
                }
                else if (_gaugeModel.Colors.Length > 0)
                {
                    _foregroundPaint.Color = new Color(_gaugeModel.Colors[0]);
                }
                foregroundCanvas.DrawRect(_graphArea, _foregroundPaint);
            }

            backgroundCanvas.DrawRect(_graphArea, _backgroundPaint);
            shapeMaskCanvas.DrawPath(_path, _foregroundPaint);

            if (_style == GaugeOverlayStyle.VerticalSegment)
            {
                MakeVerticalSegmentOverlay();
            }
            else if (_style == GaugeOverlayStyle.Metered)
            {
                MakeSegmentedOverlay();
            }
            base.OnSizeChanged(w, h, oldw, oldh);
        }

        /// <summary>
        /// The graph rectangle is cut to the filled fraction. For example, _width 200 at 0.374
        /// gives Round(74.8) = 75 pixels. Out-of-range percents are clamped so the width stays
        /// between 0 and _width.
        /// </summary>
        protected Rect MakeScaledMask()
        {
            float percent = GetRangePercent(Value);
            Rect rect = new Rect(_padding, _padding, _padding + _width, _padding + _height);
            int newR = (int)Math.Round(_width * percent);
            if (newR > _width)
            {
                newR = _width;
            }
            else if (newR < 0)
            {
                newR = 0;
            }

            rect.Right = rect.Left + newR;
            return rect;
        }

        /// <summary>
        /// Draws six equal segments with 2-pixel gaps. A 200-pixel graph loses 10 pixels to the
        /// gaps and gets (200 - 10) / 6 = 31-pixel segments, so integer division leaves a remainder
        /// unfilled.
        /// </summary>
        protected void MakeSegmentedOverlay()
        {
            int totalGap = _meteredSegmentGap * (_meteredSegmentCount - 1);
            int width = (_graphArea.Width() - totalGap) / _meteredSegmentCount;
            _overlayBitmap?.Dispose();
            _overlayBitmap = MakeBitmap();
            using var canvas = new Canvas(_overlayBitmap);
            // The first segment is drawn before the loop, so a counter starting at 1 adds five
            // more segments.
            int i = 1;
            var rect = new Rect(_graphArea.Left, _graphArea.Top, _graphArea.Left + width, _graphArea.Bottom);
            canvas.DrawRect(rect, _foregroundPaint);
            do
            {
                rect.Left = rect.Right + _meteredSegmentGap;
                rect.Right = i < _meteredSegmentCount ? rect.Left + width : _graphArea.Right;
                i++;
                canvas.DrawRect(rect, _foregroundPaint);
            } while (i < _meteredSegmentCount);
        }

        /// <summary>
        /// Tiles 4-pixel bars 8 pixels apart. The do-while draws at least one bar and stops once a
        /// bar would start at or past the right edge, so the last bar may overhang that edge.
        /// </summary>
        protected void MakeVerticalSegmentOverlay()
        {
            var rect = new Rect(_graphArea.Left, _graphArea.Top, _graphArea.Left + _verticalSegmentWidth, _graphArea.Bottom);
            int increment = (_verticalSegmentWidth + _verticalSegmentGap);

            _overlayBitmap?.Dispose();
            _overlayBitmap = MakeBitmap();
            using var canvas = new Canvas(_overlayBitmap);
            do
            {
                canvas.DrawRect(rect, _foregroundPaint);
                rect.Left += increment;
                rect.Right += increment;
            } while (rect.Left < _graphArea.Right);
        }

        /// <summary>
        /// A temporary bitmap holds just the filled rectangle. The Mask and Union chain then
        /// combines it with the foreground, background, shape mask and, unless the style is None,
        /// the overlay.
        /// </summary>
        protected void DrawShape(Canvas canvas)
        {

            Rect mask = MakeScaledMask();
            var tempMask = MakeBitmap();
            using (var tempCanvas = new Canvas(tempMask))
            {
                tempCanvas.DrawRect(mask, _foregroundPaint);
            }

            var one = Mask(_foregroundBitmap, tempMask);
            var two = Union(one, _backgroundBitmap);
            var three = Mask(two, _shapeMaskBitmap);

            if (_style == GaugeOverlayStyle.None)
            {
                canvas.DrawBitmap(three, 0, 0, _foregroundPaint);
            }
            else
            {
                using var four = Mask(three, _overlayBitmap);
                canvas.DrawBitmap(four, 0, 0, _foregroundPaint);
            }

            // The intermediate bitmaps are created on each draw and must be released here.
            tempMask.Dispose();
            one.Dispose();
            two.Dispose();
            three.Dispose();
        }
    }
}

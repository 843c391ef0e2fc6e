/*
 * Base class for arc gauges that fill a pie slice from _startAngle, with a sweep that follows
 * Value. Subclasses set the angles, arc rectangle, centre, paths and background bitmap, then call
 * its OnSizeChanged. That method builds the foreground bitmap (solid or sweep gradient) and a
 * wedge overlay for the current style. DrawShape composites these layers and strokes the outline
 * path on top.
 */
using Android.Content;
using Android.Graphics;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Controls.Telemetry
{
    internal class RadialGauge : Gauge
    {
        protected const bool _drawOutline = false;

        private const int _minorGridBlockAngle = 1;
        private const int _minorGridGapAngle = 1;
        private const int _majorGridBlockAngle = 12;
        private const int _majorGridGapAngle = 1;

        protected int _endAngle;
        protected int _minLabelSpace;
        protected int _startAngle;
        protected int _sweep;
        protected string _minValueText;
        protected string _maxValueText;
        protected Bitmap _backgroundBitmap;
        protected Bitmap _foregroundBitmap;
        protected Bitmap _overlayBitmap;
        protected Paint _outlinePaint;
        protected Android.Graphics.Path _fillPath;
        protected Android.Graphics.Path _outlinePath;
        protected Android.Graphics.Point _radialCenter;
        protected RectF _viewableMask;
        protected RectF _arcRectangle;

        protected RadialGauge(Context context) :
            base(context)
        {
            Initialize();
        }

        protected RadialGauge(Context context, Shared.ViewModels.SensorGaugeModel gaugeModel, bool inPreviewMode) :
            base(context, gaugeModel, inPreviewMode)
        {
            Initialize();
        }

        /// <summary>
        /// _arcRectangle is not created here and stays null until a subclass assigns it.
        /// MakeGridOverlay checks for that null.
        /// </summary>
        private void Initialize()
        {
            _viewableMask = new RectF();
            _backgroundBitmap = null;
            _foregroundBitmap = null;
            _overlayBitmap = null;
            _fillPath = new Android.Graphics.Path();
            _outlinePath = new Android.Graphics.Path();
            _radialCenter = new Android.Graphics.Point();

            // A label space of zero here; subclasses may replace it.
            _minLabelSpace = 0;
            if (!_inPreviewMode)
            {
                using var titleBounds = GetTextBounds(_titleText, _titleTextPaint);
                _titlePoint.X = _padding;
                _titlePoint.Y = _padding + titleBounds.Height();
                _minValueText = GetFormattedValue(_minValue) + " " + _unit;
                _maxValueText = GetFormattedValue(_maxValue) + " " + _unit;
            }

            _outlinePaint = new Paint(PaintFlags.AntiAlias);
            _outlinePaint.Color = GetColor(Resource.Color.Black);
            _outlinePaint.SetStyle(Paint.Style.Stroke);
            _outlinePaint.StrokeWidth = 2;
        }

        protected override void Dispose(bool disposing)
        {
            _backgroundBitmap?.Dispose();
            _foregroundBitmap?.Dispose();
            _overlayBitmap?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// _graphArea and _radialCenter must already be set, because the foreground gradient is
        /// drawn and centred with them.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            MakeForeground();
            MakeGridOverlay();
            base.OnSizeChanged(w, h, oldw, oldh);
        }

        /// <summary>
        /// The sweep wraps into 0 to 360, so start 300 and end 60 give -240 + 360 = 120.
        /// </summary>
        protected void SetAngles(int start, int end)
        {
            _startAngle = start;
            _endAngle = end;
            _sweep = _endAngle - _startAngle;

            if (_sweep < 0)
            {
                _sweep += 360;
            }
        }

        /// <summary>
        /// The slice angle is truncated, so a sweep of 90 at 0.5 gives a 45-degree pie slice sized
        /// by _arcRectangle.
        /// </summary>
        protected Bitmap MakeScaledMask()
        {
            float percent = GetRangePercent(Value);
            int newS = (int)(_sweep * percent);

            Bitmap retVal = MakeBitmap();
            using (var radialCanvas = new Canvas(retVal))
            {
                radialCanvas.DrawArc(_arcRectangle, (float)_startAngle, (float)newS, true, _foregroundPaint);
            }
            return retVal;
        }

        /// <summary>
        /// SweepGradient positions are fractions of a full turn from 0 degrees. Two colours use the
        /// start and end angles, so 180 and 270 give 0.5 and 0.75. A wrapped range uses 0, half the
        /// sweep, the sweep and 1, relying on the rotation in MakeForeground. Otherwise a middle
        /// stop is added, giving 0.5, 0.625 and 0.75.
        /// </summary>
        private float[] MakeGradientPositions()
        {
            if (_gaugeModel.Colors.Length == 2)
            {
                return new float[] { _startAngle / 360f, _endAngle / 360f };
            }

            if (_endAngle < _startAngle)
            {
                return new float[] { 0, (_sweep / 2f) / 360f, _sweep / 360f, 1f };
            }

            int largestAngle = _startAngle + (_sweep / 2);
            if (largestAngle > 360)
            {
                largestAngle -= 360;
            }
            return new float[] { _startAngle / 360f, largestAngle / 360f, _endAngle / 360f };
        }

        private void MakeForeground()
        {
            _foregroundBitmap?.Dispose();
            _foregroundBitmap = MakeBitmap();

            using var fgCanvas = new Canvas(_foregroundBitmap);

            // With no model or no colours, or with a single colour, the whole graph area is filled
            // solid and no gradient is built.
            if (_gaugeModel == null || _gaugeModel.Colors.Length == 0)
            {
                _foregroundPaint.Color = new Color((int)_defaultColor);
                fgCanvas.DrawRect(_graphArea, _foregroundPaint);
                return;
            }

            if (_gaugeModel.Colors.Length == 1)
            {
                _foregroundPaint.Color = new Color(_gaugeModel.Colors[0]);
                fgCanvas.DrawRect(_graphArea, _foregroundPaint);
                return;
            }

            // The colour array matches the position count: extra model colours are dropped and
            // missing ones are filled with black.
            var positions = MakeGradientPositions();
            int[] colors = new int[positions.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = i < _gaugeModel.Colors.Length ? _gaugeModel.Colors[i] : (int)Color.Black;
            }

            using var sweepPaint = new Paint(PaintFlags.AntiAlias);
            var rotationMatrix = new Matrix();
            // Only the wrapped case rotates the shader by the start angle, so that its zero
            // position lines up with the start of the arc.
            if (_endAngle < _startAngle)
            {
                rotationMatrix.PostRotate(_startAngle, _radialCenter.X, _radialCenter.Y);
            }
            var sweepShader = new SweepGradient(_radialCenter.X, _radialCenter.Y, colors, positions);
            sweepShader.SetLocalMatrix(rotationMatrix);
            sweepPaint.SetShader(sweepShader);
            fgCanvas.DrawRect(_graphArea, sweepPaint);
        }

        /// <summary>
        /// Draws wedges of blockAngle with a 1-degree gap until the sweep is used up. Over 90
        /// degrees, VerticalSegment draws 45 one-degree wedges, and Metered steps 13 degrees to
        /// draw 7 wedges, the last ending at 270.
        /// </summary>
        private void MakeGridOverlay()
        {
            if (_arcRectangle == null)
            {
                return;
            }

            int s = _startAngle;
            int sw = _sweep;
            int blockAngle = 0;
            int measure = 0;
            if (_style == GaugeOverlayStyle.VerticalSegment)
            {
                blockAngle = _minorGridBlockAngle;
                measure = blockAngle + _minorGridGapAngle;
            }
            else if (_style == GaugeOverlayStyle.Metered)
            {
                blockAngle = _majorGridBlockAngle;
                measure = blockAngle + _majorGridGapAngle;
            }
            else
            {
                // Styles other than VerticalSegment and Metered keep the previous overlay bitmap.
                return;
            }

            _overlayBitmap?.Dispose();
            _overlayBitmap = MakeBitmap();
            using var overlayCanvas = new Canvas(_overlayBitmap);
            do
            {
                overlayCanvas.DrawArc(_arcRectangle, s, blockAngle, true, _foregroundPaint);
                s += measure;
                sw -= measure;
            } while (sw > 0);
        }

        public override void SetStyle(GaugeOverlayStyle style)
        {
            _style = style;
            // Before the first resize the null arc rectangle makes this rebuild a no-op.
            MakeGridOverlay();
        }

        protected void DrawShape(Canvas canvas)
        {
            // The value slice masks the foreground. The result passes through Mask with the
            // background bitmap and is then united with it, so the unfilled part still shows.
            var mask = MakeScaledMask();

            var maskedForeground = Mask(_foregroundBitmap, mask);
            var scaledForeground = Mask(maskedForeground, _backgroundBitmap);
            var newFg = Union(scaledForeground, _backgroundBitmap);

            if (_style == GaugeOverlayStyle.None)
            {
                canvas.DrawBitmap(newFg, 0, 0, _foregroundPaint);
            }
            else
            {
                using var finalFg = Mask(newFg, _overlayBitmap);
                canvas.DrawBitmap(finalFg, 0, 0, _foregroundPaint);
            }

            // The outline is stroked after the fill so that it stays visible above it.
            canvas.DrawPath(_outlinePath, _outlinePaint);

            // Every intermediate bitmap is created per draw and released here.
            mask?.Dispose();
            maskedForeground?.Dispose();
            scaledForeground?.Dispose();
            newFg?.Dispose();
        }
    }
}

/*
 * Draws a quarter-circle gauge covering the top-left quadrant of a circle centred on the
 * bottom-right corner of a square drawing area. OnSizeChanged computes that square, the arc
 * bounds, the band and outline paths, the background bitmap and the label positions. It then calls
 * the base class, so that RadialGauge builds the foreground and grid overlay from this geometry.
 * OnDraw composites the shape and places the value text, whose width changes with the value.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using AirWare.UI.Util;
using Shared.ViewModels;

namespace AirWare.UI.Controls.Telemetry
{
    internal class QuarterRadialGauge : RadialGauge
    {
        private const int _barWidthPercent = 12;
        private const int _ticWidthPercent = 18;

        private float _doubleTextSize;
        private float _realPadding;
        private bool _valueOnEdge;

        public QuarterRadialGauge(Context context) :
            base(context)
        {
            Initialize();
        }

        public QuarterRadialGauge(Context context, SensorGaugeModel gaugeModel, bool inPreviewMode) :
            base(context, gaugeModel, inPreviewMode)
        {
            Initialize();
        }

        private void Initialize()
        {
            MinimumSize = new Size(Utils.dpToPx(133), Utils.dpToPx(90));
            // In Android's clockwise angles, 180 to 270 runs from pointing left to pointing up, a
            // sweep of 90.
            SetAngles(180, 270);

            // Replaces the zero label space set by the base initializer.
            _minLabelSpace = _padding;
            _doubleTextSize = Resources.GetDimension(Resource.Dimension.DoubleStandardText);
            _realPadding = Resources.GetDimension(Resource.Dimension.padding);

            if (!_inPreviewMode)
            {
                using var titleBounds = GetTextBounds(_titleText, _titleTextPaint);
                _titlePoint.X = _padding;
                _titlePoint.Y = _padding + titleBounds.Height();
            }
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            _width = w;
            _height = h;
            int titleHeight = _inPreviewMode ? _padding : _titlePoint.Y + _padding;
            _graphArea?.Dispose();
            _graphArea = new Rect(_padding, titleHeight, w - _padding, h - _minLabelSpace);

            int graphW = _graphArea.Width();
            int graphH = _graphArea.Height();

            // The square's side is the shorter graph side, centred along the longer side. A 300 by
            // 200 graph gives diameter 200, xAdjust 50, a bar width of 24 and a tick length of 36.
            int diameter = graphH;
            int xAdjust = 0;
            int yAdjust = 0;

            if (graphH > graphW)
            {
                diameter = graphW;
                yAdjust = (graphH - diameter) / 2;
            }
            else
            {
                diameter = graphH;
                xAdjust = (graphW - diameter) / 2;
            }

            int barWidth = (_barWidthPercent * diameter) / 100;
            int ticWidth = (_ticWidthPercent * diameter) / 100;

            _viewableMask?.Dispose();
            _viewableMask = new RectF(_graphArea.Left, _graphArea.Top, _graphArea.Left + diameter, _graphArea.Top + diameter);
            _viewableMask.Offset(xAdjust, yAdjust);

            _arcRectangle?.Dispose();
            // This rectangle is four diameters wide and centred on the square's bottom-right
            // corner, so pie wedges drawn from it reach every point of the square.
            _arcRectangle = new RectF(_viewableMask.Left - diameter, _viewableMask.Top - diameter, _viewableMask.Right + (2 * diameter), _viewableMask.Bottom + (2 * diameter));
            _radialCenter.X = (int)_viewableMask.Right;
            _radialCenter.Y = (int)_viewableMask.Bottom;

            // The band curves from the bottom-left corner to the top-right corner, bending toward
            // the top-left. It then returns along an inner curve one bar width in.
            _fillPath.Reset();
            _fillPath.MoveTo(_viewableMask.Left, _viewableMask.Bottom);
            _fillPath.QuadTo(_viewableMask.Left, _viewableMask.Top, _viewableMask.Right, _viewableMask.Top);
            _fillPath.LineTo(_viewableMask.Right, _viewableMask.Top + barWidth);
            _fillPath.QuadTo(_viewableMask.Left + barWidth, _viewableMask.Top + barWidth, _viewableMask.Left + barWidth, _viewableMask.Bottom);
            _fillPath.Close();

            // Open outline made of a bottom tick, the outer curve, and a tick down from the
            // top-right corner.
            _outlinePath.Reset();
            _outlinePath.MoveTo(_viewableMask.Left + ticWidth, _viewableMask.Bottom);
            _outlinePath.LineTo(_viewableMask.Left, _viewableMask.Bottom);
            _outlinePath.QuadTo(_viewableMask.Left, _viewableMask.Top, _viewableMask.Right, _viewableMask.Top);
            _outlinePath.LineTo(_viewableMask.Right, _viewableMask.Top + ticWidth);

            _backgroundBitmap?.Dispose();
            _backgroundBitmap = MakeBitmap();
            using (var backgroundCanvas = new Canvas(_backgroundBitmap))
            {
                backgroundCanvas.DrawPath(_fillPath, _backgroundPaint);
            }

            if (!_inPreviewMode)
            {
                _minValPoint.X = (int)_viewableMask.Left + ticWidth + _padding;
                _minValPoint.Y = (int)_viewableMask.Bottom;
                using var maxValueBounds = GetTextBounds(_maxValueText, _rangeTextPaint);
                _maxValPoint.X = (int)_viewableMask.Right - maxValueBounds.Width();
                _maxValPoint.Y = (int)_viewableMask.Top + ticWidth + _padding + maxValueBounds.Height();

                // The height between the two range labels, less two paddings, sets the value text
                // size. For example, 150 and 90 with padding 8 leave 44. Under a doubled text size
                // of 48, the text shrinks to 44, is marked on-edge, and gets baseline 120 + 22 =
                // 142.
                int maxMid = _minValPoint.Y - maxValueBounds.Height();
                int minMid = _maxValPoint.Y;
                int center = (maxMid + minMid) / 2;
                float maxValToMinValDist = maxMid - minMid - (2 * _realPadding);
                _valueOnEdge = maxValToMinValDist < _doubleTextSize;
                _valueTextPaint.TextSize = _valueOnEdge ? maxValToMinValDist : _doubleTextSize;
                var ofactor = (int)(_valueTextPaint.TextSize / 2);
                _valueTextPoint.Y = center + ofactor;
            }

            base.OnSizeChanged(w, h, oldw, oldh);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            string valueText = GetFormattedValue(Value) + " " + _unit;

            DrawShape(canvas);

            // texts
            if (!_inPreviewMode)
            {
                using (var valueBounds = GetTextBounds(valueText, _valueTextPaint))
                {
                    // Recomputed on each draw because the value text's width varies. On-edge text
                    // is right-aligned to the graph area instead of to the square.
                    _valueTextPoint.X = _valueOnEdge ? _graphArea.Right - valueBounds.Width() : (int)_viewableMask.Right - valueBounds.Width();
                }
                canvas.DrawText(_titleText, _titlePoint.X, _titlePoint.Y, _titleTextPaint);
                canvas.DrawText(_minValueText, _minValPoint.X, _minValPoint.Y, _rangeTextPaint);
                canvas.DrawText(_maxValueText, _maxValPoint.X, _maxValPoint.Y, _rangeTextPaint);
                canvas.DrawText(valueText, _valueTextPoint.X, _valueTextPoint.Y, _valueTextPaint);
            }
        }
    }
}

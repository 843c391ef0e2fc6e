/*
 * Draws a telemetry gauge whose graph is a closed wedge rising from a low left edge to a tall
 * right edge, with a title, min and max range labels and the current value as text. OnSizeChanged
 * rebuilds the graph area and wedge path from the new size, then places the labels and picks the
 * value font size through DetermineTextLocations. OnDraw only computes the value's x position
 * before drawing. In preview mode only the shape is drawn and no text positions are computed.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AirWare.UI.Util;
using static Android.Graphics.Paint;
using Point = Android.Graphics.Point;
using Rect = Android.Graphics.Rect;

namespace AirWare.UI.Controls.Telemetry
{
    class SweepGauge : LinearGauge
    {
        public SweepGauge(Context context) : base(context)
        {
            Initialize();
        }

        public SweepGauge(Context context, Shared.ViewModels.SensorGaugeModel gaugeModel, bool inPreviewMode) : base(context, gaugeModel, inPreviewMode)
        {
            Initialize();
        }

        private int _graphCenterX;

        private void Initialize()
        {
            MinimumSize= new Android.Util.Size(Util.Utils.dpToPx(133), Util.Utils.dpToPx(90));
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            _width = w;
            _height = h;

            if(!_inPreviewMode)
                TruncateText(ref _titleText, _padding, _titleTextPaint);

            // Outside preview the graph starts one padding below the title baseline, leaving the
            // title row above it; the bottom keeps _minLabelSpace free for the range labels.
            var top = _inPreviewMode ? _padding : _titlePoint.Y + _padding;
            _graphArea = new Rect(_padding, top, w - _padding, h - _minLabelSpace);
            _graphCenterX = (int)(_graphArea.Width()*0.5);

            // These fractions shape the wedge: the left edge climbs from the bottom to 77% of the
            // height, the top curve bends through a control point at 61% of the width, and the
            // right edge drops to 63% of the height.
            var Cval = 0.77F;

            var Aval = 0.61F;
            var Bval = 0.63F;

            // Example: a 200 by 100 graph area at the origin gives Aoffset 122, Boffset 63 and
            // lowerE 77, so the path runs (0,100) to (0,77), curves to (200,0), drops to (200,63)
            // and curves back to (0,100).
            var Aoffset = Aval * _graphArea.Width() + _graphArea.Left;
            var Boffset = Bval * _graphArea.Height() + _graphArea.Top;
            var lowerE = Cval * _graphArea.Height() + _graphArea.Top;
        
            
            _path.Reset();
            _path.MoveTo(_graphArea.Left, _graphArea.Bottom);
            _path.LineTo(_graphArea.Left, lowerE);
            _path.QuadTo(Aoffset, _graphArea.Top,
                _graphArea.Right, _graphArea.Top);
            _path.LineTo(_graphArea.Right, Boffset);
            _path.QuadTo(Aoffset, Boffset,
    _graphArea.Left, _graphArea.Bottom);
                _path.Close();

            // Boffset is the lower end of the right edge, so the max label is placed just under
            // it.
            if (!_inPreviewMode)
                DetermineTextLocations((int)Boffset);
            base.OnSizeChanged(w, h, oldw, oldh);
        }

        /// <summary>
        /// Puts the min label under the bottom-left corner and the max label right-aligned under
        /// the right edge, then gives the value text the min label's baseline and a font size from
        /// the height between the two labels, never below _standardTextSize.
        /// </summary>
        private void DetermineTextLocations(int rightLineLowerY)
        {
            // It's assumed graph area left/right/bottom is same as graph area. Only top is adjust.

            // Determine bounds of right side text
            using (Rect textBounds = GetTextBounds(_maxValueText, _rangeTextPaint))
            {
                _minValPoint.X = _graphArea.Left;
                _minValPoint.Y = _graphArea.Bottom + _textTopPad + textBounds.Height();

                _maxValPoint.X = _graphArea.Right - textBounds.Width();
                _maxValPoint.Y = rightLineLowerY + _textTopPad + textBounds.Height();
            }

            // Part of it will be below left top bar, determine if value text should be shifted down
            var valueText = _maxValueText;
            // Height from one padding under the max label's baseline down to the min label's
            // baseline; it becomes the starting font size when it is larger than the standard
            // size.
            var valueTextHeight = _minValPoint.Y - (_maxValPoint.Y + _padding);
            var leftTextBounds = GetTextBounds(_minValueText, _rangeTextPaint);
            var resizedTextSize = false;
            _valueTextPoint.Y = _minValPoint.Y;
            _valueTextPaint.TextSize = (valueTextHeight > _standardTextSize) ? valueTextHeight : _standardTextSize;

            // Shrinks the value font in 0.5 steps until the max value text, right-aligned, clears
            // the min label by one padding; a fit sets resizedTextSize and the continue jumps to
            // the loop test, which then ends the loop.
            do
            {
                using (Rect textBounds = GetTextBounds(valueText, _valueTextPaint))
                {
                    // See if text size OK
                    if (_graphArea.Right - textBounds.Width() >= leftTextBounds.Right + _padding)
                    {
                        resizedTextSize = true;
                        continue;
                    }

                    float resizeSubtract = .5F;
                    float newTextSize = _valueTextPaint.TextSize - resizeSubtract;
                    if (newTextSize >= _standardTextSize)
                    {
                        _valueTextPaint.TextSize = _valueTextPaint.TextSize - resizeSubtract;
                        
                    }

                    
                }
            } while (!resizedTextSize && _valueTextPaint.TextSize > _standardTextSize);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            var valueText = GetFormattedValue(Value) + " " + _unit;

            DrawShape(canvas);

            if (!_inPreviewMode)
            {
                using (Rect textBounds = GetTextBounds(valueText, _valueTextPaint))
                {
                    // Right-aligned against the graph's right edge on every draw because the text
                    // width changes with the value; the baseline was fixed in
                    // DetermineTextLocations.
                    _valueTextPoint.X = _graphArea.Right - textBounds.Width();
                }

                canvas.DrawText(_titleText, _titlePoint.X, _titlePoint.Y, _titleTextPaint);
                canvas.DrawText(_minValueText, _minValPoint.X, _minValPoint.Y, _rangeTextPaint);
                canvas.DrawText(_maxValueText, _maxValPoint.X, _maxValPoint.Y, _rangeTextPaint);
                canvas.DrawText(valueText, _valueTextPoint.X, _valueTextPoint.Y, _valueTextPaint);
            }
        }
    }
}

using Android.Content;
using Android.Graphics;
using Android.Util;
using AirWare.UI.Util;
using Shared.ViewModels;

namespace AirWare.UI.Controls.Telemetry
{
    /// <summary>
    /// Gauge tile whose filled shape steps up on the left and then curves up to the top right. Text
    /// is laid out and drawn only outside preview mode.
    /// </summary>
    internal class UpsweepGauge : LinearGauge
    {
        public UpsweepGauge(Context context) : base(context)
        {
            Initialize();
        }

        public UpsweepGauge(Context context, SensorGaugeModel gaugeModel, bool inPreviewMode) : base(context, gaugeModel, inPreviewMode)
        {
            Initialize();
        }

        private void Initialize()
        {
            int neededWidth = Utils.dpToPx(133);
            int neededHeight = Utils.dpToPx(90);
            MinimumSize = new Size(neededWidth, neededHeight);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            _width = w;
            _height = h;

            if (!_inPreviewMode)
            {
                TruncateText(ref _titleText, _padding, _titleTextPaint);
            }

            int topY = _inPreviewMode ? _padding : _titlePoint.Y + _padding;

            _graphArea = new Rect(_padding, topY, w - _padding, h - _minLabelSpace);

            // Worked example: graph Top 20, Height 200 and Right 300 give lowerRangeX 170,
            // pinchPointX 50, highRangeX 250 and pinchPointY 147.2. The curve runs from (Left,
            // 170) to (250, 20) and bends toward (250, 147.2). The right-edge inset is a quarter
            // of the height, not of the width.
            float lowerRangeX = (0.75f * _graphArea.Height()) + _graphArea.Top;                         // represents value on lower left Y axis
            float pinchPointX = _graphArea.Bottom - lowerRangeX;                                        // represents pinch point position in Y axis
            float highRangeX = _graphArea.Right - pinchPointX;                                          // represents value on top Y axis

            float pinchPointY = (0.636f * _graphArea.Height()) + _graphArea.Top;                        // represents pinch point position in X axis

            // The path is rebuilt on every size change. Without Reset the new outline would be
            // added to the old one.
            _path.Reset();
            _path.MoveTo(_graphArea.Left, _graphArea.Bottom);                                           // start at bottom left
            _path.LineTo(_graphArea.Left, lowerRangeX);                                                 // step up bottom left
            _path.QuadTo(highRangeX, pinchPointY, highRangeX, _graphArea.Top);                          // curve up to the top using the pinch point as control point
            _path.LineTo(_graphArea.Right, _graphArea.Top);                                             // step up to top right
            _path.LineTo(_graphArea.Right, _graphArea.Bottom);                                          // step down to bottom right
            _path.LineTo(_graphArea.Left, _graphArea.Bottom);                                           // step over to bottom left
            _path.Close();                                                                              // step up to origin


            if (!_inPreviewMode)
            {
                float midPointY = (0.5f * _graphArea.Height()) + _graphArea.Top;
                DetermineTextLocations((int)midPointY);
            }

            base.OnSizeChanged(w, h, oldw, oldh);
        }

        private void DetermineTextLocations(int midPointY)
        {

            //  Calculate Minimum and Maximum Text Location
            using (Rect rangeBounds = GetTextBounds(_maxValueText, _rangeTextPaint))
            {
                _minValPoint.X = _graphArea.Left;                                                       // min at left most of pinch point
                // DrawText places text by its baseline, so adding the text height puts both labels
                // fully below the graph area.
                _minValPoint.Y = _graphArea.Bottom + _textTopPad + rangeBounds.Height();

                _maxValPoint.X = _graphArea.Right - rangeBounds.Width();                                // max on off right of pinch point
                _maxValPoint.Y = _minValPoint.Y;                                                        // same plane
            }

            //  Calculate appropriate value text size;

            using (Rect titleBounds = GetTextBounds(_titleText, _titleTextPaint))
            {
                int titleYBound = (_graphArea.Top + _standardTextSize) + _padding;                      // adding some padding (use padding to account possible wrapping text)
                int availableSpace = midPointY - titleYBound;

                // The value text grows to fill the space between the title line and the vertical
                // midpoint. It never drops below _standardTextSize.
                _valueTextPaint.TextSize = (availableSpace > _standardTextSize) ? availableSpace : _standardTextSize;
            }

            // The value is measured on a fixed sample so its baseline does not move as the reading
            // changes.
            using (Rect valueBounds = GetTextBounds("0.00V", _valueTextPaint))
            {
                _valueTextPoint.Y = (_titlePoint.Y + _padding) + valueBounds.Height();
                _valueTextPoint.X = _graphArea.Left;                                                    // left most of pinch point
            }

        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            string strFValue = GetFormattedValue(Value) + " " + _unit;

            DrawShape(canvas);

            // Handle text displays only in larger size mode
            if (!_inPreviewMode)
            {
                canvas.DrawText(_titleText, _titlePoint.X, _titlePoint.Y, _titleTextPaint);
                canvas.DrawText(_minValueText, _minValPoint.X, _minValPoint.Y, _rangeTextPaint);
                canvas.DrawText(_maxValueText, _maxValPoint.X, _maxValPoint.Y, _rangeTextPaint);

                canvas.DrawText(strFValue, _valueTextPoint.X, _valueTextPoint.Y, _valueTextPaint);
            }
        }

    }
}

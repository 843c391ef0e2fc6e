/*
 * Lays out and paints a horizontal gauge: a rounded bar centred on the view's height, range labels
 * under its ends, and the current value with its unit in the bottom-right corner. OnSizeChanged
 * computes the bar path, the label points and the value text size once per size and stores them in
 * inherited fields. OnDraw reuses them and only recomputes the value's x position. In preview mode
 * all text is skipped and only the shape is drawn.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using AndroidX.ConstraintLayout.Widget;
using Shared.ViewModels;
using static AirWare.UI.Util.Utils;

namespace AirWare.UI.Controls.Telemetry {
    internal class BarGauge : LinearGauge {
        private float _smallRadius;
        private float _largeRadius;
        private float _realPadding;

        public BarGauge(Context context) : base(context) {
            Initialize();
        }
        public BarGauge(Context context, SensorGaugeModel gaugeModel, bool inPreviewMode) :
                base(context, gaugeModel, inPreviewMode) { Initialize(); }

        private void Initialize() {
            MinimumSize = new Size(dpToPx(133), dpToPx(90));
            _smallRadius = Resources.GetDimension(Resource.Dimension.HalfMargin);
            _largeRadius = Resources.GetDimension(Resource.Dimension.StandardMargin);
            _realPadding = Resources.GetDimension(Resource.Dimension.padding);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh) {
            _width = w;
            _height = h;

            if (!_inPreviewMode) {
                TruncateText(ref _titleText, _padding, _titleTextPaint);
            }

            /// Determine bar height
            float barRad = _largeRadius; // radius of the bar - larger the radius => rounder ends
            // The large radius is kept only when the height is at least ten times it. With a 16 px
            // radius, a 200 px view gives 200 / 32 = 6.25 and keeps it, while a 120 px view gives
            // 3.75 and falls back to the small radius.
            bool canDoDoubleCurve = (_height / (2 * barRad) >= 5);
            if (!canDoDoubleCurve) barRad = _smallRadius;

            int titleHeight = _inPreviewMode ? _padding : (_titlePoint.Y + _padding);

            _graphArea = new Rect(_padding, titleHeight, w - _padding, h - _minLabelSpace);

            // Centred on the whole view height, not on _graphArea, so the title does not shift the
            // bar.
            int barCenter = (int)(_height * .5); // Vertical center aligned
            float barTop = barCenter - barRad;
            float barBottom = barCenter + barRad;

            _path.Reset();
            // The corner radii equal half the bar's height, so both ends are full semicircles. The
            // bar is inset by _realPadding inside the graph area on each side.
            _path.AddRoundRect(_graphArea.Left + _realPadding, barTop, _graphArea.Right - _realPadding, barBottom, barRad, barRad, Path.Direction.Cw);


            if (!_inPreviewMode) {
                using (var maxValueBounds = GetTextBounds(_maxValueText, _rangeTextPaint)) {
                    _minValPoint.X = _graphArea.Left + (int)_realPadding;
                    // Both range labels share one baseline, placed below the bar by the text pad
                    // plus the max label's height.
                    _minValPoint.Y = ((int)barBottom + _textTopPad) + maxValueBounds.Height();

                    _maxValPoint.X = _graphArea.Right - maxValueBounds.Width() - (int)_realPadding;
                    _maxValPoint.Y = _minValPoint.Y;
                }

                _valueTextPoint.Y = _height - _textBottomPad; // bottom aligned

                // The value text fills the gap between the range-label baseline and the bottom,
                // but never drops under _standardTextSize. For example, a 90 px gap with a 40 px
                // standard gives size 90.
                var maxHeightForValue = (_valueTextPoint.Y - (_maxValPoint.Y + _padding));
                _valueTextPaint.TextSize = maxHeightForValue > _standardTextSize ? maxHeightForValue : _standardTextSize;
            }

            base.OnSizeChanged(w, h, oldw, oldh);
        }

        protected override void OnDraw(Canvas canvas) {
            base.OnDraw(canvas);

            var fmtVal = GetFormattedValue(Value) + " " + _unit; // Gets and formats the current value

            DrawShape(canvas);

            if (!_inPreviewMode) {
                using (var valBounds = GetTextBounds(fmtVal, _valueTextPaint)) {
                    // Recomputed on every draw because the value's width changes; this
                    // right-aligns the value to the graph area's right edge.
                    _valueTextPoint.X = _graphArea.Right - valBounds.Width();
                }

                canvas.DrawText(_titleText, _titlePoint.X, _titlePoint.Y, _titleTextPaint);
                canvas.DrawText(_minValueText, _minValPoint.X, _minValPoint.Y, _rangeTextPaint);
                canvas.DrawText(_maxValueText, _maxValPoint.X, _maxValPoint.Y, _rangeTextPaint);
                canvas.DrawText(fmtVal, _valueTextPoint.X, _valueTextPoint.Y, _valueTextPaint);
            }
        }
    }
}

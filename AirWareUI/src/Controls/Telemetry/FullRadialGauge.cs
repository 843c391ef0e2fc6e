/*
 * Paints a ring-shaped gauge whose ends sit 30 degrees on either side of straight down, with range
 * labels under the two ends and the value plus unit in the centre. On each size change,
 * MakeRectangles first fits a square into the graph area and derives the outer, bar and tic radii
 * and the centre. OnSizeChanged then turns these into an outline path and a closed band path,
 * places the labels and paints the band once into a cached background bitmap. OnDraw only
 * recentres the value text, since its width changes with the value.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using AndroidX.ConstraintLayout.Widget;
using Shared.ViewModels;
using static AirWare.UI.Util.Utils;

namespace AirWare.UI.Controls.Telemetry {
    internal class FullRadialGauge : RadialGauge {
        private const int _halfGapAngle = 30;
        /// <summary>
        /// Band thicknesses as percentages of the mask radius: the filled bar takes 20% and the tic
        /// ring 30%.
        /// </summary>
        private const int _barWidthPercent = 20;
        private const int _ticWidthPercent = 30;

        private RectF _barBoundingBox;

        private Point _valueUnitPoint;
        private float _doubleTextSize;
        private float _realPadding;

        private int _textTopPad;
        private int _textBottomPad;
        private int _unitWidth;
        private int _barRadius;
        private int _ticRadius;
        private int _outlineRadius;

        public FullRadialGauge(Context context) : base(context) {
            Initialize();
        }
        public FullRadialGauge(Context context, SensorGaugeModel gaugeModel, bool inPreviewMode) :
                base(context, gaugeModel, inPreviewMode) { Initialize(); }
        private void Initialize() {
            MinimumSize = new Size(dpToPx(133), dpToPx(90));

            SetAngles(120, 60);

            _valueUnitPoint = new Point();
            // Without labels, only the padding is reserved under the graph. Outside preview mode
            // this is replaced by both text pads plus the minimum text size.
            _minLabelSpace = _padding;

            _doubleTextSize = Resources.GetDimension(Resource.Dimension.DoubleStandardText);

            _realPadding = Resources.GetDimension(Resource.Dimension.padding);

            if (!_inPreviewMode) {
                _valueTextPaint.TextSize = Resources.GetDimension(Resource.Dimension.StandardText);
                // The unit width is measured once at the standard text size and used to centre the
                // unit under the value.
                using (var unitBounds = GetTextBounds(_unit, _valueTextPaint)) {
                    _unitWidth = unitBounds.Width();
                }

                _textTopPad = _padding / 2;
                _textBottomPad = _padding / 2;
                _minLabelSpace = _textBottomPad + _textTopPad + _minTextSize;
            }
        }
        // Return the X and Y offsets that be used to calculate points along an arc using trigonometry.
        // Hypotenuse is the radius.
        private PointF GetCoordOffsets(int hypLength) {
            // The angle is fixed at 30 degrees whatever the radius, and sine goes to X while
            // cosine goes to Y, so the offset is measured from straight down. A radius of 100
            // gives (50, 86.6), a point below and to the side of the centre.
            var angle = Java.Lang.Math.ToRadians(60 / 2);
            var width = hypLength * Java.Lang.Math.Cos(angle);
            var height = hypLength * Java.Lang.Math.Sin(angle);
            return new PointF((float)height, (float)width);
        }
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh) {
            _width = w;
            _height = h;

            // Must run first, because the radii and _radialCenter used below are set there.
            MakeRectangles();

            var barOffsets = GetCoordOffsets(_barRadius);
            var ticOffsets = GetCoordOffsets(_ticRadius);
            var outlineOffsets = GetCoordOffsets(_outlineRadius);

            // Arc end points at three radii. Y is added, so all of them lie below the centre,
            // mirrored left and right. PointF wraps a Java object, hence the using declarations.
            using var tl = new PointF(_radialCenter.X - ticOffsets.X, _radialCenter.Y + ticOffsets.Y);
            using var tr = new PointF(_radialCenter.X + ticOffsets.X, _radialCenter.Y + ticOffsets.Y);

            using var bl = new PointF(_radialCenter.X - barOffsets.X, _radialCenter.Y + barOffsets.Y);
            using var br = new PointF(_radialCenter.X + barOffsets.X, _radialCenter.Y + barOffsets.Y);
            using var otl = new PointF(_radialCenter.X - outlineOffsets.X, _radialCenter.Y + outlineOffsets.Y);
            using var otr = new PointF(_radialCenter.X + outlineOffsets.X, _radialCenter.Y + outlineOffsets.Y);

            _outlinePath.Reset();
            // The outline runs from the left tic point out to the outer arc, around it, then in to
            // the right tic point.
            _outlinePath.MoveTo(tl.X, tl.Y);
            _outlinePath.LineTo(otl.X, otl.Y);
            _outlinePath.ArcTo(_arcRectangle, _startAngle, _sweep);
            _outlinePath.LineTo(tr.X, tr.Y);

            _fillPath.Reset();
            // The band goes out along the left edge, around the outer arc and in to the bar
            // radius. It then comes back along the inner arc with a negative sweep from _endAngle,
            // closing a ring segment between the two radii.
            _fillPath.MoveTo(bl.X, bl.Y);
            _fillPath.LineTo(otl.X, otl.Y);
            _fillPath.ArcTo(_arcRectangle, _startAngle, _sweep);
            _fillPath.LineTo(br.X, br.Y);
            _fillPath.ArcTo(_barBoundingBox, _endAngle, -_sweep);
            _fillPath.Close();

            if (!_inPreviewMode) {
                using (Rect minValBounds = GetTextBounds(_minValueText, _rangeTextPaint)) {
                    // The min label ends at the outer left end point and sits one pad plus its own
                    // height below it, clamped so it never starts left of the graph area.
                    _minValPoint.X = (int)otl.X - minValBounds.Width();
                    _minValPoint.Y = (int)otl.Y + _textTopPad + minValBounds.Height();
                    if (_minValPoint.X < _graphArea.Left) _minValPoint.X = _graphArea.Left;
                }

                using (Rect maxValBounds = GetTextBounds(_maxValueText, _rangeTextPaint)) {
                    int maxValueTextWidth = maxValBounds.Width();
                    // The max label starts at the outer right end point, unless it would run past
                    // the graph area; in that case it is right-aligned to the area's edge.
                    int maxLablePosition = (int)otr.X + maxValueTextWidth;
                    _maxValPoint.Y = _minValPoint.Y;
                    _maxValPoint.X = maxLablePosition > _graphArea.Right ?
                            _graphArea.Right - maxValueTextWidth : (int)otr.X;
                }

                // A fixed sample string gives a height that does not depend on the current value,
                // so the baseline stays put. Placing it half that height below the centre roughly
                // centres the digits, and the unit goes one text height plus a pad lower.
                using (var valueBounds = GetTextBounds("###", _valueTextPaint)) {
                    var valHeight = valueBounds.Height();

                    _valueTextPoint.Y = _radialCenter.Y + (valHeight / 2);
                    _valueUnitPoint.Y = _valueTextPoint.Y + valHeight + _textBottomPad;
                    _valueUnitPoint.X = _radialCenter.X - (_unitWidth / 2);
                }
            }

            // The old bitmap is released before a new one sized for the view is made. The band is
            // painted into it here once per size rather than on every draw.
            _backgroundBitmap?.Dispose();
            _backgroundBitmap = MakeBitmap();

            using var backgroundCanvas = new Canvas(_backgroundBitmap);
            backgroundCanvas.DrawPath(_fillPath, _backgroundPaint);

            base.OnSizeChanged(w, h, oldw, oldh);
        }

        /// <summary>
        /// Fits the largest square into the graph area, centred along the longer side. Example: a
        /// 300 by 200 area gives a 200 px square shifted 50 px right, with radius 100, bar width 20
        /// and tic width 30, so the outline, bar and tic radii are 100, 80 and 70.
        /// </summary>
        private void MakeRectangles() {
            int titleHeight = _inPreviewMode ? _padding : (_titlePoint.Y + _padding);

            // The previous Java-backed rectangles are disposed before replacement, since this runs
            // on every size change.
            _graphArea?.Dispose();
            _graphArea = new Rect(_padding, titleHeight, _width - _padding, _height - _minLabelSpace);

            int graphHeight = _graphArea.Height();
            int graphWidth = _graphArea.Width();

            int maskSize = graphHeight;
            int horzShift = 0;
            int verShift = 0;
            if (graphHeight > graphWidth) {
                maskSize = graphWidth;
                verShift = (graphHeight - maskSize) / 2;
            } else {
                maskSize = graphHeight;
                horzShift = (graphWidth - maskSize) / 2;
            }

            int maskRadius = maskSize / 2;
            int barWidth = _barWidthPercent * maskRadius / 100;
            int ticWidth = _ticWidthPercent * maskRadius / 100;
            _outlineRadius = maskRadius;
            _barRadius = maskRadius - barWidth;
            _ticRadius = maskRadius - ticWidth;

            _viewableMask?.Dispose();
            _viewableMask = new RectF(_graphArea.Left, _graphArea.Top, _graphArea.Left + maskSize, _graphArea.Top + maskSize);
            _viewableMask.Offset(horzShift, verShift);

            _barBoundingBox?.Dispose();
            // Inset by the bar width on each side, so an arc on this box has radius _barRadius.
            _barBoundingBox = new RectF(
                _viewableMask.Left + barWidth,
                _viewableMask.Top + barWidth,
                _viewableMask.Right - barWidth,
                _viewableMask.Bottom - barWidth);

            _arcRectangle?.Dispose();
            // A copy of the mask, so the outer arc uses the full mask radius.
            _arcRectangle = new RectF(_viewableMask);
            _radialCenter.X = (int)((_viewableMask.Left + _viewableMask.Right) / 2);
            _radialCenter.Y = (int)((_viewableMask.Top + _viewableMask.Bottom) / 2);
        }

        protected override void OnDraw(Canvas canvas) {
            base.OnDraw(canvas);

            DrawShape(canvas);

            if (!_inPreviewMode) {
                string currVal = GetFormattedValue(Value);

                using (Rect pointBounds = GetTextBounds(currVal, _valueTextPaint)) {
                    // Recomputed on each draw because the text width depends on the value; this
                    // centres the value horizontally on the ring.
                    _valueTextPoint.X = _radialCenter.X - (pointBounds.Width() / 2);
                }

                canvas.DrawText(_titleText, _titlePoint.X, _titlePoint.Y, _titleTextPaint);
                canvas.DrawText(_minValueText, _minValPoint.X, _minValPoint.Y, _rangeTextPaint);
                canvas.DrawText(_maxValueText, _maxValPoint.X, _maxValPoint.Y, _rangeTextPaint);
                canvas.DrawText(currVal, _valueTextPoint.X, _valueTextPoint.Y, _valueTextPaint);
                canvas.DrawText(_unit, _valueUnitPoint.X, _valueUnitPoint.Y, _valueTextPaint);
            }
        }
    }
}

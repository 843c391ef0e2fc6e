/*
 * Draws a channel sequence as a curve on a -100..100 vertical scale, with each time given as a
 * percent of the width and the points either joined by straight lines or held as steps, plus a
 * triangular cursor on the midline. SetValueArrays swaps in new arrays and posts a redraw. OnDraw
 * paints the background, vertical grid lines at the times, the curve, the border, the cursor and
 * the labels in that order. The cursor's starting position and the direction the triangle points
 * follow IsLeft, which MoveGraphCursorToLeft and MoveGraphCursorToRight set before redrawing.
 */
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;
using Shared;
using Shared.DataStructures;

namespace AirWare.UI.Controls {
    internal class GraphSequencer : View {
        private int _inputStickPosition;
        private Paint _crosshairPaint;
        private Path _inOutArrowPath;
        private Paint _inOutArrowPaint;
        private bool _bInOutInitialized;
        private Paint _outLabelPaint;
        private Point _outLabelPt;
        private Point _inLabelPt;
        private Paint _backgroundPaint;
        private Paint _borderPaint;
        private Paint _labelPaint;
        private Paint _curvePaint;
        /// <summary>
        /// Percent ranges that MapCoordinateToScreen uses to turn raw -2047..2047 readings into
        /// screen points. The curve itself uses the fixed ±100 scale of GetYValue.
        /// </summary>
        private int _maxYPercentValue = 125;
        private int _minYPercentValue = -125;

        private int _maxXPercentValue = 100;
        private int _minXPercentValue = -100;

        public bool IsStepFunction { get; set; }
        public string ChannelTitle { get; set; }
        private float StepSize => (float)(Width / 5d);
        private int MidpointX => (int)(Width / 2d);
        private int MidpointY => (int)(Height / 2d);

        CurveSmoother _smoother = new CurveSmoother();

        /// <summary>
        /// Default sequence. Times are percents of the width, and each channel value is the output
        /// percent at the same index.
        /// </summary>
        public int[] timeValues = { 0, 20, 40, 60, 80 };
        public int[] channelValues = { 50, -50, 0, 75, 20 };

        /// <summary>
        /// Only the axis labels use these, so changing them does not rescale the curve.
        /// </summary>
        int MaxValue = 100;
        int MinValue = -100;

        /// <summary>
        /// The arrays are stored by reference, so later edits by the caller show on the next
        /// redraw. DrawGridLines reads indices 0 to 4 and GetStepPath reads channelValues at every
        /// time index, so times need at least five entries and channelValues at least as many as
        /// times.
        /// </summary>
        public void SetValueArrays(int[] times, int[] channelValues) {
            timeValues  = times;
            this.channelValues = channelValues;
            UpdateGraph();
        }

        public void UpdateGraph() {
            // PostInvalidate queues the redraw through the view's message queue, so this can be
            // called from a non-UI thread.
            PostInvalidate();
        }

        /// <summary>
        /// A value of -1 means unset. OnDraw replaces any negative value with the right edge when
        /// IsLeft is true and with the left edge otherwise.
        /// </summary>
        public int CursorPosition { get; set; } = -1;
        public GraphSequencer(Context context, IAttributeSet attrs) : base(context, attrs) {
            InititalizePaints();
        }

        private void InititalizePaints() {
            _crosshairPaint = new Paint {
                StrokeWidth = 3,
                Color
                    = new Color(ContextCompat.GetColor(Context,
                    Globals.Theme == AppTheme.Light ? Resource.Color.Black : Resource.Color.White))
            };
            _backgroundPaint = new Paint {
                Color
                    = new Color(ContextCompat.GetColor(Context,
                    Globals.Theme == AppTheme.Light ? Resource.Color.White : Resource.Color.themeDark))
            };

            _borderPaint = new Paint {
                StrokeWidth = 1,
                Color
                    = new Color(ContextCompat.GetColor(Context, Resource.Color.PinkishGrey))
            };
            _borderPaint.SetStyle(Paint.Style.Stroke);

            _labelPaint = new TextPaint {
                TextSize = 20,
                Color
                    = new Color(ContextCompat.GetColor(Context,
                    Globals.Theme == AppTheme.Light ? Resource.Color.Black : Resource.Color.White)),
                AntiAlias = true
            };

            _curvePaint = new Paint {
                StrokeWidth = 4,
                Color
                    = new Color(ContextCompat.GetColor(Context,
                    Globals.Theme == AppTheme.Light ? Resource.Color.BurntOrange : Resource.Color.PumpkinOrange)),
                AntiAlias = true
            };
            _curvePaint.SetStyle(Paint.Style.Stroke);
            _inOutArrowPaint = new Paint {
                Color =
                    new Color(ContextCompat.GetColor(Context,
                    Globals.Theme == AppTheme.Light ? Resource.Color.Black : Resource.Color.White))
            };
            _outLabelPaint = new Paint {
                Color =
                    new Color(ContextCompat.GetColor(Context,
                    Globals.Theme == AppTheme.Light ? Resource.Color.Black : Resource.Color.White))
            };
        }

        protected override void OnDraw(Canvas canvas) {
            base.OnDraw(canvas);
            if (CursorPosition < 0) {
                CursorPosition = IsLeft ? Width : 0;
            }
            DrawBackground(canvas);
            DrawGridLines(canvas);
            DrawCurve(canvas);
            DrawBorder(canvas);
            DrawCrosshair(canvas);
            DrawAxesLabels(canvas);
        }

        private void DrawBackground(Canvas canvas) {
            canvas.DrawRect(0, 0, Width, Height, _backgroundPaint);
        }

        private void DrawBorder(Canvas canvas) {
            var left = Width - _borderPaint.StrokeWidth;
            var right = Height - _borderPaint.StrokeWidth;
            canvas.DrawRect(1, 1, left, right, _borderPaint);
        }

        private void DrawGridLines(Canvas canvas) {
            canvas.DrawLine(0, MidpointY, Width, MidpointY, _borderPaint);
            // The lines at the first and last times are skipped when they would fall on the left
            // or right border.
            if (timeValues[0] > 0) {
                canvas.DrawLine(GetXValue(timeValues[0]), 0, GetXValue(timeValues[0]), Height, _borderPaint);
            }
            canvas.DrawLine(GetXValue(timeValues[1]), 0, GetXValue(timeValues[1]), Height, _borderPaint);
            canvas.DrawLine(GetXValue(timeValues[2]), 0, GetXValue(timeValues[2]), Height, _borderPaint);
            canvas.DrawLine(GetXValue(timeValues[3]), 0, GetXValue(timeValues[3]), Height, _borderPaint);
            if (timeValues[4] < 100) {
                canvas.DrawLine(GetXValue(timeValues[4]), 0, GetXValue(timeValues[4]), Height, _borderPaint);
            }

        }

        private void DrawAxesLabels(Canvas canvas) {
            int padding = 12;
            float height = _labelPaint.TextSize;
            canvas.DrawText($"+{MaxValue}", padding, (padding) + height, _labelPaint);
            canvas.DrawText("0", padding, MidpointY - padding, _labelPaint);
            canvas.DrawText($"{MinValue}", padding, Height - padding, _labelPaint);
            // The title starts 40 px from the right edge, with its baseline half a text size below
            // the midline.
            canvas.DrawText(ChannelTitle ?? "", Width - 40, MidpointY + (height / 2), _labelPaint);
        }

        private void DrawCurve(Canvas canvas) {
            var path = GetStepPath();
            canvas.DrawPath(path, _curvePaint);
        }

        /// <summary>
        /// Starts at the left edge at the first channel value. In line mode each point joins the
        /// next. In step mode each value is held from the previous time up to its own time. With
        /// the defaults, for example, the curve drops to -50 at time 0, holds to 20, jumps to 0,
        /// and holds to 40. The last value is carried flat to 100 percent.
        /// </summary>
        private Path GetStepPath() {
            var path = new Path();
            path.MoveTo(GetXValue(0), GetYValue(channelValues[0]));
            for (int i = 0; i < timeValues.Length; i++) {
                if (IsStepFunction && i > 0) {
                    path.LineTo(GetXValue(timeValues[i - 1]), GetYValue(channelValues[i]));
                }

                path.LineTo(GetXValue(timeValues[i]), GetYValue(channelValues[i]));
            }
            path.LineTo(GetXValue(100), GetYValue(channelValues.Last()));
            return path;
        }
        float GetXValue(int percent) {
            // Times above 100 map to the left edge rather than past the right one.
            if (percent > 100) { return 0; }
            return Width * (percent / 100f);
        }

        float GetYValue(int percent) {
            // The scale uses MidpointY - 2 so that ±100 stays 2 px inside the edges. With a height
            // of 200, 100 maps to y 2, -100 to 198, and 50 to 51.
            return MidpointY - ((MidpointY - 2) * (percent / 100f));
        }

        private void DrawCrosshair(Canvas canvas) {
            var smoothString = _smoother.Smooth((short)_inputStickPosition);
            var v = MapCoordinateToScreen((short)_inputStickPosition, smoothString);

            // Clamps the cursor into view. The right-pointing triangle's tip sits 10 px right of
            // CursorPosition, so in that case the cursor stops 10 px short of the edge.
            if (CursorPosition < 0) { CursorPosition = 0; }
            var rWidth = IsLeft ? Width : Width - 10;
            if (CursorPosition > rWidth) {
                CursorPosition = rWidth;
            }

            // A 20 px triangle centred on the midline, pointing left when IsLeft is true.
            drawTriangle(CursorPosition, MidpointY, 20, 20, IsLeft, _crosshairPaint, canvas);
            var leftRight = MathUtils.Interpolate(MinXPercentValue, MaxXPercentValue, -2047, 2047, _inputStickPosition);
            var upDown = MathUtils.Interpolate(MinYPercentValue, MaxYPercentValue, -2047, 2047, smoothString);
        }

        /// <summary>
        /// p1 and p2 form a vertical base of length height, running up from y + width/2. p3 is the
        /// tip, half a width to the left when inverted and to the right otherwise, level with the
        /// middle of the base. With 20 and 20 the base spans y - 10 to y + 10.
        /// </summary>
        private void drawTriangle(int x, int y, int width, int height, bool inverted, Paint paint, Canvas canvas) {

            int mX = x;
            int mY = y + (width / 2);
            Point p1 = new Point(mX, mY);

            mX = p1.X;
            mY = p1.Y - height;
            Point p2 = new Point(mX, mY);

            mX = inverted ? x - (width / 2) : x + (width / 2);
            mY = (p1.Y + p2.Y) / 2;
            Point p3 = new Point(mX, mY);

            var fillPath = new Path();
            fillPath.SetFillType(Path.FillType.EvenOdd);
            fillPath.MoveTo(p1.X, p1.Y);
            fillPath.LineTo(p2.X, p2.Y);
            fillPath.LineTo(p3.X, p3.Y);
            fillPath.Close();

            canvas.DrawPath(fillPath, paint);
        }

        /// <summary>
        ///     Maps the given coordinate (-2047 thru 2047) to the appropriate coordinate on the control surface
        /// </summary>
        private PointF MapCoordinateToScreen(short x, short y) {
            // Converts in two steps: the raw reading goes to the X and Y percent ranges, then the
            // percents go to pixels, with y flipped so larger values sit higher.
            float leftRight = Shared.MathUtils.InterpolateF(MinXPercentValue, MaxXPercentValue, -2047, 2047, x);
            float upDown = Shared.MathUtils.InterpolateF(MinYPercentValue, MaxYPercentValue, -2047, 2047, y);

            float screenX = Shared.MathUtils.InterpolateF(0, Width, MinXPercentValue, MaxXPercentValue, leftRight);
            float screenY = Shared.MathUtils.InterpolateF(Height, 0, MinYPercentValue, MaxYPercentValue, upDown);
            return new PointF(screenX, screenY);
        }

        /// <summary>
        /// Each range setter redraws only on an actual change.
        /// </summary>
        public int MaxYPercentValue {
            get => _maxYPercentValue;
            set {
                if (_maxYPercentValue != value) {
                    _maxYPercentValue = value;
                    Invalidate();
                }
            }
        }

        public int MinYPercentValue {
            get => _minYPercentValue;
            set {
                if (_minYPercentValue != value) {
                    _minYPercentValue = value;
                    Invalidate();
                }
            }
        }

        public int MaxXPercentValue {
            get => _maxXPercentValue;

            set {
                if (_maxXPercentValue != value) {
                    _maxXPercentValue = value;
                    Invalidate();
                }
            }
        }

        public int MinXPercentValue {
            get => _minXPercentValue;
            set {
                if (_minXPercentValue != value) {
                    _minXPercentValue = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Besides setting the triangle's direction and the right-hand clamp, IsLeft chooses the
        /// cursor's starting edge only while CursorPosition is still negative.
        /// </summary>
        public bool IsLeft { get; internal set; }

        private void DrawInOutLabel(Canvas canvas, int stickPercent, int servoPercent) {
            // draw the input and output indicaters
            if (!_bInOutInitialized) {
                InitializeInOutLabels();
            }

            canvas.DrawPath(_inOutArrowPath, _inOutArrowPaint);
        }

        private void InitializeInOutLabels() {
            int labelPadding = 12;
            int arrowSize = 6;
            string arrowLabel = "-100";
            var textBounds = new Rect();
            _outLabelPaint.GetTextBounds(arrowLabel, 0, arrowLabel.Length, textBounds);
            _outLabelPt = new Point(Width - labelPadding - textBounds.Width(), Height - labelPadding);
            var arrowRect = new Rect(_outLabelPt.X - arrowSize - textBounds.Width(),
                _outLabelPt.Y - textBounds.Height(), _outLabelPt.X - arrowSize, _outLabelPt.Y);
            _inLabelPt = new Point(_outLabelPt.X - arrowSize - arrowRect.Width() - arrowSize, _outLabelPt.Y);
            var arrowPt1 = new Point(arrowRect.Left, arrowRect.CenterY());
            var arrowPt2 = new Point(arrowRect.Right, arrowRect.CenterY());
            var arrowPt3 = new Point(arrowPt2.X - arrowSize, arrowPt2.Y - arrowSize);
            var arrowPt4 = new Point(arrowPt2.X - arrowSize, arrowPt2.Y + arrowSize);
            _inOutArrowPath = new Path();
            _inOutArrowPath.MoveTo(arrowPt1.X, arrowPt1.Y);
            _inOutArrowPath.LineTo(arrowPt2.X, arrowPt2.Y);
            _inOutArrowPath.LineTo(arrowPt3.X, arrowPt3.Y);
            _inOutArrowPath.LineTo(arrowPt2.X, arrowPt2.Y);
            _inOutArrowPath.LineTo(arrowPt4.X, arrowPt4.Y);
        }

        /// <summary>
        /// Only the flag changes and CursorPosition keeps its value, so the cursor moves only if
        /// the clamp in DrawCrosshair pulls it back.
        /// </summary>
        internal void MoveGraphCursorToLeft() {
            IsLeft = true;
            Invalidate();
        }

        internal void MoveGraphCursorToRight() {
            IsLeft = false;
            Invalidate();
        }
    }
}

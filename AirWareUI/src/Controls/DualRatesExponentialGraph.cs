/*
 * Draws a response graph in which the stick position runs left to right from -100 to +100 percent
 * and the output runs bottom to top from -125 to +125 percent. The left half of the curve uses the
 * low dual rate and expo, and the right half uses the high ones. Each half is built by passing
 * stick percentages through cpFixedExpo and GetPointForStickPercent into a cached Path, which the
 * property setters and OnSizeChanged mark dirty. OnDraw fills the area under the curve, then
 * paints grid lines, the curve, the border, a crosshair at the live stick position set by
 * SetAnalogMonitorData, and labels showing that input and its output percentage.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;
using Shared;
using static Shared.MathUtils;
using Shared.DataStructures;
namespace AirWare.UI.Controls {
    internal class DualRatesExponentialGraph : View {
        /// <summary>
        /// Dual rates are percentages of full travel. 125 maps to the top edge, and it also sets
        /// the vertical scale of -125 to +125 percent that GetPointForStickPercent uses.
        /// </summary>
        public const int MaxDualRate = 125;
        public const int MinDualRate = 0;
        /// <summary>
        /// Expo runs from -100 to +100. MaxExpo also serves as the divisor of 100 that applies the
        /// dual rate in GetPointForStickPercent, and as the right end of the stick range.
        /// </summary>
        public const int MaxExpo = 100;
        public const int MinExpo = -100;
        private int _dualRateLow = 100;
        private int _dualRateHigh = 100;
        private int _expoLow = 0;
        private int _expoHigh = 0;
        /// <summary>
        /// Raw stick reading. DrawCrosshair maps -2047..2047 onto -100..100 percent, so a reading
        /// of 1023 lands near +50.
        /// </summary>
        private int _inputStickPosition = 0;
        private Paint _backgroundPaint;
        private Paint _borderPaint;
        private Paint _labelPaint;
        private Paint _inLabelPaint;
        private Paint _inOutArrowPaint;
        private Paint _outLabelPaint;
        private Paint _crosshairPaint;
        private Paint _curvePaint;
        private Paint _fillPaint;
        /// <summary>
        /// The cached paths are rebuilt only when a rate or expo on their side changes, or the size
        /// changes. Rebuilding runs about 100 expo evaluations.
        /// </summary>
        private bool _bLowPathDirty= true;
        private bool _bHighPathDirty= true;
        /// <summary>
        /// Cached curve halves in screen pixels. Only GetLowPath and GetHighPath read them, and
        /// they hand out new Paths that contain them.
        /// </summary>
        private Path _lowPath;
        private Path _highPath;
        /// <summary>
        /// Text anchors and arrow for the input/output readout, laid out by InitializeInOutLabels
        /// from the current Width and Height.
        /// </summary>
        private Point _inLabelPt;
        private Point _outLabelPt;
        private bool _bInOutInitialized;
        private Path _inOutArrowPath;

        /// <summary>
        /// Setting a rate or expo to the value it already has does nothing. A change marks only
        /// that side's path dirty and schedules a redraw.
        /// </summary>
        public int DualRateLow {
            get => _dualRateLow;
            set {
                if (_dualRateLow != value) {
                    _dualRateLow = value;
                    _bLowPathDirty = true;
                    Invalidate();
                }
            }
        }

        public int DualRateHigh {
            get => _dualRateHigh;
            set {
                if (_dualRateHigh != value) {
                    _dualRateHigh = value;
                    _bHighPathDirty = true;
                    Invalidate();
                }
            }
        }
        public int ExpoLow {
            get => _expoLow;
            set {
                if (_expoLow != value) {
                    _expoLow = value;
                    _bLowPathDirty = true;
                    Invalidate();
                }
            }
        }
        public int ExpoHigh {
            get => _expoHigh;
            set {
                if (_expoHigh != value) {
                    _expoHigh = value;
                    _bHighPathDirty = true;
                    Invalidate();
                }
            }
        }

        public int InputStickPosition => _inputStickPosition;
        private int MidpointX => (int)(Width / 2.0);
        private int MidpointY => (int)(Height / 2.0);
        /// <summary>
        /// Screen y where the high curve ends at full stick. A rate of 0 maps to the midline and
        /// 125 to the top edge, so 100 lands a tenth of the height below the top, matching the last
        /// point GetPointForStickPercent gives for the same rate.
        /// </summary>
        private int DualRateHighYCoordinate => Interpolate(MidpointY, 0, 0, MaxDualRate, DualRateHigh);
        private int ControlXHigh => Interpolate(MidpointX, Width, MinExpo, MaxExpo, ExpoHigh);
        private int ControlYHigh => Interpolate(DualRateHighYCoordinate, MidpointY, MinExpo, MaxExpo, ExpoHigh);
        /// <summary>
        /// Mirror for the low side: the rate runs from the midline down toward the bottom edge.
        /// </summary>
        private int DualRateLowYCoordinate => Interpolate(MidpointY, Height, 0, MaxDualRate, DualRateLow);
        private int ControlXLow => Interpolate(MidpointX, 0, MinExpo, MaxExpo, ExpoLow);
        private int ControlYLow => Interpolate(DualRateLowYCoordinate, MidpointY, MinExpo, MaxExpo, ExpoLow);

        public DualRatesExponentialGraph(Context context, IAttributeSet attrs) : base(context, attrs) {
            InitializePaints();
            InitializePaths();
        }

        /// <summary>
        /// Each setter compares before writing, so only the sides whose numbers changed are rebuilt
        /// on the next draw.
        /// </summary>
        public void SetCurve(ExpoCurve curve) {
            DualRateHigh = curve.DualRateHigh;
            DualRateLow = curve.DualRateLow;
            ExpoHigh = curve.ExpoHigh;
            ExpoLow = curve.ExpoLow;
        }

        /// <summary>
        /// Only the crosshair and readout depend on the stick, so the cached paths stay valid and
        /// are not marked dirty.
        /// </summary>
        public void SetAnalogMonitorData(int stickPosition) {
            _inputStickPosition = stickPosition;
            Invalidate();
        }

        /// <summary>
        /// The colors that depend on Globals.Theme are fixed when the view is constructed.
        /// </summary>
        private void InitializePaints() {
            _backgroundPaint = new Paint {

                Color
                    = new Color(
                    ContextCompat.GetColor(Context, Globals.Theme == AppTheme.Light ? Resource.Color.White : Resource.Color.themeDark))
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

            // The input label is right-aligned, so its text ends just left of the arrow whatever
            // the number's width.
            _inLabelPaint = new TextPaint {
                TextSize = 20,
                Color
                    = new Color(ContextCompat.GetColor(Context, Resource.Color.Black)),
                AntiAlias = true,
                TextAlign = Paint.Align.Right
            };
            _outLabelPaint = new TextPaint {
                TextSize = 20,
                Color
                    = new Color(ContextCompat.GetColor(Context, Resource.Color.Black)),
                AntiAlias = true
            };
            _inOutArrowPaint = new Paint {
                StrokeWidth = 2,
                Color
                    = new Color(ContextCompat.GetColor(Context, Resource.Color.Black)),
                AntiAlias = true
            };
            _inOutArrowPaint.SetStyle(Paint.Style.Stroke);
            _crosshairPaint = new Paint {
                StrokeWidth = 3,
                Color
                    = new Color(ContextCompat.GetColor(Context,
                    Globals.Theme == AppTheme.Light ? Resource.Color.Black : Resource.Color.White))
            };
            _curvePaint = new Paint {
                StrokeWidth = 2,
                Color
                    = new Color(ContextCompat.GetColor(Context, Resource.Color.BurntOrange)),
                AntiAlias = true
            };
            _curvePaint.SetStyle(Paint.Style.Stroke);
            _fillPaint = new Paint {
                Color
                    = new Color(ContextCompat.GetColor(Context, Resource.Color.PumpkinOrange))
            };
            _fillPaint.SetStyle(Paint.Style.Fill);
        }
        private void InitializePaths() {
            _lowPath = new Path();
            _highPath = new Path();
        }

        /// <summary>
        /// Sizes everything from the measured width of "-100". The output label sits 12 px in from
        /// the bottom-right corner, and the arrow box has the same width with a 6 px gap to its
        /// left. The input label's right edge sits another 6 px left of the arrow.
        /// </summary>
        private void InitializeInOutLabels() {
            int labelPadding = 12;
            int arrowSize = 6;
            string arrowLabel = "-100";
            Rect textBounds = new Rect();
            _outLabelPaint.GetTextBounds(arrowLabel, 0, arrowLabel.Length, textBounds);
            _outLabelPt = new Point(Width - labelPadding - textBounds.Width(), Height - labelPadding);

            Rect arrowRect = new Rect(_outLabelPt.X - arrowSize - textBounds.Width(), _outLabelPt.Y - textBounds.Height(),
                _outLabelPt.X - arrowSize, _outLabelPt.Y);
            _inLabelPt = new Point(_outLabelPt.X - arrowSize - arrowRect.Width() - arrowSize, _outLabelPt.Y);

            // The arrow is a horizontal shaft along the box's vertical centre, with two 6 px head
            // strokes drawn back from its right end. The path returns to the tip so that both
            // strokes start there.
            Point arrowPt1 = new Point(arrowRect.Left, arrowRect.CenterY());
            Point arrowPt2 = new Point(arrowRect.Right, arrowRect.CenterY());
            Point arrowPt3 = new Point(arrowPt2.X - arrowSize, arrowPt2.Y - arrowSize);
            Point arrowPt4 = new Point(arrowPt2.X - arrowSize, arrowPt2.Y + arrowSize);

            _inOutArrowPath = new Path();
            _inOutArrowPath.MoveTo(arrowPt1.X, arrowPt1.Y);
            _inOutArrowPath.LineTo(arrowPt2.X, arrowPt2.Y);
            _inOutArrowPath.LineTo(arrowPt3.X, arrowPt3.Y);
            _inOutArrowPath.LineTo(arrowPt2.X, arrowPt2.Y);
            _inOutArrowPath.LineTo(arrowPt4.X, arrowPt4.Y);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh) {
            base.OnSizeChanged(w, h, oldw, oldh);
            // The cached paths are in screen coordinates, so a new size needs a rebuild.
            _bLowPathDirty = true;
            _bHighPathDirty = true;
        }

        /// <summary>
        /// Order matters: the fill goes first so grid lines and curve stay visible over it, and the
        /// crosshair and labels come last so nothing covers them.
        /// </summary>
        protected override void OnDraw(Canvas canvas) {
            base.OnDraw(canvas);
            DrawBackground(canvas);
            DrawFill(canvas);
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
            // The rectangle is pulled in by the stroke width on the far edges and by one pixel on
            // the near ones, so the whole stroke stays inside the view.
            var left = Width - _borderPaint.StrokeWidth;
            var right = Height - _borderPaint.StrokeWidth;
            canvas.DrawRect(1, 1, left, right, _borderPaint);
        }

        private void DrawGridLines(Canvas canvas) {
            canvas.DrawLine(0, MidpointY, Width, MidpointY, _borderPaint);
            canvas.DrawLine(MidpointX, 0, MidpointX, Height, _borderPaint);
        }

        private void DrawAxesLabels(Canvas canvas) {
            int padding = 12;
            float height = _labelPaint.TextSize;
            // DrawText takes a baseline, so the top label is pushed down by its text size to sit
            // inside the view.
            canvas.DrawText($"+{MaxDualRate}", padding, (padding) + height, _labelPaint);
            canvas.DrawText("0", padding, MidpointY - padding, _labelPaint);
            canvas.DrawText($"-{MaxDualRate}", padding, Height - padding, _labelPaint);
        }

        private void DrawCurve(Canvas canvas) {
            DrawLowCurve(canvas);
            DrawHighCurve(canvas);
        }

        private void DrawLowCurve(Canvas canvas) {
            var path = GetLowPath();
            canvas.DrawPath(path, _curvePaint);
        }

        private void DrawHighCurve(Canvas canvas) {
            var path = GetHighPath();
            canvas.DrawPath(path, _curvePaint);
        }

        /// <summary>
        /// GetLowPath returns a fresh Path, so the segments appended here turn that copy into the
        /// shape under the curve without touching the cached low path. After the high half, the
        /// shape runs to the bottom-right corner, then the bottom-left corner, then back up to the
        /// low curve's start.
        /// </summary>
        private void DrawFill(Canvas canvas) {
            var path = GetLowPath();
            path.AddPath(GetHighPath());
            path.LineTo(Width, Height);
            path.LineTo(0, Height);
            path.LineTo(0, DualRateLowYCoordinate);
            canvas.DrawPath(path,_fillPaint);
        }

        /// <summary>
        /// Returns a new Path holding the cached low curve, rebuilding the cache first if it is
        /// dirty. Callers may extend the result without affecting the cache.
        /// </summary>
        private Path GetLowPath() {
            var path = new Path();
            if (_bLowPathDirty) {
                _lowPath = new Path();
                // The low half runs from the left edge at stick -100 through -99..-1 to the
                // centre, so it joins the high half, which starts at the centre.
                _lowPath.MoveTo(0, DualRateLowYCoordinate);
                for (int i = MinExpo; i < 0; i++) {
                    var servoPercent = 0;
                    var pt = GetPointForStickPercent(i, ExpoLow, DualRateLow, ref servoPercent);
                    _lowPath.LineTo(pt.X, pt.Y);
                }
                _lowPath.LineTo(MidpointX, MidpointY);

                _bLowPathDirty = false;
            }
            path.AddPath(_lowPath);
            return path;
        }

        /// <summary>
        /// Turns a stick percent into a screen point and passes the output percent back through
        /// servoPercent. Example with expo 0 and rate 100 at stick 50: cpFixedExpo returns 50,
        /// value becomes 1023, the rate leaves it at 1023, and that maps to about 50 percent. The x
        /// is three quarters of the width, and the y, placing 50 on the -125..125 scale, is 0.3 of
        /// the height from the top.
        /// </summary>
        private PointF GetPointForStickPercent(int percent, int expo, int dualRate, ref int servoPercent) {
            int screenX = 0;
            int screenY = 0;
            int pos = percent;
            // Expo is applied to the magnitude only, and the sign is restored below, so both
            // halves have the same shape. The result is scaled to the 2047 raw range and
            // truncated.
            int value = (int)(2047 * cpFixedExpo(Math.Abs(pos), expo) / 100.0);
            // The dual rate scales the raw value as a percentage. A rate of 125 pushes a full 2047
            // to 2558, which maps to 125 percent at the top edge.
            value = ((value * dualRate) / MaxExpo);
            value = Interpolate(MinExpo, MaxExpo, -2047, 2047, value);
            if (pos < 0) {
                value = 0 - value;
            }
            screenX = Interpolate( 0,Width, MinExpo, MaxExpo, pos);
            screenY = Interpolate(Height, 0, MinDualRate - MaxDualRate, MaxDualRate, value);
            servoPercent = value;
            return new PointF(screenX, screenY);
        }

        /// <summary>
        /// Builds the right half from the centre through stick 0..99 and ends at the right edge on
        /// DualRateHighYCoordinate, which matches the point for stick 100 up to rounding. A new
        /// Path is returned for the same reason as in GetLowPath.
        /// </summary>
        private Path GetHighPath() {
            var path = new Path();
            if (_bHighPathDirty) {
                _highPath = new Path();
                _highPath.MoveTo(MidpointX, MidpointY);
                for (int i = 0; i < MaxExpo; i++) {
                    int servoPercent = 0;
                    var pos = GetPointForStickPercent(i, ExpoHigh, DualRateHigh, ref servoPercent);
                    _highPath.LineTo(pos.X, pos.Y);
                }
                _highPath.LineTo(Width, DualRateHighYCoordinate);
                _bHighPathDirty = false;
            }
            path.AddPath(_highPath);
            return path;
        }

        /// <summary>
        /// The raw stick value becomes a percent. Zero and positive readings use the high settings
        /// and negative readings use the low ones, and output receives the output percent shown in
        /// the readout.
        /// </summary>
        private void DrawCrosshair(Canvas canvas) {
            var c = 8;
            var leftRight = Interpolate(MinExpo, MaxExpo, -2047, 2047,_inputStickPosition);
            int output = 0;
            var pos = leftRight < 0 ? GetPointForStickPercent(leftRight, ExpoLow, DualRateLow, ref output)
                : GetPointForStickPercent(leftRight, ExpoHigh, DualRateHigh, ref output);
            // Each stroke runs from 8 px before the point to 9 px past it, centring the cross on
            // the curve point.
            canvas.DrawLine(pos.X, pos.Y - c, pos.X, pos.Y + c+1, _crosshairPaint);
            canvas.DrawLine(pos.X - c, pos.Y, pos.X + c +1, pos.Y, _crosshairPaint);
            DrawInOutLabel(canvas, leftRight, output);
        }

        private void DrawInOutLabel(Canvas canvas, int stickPercent, int servoPercent) {
            // draw the input and output indicaters
            if (!_bInOutInitialized) {
                // The readout positions come from InitializeInOutLabels, which lays them out
                // against the current Width and Height.
                InitializeInOutLabels();
            }

            canvas.DrawText($"{stickPercent}", _inLabelPt.X, _inLabelPt.Y, _inLabelPaint);
            canvas.DrawPath(_inOutArrowPath, _inOutArrowPaint);
            canvas.DrawText($"{servoPercent}", _outLabelPt.X, _outLabelPt.Y, _outLabelPaint);
        }

        /// <summary>
        /// Expo curve for an input of 0..100 that returns 0..100. Zero expo or zero input comes
        /// back unchanged, and inputs above 99.9 give 100. Otherwise it solves k·y² − (100+k)·y + x
        /// = 0 for y, using a square root found by Heron iterations, and returns y·(100 + k·(y −
        /// 1)).
        /// </summary>
        float cpFixedExpo(float x, int k) {
            if ((k == 0) || (x == 0))
                return x;
            float p;
            float y;
            float r, a, b, c;

            if (x > 99.9)
                return ((float)100);

            r = ((float)k);     // convert to float
            p = ((float)1 / r);
            a = (((float)100) + r) / ((float)2);
            b = 7;
            c = ((float)a * a) - (x * r);
            // Starting guess for the square root of c. For k 100 and input 50 the guess is 50, and
            // the loop converges on about 70.71.
            y = ((float)50) - ((r * (x - ((float)50))) / ((float)100));
            // iteration
            do {
                x = y;
                // Heron step y = (y + c/y)/2. Because b counts down from 7, the body runs seven
                // times.
                y = ((x + (c / x)) / ((float)2));
                b -= 1;
            } while (b != 0);

            // Worked numbers for input 50: with k 100, y is 0.2929 and the result is about 8.6,
            // giving less output near the centre. With k -100, y is 0.7071 and the result is about
            // 91.4, giving more.
            y = (a - y) * p;
            x = r * (y - 1) + ((float)100);
            x = y * x;
            return x;
        }
    }
}

using Android.Util;
using AndroidX.Core.Content;
using Shared;
using Shared.DataStructures;

using Android.Views;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;

using IXInterface.SupportStructs;

namespace AirWare.UI.Controls
{
    // ---------------------------------------------------------------------------------------
    //   This class is a graph that represents an input curve. The graph shows the two
    // components of the curve: the input stick position and the output percent change. 
    // The SetStickPosition sets the position of the input stick, which translates to the
    // crosshair position on the graph.
    // ---------------------------------------------------------------------------------------
    class SevenPointCurveGraph : View
    {
        /// <summary>
        /// The percent ranges are the values shown to the user, and the stick ranges are the raw
        /// positions. Each X and Y pair is interpolated linearly; for example, stick 1024 on
        /// -2047..2047 maps to about 50% on -100..100.
        /// </summary>
        private int _maxXPercentValue = 100;
        private int _minXPercentValue = -100;
        /// <summary>
        /// Y spans -125..125 so output above 100% still fits. The ThrottleCurve label caps its own
        /// text at 100.
        /// </summary>
        private int _maxYPercentValue = 125;
        private int _minYPercentValue = -125;
        private int _maxXStickPosition = 2047;
        private int _minXStickPosition = -2047;
        private int _maxYStickPosition = 2047;
        private int _minYStickPosition = -2047;

        /// <summary>
        /// Compared with "GyroCurveHeli" in DrawFill to skip the orange fill. Activity is compared
        /// with "ThrottleCurve" in DrawInOutLabel.
        /// </summary>
        public string ActivityName { get; set; }

        public string Activity { get; set; }

        // --------------------------------------------------------------------------------
        //  Here are the properties to set various limits and mappings on the control. They
        // let us change the graph behavior to support things like dual rates, direction,
        // expo, and so on.
        // --------------------------------------------------------------------------------
        public int MaxYPercentValue 
        {
            get { return _maxYPercentValue; }
            set {
                // Every range setter marks the cached path dirty, because the curve's screen
                // mapping depends on all eight limits.
                if (_maxYPercentValue != value) {
                    _maxYPercentValue = value;
                    _bPathDirty = true;
                    Invalidate();
                }
            }
        }

        public int MinYPercentValue 
        {
            get { return _minYPercentValue; }
            set {
                if (_minYPercentValue != value) {
                    _minYPercentValue = value;
                    _bPathDirty = true;
                    Invalidate();
                }
            }
        }

        public int MaxYStickPosition 
        {
            get { return _maxYStickPosition; }
            set {
                if (_maxYStickPosition != value) {
                    _maxYStickPosition = value;
                    _bPathDirty = true;
                    Invalidate();
                }
            }
        }

        public int MinYStickPosition 
        {
            get { return _minYStickPosition; }
            set {
                if (_minYStickPosition != value) {
                    _minYStickPosition = value;
                    _bPathDirty = true;
                    Invalidate();
                }
            }
        }

        public int MaxXPercentValue {
            get { return _maxXPercentValue; }
            set {
                if (_maxXPercentValue != value) {
                    _maxXPercentValue = value;
                    _bPathDirty = true;
                    Invalidate();
                }
            }
        }

        public int MinXPercentValue {
            get { return _minXPercentValue; }
            set {
                if (_minXPercentValue != value) {
                    _minXPercentValue = value;
                    _bPathDirty = true;
                    Invalidate();
                }
            }
        }

        public int MaxXStickPosition {
            get { return _maxXStickPosition; }
            set {
                if (_maxXStickPosition != value) {
                    _maxXStickPosition = value;
                    _bPathDirty = true;
                    Invalidate();
                }
            }
        }

        public int MinXStickPosition {
            get { return _minXStickPosition; }
            set {
                if (_minXStickPosition != value) {
                    _minXStickPosition = value;
                    _bPathDirty = true;
                    Invalidate();
                }
            }
        }

        // --------------------------------------------------------------------------------
        //                   Private Member Variables
        // --------------------------------------------------------------------------------
        private CurveSmoother _smoother = new CurveSmoother();

        private Paint _backgroundPaint;
        private Paint _borderPaint;
        private Paint _labelPaint;
        private Paint _inLabelPaint;
        private Paint _inOutArrowPaint;
        private Paint _outLabelPaint;
        private Paint _crosshairPaint;
        private Paint _curvePaint;
        private Paint _curvePointPaint;
        private Paint _fillPaint;

        /// <summary>
        /// Holds the raw stick position, not a percent. DrawCrosshair smooths it through the curve
        /// to place the crosshair.
        /// </summary>
        private int _inputStickPosition;

        private Path _curvePath;
        private Android.Graphics.Point _inLabelPt;
        private Android.Graphics.Point _outLabelPt;
        /// <summary>
        /// This flag is never set to true, so InitializeInOutLabels runs on every draw and the
        /// label geometry follows the current size.
        /// </summary>
        private bool _bInOutInitialized = false;
        private Path _inOutArrowPath;

        private bool _bPathDirty = true;

        // --------------------------------------------------------------------------------
        //                   Constructor
        // --------------------------------------------------------------------------------
        public SevenPointCurveGraph(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Set up our drawing objects and core parameters.
            InitializePaints();
            InitializePaths();
        }

        // --------------------------------------------------------------------------------
        // Sets the value used to draw the crosshair according to the input stick position.
        // This method initiates a re-draw.
        // --------------------------------------------------------------------------------
        public void SetStickPosition(int stickPosition)
        {
            // Redraws only when the position changes. The cached curve path is kept, because only
            // the crosshair moves.
            if (_inputStickPosition != stickPosition)
            {
                _inputStickPosition = stickPosition;
                Invalidate();
            }
        }

        /// <summary>
        /// Curve must not be null. It is copied so that later edits by the caller do not change the
        /// graph until SetCurve is called again.
        /// </summary>
        public void SetCurve(Curve curve)
        {
            // Keep our own copy of the curve.
            _smoother.Curve = curve.Copy();
            _bPathDirty = true;

            Invalidate();
        }

        // --------------------------------------------------------------------------------
        //                        Private helper methods
        // --------------------------------------------------------------------------------
        private int MidpointX
        {
            get
            {
                // Integer pixel center of the view. It is used for the grid lines and the middle
                // axis label.
                return (int)((Width / 2.0));
            }
        }

        private int MidpointY
        {
            get
            {
                return (int)((Height / 2.0));
            }
        }

        // --------------------------------------------------------------------------------
        // This method initializes all the "paint" objects, or syles for drawing lines, etc.
        // --------------------------------------------------------------------------------
        private void InitializePaints()
        {
            // Create the paint used for the background.
            _backgroundPaint = new Paint { Color = new Color(
                ContextCompat.GetColor(Context, (Globals.Theme == AppTheme.Light) ? Resource.Color.White : Resource.Color.themeDark)) };

            // Create a paint object for the border
            _borderPaint = new Paint
            {
                StrokeWidth = 1,
                Color = new Color(ContextCompat.GetColor(Context, Resource.Color.PinkishGrey))
            };
            _borderPaint.SetStyle(Paint.Style.Stroke);

            // Create a paint object for the text
            _labelPaint = new TextPaint
            {
                TextSize = 20,
                Color = new Color(ContextCompat.GetColor(Context, (Globals.Theme == AppTheme.Light) ? Resource.Color.Black : Resource.Color.White)),
                AntiAlias = true
            };

            _inLabelPaint = new TextPaint
            {
                TextSize = 20,
                Color = new Color(ContextCompat.GetColor(Context, Resource.Color.Black)),
                AntiAlias = true,
                TextAlign = Paint.Align.Right
            };

            _outLabelPaint = new TextPaint
            {
                TextSize = 20,
                Color = new Color(ContextCompat.GetColor(Context, Resource.Color.Black)),
                AntiAlias = true
            };

            _inOutArrowPaint = new Paint
            {
                StrokeWidth = 2,
                Color = new Color(ContextCompat.GetColor(Context, Resource.Color.Black)),
                AntiAlias = true
            };
            _inOutArrowPaint.SetStyle(Paint.Style.Stroke);

            // Create a paint object for our crosshair
            _crosshairPaint = new Paint
            {
                StrokeWidth = 3,
                Color = new Color(ContextCompat.GetColor(Context, (Globals.Theme == AppTheme.Light) ? Resource.Color.Black : Resource.Color.White))
            };

            // Create a paint object for the control point graph
            _curvePaint = new Paint
            {
                StrokeWidth = 2,
                Color = new Color(ContextCompat.GetColor(Context, Resource.Color.BurntOrange)),
                AntiAlias = true
            };
            _curvePaint.SetStyle(Paint.Style.Stroke);

            // Paint for the control points
            _curvePointPaint = new Paint
            {
                StrokeWidth = 2,
                Color = new Color(ContextCompat.GetColor(Context, Resource.Color.BurntOrange)),
                AntiAlias = true
            };
            _curvePointPaint.SetStyle(Paint.Style.Fill);

            // Paint for the fill (pumpkin orange).
            _fillPaint = new Paint
            {
                Color = new Color(ContextCompat.GetColor(Context, Resource.Color.PumpkinOrange))
            };
            _fillPaint.SetStyle(Paint.Style.Fill);

        }

        private void InitializePaths()
        {
            // Curve path
            _curvePath = new Path();
        }

        private void InitializeInOutLabels()
        {
            // The label block is laid out right to left from the bottom-right corner: the output
            // label, then the arrow, then the input label. The input label's paint is
            // right-aligned, so its point is the right edge of its text.
            int padding = 12;
            int arrowheadPadding = 6;

             // Query the Paint object for the sizes of our bounding boxes
            string outString = "-100";
            
            // These bounding boxes are invariant, calculate size only once
            Rect outBounds = new Rect();
            // "-100" sets a fixed width for the output label slot, so the arrow does not move as
            // the value changes.
            _outLabelPaint.GetTextBounds(outString, 0, outString.Length, outBounds);

            // Out bounds point is at a fixed location though, so grab it here.
            _outLabelPt = new Android.Graphics.Point(Width - padding - outBounds.Width(), Height - padding);
            
            // Instantiate a fixed bounding box for the arrow
            Rect arrowRect = new Rect(
                _outLabelPt.X - arrowheadPadding - outBounds.Width(),
                _outLabelPt.Y - outBounds.Height(),
                _outLabelPt.X - arrowheadPadding,
                _outLabelPt.Y
            );

            _inLabelPt = new Android.Graphics.Point(
                _outLabelPt.X - arrowheadPadding - arrowRect.Width() - arrowheadPadding,
                _outLabelPt.Y
            );

            Android.Graphics.Point pt1 = new Android.Graphics.Point(arrowRect.Left, arrowRect.CenterY());
            Android.Graphics.Point pt2 = new Android.Graphics.Point(arrowRect.Right, arrowRect.CenterY());
            // pt3 and pt4 form the arrowhead's two barbs, each 6 px back and 6 px off the shaft.
            // The path goes back through pt2 between them, so no line is drawn across the head.
            Android.Graphics.Point pt3 = new Android.Graphics.Point(pt2.X - arrowheadPadding, pt2.Y - arrowheadPadding);
            Android.Graphics.Point pt4 = new Android.Graphics.Point(pt2.X - arrowheadPadding, pt2.Y + arrowheadPadding);

            _inOutArrowPath = new Path();
            _inOutArrowPath.MoveTo(pt1.X, pt1.Y);
            _inOutArrowPath.LineTo(pt2.X, pt2.Y);
            _inOutArrowPath.LineTo(pt3.X, pt3.Y);
            _inOutArrowPath.LineTo(pt2.X, pt2.Y);
            _inOutArrowPath.LineTo(pt4.X, pt4.Y);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            // The cached path is in screen coordinates, so a new size needs a rebuild.
            _bPathDirty = true;
        }

        // --------------------------------------------------------------------------------
        // This method is called when the OS decides to draw the control.
        // --------------------------------------------------------------------------------
        protected override void OnDraw(Canvas canvas)
        {
            // Call the parent class
            base.OnDraw(canvas);

            // Draw the background
            DrawBackground(canvas);

            // The drawing order matters. The fill goes under the grid lines and the curve, and the
            // crosshair and labels go on top of the border.
            DrawFill(canvas);
            
            // Draw the lines for the curve
            DrawGridLines(canvas);

            // Draw the curve
            DrawCurve(canvas);

            // Render the border
            DrawBorder(canvas);

            // Draw the crosshair
            DrawCrosshair(canvas);

            DrawAxesLabels(canvas);
        }

        private void DrawBackground(Canvas canvas)
        {
            canvas.DrawRect(0, 0, Width, Height, _backgroundPaint);
        }

        private void DrawFill(Canvas canvas)
        {
            // Get the curve
            Path fillPath = GetPath();

            // Draw the outline of the fill
            fillPath.LineTo(Width, Height);
            fillPath.LineTo(0, Height);
            
            // Close the fill back at the first point of the curve.
            PointF pt = MapCoordinateToScreen(_smoother.Curve.X[0], _smoother.Curve.Y[0]);
            fillPath.LineTo(pt.X, pt.Y);

            if (ActivityName != "GyroCurveHeli")
            {
               canvas.DrawPath(fillPath, _fillPaint );
            }

        }

        private void DrawGridLines(Canvas canvas)
        {
            // Horizontal
            canvas.DrawLine(0, MidpointY, Width, MidpointY, _borderPaint);

            // Vertical
            canvas.DrawLine(MidpointX, 0, MidpointX, Height, _borderPaint);
        }

        private void DrawCurve(Canvas canvas)
        {
            // Create a Path object, through which we'll do the curve drawing.
            Path curve = GetPath();

            // Draw the curve
            canvas.DrawPath(curve, _curvePaint);

            // Draw the points implied by the control points into the screen
            for (int i = 0; i < _smoother.Curve.Points; ++i)
            {
                int size = 7;
                PointF pt = MapCoordinateToScreen(_smoother.Curve.X[i], _smoother.Curve.Y[i]);
                canvas.DrawCircle(pt.X, pt.Y, size, _curvePointPaint);
            }
        }

        private void DrawBorder(Canvas canvas)
        {
            // The stroke is drawn centered on the rectangle edge, so it is inset by its width to
            // keep the border fully inside the view.
            float right = (float)(Width - _borderPaint.StrokeWidth);
            float bottom = (float)(Height - _borderPaint.StrokeWidth);

            canvas.DrawRect(1, 1, right, bottom, _borderPaint);
        }
        
        private void DrawCrosshair(Canvas canvas)
        {
            int crosshairSize = 8;

            // Let's smooth and determine the point
            short servoPos = _smoother.Smooth((short)_inputStickPosition);
            PointF pt = MapCoordinateToScreen((short)_inputStickPosition, servoPos);

            // Crosshairs are top to bottom, left to right
            canvas.DrawLine(pt.X, pt.Y - crosshairSize, pt.X, pt.Y + crosshairSize + 1, _crosshairPaint);
            canvas.DrawLine(pt.X - crosshairSize, pt.Y, pt.X + crosshairSize + 1, pt.Y, _crosshairPaint);

            // Linear map from stick range to percent. With the defaults, stick 2047 gives 100 and
            // output 2047 gives 125.
            int stickPercent = MathUtils.Interpolate(
                MinXPercentValue,
                MaxXPercentValue,
                MinXStickPosition,
                MaxXStickPosition,
                _inputStickPosition);


            int servoPercent = MathUtils.Interpolate(
                MinYPercentValue,
                MaxYPercentValue,
                MinYStickPosition,
                MaxYStickPosition,
                servoPos);

            DrawInOutLabel(canvas, stickPercent, servoPercent);
        }

        private void DrawAxesLabels(Canvas canvas)
        {
            int padding = 6;
            float textHeight = _labelPaint.TextSize;

            // Integer midpoint. With -125..125 it is 0, and an odd sum is truncated toward zero.
            int centerPercent = (MaxYPercentValue + MinYPercentValue) / 2;

            canvas.DrawText(string.Format("{0}", MaxYPercentValue), padding, padding + textHeight, _labelPaint);
            canvas.DrawText(string.Format("{0}", centerPercent), padding, MidpointY - padding, _labelPaint);
            canvas.DrawText(string.Format("{0}", MinYPercentValue), padding, Height - padding, _labelPaint);
        }

        private void DrawInOutLabel(Canvas canvas, int stickPercent, int servoPercent) 
        {
            if(!_bInOutInitialized)
            {
                InitializeInOutLabels();
            }

            // Draw everything; these should all be rapid with pre-computed values from InitializeInOutLabels()
            canvas.DrawText(string.Format("{0}", stickPercent), _inLabelPt.X, _inLabelPt.Y, _inLabelPaint);

            canvas.DrawPath(_inOutArrowPath, _inOutArrowPaint);

            if (Activity == "ThrottleCurve")
            {
                // On the throttle curve the output text is capped at 100, even though the graph
                // range reaches 125.
                if (servoPercent > 100)
                {
                    canvas.DrawText(string.Format("100"), _outLabelPt.X, _outLabelPt.Y, _outLabelPaint);
                }
                else
                {
                    canvas.DrawText(string.Format("{0}", servoPercent), _outLabelPt.X, _outLabelPt.Y, _outLabelPaint);
                }
            }
            else
            {
                canvas.DrawText(string.Format("{0}", servoPercent), _outLabelPt.X, _outLabelPt.Y, _outLabelPaint);
            }

        }

        // --------------------------------------------------------------------------------
        // This helper method computes the actual Path object for the control point based
        // upon the latest set parameters.
        // Note: It actually creates a *copy* of the cached path in order to not change the
        // contents of the path. For example, we need to *close* the path by adding a few
        // more lines, which we don't want to do to the *actual* path, so we copy it.
        // --------------------------------------------------------------------------------
        private Path GetPath()
        {
            Path tempPath = new Path();

            if (_bPathDirty) {
                _curvePath = new Path();

                uint pts = _smoother.Curve.Points;
                // With fewer than two points the dirty flag stays set and the path stays empty.
                // The rebuild is tried again on every draw.
                if (pts >= 2) {

                    // Start at the lowest point
                    PointF pt = MapCoordinateToScreen(_smoother.Curve.X[0], _smoother.Curve.Y[0]);
                    _curvePath.MoveTo(pt.X, pt.Y);

                    // Samples the smoothed curve once per whole percent, for example 200 steps
                    // over -100..100. The last point is added separately after the loop.
                    for (int i = MinXPercentValue; i < MaxXPercentValue; ++i) {

                        // Map the percent to a stick position.
                        float stickPosition = MathUtils.InterpolateF(
                            MinXStickPosition,
                            MaxXStickPosition,
                            MinXPercentValue,
                            MaxXPercentValue,
                            i);

                        int output = 0;
                        PointF pt2 = GetPointForStickPosition((int)stickPosition, ref output);
                        _curvePath.LineTo(pt2.X, pt2.Y);
                    }

                    // End at the highest point
                    PointF ptEnd = MapCoordinateToScreen(_smoother.Curve.X[pts - 1], _smoother.Curve.Y[pts - 1]);
                    _curvePath.LineTo(ptEnd.X, ptEnd.Y);

                    _bPathDirty = false;
                }
            }

            // The copy lets callers add segments to the returned path without changing the cached
            // one.
            tempPath.AddPath(_curvePath);
            return tempPath;
        }

        // --------------------------------------------------------------------------------
        // Takes control coordinates and maps them into screen coordinates, given the
        // current UI parameters
        // --------------------------------------------------------------------------------
        private PointF MapCoordinateToScreen(short x, short y)
        {
            // First map from "stick" space into "percent CHANGE" space.
            float percentChangeX = MathUtils.InterpolateF(MinXPercentValue, MaxXPercentValue, MinXStickPosition, MaxXStickPosition, x);
            float percentChangeY = MathUtils.InterpolateF(MinYPercentValue, MaxYPercentValue, MinYStickPosition, MaxYStickPosition, y);

            // Now map from percent space into screen space
            float screenX = MathUtils.InterpolateF(0, Width, MinXPercentValue, MaxXPercentValue, percentChangeX);
            // The Y target runs from Height to 0 because screen Y grows downward, so the highest
            // percent is at the top.
            float screenY = MathUtils.InterpolateF(Height, 0, MinYPercentValue, MaxYPercentValue, percentChangeY);

            // We're done, so convert to a screen coordinate
            return new PointF(screenX, screenY);
        }

        public PointF GetPointForStickPosition(int xPosition, ref int servoPosition)
        {
            // The stick value is cast to short. Values outside -32768..32767 wrap, but the default
            // limits of ±2047 stay within range.
            servoPosition = _smoother.Smooth((short)xPosition);
            return MapCoordinateToScreen((short)xPosition, (short)servoPosition);
        }

    }

}

/*
 * Draws a graph of a curve's response. The layers are a filled area under the curve, centre grid
 * lines, the sampled curve with a marker per point, a border, a crosshair at the current input,
 * and Y-axis labels. Curve data lives in _smoother, while _defaultSmoother holds a default
 * BalanceCurve whose output is subtracted from each Y, so the plot shows the curve relative to
 * that default. Raw coordinates span 0..4095; they are mapped into the MinX..MaxX and MinY..MaxY
 * display ranges and then to pixels. The sampled path is cached in _curvePath and rebuilt only
 * when _bPathDirty is set by a range setter, SetCurve or a size change.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;
using Shared;
using Shared.DataStructures;

namespace AirWare.UI.Controls
{
    internal class BalanceCurveGraph : Android.Views.View
    {
        /// <summary>
        /// The new modifier hides an inherited member with the same name.
        /// </summary>
        public new const int SCALE_FACTOR = 2;

        private Paint _backgroundPaint;
        private Paint _borderPaint;
        private Paint _labelPaint;
        private Paint _crosshairPaint;
        private Paint _curvePaint;
        private Paint _curvePointPaint;
        private Paint _selectedPointPaint;
        private Paint _fillPaint;
        private Path _curvePath;

        private int _selectedPoint;
        /// <summary>
        /// Display ranges default to -150..150 on X and -74..74 on Y; the raw 0..4095 coordinates
        /// are mapped onto these before they become pixels.
        /// </summary>
        private int _maxXValue = 150;
        private int _minXValue = -150;
        private int _maxYValue = 74;
        private int _minYValue = -74;

        private int _inputServoPosition;
        /// <summary>
        /// Reference curve: MapCoordinateToScreen subtracts its output from every Y value, so the
        /// plot is relative to a default BalanceCurve.
        /// </summary>
        private CurveSmoother _defaultSmoother = new CurveSmoother();
        private CurveSmoother _smoother = new CurveSmoother();
        /// <summary>
        /// Starts true so the first draw builds the path.
        /// </summary>
        private bool _bPathDirty = true;

        public int MaxYValue { 
            get => _maxYValue; 
            set
            {
                // Only a real change marks the cached path stale and redraws, so repeated
                // assignments of the same value cost nothing.
                if(_maxYValue != value)
                {
                    _maxYValue = value;
                    _bPathDirty = true;
                    Invalidate();
                }
            }
        }
        public int MinYValue
        {
            get => _minYValue;
            set
            {
                if(_minYValue != value)
                {
                    _minYValue = value;
                    _bPathDirty = true;
                    Invalidate();
                }
            }
        }
        public int MaxXValue
        {
            get => _maxXValue;
            set
            {
                if (_maxXValue != value)
                {
                    _maxXValue = value;
                    _bPathDirty = true;
                    Invalidate();
                }
            }
        }
        public int MinXValue
        {
            get => _minXValue;
            set
            {
                if (_minXValue != value)
                {
                    _minXValue = value;
                    _bPathDirty = true;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Changing the selection does not dirty the path, because point markers are redrawn from
        /// curve data on every draw and are not part of the cache.
        /// </summary>
        public int SelectedPoint
        {
            get => _selectedPoint;
            set
            {
                if(_selectedPoint != value)
                {
                    _selectedPoint = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Integer pixel centre, so an odd width or height rounds down.
        /// </summary>
        private int MidpointX => (int)(Width / 2.0);
        private int MidpointY => (int)(Height / 2.0);
        
        public BalanceCurveGraph(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _defaultSmoother.Curve = new BalanceCurve();
            _smoother.Curve = new BalanceCurve();
            InitializePaints();
            InitializePaths();
        }

        /// <summary>
        /// Only the crosshair uses this value, so a redraw is enough and the cached path stays
        /// valid.
        /// </summary>
        public void SetServoPosition(int stickPosition)
        {
            _inputServoPosition = stickPosition;
            Invalidate();
        }

        public void SetCurve(IXInterface.SupportStructs.Curve curve)
        {
            // Keeps the result of curve.Copy() rather than the caller's instance, then forces the
            // path to be rebuilt from it.
            _smoother.Curve = curve.Copy();
            _bPathDirty = true;
            Invalidate();
        }

        /// <summary>
        /// Colours are picked from Globals.Theme once at construction, so a later theme change is
        /// not reflected until a new view is created.
        /// </summary>
        private void InitializePaints()
        {
            _backgroundPaint = new Paint
            {
                Color = new Android.Graphics.Color(ContextCompat.GetColor(
                    Context,
                    Globals.Theme == AppTheme.Light ?
                        Resource.Color.White :
                        Resource.Color.themeDark
                ))
            };

            _borderPaint = new Paint
            {
                StrokeWidth = 1f,
                Color = new Android.Graphics.Color(ContextCompat.GetColor(
                    Context,
                    Resource.Color.PinkishGrey
                ))
            };
            _borderPaint.SetStyle(Paint.Style.Stroke);

            _labelPaint = new TextPaint
            {
                TextSize = 20f,
                Color = new Android.Graphics.Color(ContextCompat.GetColor(
                    Context,
                    Globals.Theme == AppTheme.Light ?
                        Resource.Color.Black :
                        Resource.Color.White
                )),
                AntiAlias = true
            };

            _crosshairPaint = new Paint
            {
                StrokeWidth = 3f,
                Color = new Android.Graphics.Color(ContextCompat.GetColor(
                    Context,
                    Globals.Theme == AppTheme.Light ?
                        Resource.Color.Black :
                        Resource.Color.White
                ))
            };

            _curvePaint = new Paint
            {
                StrokeWidth = 2f,
                Color = new Android.Graphics.Color(ContextCompat.GetColor(
                    Context,
                    Resource.Color.BurntOrange
                )),
                AntiAlias = true
            };
            _curvePaint.SetStyle(Paint.Style.Stroke);

            _curvePointPaint = new Paint
            {
                StrokeWidth = 2f,
                Color = new Android.Graphics.Color(ContextCompat.GetColor(
                    Context,
                    Resource.Color.BurntOrange
                )),
                AntiAlias = true
            };
            _curvePointPaint.SetStyle(Paint.Style.Fill);

            _selectedPointPaint = new Paint
            {
                StrokeWidth = 2f,
                Color = new Android.Graphics.Color(ContextCompat.GetColor(
                    Context,
                    Globals.Theme == AppTheme.Light ?
                        Resource.Color.DarkGrey :
                        Resource.Color.White
                )),
                AntiAlias = true
            };
            _selectedPointPaint.SetStyle(Paint.Style.Fill);

            _fillPaint = new Paint
            {
                Color = new Android.Graphics.Color(ContextCompat.GetColor(
                    Context,
                    Resource.Color.PumpkinOrange
                ))
            };
            _fillPaint.SetStyle(Paint.Style.Fill);
        }

        private void InitializePaths()
        {
            _curvePath = new Path();
        }

        /// <summary>
        /// The cached path is in pixel coordinates, so any resize makes it stale.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            _bPathDirty = true;
        }

        /// <summary>
        /// Order matters because each layer paints over the previous one: the fill sits under the
        /// grid lines, and the crosshair and labels end up on top.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            DrawBackground(canvas);
            DrawFill(canvas);
            DrawGridLines(canvas);
            DrawCurve(canvas);
            DrawBorder(canvas);
            DrawCrosshair(canvas);
            DrawAxesLabels(canvas);
        }

        private void DrawBackground(Canvas canvas)
        {
            canvas.DrawRect(0, 0, Width, Height, _backgroundPaint);
        }

        /// <summary>
        /// GetPath returns a fresh copy, so the closing segments added here never end up in the
        /// cached curve path that DrawCurve strokes.
        /// </summary>
        private void DrawFill(Canvas canvas)
        {
            var path = GetPath();

            // finish up the fill area by closing off the curve
            path.LineTo(Width, Height);
            // The fill closes along the bottom edge, because pixel Y = Height is the bottom of the
            // view, so the shaded area lies below the curve.
            path.LineTo(0, Height);

            // wrap back around to close off the curve with the first point
            // so Android can fill the area
            var firstPoint = MapCoordinateToScreen(
                _smoother.Curve.X[0], _smoother.Curve.Y[0],
                true);
            path.LineTo(firstPoint.X, firstPoint.Y);

            canvas.DrawPath(path, _fillPaint);

        }

        private void DrawGridLines(Canvas canvas)
        {
            canvas.DrawLine(
                0, MidpointY,
                Width, MidpointY,
                _borderPaint);

            canvas.DrawLine(
                MidpointX, 0,
                MidpointX, Height,
                _borderPaint);
        }

        private void DrawCurve(Canvas canvas)
        {
            var path = GetPath();
            canvas.DrawPath(path, _curvePaint);

            // The selected point first gets a 9 px circle in the selected colour, then the 6 px
            // curve circle on top, which leaves a ring around it. Bounds checking is off here, so
            // a Y outside 0..4095 is plotted unclamped.
            for(var i = 0; i < _smoother.Curve.Points; ++i)
            {
                var pointRadius = 6;
                var selectedRadius = 9;

                var point = MapCoordinateToScreen(
                    _smoother.Curve.X[i],
                    _smoother.Curve.Y[i],
                    false
                );

                if(i == SelectedPoint)
                {
                    canvas.DrawCircle(point.X, point.Y, selectedRadius, _selectedPointPaint);
                }
                canvas.DrawCircle(point.X, point.Y, pointRadius, _curvePointPaint);
            }
        }

        private void DrawBorder(Canvas canvas)
        {
            // The right and bottom edges are inset by the stroke width, and the left and top edges
            // by 1, so the whole outline stays inside the view.
            float Right = Width - _borderPaint.StrokeWidth;
            float Bottom = Height - _borderPaint.StrokeWidth;
            canvas.DrawRect(1, 1, Right, Bottom, _borderPaint);
        }

        private void DrawCrosshair(Canvas canvas)
        {
            var halfSide = 8;
            // The crosshair sits on the smoothed output for the current input, clamped to 0..4095
            // by the bounds check.
            var position = _smoother.Smooth((short)_inputServoPosition);
            var point = MapCoordinateToScreen((short)_inputServoPosition, position, true);

            // The +1 on the far end makes each arm reach one pixel past halfSide, so the cross
            // spans from 8 before the centre to 9 after it.
            canvas.DrawLine(
                point.X, point.Y - halfSide,
                point.X, point.Y + halfSide + 1,
                _crosshairPaint
            );

            canvas.DrawLine(
                point.X - halfSide, point.Y,
                point.X + halfSide + 1, point.Y,
                _crosshairPaint
            );
        }

        private void DrawAxesLabels(Canvas canvas)
        {
            var padding = 6;
            var textHeight = _labelPaint.TextSize;
            // Integer midpoint: the defaults 74 and -74 give 0, while 100 and -50 would give 25.
            var middle = (MaxYValue + MinYValue) / 2;

            // DrawText positions the baseline, so the top label adds the text size to sit inside
            // the view, and the other two are lifted by the padding.
            canvas.DrawText($"{MaxYValue}", padding, padding + textHeight, _labelPaint);
            canvas.DrawText($"{middle}", padding, MidpointY - padding, _labelPaint);
            canvas.DrawText($"{MinYValue}", padding, Height - padding, _labelPaint);
        }

        /// <summary>
        /// When dirty, the path is rebuilt by sampling one point per integer display X from
        /// MinXValue to MaxXValue - 1. Each sample is converted to a raw 0..4095 coordinate and
        /// smoothed, and the path begins at the curve's first point and ends at its last. With
        /// fewer than two points the cache is reset to empty and the dirty flag stays set, so the
        /// next draw tries again. The cached path is always added into a new Path, so callers can
        /// extend the result freely.
        /// </summary>
        private Path GetPath()
        {
            var path = new Path();

            if (_bPathDirty)
            {
                _curvePath = new Path();
                var points = _smoother.Curve.Points;

                if(points >= 2)
                {
                    // start at 0
                    var startPoint = MapCoordinateToScreen(_smoother.Curve.X[0], _smoother.Curve.Y[0], true);
                    _curvePath.MoveTo(startPoint.X, startPoint.Y);

                    // for drawing every response
                    for(var x = MinXValue; x < MaxXValue; ++x)
                    {
                        var position = 0;
                        // Arguments follow the order used throughout this class, target range
                        // first, then source range, then the value; this maps display X back to
                        // the raw 0..4095 range.
                        var xCoordinate = MathUtils.InterpolateF(0, 4095, MinXValue, MaxXValue, x);
                        // Only the screen point is used; the smoothed output written to position
                        // is discarded.
                        var coordinate = GetPointForServoPosition((int)xCoordinate, ref position);
                        _curvePath.LineTo(coordinate.X, coordinate.Y);
                    }

                    // end at last point
                    var lastPoint = MapCoordinateToScreen(
                        _smoother.Curve.X[points - 1],
                        _smoother.Curve.Y[points - 1],
                        true
                    );
                    _curvePath.LineTo(lastPoint.X, lastPoint.Y);

                    // Cleared only after a successful build, which is why the points check guards
                    // this line.
                    _bPathDirty = false;
                }
            }

            path.AddPath(_curvePath);
            return path;
        }

        /// <summary>
        /// Y is made relative to the default curve's output for the same X and halved. For example,
        /// y = 3000 with a default output of 2000 gives (3000 - 2000) / 2 = 500 in display units,
        /// and integer division truncates 1001 to 500.
        /// </summary>
        private PointF MapCoordinateToScreen(short x, short y, bool boundsCheck)
        {
            var xPosition = _defaultSmoother.Smooth(x);

            var yCoordinate = y;
            // Only Y is clamped; X is used as given.
            if(boundsCheck)
            {
                if(yCoordinate < 0)
                {
                    yCoordinate = 0;
                }
                else if (yCoordinate > 4095)
                {
                    yCoordinate = 4095;
                }
            }

            var xValue = MathUtils.InterpolateF(MinXValue, MaxXValue, 0, 4095, x); // centered
            var yValue = (yCoordinate - xPosition) / 2; // centered
            var xCoordinate = MathUtils.InterpolateF(0, Width, MinXValue, MaxXValue, xValue);
            // The target range runs from Height down to 0, which flips the axis so that MaxYValue
            // is drawn at the top.
            var yCoordinateByValue = MathUtils.InterpolateF(Height, 0, MinYValue, MaxYValue, yValue);

            return new PointF(xCoordinate, yCoordinateByValue);
        }

        /// <summary>
        /// Returns the screen point for a raw input and also passes the smoothed output back
        /// through servoPosition. The input is truncated to short before smoothing.
        /// </summary>
        public PointF GetPointForServoPosition(int xPosition, ref int servoPosition)
        {
            servoPosition = _smoother.Smooth((short)xPosition);
            return MapCoordinateToScreen((short)xPosition, (short)servoPosition, true);
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shared.StorageModels.Telemetry.Configuration;
using System.Timers;
using static Shared.StorageModels.Telemetry.TelemetrySensor;

namespace AirWare.UI.Controls.Telemetry
{
    /// <summary>
    /// This class will create a Smart Gauge which contains text fields and a line graph
    /// </summary>
    public class SmartGauge : SmartGaugeBackground
    {
        public int window_mins { get; set; }

        public int window_secs { get; set; } = 30;
        private int window_xAxis
        {
            get
            {
                // Two samples per second of window, so 30 s gives 60 points; anything above 300
                // points is capped at 300 and the update interval in ms becomes the window length
                // spread over those 300 points instead.
                int result = (window_mins * 60 + window_secs) * 2;
                // Example: 3 min 0 s gives (180 + 0) * 2 = 360 > 300, so the graph keeps 300
                // points and shifts once every 180000 / 300 = 600 ms.
                if (result > 300)
                { 
                    // Reading this property has a side effect; below the cap gaugeUpdateRate keeps
                    // its previous value, which is 0 until a large window is set once.
                    gaugeUpdateRate = (window_mins * 60 + window_secs) * 1000 / 300;
                    result = 300;
                }
                
                return result;
            }
        }

        private float lineX, lineY;

        // variable to manage gauge update rate.
        private int gaugeUpdateRate;
        // Stopwatch time in ms at which the next sample shift is due.
        private long nextShiftTime;
        private bool rescale;

        private SensorType sensorType;
        private float graphLimit;
        private float graphLimitNeg;

        private bool _isZoom;
        /// <summary>
        /// Property to set the Zoom state of the Smart GUage
        /// </summary>
        public bool IsZoom { get => _isZoom; set { _isZoom = value; RequestLayout(); } }

        private PointF[] points;
        private PointF[] pointsCon1;
        private PointF[] pointsCon2;
        /// <summary>
        /// Start at the float extremes so the first real value becomes both the max and the min.
        /// </summary>
        private float _currentMax = -3.4028235E+38F;
        private float _currentMin = 3.4028235E+38F;
        private string _currentMaxFormatted =""; 

        Bitmap Bmp;
        Canvas BmpCanvas;
        public bool rescaleRequired
        {
            set 
            {
                rescale = value;
            }
        }

        Path mCurve = new Path();
        protected Paint clearBitmap = new Paint { Color = Color.White, AntiAlias = true, StrokeWidth = 4 };

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="context"></param>
        public SmartGauge(Context context) : base(context)
        {
            Initialize();
        }

        private float[] xPoints = { 10, 40, 70, 100, 130, 160, 190, 220, 240, 270 };
        private float[] yPoints = { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f };
        private float[] actualYPoints = { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f };
        private string GaugeName = "RPM";
        private Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context"></param>
        /// <param name="gaugeModel"></param>
        /// <param name="inPreviewMode"></param>
        public SmartGauge(Context context, Shared.ViewModels.SensorGaugeModel gaugeModel, bool inPreviewMode) : base(context, gaugeModel, inPreviewMode)
        {
            Initialize();
        }

        /// <summary>
        /// Constructor used by the SmartDashboard
        /// </summary>
        /// <param name="context"></param>
        /// <param name="attrs"></param>
        public SmartGauge(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _gaugeModel = new Shared.ViewModels.SensorGaugeModel() { Gauge = GaugeType.SmartGauge };

            TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.SmartGauge, 0, 0);
            _titleText = a.GetString(Resource.Styleable.SmartGauge_title);
            if (_titleText == "" || _titleText == null)
            {
                _titleText = "Not Bound";
            }
            SetMaxValue(a.GetFloat(Resource.Styleable.SmartGauge_maxvalue, 20));

            Initialize();

            _inputType = GaugeInputType.Telemetry;
        }


        /// <summary>
        /// Arrays are rebuilt only when the window actually changes, so opening the setup screen
        /// with the same values keeps the graph history.
        /// </summary>
        public void setTimingWindow(int Mins, int Secs)
        {
            bool reinit = false; //don't change window size if unnecessary
            //if current window size != new config, set new config and re-init arrays using new window size
            if (Mins != window_mins || Secs != window_secs)
            {
                reinit = true;
            }
            window_mins = Mins;
            window_secs = Secs;

            if (reinit)
            {
                Initialize();
            }
            //else if same values, don't reset update rate or clear the arrays. Keeps streaming while looking at setup screen
        }

        /// <summary>
        /// Loops over window_xAxis, which must match the current array length; change the window
        /// only through setTimingWindow so Initialize resizes the arrays.
        /// </summary>
        public void Reset(bool invalidateRequired)
        {
            // The max restarts at the current value, not at the float minimum.
            _currentMax = Value;
            for (int i = 0; i < window_xAxis; i++)
            {
                yPoints[i] = 0f;
                actualYPoints[i] = 0f;
            }

            if (invalidateRequired)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Method to configure sensor Type
        /// </summary>
        /// <param name="sensorType"></param>
        public void SetSensorType(SensorType sensorType)
        {
            this.sensorType = sensorType;
            _inputType = GaugeInputType.SensorMacro;
            
        }

        /// <summary>
        /// Method to Getsensor Type
        /// </summary>
        public SensorType GetSensorType()
        {
            return sensorType;
        }

        /// <summary>
        /// Method to configure Sensor Name
        /// </summary>
        /// <param name="GaugeName"></param>
        public void SetGaugeName(string GaugeName)
        {
            this.GaugeName = GaugeName;

        }

        /// <summary>
        /// Method to retrieve the Sensor name
        /// </summary>
        public string GetGaugeName()
        {
            return GaugeName;
        }


        private float[] _noDataTextSize = { 16f, 25f };
        /// <summary>
        /// Method to set title Text
        /// </summary>
        /// <param name="_titleText"></param>
        public void SetTitleText(string _titleText)
        {
            // Always reset the title text when there is a reset to the newly select macro
            _unit = GetUnitValue(default(GaugeInputType));

            if (string.IsNullOrEmpty(_unit))
            {
                this._titleText = _titleText;
            }

            else
            {
                this._titleText = _titleText + "(" + _unit + ")";
            }
        }

        /// <summary>
        /// Method to Get title Text
        /// </summary>
        public string GetTitleText()
        {
           return _titleText;
        }

        Rect r = new Rect();
        public void SetGaugeInputType(Shared.StorageModels.Telemetry.Configuration.GaugeInputType gaugeInput)
        {
            _inputType = gaugeInput;

            ResetMacro();
        }



        /// <summary>
        /// Sizes every point array from window_xAxis; reading it here can also set gaugeUpdateRate.
        /// </summary>
        private void Initialize()
        {
            float temp = 1;
            // dist and temp are computed but never used to place points; cordinateX sets the real
            // positions.
            float dist = 300f / window_xAxis;

            MinimumSize = new Android.Util.Size(Util.Utils.dpToPx(133), Util.Utils.dpToPx(90));
            xPoints = new float[window_xAxis];
            yPoints = new float[window_xAxis];
            actualYPoints = new float[window_xAxis];

            _currentMax = Value;
            _currentMin = Value;

            // initialize it with some values in xpoints
            for (int i = 0; i < xPoints.Length; i++)
            {
                // Placeholder index positions, replaced by cordinateX just below.
                xPoints[i] = i;
                temp += dist;
            }

            cordinateX();

            clearBitmap.SetStyle(Paint.Style.Fill);

            stopwatch.Start();
        }

        /// <summary>
        /// Redraws the gauge when the update timer elapses
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        public void HandleGaugeUpdate(Object sender, ElapsedEventArgs arg)
        {
            Invalidate();
        }


        public override void SetStyle(GaugeOverlayStyle style)
        {
            _style = style;
        }
        /// <summary>
        /// On size changed event of View
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="oldw"></param>
        /// <param name="oldh"></param>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            rescaleRequired = true;
        }

        /// <summary>
        /// Method to cordinate the X axis
        /// </summary>
        private void cordinateX()
        {
            // Spreads the samples evenly over the box width; e.g. a 300 px box with 60 samples
            // gives 5 px steps.
            float div = (float)box.Width() / (float)yPoints.Length;

            if (xPoints.Length != yPoints.Length)
            {
                xPoints = new float[yPoints.Length];
            }

            float temp = div;
            //fill xPoints Actual
            for (int i = 0; i < yPoints.Length; i++)
            {
                xPoints[i] = temp;
                temp += div;
            }
            // Pins the last point to the exact right edge so float rounding never leaves a gap.
            xPoints[xPoints.Length - 1] = box.Width();
        }
        /// <summary>
        /// Method to design points
        /// </summary>
        private void clearPointArrays()
        {
            bool reInitArrays = false;

            //3 buffer points at the start of the graph and 1 at the end
            int pointArraySize = xPoints.Length + 3 + 1;          
            if (points == null)
            {
                reInitArrays = true;
            } else if (points.Length != pointArraySize)
            {
                reInitArrays = true;
            }

            if (reInitArrays)
            {               
                points = new PointF[pointArraySize];

                if (Globals.Features.SmartDashboardCurvedGraphs)
                {
                    pointsCon1 = new PointF[points.Length];
                    pointsCon2 = new PointF[points.Length];
                }

                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = new PointF();

                    if (Globals.Features.SmartDashboardCurvedGraphs)
                    {
                        pointsCon1[i] = new PointF();
                        pointsCon2[i] = new PointF();
                    }
                }
            }

        }
        /// <summary>
        /// Method to Intialize all points of the graph
        /// </summary>
        private void intiGraph()
        {
            cordinateX();
            lineX = box.Left;
            if(_minValue < 0)
            {
                // With negative values allowed the baseline moves up to leave room below it for
                // the negative part of the graph.
                lineY = (box.Top + box.Height() * 0.72F) / 1.25F;
            }
            else
            {
                lineY = box.Top + (box.Height() * 0.72F);
            }

            clearPointArrays();

            initControls();

            if (_minValue < 0)
            {
                graphLimit = box.Height() * (_isZoom ? 0.315f : 0.215f);

            }
            else
            {
                graphLimit = box.Height() * (_isZoom ? 0.42f : 0.32f);
            }

            // Space below the baseline, minus a 7% bottom margin, available for negative values.
            graphLimitNeg = (box.Height() - box.Height() * 0.07F) - lineY;
            float tempMax = _currentMax * density;
            float tempMin = _currentMin * density;
            // Pixels per unit above the baseline; a zero max or min gives a scale of 0.
            yDensity = tempMax != 0 ? graphLimit / tempMax : 0;
            yDensityNeg = tempMin != 0 ? graphLimitNeg / Math.Abs(tempMin) : 0;
            

            // explicitly making rescale calc when graph size is changed
            if (rescale)
            {
                rescale = false;

                for (int i = 0; i < yPoints.Length; i++)
                {
                    if (actualYPoints[i] >= 0)
                    {
                        yPoints[i] = actualYPoints[i] * yDensity;
                    }
                    else
                    {
                        yPoints[i] = actualYPoints[i] * yDensityNeg;
                    }
                }               
            }


           //////// added chnage Line continuty with same gragph value//
            if (Globals.Features.SmartDashboardCurvedGraphs)
            {
                for (int i = 1; i < points.Length; i++)
                {
                    // Control points at the horizontal midpoint holding the neighbouring Y values
                    // give a smooth S step that stays flat where consecutive values are equal.
                    pointsCon1[i].Set((points[i].X + points[i - 1].X) / 2F, points[i - 1].Y);
                    pointsCon2[i].Set((points[i].X + points[i - 1].X) / 2F, points[i].Y);
                }
            }
           
        }

        /// <summary>
        /// Method to design the Control End points(curve points)
        /// </summary>
        private void initControls()
        {
            // The three leading points sit on the baseline so the curve starts there before rising
            // to the first sample.
            for (int i = 0; i < 3; i++)
                points[i].Set(box.Left, lineY);

            points[3].Set(box.Left, lineY - dpToPx(yPoints[0]));
            for (int i = 4; i < points.Length - 1; i++)
            {
                // points[i] maps to sample i - 3 because of the three leading buffer points.
                points[i].Set(box.Left + xPoints[i - 3], lineY - dpToPx(yPoints[i - 3]));
            }

            // increasing the width so that it looks matching to fill the empty space
            points[points.Length - 1].Set(box.Left + xPoints[xPoints.Length - 1], lineY);
        }

        public void ProcessGraph()
        {
            if (_currentMax < Value)
            {
                _currentMax = Value;
                // A new max also mirrors the min to its negative, so the negative scale stays
                // symmetric until a lower value arrives.
                _currentMin = _currentMax * -1;
                rescale = true;
            }

            if (_currentMin > Value)
            {
                _currentMin = Value;
                rescale = true;

            }

            // Invalid or disabled telemetry clears the history every pass, leaving the graph flat.
            if (!IsTelemetryValid || !isEnabled)
            {
                Reset(false);
            }

            // Shift one sample at a time, once per gaugeUpdateRate ms on average; with a rate of 0
            // this happens on every call.
            if (stopwatch.ElapsedMilliseconds >= nextShiftTime)
            {
                // Drop the oldest sample by shifting everything left; the newest always goes in
                // the last slot.
                Array.Copy(yPoints, 1, yPoints, 0, yPoints.Length - 1);
                Array.Copy(actualYPoints, 1, actualYPoints, 0, actualYPoints.Length - 1);

                // Values below the configured minimum are clamped before being stored and drawn.
                Value = Math.Max(Value, _minValue);
                yPoints[yPoints.Length - 1] = Value >= 0 ? Value * yDensity : Value * yDensityNeg;
                actualYPoints[yPoints.Length - 1] = Value;

                // The next shift is due one interval after this one was due, not after this call,
                // so a caller's timer that does not divide the interval still fills the window in
                // its configured time.
                nextShiftTime = Math.Max(nextShiftTime, stopwatch.ElapsedMilliseconds - gaugeUpdateRate) + gaugeUpdateRate;
            }

            intiGraph();

            BuildCurve();
        }

        /// <summary>
        /// Static lock, shared by every SmartGauge instance; it keeps path rebuilding and path
        /// drawing from overlapping.
        /// </summary>
        private static readonly object curveSyncLock = new Object();
        private void BuildCurve()
        {
            // Enter and Exit without try/finally, so an exception in between would leave the lock
            // held.
            System.Threading.Monitor.Enter(curveSyncLock);
            mCurve.Reset();
            mCurve.MoveTo(points[0].X, points[0].Y);
            if (Globals.Features.SmartDashboardCurvedGraphs)
            {
                for (int i = 1; i < points.Length; i++)
                {
                    mCurve.CubicTo(pointsCon1[i].X, pointsCon1[i].Y, pointsCon2[i].X, pointsCon2[i].Y, points[i].X, points[i].Y);
                }
            }
            else
            {
                for (int i = 1; i < points.Length; i++)
                {
                    mCurve.LineTo(points[i].X, points[i].Y);
                }
            }
            System.Threading.Monitor.Exit(curveSyncLock);
        }
        /// <summary>
        /// Draws the on given canvas
        /// </summary>
        /// <param name="canvas"></param>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // The offscreen bitmap is recreated only when the canvas size changes and is cleared
            // every frame.
            if (Bmp == null)
            {
                Bmp = Bitmap.CreateBitmap(canvas.Width, canvas.Height, Bitmap.Config.Argb8888);
            }
            else
                if (!(Bmp.Width == canvas.Width && Bmp.Height == canvas.Height))
            {
                Bmp = Bitmap.CreateBitmap(canvas.Width, canvas.Height, Bitmap.Config.Argb8888);
            }
            Bmp.EraseColor(Color.Transparent);

            BmpCanvas = new Canvas(Bmp);



            // Base line and graph go to the bitmap, text goes straight onto the canvas, and the
            // bitmap is drawn last, so the graph is painted over the text.
            drawLine(canvas);
            drawCurvedLineAndPath(canvas);

            string labelValue = GetFormattedValue(Value);
            _currentMaxFormatted = GetFormattedValue(_currentMax);
            drawText(canvas, labelValue);

            if (!IsTelemetryValid && isEnabled)
            {
                drawNoData(canvas, _context.Resources.GetString(Resource.String.AirWare_30776_82332));
            }

            if (!isEnabled)
            {
                drawNoData(canvas, _context.Resources.GetString(Resource.String.PRESS_AND_HOLD));
            }

            canvas.DrawBitmap(Bmp, 0, 0, null);
        }

        private void drawNoData(Canvas canvas, string msg)
        {
            string label = msg;
            canvas.GetClipBounds(r);
            int cheight = (int)this.box.Height();
            int cwidth = (int)this.box.Width();

            mPaint.Color = this.TextColor;

            // this is to handle the font size for No Data since the layout is different for zoom vs smart dashboard
            mPaint.TextSize = _noDataTextSize[0] * density;

            mPaint.TextAlign = Paint.Align.Center;
            mPaint.GetTextBounds(label, 0, label.Length, r);
            float x = cwidth / 2f - r.Left;
            float y = cheight / 2f;

            // The zoom size is set after the text is measured and positioned, so centering uses
            // the smaller non-zoom size.
            if (_isZoom)
            {
                mPaint.TextSize = _noDataTextSize[1] * density;
            }

            canvas.DrawText(label, x, y, mPaint);
        }

        private float[] _titleTextSize = { 15f, 25f };
        private float[] _valueTextSize = { 24f, 48f };
        private float[] _maxValueTextSize = { 15f, 25f };
        /// <summary>
        /// Method to draw Text 
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="labelValue"></param>
        private void drawText(Canvas canvas, string labelValue)
        {
            Android.Graphics.Color inactiveColor = Globals.Theme == AppTheme.Light ? Android.Graphics.Color.DarkGray : Android.Graphics.Color.LightGray;
            Android.Graphics.Color inactiveColor2 = Globals.Theme == AppTheme.Light ? Android.Graphics.Color.LightGray : Android.Graphics.Color.LightGray;

            // Captured before the "NOT SETUP" swap, so the old title is still drawn this frame and
            // the swap shows only from the next one.
            string labelValueMax = _titleText;

            if (!isEnabled)
            {
                _titleText = "NOT SETUP";
            }

            canvas.GetClipBounds(r);
            int cheight = (int)this.box.Height();
            int cwidth = (int)this.box.Width();
            
            mPaint.Color = IsTelemetryValid ? this.TextColor : inactiveColor;

            mPaint.TextSize = _titleTextSize[0] * density;
            mPaint.TextAlign = Paint.Align.Left;
            mPaint.GetTextBounds(labelValueMax, 0, labelValueMax.Length, r);
            // Centers the text: half the width minus half the text width, corrected for the
            // bounds' left bearing.
            float x = cwidth/ 2f - r.Width() / 2f - r.Left;
            float y = this.box.Top + Util.Utils.dpToPx(15);


            // this is to handle the font size for Title Text since the layout is different for zoom vs smart dashboard
            if (_isZoom)
            {
                mPaint.TextSize = _titleTextSize[1] * density;
                x = cwidth * 0.05F;
                y = cheight * 0.15F;
            }

            canvas.DrawText(labelValueMax, x, y, mPaint);

            /////////// Value Text

            mPaint.TextSize = _valueTextSize[0] * density;
            mPaint.TextAlign = Paint.Align.Left;
            mPaint.Color = IsTelemetryValid ? this.TextColor : inactiveColor2;
            mPaint.GetTextBounds(labelValue, 0, labelValue.Length, r);
            x = cwidth / 2f - r.Width() / 2f - r.Left;
            y = cheight * 0.2F + r.Height();

            // this is to handle the font size for Max value Text since the layout is different for zoom vs smart dashboard
            if (_isZoom)
            {
                mPaint.TextSize = _valueTextSize[1] * density;
                mPaint.GetTextBounds(labelValue, 0, labelValue.Length, r);
                x = cwidth * 0.9F - r.Width();
                y = cheight * 0.1F + r.Height();
            }

            if (!isEnabled)
            {
                labelValue = " ";
            }
            canvas.DrawText(labelValue, x, y, mPaint);

            /////////// Max  Text         

            string labelMax = "MAX: " + _currentMaxFormatted;

                   if (!isEnabled)
            {
                labelMax = " ";
            }

            mPaint.TextSize = _maxValueTextSize[0] * density; 
            mPaint.Color = IsTelemetryValid ? this.TextColor : inactiveColor2;
            mPaint.TextAlign = Paint.Align.Left;
            mPaint.GetTextBounds(labelMax, 0, labelMax.Length, r);
            x = cwidth / 2f - r.Width() / 2f - r.Left;
            // Baseline at 98% of the box bottom keeps the max label just inside the box.
            y = (float)(this.box.Bottom * 0.98);


            // this is to handle the font size for Max value Text since the layout is different for zoom vs smart dashboard
            if (_isZoom)
            {
                mPaint.TextSize = _maxValueTextSize[1]* density;
                x = cwidth * 0.05F;
                y = cheight * 0.25F;
            }

            canvas.DrawText(labelMax, x, y, mPaint);

        }

        /// <summary>
        /// Method to draw the Base line
        /// </summary>
        /// <param name="canvas"></param>
        private void drawLine(Canvas canvas)
        {
            mPaint.Color = BaseLineColor;
            mPaint.SetStyle(Paint.Style.Stroke);
            mPaint.StrokeWidth = 3 * density;

            BmpCanvas.DrawLine(lineX, lineY, box.Right, lineY, mPaint);
        }


        /// <summary>
        /// Method to draw Graph
        /// </summary>
        /// <param name="canvas"></param>
        private void drawCurvedLineAndPath(Canvas canvas)
        {
            System.Threading.Monitor.Enter(curveSyncLock);

            mPaint.Color = MainColor;
            mPaint.SetStyle(Paint.Style.Stroke);

            mPaint.StrokeWidth = 2 * density;

            mPaint.AntiAlias = true;

            // The same path is stroked as the line and then filled; the filled area is closed by
            // the baseline points at both ends.
            BmpCanvas.DrawPath(mCurve, mPaint);

            mPaint.Color = GraphFill;
            mPaint.SetStyle(Paint.Style.Fill);

            BmpCanvas.DrawPath(mCurve, mPaint);

            System.Threading.Monitor.Exit(curveSyncLock);
        }

    }
}

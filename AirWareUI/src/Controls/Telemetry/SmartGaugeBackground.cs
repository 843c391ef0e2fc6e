/*
 * Draws a rounded telemetry tile whose colours come from one of six palette slots. The slot is
 * chosen by where the value falls between the minimum and maximum, turned round when isReverse is
 * set. UpdateColors reads the slot through getPalletIndex and fills the colour properties. It runs
 * from each constructor and from SetMinValue or SetMaxValue, and only when a limit actually
 * changes. OnDraw rebuilds the rectangles from the size stored by OnMeasure. It then paints a
 * solid MainColor frame, a gradient panel inset on top of it, and a MainColor corner triangle.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using AndroidX.Core.Content;
using Java.Lang;
using Shared.ViewModels;
using Shared.StorageModels;

namespace AirWare.UI.Controls.Telemetry
{
    public class SmartGaugeBackground : AirWare.UI.Controls.Telemetry.Gauge
    {                
        public bool isTelemetryActive { get; set; }
        public bool isReverse { get; set; }
        public bool isEnabled { get; set; }
        private SensorGaugeModel gaugeModel;
        private bool inPreviewMode;

        /// <summary>
        /// True only while isTelemetryActive is set and the base ErrFlag equals
        /// TelemetryConstants.POS_NO_ERROR; when false, getPalletIndex always returns the disabled
        /// slot 5.
        /// </summary>
        public bool IsTelemetryValid { get { return isTelemetryActive && ErrFlag == TelemetryConstants.POS_NO_ERROR; } }


        /// <summary>
        /// Each palette has six entries: slots 0 to 4 are value bands and slot 5 is the disabled
        /// colour, so all palettes must keep this length and order.
        /// </summary>
        protected string[] _mainColorPalette = new string[] { "#1B75BC", "#39B54A", "#FDB913", "#F37021", "#EE3124", "#C2CDD3" };
        protected Color MainColor { get; set; } = Color.Rgb(228, 233, 236);


        protected string[] _graphBaseLinePalette = new string[] { "#A5BAE0", "#B6DCAE", "#FFDFA4", "#FCC198", "#F9AE91", "#D2DBE0" };
        protected Color BaseLineColor { get; set; } = Color.Rgb(228, 233, 236);

        protected string[] _graphFillPalette = new string[] { "#E5E9F6", "#EAF4E7", "#FFF5E4", "#FFEDE0", "#FEE8DD", "#C2CDD3" };
        protected string[] _graphFillPalette_dark = new string[] { "#021d43", "#003f0a", "#563c00", "#541b00", "#540200", "#69747b" };
        protected Color GraphFill { get; set; } = Color.Rgb(228, 233, 236);
        

        protected string[] _graphFill_GradientPalette = new string[] { "#eceff8", "#f0f7ee", "#fff8e6", "#fff0e6", "#feeee6", "#E4E9EC" };
        /// <summary>
        /// In the dark theme this one colour replaces every band slot as the bottom colour of the
        /// gradient.
        /// </summary>
        protected string _graphFill_GradientPalette_dark = "#060606";

        
        protected Color GraphFillGrad1 { get; set; } = Color.Rgb(228, 233, 236);
        protected Color GraphFillGrad2 { get; set; } = Color.Rgb(228, 233, 236);
        protected float density = 1f;

        private const int _step = 5;

        protected int width { get; set; }
        protected int height { get; set; }
        protected float yDensity { get; set; }
        protected float yDensityNeg { get; set; }

        

        protected Paint _GradientPaint = new Paint
        {
            AntiAlias = true
        };

        protected Paint mPaint = new Paint
        {
            Color = Color.Rgb(228, 233, 236),
            AntiAlias = true,
            StrokeWidth = 4
        };

        protected RectF box = new RectF();
        protected RectF outerRect = new RectF();

        /// <summary>
        /// When this runs, isTelemetryActive is still false, so UpdateColors starts from the
        /// disabled slot 5.
        /// </summary>
        public SmartGaugeBackground(Context context) : base(context)
        {
            UpdateColors();
        }

        /// <summary>
        /// UpdateColors runs again after the model and preview flag are stored, but the slot chosen
        /// still rests only on the flags, value and limits.
        /// </summary>
        public SmartGaugeBackground(Context context, SensorGaugeModel gaugeModel, bool inPreviewMode) : this(context)
        {
            this.gaugeModel = gaugeModel;
            this.inPreviewMode = inPreviewMode;
            this.UpdateColors();
        }

        public SmartGaugeBackground(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            UpdateColors();
        }

        protected override void UpdateColors()
        {
            base.UpdateColors();

            // All colour properties below take the same slot, so the frame, baseline and fill
            // always come from one band.
            int palletIndex = getPalletIndex(_maxValue, _minValue, Value);

            GraphFillGrad1 = new Color(ContextCompat.GetColor(_context, Resource.Color.White));
            GraphFillGrad2 = Color.ParseColor(_graphFill_GradientPalette[palletIndex]);

            // Dark theme overrides both gradient ends with fixed colours, so in dark mode only
            // MainColor, BaseLineColor and GraphFill follow the band.
            if (Globals.Theme == AppTheme.Dark)
            {
                GraphFillGrad1 = new Color(ContextCompat.GetColor(_context, Resource.Color.themeDark));
                GraphFillGrad2 = Color.ParseColor(_graphFill_GradientPalette_dark);
            }

            MainColor = Color.ParseColor(_mainColorPalette[palletIndex]);
            BaseLineColor = Color.ParseColor(_graphBaseLinePalette[palletIndex]);
            GraphFill = (Globals.Theme == AppTheme.Light) ? Color.ParseColor(_graphFillPalette[palletIndex]) : Color.ParseColor(_graphFillPalette_dark[palletIndex]);
        }

        public override void SetStyle(Shared.StorageModels.Telemetry.Configuration.GaugeOverlayStyle style)
        {
            //Not Needed, don't do anything
        }

        public void SetMaxValue(float _maxValue)
        {
            // Colours are recomputed only when the limit differs, so setting the same maximum
            // again does not refresh them.
            if (this._maxValue != _maxValue)
            {
                this._maxValue = _maxValue;
                this.UpdateColors();
            }
        }

        public void SetMinValue(float _minValue)
        {
            if (this._minValue != _minValue)
            {
                this._minValue = _minValue;
                this.UpdateColors();
            }
        }

        public float GetMaxValue()
        {
            return _maxValue;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);


            // Order matters: the rectangles must be rebuilt first, and the frame is painted before
            // the inset panel so only a 3dp border of MainColor stays visible.
            initPoints();
            outerBox(canvas);
            innerBox(canvas);
        }

        private void initPoints()
        {
            density = Resources.DisplayMetrics.Density;

            outerRect.Left = 0;
            outerRect.Top = 0;
            // width and height come from OnMeasure; before a measure pass they are 0 and both
            // rectangles collapse.
            outerRect.Right = width;
            outerRect.Bottom = height;

            // Inset by 3dp on each side, e.g. density 2 gives a 6px border.
            box.Left = outerRect.Left + (3 * density);
            box.Top = outerRect.Top + (3 * density);
            box.Right = outerRect.Right - (3 * density);
            box.Bottom = outerRect.Bottom - (3 * density);
        }

        void innerBox(Canvas canvas)
        {
            // Vertical gradient from GraphFillGrad1 at y 0 to GraphFillGrad2 at the bottom of the
            // outer rectangle.
            LinearGradient shader = new LinearGradient(0, 0, 0, outerRect.Bottom, GraphFillGrad1, GraphFillGrad2, Shader.TileMode.Mirror);
            _GradientPaint.SetShader(shader);

            canvas.DrawRoundRect(box, 10f, 10f, _GradientPaint);

            drawPath(canvas);
        }

        void drawPath(Canvas canvas)
        {
            mPaint.Color = MainColor;
            mPaint.AntiAlias = true;

            Path path = new Path();

            // Right triangle in the lower right corner with legs of 10% of box.Right; e.g. Right
            // 200 gives points (180, Bottom), (200, Bottom - 20) and (200, Bottom).
            path.MoveTo(box.Right * 0.9f, box.Bottom);
            path.LineTo(box.Right, (box.Bottom - (box.Right - (box.Right * 0.9f))));
            path.LineTo(box.Right, box.Bottom);
            path.LineTo(box.Right * 0.9f, box.Bottom);
            path.Close();

            canvas.DrawPath(path, mPaint);
        }

        void outerBox(Canvas canvas)
        {
            mPaint.Color = MainColor;
            mPaint.AntiAlias = true;
            mPaint.SetStyle(Paint.Style.Fill);
            canvas.DrawRoundRect(outerRect, 10f, 10f, mPaint);
        }

        public int getPalletIndex(float _maxRange, float _minRange, float value)
        {
            int i = 0;
            // A range of zero is not guarded here.
            float range = _maxRange - _minRange;

            // Example: a range of 100 and a value of 37 give floor(1.85) = 1, or 3 when reversed.
            // A value of 100 gives 5, which is capped to 4, or gives -1 when reversed, which is
            // clamped to 0. The value is offset by the minimum, and values below it give 0.
            i = System.Math.Max(0, (int)System.Math.Floor((_step * (value - _minRange)) / range));
            // Reversed gauges put high values in the low slots, e.g. slot 1 becomes 3.
            if (isReverse)
            {
                i = 4 - i;
                i = (i < 0) ? 0 : i;
            }

            // The disabled check comes after the computation, so an invalid or disabled gauge
            // returns 5 whatever the value.
            if (!IsTelemetryValid || !isEnabled)
            {
                //show disabled pallet...
                return 5;
            }

            return (i <= 4) ? i : 4;
        }
        
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // Stores the spec sizes as given; the base call is left to set the measured dimension.
            width = MeasureSpec.GetSize(widthMeasureSpec);
            height = MeasureSpec.GetSize(heightMeasureSpec);
        }

        protected float dpToPx(float dp)
        {
            // Rounds to the nearest pixel, e.g. 5dp at density 2.75 gives 13.75 and then 14.
            return (float)System.Math.Round(dp * density);
        }
    }    
}

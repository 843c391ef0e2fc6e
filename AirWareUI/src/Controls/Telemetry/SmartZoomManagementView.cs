/*
 * Builds a vertical column of clickable tiles and keeps them in step with live gauge data. There
 * is one tile for each sensor index from 0 to 5 except the one selected when the view is built,
 * and index 5 is the battery tile. Each tile is a RelativeLayout tagged with its index. Its
 * children are in a fixed order: SmartGaugeBackground at 0, a title TextView at 1 and a value
 * TextView at 2. UpdateEscManagementViews relies on this order when it refreshes tiles, either
 * from the matching SmartGauge in the supplied list or from a Battery sender. BatteryStatusView
 * separately fills a supplied LinearLayout with either a ten-segment charge strip or a no-data
 * panel, chosen by isTelemetryActive.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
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

    public class SmartZoomManagementView : LinearLayout
    {

        /// <summary>
        /// Invoked on a tile click with the tile's boxed index and the tile itself.
        /// </summary>
        public Action<object, RelativeLayout> managementViewAction;
        private float density;
        Context context;
        private int selectedSensor;
        private int _TopPadding = 5;
        private List<View> _gauges;
        private string _batPercentLabel;


        /// <summary>
        /// density is read before Initialize because the tile paddings and margins are scaled by
        /// it.
        /// </summary>
        public SmartZoomManagementView(Context context, int selectedSensor, List<View> gauges) : base(context)
        {
            this.context = context;
            this.selectedSensor = selectedSensor;
            _gauges = gauges;
            density = Resources.DisplayMetrics.Density;
            Initialize(context);
        }

        /// <summary>
        /// Here selectedSensor stays 0, so tile 0 is left out, density stays 0 so the scaled
        /// paddings are 0, and no gauge list is stored.
        /// </summary>
        public SmartZoomManagementView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public SmartZoomManagementView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        private void Initialize(Context context)
        {
            _batPercentLabel = Resources.GetString(Resource.String.BATTERY_TITLE);
            Orientation = Android.Widget.Orientation.Vertical;
            LayoutParams layoutParams = new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            this.LayoutParameters = layoutParams;


            // Indexes 0 to 4 become ESC tiles and index 5 the battery tile; with one index skipped
            // there are five tiles.
            for (int i = 0; i < 6; i++)
            {
                if (i != selectedSensor)
                {
                    RelativeLayout main = new RelativeLayout(context);

                    // The tag is how UpdateEscManagementViews later finds this tile with
                    // FindViewWithTag.
                    main.Tag = i;//Save the index in the item..
                    main.SetPadding(0, 0, 0, (int)(_TopPadding * density));

                    SmartGaugeBackground gaugeBackground = new SmartGaugeBackground(context);
                    LayoutParams labelParam = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
                    labelParam.Gravity = GravityFlags.Center;
                    gaugeBackground.LayoutParameters = labelParam;

                    main.AddView(gaugeBackground);

                    // Zero height with weight 1 shares the column height equally, e.g. five tiles
                    // each get a fifth.
                    LayoutParams layoutParam = new LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1.0f);
                    // Only a tile with index 0 gets the top margin, so none has it when sensor 0
                    // is the selected one.
                    if (i == 0)
                    {
                        layoutParam.TopMargin = (int)(_TopPadding * density);
                    }

                    int colorRes = (Globals.Theme == AppTheme.Light) ? Resource.Color.DarkGrey : Resource.Color.White;
                    Color tColor = new Color(AndroidX.Core.Content.ContextCompat.GetColor(context, colorRes));

                    main.LayoutParameters = layoutParam;

                    // The generated Id lets the value text be placed below the title.
                    TextView textView = new TextView(context) 
                    { 
                        Text = (i != 5) ? ("ESC") : (_batPercentLabel),
                        Id = View.GenerateViewId()
                    };

                    textView.SetPadding(0, (int)(2 * density), 0, 0);

                    RelativeLayout.LayoutParams textViewParam = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
                    textViewParam.AddRule(LayoutRules.CenterHorizontal);
                    textView.LayoutParameters = textViewParam;


                    textView.SetTextColor(tColor);
                    main.AddView(textView);

                    // Placeholder shown until the first update; the battery reset branch compares
                    // against this same text.
                    TextView valueView = new TextView(context) { Text = "---" };
                    valueView.SetPadding(0, (int)(2 * density), 0, 0);

                    RelativeLayout.LayoutParams valueParam = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
                    valueParam.AddRule(LayoutRules.CenterHorizontal);
                    valueParam.AddRule(LayoutRules.Below, textView.Id);

                    valueView.LayoutParameters = valueParam;


                    valueView.SetTextColor(tColor);
                    main.AddView(valueView);

                    main.Click += (sender, args) =>
                    {
                        managementViewAction((main.Tag), main);  //Call the action to perform.
                    };
                    this.AddView(main);
                }
            }
        }

        /// <summary>
        /// Refreshes every tile except the one for the selected index; redraws are requested only
        /// when isVisible is true.
        /// </summary>
        public void UpdateEscManagementViews(object sender, int selected, bool battIsValid, bool isVisible)
        {
            selectedSensor = selected;
            // Runs to ChildCount inclusive, so with five tiles the indexes 0 to 5 are probed and
            // the last one is taken as the battery tile.
            for (int i = 0; i <= this.ChildCount; i++)
            {
                bool isTelemetryActive = Globals.ixCp.IsRecievingTelemetryData();
                if (selected != i)
                {
                    // Null for an index with no tile, such as the one selected when the view was
                    // built, and such indexes are skipped.
                    RelativeLayout layout = (RelativeLayout) FindViewWithTag(i);
                    if (layout != null)
                    {
                        // Treats the index equal to ChildCount as the battery tile, which holds
                        // only when five tiles exist and index 5 is among them.
                        if (i == this.ChildCount)
                        {
                            // Battery data is applied only when the sender's exact type is
                            // Battery.
                            if (sender != null  && sender.GetType() == typeof(Battery))
                            {
                                int battValue = ((Battery) sender).CapacityLevel.Value;

                                // Without live telemetry the gauge value is forced to 0, though
                                // the title still shows.
                                if(!isTelemetryActive)
                                {
                                    battValue = 0;
                                }

                                SmartGaugeBackground gauge = (SmartGaugeBackground) layout.GetChildAt(0);
                                // isTelemetryActive and Value are set before SetMaxValue, whose
                                // UpdateColors call, made only when the limit changes, reads them.
                                gauge.isTelemetryActive = isTelemetryActive;
                                gauge.Value = battValue;
                                gauge.SetMaxValue(100f);
                            
                                TextView battPercentLabel = (TextView) layout.GetChildAt(1);
                                battPercentLabel.Text = _batPercentLabel;
                                if (isTelemetryActive)
                                {
                                    TextView hdgLabel = (TextView) layout.GetChildAt(2);
                                    hdgLabel.Text = battValue.ToString();
                                }
                                else
                                {
                                    TextView hdgLabel = (TextView)layout.GetChildAt(2);
                                    hdgLabel.Text = context.Resources.GetString(Resource.String.NoValue);
                                }
                                gauge.isEnabled = true;
                                // Reversed with a 0 to 100 range: 80% gives floor(4) = 4 and then
                                // slot 0, while 10% gives floor(0.5) = 0 and then slot 4.
                                gauge.isReverse = true;
                                if (isVisible)
                                {
                                    gauge.Invalidate();
                                }

                            }
                            else if (!battIsValid && ((TextView)layout.GetChildAt(2)).Text!="---")
                            {
                                SmartGaugeBackground gauge = (SmartGaugeBackground) layout.GetChildAt(0);
                                TextView battPercentLabel = (TextView) layout.GetChildAt(1);
                                battPercentLabel.Text = _batPercentLabel;

                                TextView hdgLabel = (TextView) layout.GetChildAt(2);
                                hdgLabel.Text = "---";

                                gauge.isEnabled = false;
                                if (isVisible)
                                {
                                    gauge.Invalidate();
                                }
                            }
                        }
                        else
                        {
                            SmartGauge controlGauge = (SmartGauge) _gauges[i];
                            SmartGaugeBackground gauge = (SmartGaugeBackground) layout.GetChildAt(0);
                            
                            // The full gauge processes its latest telemetry first so that the
                            // value, limit, title and ErrFlag copied below are current.
                            controlGauge.ProcessTelemetry();
                            controlGauge.ProcessGraph();

                            gauge.isTelemetryActive = isTelemetryActive;
                            gauge.Value = controlGauge.Value;
                            gauge.SetMaxValue(controlGauge.GetMaxValue());
                            
                            TextView title = (TextView) layout.GetChildAt(1);
                            title.Text = controlGauge.GetTitleText();
                            // A number is shown only with live telemetry, no error flag and an
                            // enabled gauge; otherwise the NoValue string is shown.
                            if (isTelemetryActive && controlGauge.ErrFlag == 0 && controlGauge.isEnabled)
                            {
                                TextView hdgLabel = (TextView) layout.GetChildAt(2);
                                hdgLabel.Text = controlGauge.Value.ToString();
                            }
                            else
                            {
                                TextView hdgLabel = (TextView)layout.GetChildAt(2);
                                hdgLabel.Text = context.Resources.GetString(Resource.String.NoValue);
                            }

                            // The background is shown enabled only when the source gauge is
                            // enabled and error free, which together with isTelemetryActive
                            // decides the disabled slot.
                            gauge.isEnabled = controlGauge.isEnabled && controlGauge.ErrFlag == 0;
                            gauge.isReverse = controlGauge.isReverse;
                            if (isVisible)
                            {
                                gauge.Invalidate();
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Lays out a battery strip inside a caller-supplied LinearLayout.
    /// </summary>
    public class BatteryStatusView
    {
        private Context context;
        private LinearLayout BatteryStripLayout;
        public bool IsZoom = false;
        public bool isTelemetryActive = false;
        /// <summary>
        /// Last percent seen while telemetry was live, shown greyed in the no-data panel.
        /// </summary>
        private int lastBatteryPercent;
        private ImageView imgNoData;
        public BatteryStatusView(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Must be called before the other methods, since it stores the strip layout they use, and
        /// it clears any previous content.
        /// </summary>
        public void GetBatteryView(LinearLayout BatteryStripLayout)
        {
            this.BatteryStripLayout = BatteryStripLayout;
            BatteryStripLayout.RemoveAllViews();

            if (!isTelemetryActive)
            {
                InitNoTelemetryView();
                return;
            }

            InitTelemetryView();
        }

        /// <summary>
        /// Expects the telemetry layout built by InitTelemetryView: the label at child 0 and ten
        /// segments at children 1 to 10.
        /// </summary>
        public void UpdateBattChargeStatus(int percent)
        {
            if(isTelemetryActive)
            {
                TextView batteryLevel = BatteryStripLayout.GetChildAt(0) as TextView;
                lastBatteryPercent = percent;
                batteryLevel.Text = percent.ToString();
                // Integer division gives the count of empty segments from the top, e.g. 73 gives
                // 10 - 7 = 3 empty and 7 filled, 100 gives none empty and 5 gives all ten empty.
                int defaultLevel = 10 - (percent / 10);

                for (int i = 0; i < 10; i++)
                {
                    LinearLayout layout = BatteryStripLayout.GetChildAt(i + 1) as LinearLayout;
                    if (layout != null)
                    {
                        if (i < defaultLevel)
                        {
                            layout.Background = ContextCompat.GetDrawable(context, Resource.Drawable.smart_empty_battery_bg);
                        }
                        else
                        {
                            layout.Background = ContextCompat.GetDrawable(context, Resource.Drawable.smart_battery_bg);
                        }
                    }
                }
            }
        }

        private void InitTelemetryView()
        {
            int colorRes = (Globals.Theme == AppTheme.Light) ? Resource.Color.DarkGrey : Resource.Color.White;
            Color tColor = new Color(AndroidX.Core.Content.ContextCompat.GetColor(context, colorRes));

            // Starts at "100" with every segment filled until the first UpdateBattChargeStatus
            // call.
            TextView label = new TextView(context);
            label.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 0.2f);
            label.Text = "100";
            label.TextSize = 22;
            label.Gravity = GravityFlags.Center;
            label.SetTextColor(tColor);            
            BatteryStripLayout.AddView(label);
            
            for (int i = 0; i < 10; i++)
            {
                LinearLayout layout = new LinearLayout(context);
                // Segment width is a raw 160 pixels, while height and top margin come from
                // dimension resources.
                LinearLayout.LayoutParams layoutParam = new LinearLayout.LayoutParams(160, (int)context.Resources.GetDimension(Resource.Dimension.BatteryHeight));
                layoutParam.Gravity = GravityFlags.CenterHorizontal;
                layout.Background = ContextCompat.GetDrawable(context, Resource.Drawable.smart_battery_bg);
                layoutParam.TopMargin = (int)context.Resources.GetDimension(Resource.Dimension.BatteryMarginTop);
                layout.LayoutParameters = layoutParam;
                
                BatteryStripLayout.AddView(layout);
            }
        }

        private void InitNoTelemetryView()
        {
            LinearLayout layout = new LinearLayout(context);
            // Sizes here are raw pixels, not scaled by density.
            LinearLayout.LayoutParams layoutParam = new LinearLayout.LayoutParams(180, 350);
            layoutParam.Gravity = GravityFlags.CenterHorizontal;
            layout.LayoutParameters = layoutParam;

            layout.Orientation = Android.Widget.Orientation.Vertical;

            TextView label = new TextView(context);
            label.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 80);
            label.Gravity = GravityFlags.Center;
            label.SetTextColor(Color.Gray);
            label.TextSize = 23;
            label.SetPadding(0, 5, 0, 5);
            label.Text = lastBatteryPercent.ToString();
            layout.AddView(label);

            TextView label2 = new TextView(context);
            label2.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 60);
            label2.Text = "NO DATA";
            label2.SetPadding(0, 5, 0, 5);
            label2.Gravity = GravityFlags.Center;
            label2.SetTextColor(Color.Gray);
            layout.AddView(label2);

            this.imgNoData = new ImageView(context);
            this.imgNoData.SetPadding(20,0,20,0);
            this.imgNoData.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 250);
            this.imgNoData.SetScaleType(ImageView.ScaleType.FitXy);
            this.imgNoData.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.smartbattery_nodata));

            layout.AddView(this.imgNoData);

            BatteryStripLayout.AddView(layout);
        }

        /// <summary>
        /// The caller sets isTelemetryActive first; the strip is then rebuilt from scratch, so a
        /// rebuilt telemetry view shows 100 until the next update.
        /// </summary>
        public void TelemetryStatusChanged()
        {
            if (!isTelemetryActive)
            {
                BatteryStripLayout.RemoveAllViews();
                InitNoTelemetryView();                
                return;
            }

            BatteryStripLayout.RemoveAllViews();
            InitTelemetryView();
        }
    }
}

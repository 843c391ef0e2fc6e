/*
 * Shows a battery level as a column of ten coloured strips under a numeric percent, or as a fixed
 * no-data block when telemetry is inactive, inside an inflated layout with a title and a logo
 * image. ResetBatteryView rebuilds the strip area from scratch after inflation and on every size
 * change, and TelemetryStatusChanged rebuilds it when IsTelemetryActive flips. OnSizeChanged
 * measures the title and image so the strips get the remaining height, and _lastBatteryPercent
 * carries the latest percent across rebuilds. UpdateBattChargeStatus relies on the telemetry
 * layout's child order: the label first, then the strips.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.ConstraintLayout.Widget;
using Java.Lang;

namespace AirWare.UI.Controls.Telemetry {
    public class BatteryStatusStrips : ConstraintLayout {
        /// <summary>
        /// Used in three ways: as the strip count, as the divisor that makes each strip worth ten
        /// percent, and as the fallback strip height in pixels before the top margin is taken off.
        /// </summary>
        private const int MIN_BAR_HEIGHT = 10;
        private TextView _titleView;
        private LinearLayout _batteryMainLayout;
        private LinearLayout _batteryStripLayout;
        private ImageView _smartImageView;

        /// <summary>
        /// A value of -1 means not measured yet. The first three are set in OnSizeChanged and
        /// _labelHeight in UpdateBattChargeStatus.
        /// </summary>
        private int _titleHeight = -1;
        private int _stripsHeight = -1;
        private int _imgHeight = -1;
        private int _labelHeight = -1;

        private int _lastBatteryPercent = 0;
        private bool _isTelemActive = false;
        /// <summary>
        /// Setting the same value does nothing. A change rebuilds the strip area, either directly
        /// on the main thread or by posting to the application's synchronization context from any
        /// other thread, since Android views may only be touched from the main thread.
        /// </summary>
        public bool IsTelemetryActive {
            get => _isTelemActive;
            set {
                if (_isTelemActive != value) {
                    _isTelemActive = value;

                    if (Looper.MainLooper.Thread == Thread.CurrentThread()) {
                        TelemetryStatusChanged();
                    } else {
                        Android.App.Application.SynchronizationContext.Post((_) => {
                            TelemetryStatusChanged();
                        }, null);
                    }
                }
            }
        }

        /// <summary>
        /// Layout weights indexed by child position in _batteryMainLayout, so that layout must have
        /// no more than three children. Zooming narrows the middle child's weight from 0.5 to 0.3.
        /// </summary>
        private readonly float[] Zoom_Params = { 0.35f, 0.3f, 0.35f };
        private readonly float[] Norm_Params = { 0.25f, 0.50f, 0.25f };

        public BatteryStatusStrips(Context context, IAttributeSet attrs) : base(context, attrs) {
            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.BatteryStatusStrips, this);

        }

        /// <summary>
        /// Children exist only once inflation finishes, so the lookups and the first build happen
        /// here rather than in the constructor.
        /// </summary>
        protected override void OnFinishInflate() {
            FindControls();
            ResetBatteryView();
        }

        protected void FindControls() {
            _batteryMainLayout = FindViewById<LinearLayout>(Resource.Id.BatteryMainLayout);
            _smartImageView = FindViewById<ImageView>(Resource.Id.smartImg);
            _batteryStripLayout = FindViewById<LinearLayout>(Resource.Id.BatteryStripLayout);
            _titleView = FindViewById<TextView>(Resource.Id.battery_title_tv);
        }
        /// <summary>
        /// Clearing first keeps the strip area from accumulating children. The trailing call
        /// re-applies the saved percent, which has an effect only while telemetry is active.
        /// </summary>
        public void ResetBatteryView() {
            _batteryStripLayout.RemoveAllViews();
            if (!IsTelemetryActive) {
                InitNoTelemetryView();
            } else {
                InitTelemetryView();
            }
            UpdateBattChargeStatus(_lastBatteryPercent);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh) {
            base.OnSizeChanged(w, h, oldw, oldh);

            // TotalViewHeight returns 0 only for a null view or one with no height and no padding;
            // in that case 15% of the height is assumed. For h = 400 with both fallbacks, the
            // strips get 400 - 60 - 60 = 280 px.
            _titleHeight = TotalViewHeight(_titleView);
            if (_titleHeight <= 0) {
                _titleHeight = (int)(h * 0.15);
            }

            _imgHeight = TotalViewHeight(_smartImageView);
            if (_imgHeight <= 0) {
                _imgHeight = (int)(h * 0.15);
            }

            _stripsHeight = h - _titleHeight - _imgHeight;

            ResetBatteryView();
        }

        /// <summary>
        /// Without valid telemetry, the charge is reset to 0 (visible only while IsTelemetryActive)
        /// and the no-data logo is shown. Both isZoomed branches set the same padding.
        /// </summary>
        public void UpdateSmartImage(bool telemValid, bool isZoomed) {
            if (!telemValid) {
                UpdateBattChargeStatus(0);
                if (isZoomed) {
                    _smartImageView.SetPadding(20, 0, 20, 0);
                } else {
                    _smartImageView.SetPadding(20, 0, 20, 0);
                }
                _smartImageView.SetScaleType(ImageView.ScaleType.CenterInside);
                if (Context != null) {
                    _smartImageView.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.smartlogo_nodata));
                }
            } else {
                _smartImageView.SetPadding(12, 6, 12, 6);
                _smartImageView.SetScaleType(ImageView.ScaleType.CenterInside);
                if (Context != null) {
                    _smartImageView.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.smart_banner));
                }
            }
        }

        public void SetBatteryLayoutParams(bool isZoomed) {
            for (int i = 0; i < _batteryMainLayout.ChildCount; i++) {
                var llParams = (LinearLayout.LayoutParams)_batteryMainLayout.GetChildAt(i).LayoutParameters;
                if (isZoomed) {
                    llParams.Weight = Zoom_Params[i];
                } else {
                    llParams.Weight = Norm_Params[i];
                }
                _batteryMainLayout.GetChildAt(i).LayoutParameters = llParams;
            }
        }

        /// <summary>
        /// Does nothing while telemetry is inactive, so the percent is stored only then. Child 0 is
        /// the label and children 1 to 10 are the strips, top to bottom; the top NumBlankStrips
        /// strips get the empty background.
        /// </summary>
        public void UpdateBattChargeStatus(int percent) {
            if (IsTelemetryActive) {
                var batteryPercentTV = _batteryStripLayout.GetChildAt(0) as TextView;

                _lastBatteryPercent = percent;
                batteryPercentTV.Text = percent.ToString();
                _labelHeight = TotalViewHeight(batteryPercentTV);

                // Integer division truncates: 73 gives 7 filled and 3 blank strips, and 5 gives 10
                // blank. Above 100 the count goes negative and every strip is filled.
                int NumBlankStrips = MIN_BAR_HEIGHT - (percent / MIN_BAR_HEIGHT);
                for (int i = 0; i < MIN_BAR_HEIGHT; i++) {
                    var strip = _batteryStripLayout.GetChildAt(i + 1) as LinearLayout;
                    if (strip != null) {
                        if (i < NumBlankStrips) {
                            strip.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.smart_empty_battery_bg);
                        } else {
                            strip.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.smart_battery_bg);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the label (0.2 weight) followed by ten 160 px wide strips, all with the full
        /// background. Per-level colours come later from UpdateBattChargeStatus.
        /// </summary>
        private void InitTelemetryView() {
            var themeColor = Globals.Theme == AppTheme.Light ? Resource.Color.DarkGrey : Resource.Color.White;
            var color = new Android.Graphics.Color(ContextCompat.GetColor(Context, themeColor));

            var batteryPercentTV = new TextView(Context);
            batteryPercentTV.LayoutParameters = new LinearLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent, 0, 0.2f);
            batteryPercentTV.Text = _lastBatteryPercent.ToString();
            batteryPercentTV.TextSize = 20;
            batteryPercentTV.Gravity = GravityFlags.Center;
            batteryPercentTV.SetTextColor(color);
            _batteryStripLayout.AddView(batteryPercentTV);

            int stripsHeight = TotalViewHeight(_batteryStripLayout);
            // DP - Margin between bars
            int marginTop = (int)(Context.Resources.GetDimension(Resource.Dimension.BatteryMarginTop));

            // Fallback used whenever the measured strip space is 100 px or less, including before
            // OnSizeChanged has run.
            int stripHeight = MIN_BAR_HEIGHT - marginTop;

            // Labelheight can be 0 with drawable pull from XML
            int labelHeight = _labelHeight;
            // A negative value means UpdateBattChargeStatus has not run yet, so 20% of the
            // laid-out strip layout is assumed instead.
            if (labelHeight < 0 && stripsHeight > 0) {
                labelHeight = (int)(stripsHeight * 0.2);
            }

            // Determine height of strips
            int strHeight = _stripsHeight - labelHeight;
            // Example: 280 px of strip space less a 40 px label leaves 240, so each strip slot is
            // 24 px and the strip itself is 24 px minus marginTop.
            if (strHeight > 0 && strHeight > 100) {
                int pxStripHeight = strHeight / MIN_BAR_HEIGHT;  // Total strip height allocated from layout
                stripHeight = (pxStripHeight - marginTop); // Create strips with the given height
            }

            for (int i = 0; i < MIN_BAR_HEIGHT; i++) {
                var batteryBar = new LinearLayout(Context);
                var llParams = new LinearLayout.LayoutParams(160, stripHeight);
                llParams.Gravity = GravityFlags.CenterHorizontal;
                batteryBar.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.smart_battery_bg);
                llParams.TopMargin = marginTop;
                batteryBar.LayoutParameters = llParams;
                _batteryStripLayout.AddView(batteryBar);
            }
        }

        /// <summary>
        /// Builds a fixed 180 by 350 px column holding the last percent in grey, a NO DATA caption
        /// and a no-data battery image.
        /// </summary>
        private void InitNoTelemetryView() {
            var fullLayout = new LinearLayout(Context);
            var fllParams = new LinearLayout.LayoutParams(180, 350);
            fllParams.Gravity = GravityFlags.CenterHorizontal;
            fullLayout.LayoutParameters = fllParams;
            fullLayout.Orientation = Android.Widget.Orientation.Vertical;

            var percentageTV = new TextView(Context);
            percentageTV.LayoutParameters = new LinearLayout.LayoutParams(-1, 80);
            percentageTV.Gravity = GravityFlags.Center;
            percentageTV.SetTextColor(Android.Graphics.Color.Gray);
            percentageTV.TextSize = 23;
            percentageTV.SetPadding(0, 5, 0, 5);
            percentageTV.Text = _lastBatteryPercent.ToString();
            fullLayout.AddView(percentageTV);

            var noDataTV = new TextView(Context);
            noDataTV.LayoutParameters = new LinearLayout.LayoutParams(-1, 60);
            noDataTV.Text = "NO DATA";
            noDataTV.SetPadding(0, 5, 0, 5);
            noDataTV.Gravity = GravityFlags.Center;
            noDataTV.SetTextColor(Android.Graphics.Color.Gray);
            fullLayout.AddView(noDataTV);

            // The image stays 200 px until the strip layout has a height. After that it uses the
            // space computed in OnSizeChanged, or 60% of the layout if that is still unset.
            int barHeight = 200;
            int stripsHeight = TotalViewHeight(_batteryStripLayout);
            if (stripsHeight > 0) { // Non-zero means it's been sized
                barHeight = _stripsHeight;
                if (barHeight < 0) {
                    barHeight = (int)(stripsHeight * 0.6);
                }
            }
            var imgView = new ImageView(Context);
            imgView.SetPadding(20, 0, 20, 0);
            imgView.LayoutParameters = new LinearLayout.LayoutParams(-1, barHeight);
            imgView.SetScaleType(ImageView.ScaleType.FitXy);
            imgView.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.smartbattery_nodata));
            fullLayout.AddView(imgView);

            _batteryStripLayout.AddView(fullLayout);
        }

        /// <summary>
        /// Unlike ResetBatteryView, it does not re-apply the saved percent, so the new strips keep
        /// the full background until UpdateBattChargeStatus runs.
        /// </summary>
        public void TelemetryStatusChanged() {
            if (!IsTelemetryActive) {
                _batteryStripLayout.RemoveAllViews();
                InitNoTelemetryView();
            } else {
                _batteryStripLayout.RemoveAllViews();
                InitTelemetryView();
            }
        }

        /// <summary>
        /// Returns 0 for null. Before layout Height is 0, so a padded view that has not been laid
        /// out yields only its vertical padding.
        /// </summary>
        public static int TotalViewHeight(View view) {
            int viewHeight = 0;

            if (view != null) {
                viewHeight = view.PaddingTop + view.PaddingBottom + view.Height;
            }
            return viewHeight;
        }
    }
}

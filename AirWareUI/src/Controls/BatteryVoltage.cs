/*
 * Shows the device battery as a voltage label, a percentage label, a level icon and a charging
 * icon inside an inflated layout. Each reading goes through Util.BatteryUtils.CalcPercent into two
 * cached fields, and UpdateUi is then posted to the application's main synchronization context to
 * draw them. Readings are triggered three ways: once by the constructor, by a 30-second
 * System.Timers timer, and by the Xamarin.Essentials BatteryInfoChanged event. If a reading
 * throws, _batteryPermissionSet is cleared. After that the event handler skips reading, and the
 * next timer tick stops the timer. The static batteryPercentage lets other code read the shown
 * percentage text.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using Shared;
using Timer = System.Timers.Timer;
using AirWare.UI.Controls;

namespace AirWare.UI.Controls
{
    class BatteryVoltage : LinearLayout
    {
        private Timer _updateTimer;
        private bool _firstRun = true;

        /// <summary>
        /// Static, so it holds the label of the most recently constructed instance, and
        /// batteryPercentage reads that one label from anywhere.
        /// </summary>
        private static TextView _percentageLabel;

        private TextView _voltageLabel;
        private ImageView _batteryLevelImage;
        private ImageView _batteryChargeImage;
        private string _unitLabel;
        
        /// <summary>
        /// These are written by CalcPercent, possibly on the timer thread, and read later by the
        /// posted UpdateUi.
        /// </summary>
        private int _voltageLast;
        private int _percentLast;
        /// <summary>
        /// False until a reading succeeds, and false again after any reading throws; the timer and
        /// the battery event only read while it is true.
        /// </summary>
        private bool _batteryPermissionSet;

        public BatteryVoltage(Context ctx, IAttributeSet attrs) : base(ctx, attrs)
        {
            _unitLabel = Resources.GetString(Resource.String.AirWare_21498_27398);
            InitializeViews(ctx);

            if (_firstRun)
            {
                GetBatteryData();
                _firstRun = false;
            }

            SetupUpdateTimer();

            Xamarin.Essentials.Battery.BatteryInfoChanged += Battery_BatteryInfoChanged;
        }

        private void SetupUpdateTimer()
        {
            // Returning early keeps a second call from creating another timer with another Elapsed
            // handler.
            if (_updateTimer != null)
            {
                return;
            }

            // Elapsed fires every 30000 ms on a thread-pool thread, which is why GetBatteryData
            // posts the view update instead of touching views directly.
            _updateTimer = new Timer(30000);
            _updateTimer.Elapsed += (sender, args) =>
            {
                if (_batteryPermissionSet)
                {
                    GetBatteryData();
                }
                else
                {
                    SollazaLogger.WriteLine("Timer Cancelled unable to get permission XXXXXXXX");
                    _updateTimer.Stop();
                }
            };
            _updateTimer.Start();
        }

        public void StartUpdateTimer()
        {
            _updateTimer?.Start();
        }

        public void StopUpdateTimer()
        {
            _updateTimer?.Stop();
        }

        private void InitializeViews(Context context)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.BatteryVoltage, this);

            _percentageLabel = FindViewById<TextView>(Resource.Id.BatteryPercentage);
            _voltageLabel = FindViewById<TextView>(Resource.Id.BatteryVoltageLabel);
            _batteryLevelImage = FindViewById<ImageView>(Resource.Id.BatteryLevelIcon);
            _batteryChargeImage = FindViewById<ImageView>(Resource.Id.BatteryChargingIcon);
        }


        /// <summary>
        /// Get the battery percentage
        /// </summary>
        public static string batteryPercentage()
        {
            // Empty until some instance has inflated its views.
            if (_percentageLabel == null) return string.Empty;
            return _percentageLabel.Text;
        }
        
        private void GetBatteryData()
        {
            try
            {
                Util.BatteryUtils.CalcPercent(out _voltageLast, out _percentLast);
                _batteryPermissionSet = true;

                // Posting to the main context keeps all view changes on the UI thread even when
                // this runs from the timer.
                Android.App.Application.SynchronizationContext.Post(_ => UpdateUi(), null);
            }
            catch
            {
                _batteryPermissionSet = false;
            }
        }
        
        private void UpdateUi()
        {
            // The raw reading is rounded to hundredths and then scaled; for example 3876 becomes
            // 387.6, rounds to 388, and shows as "3.88" followed by the unit label.
            _voltageLabel.Text = $"{Math.Round(_voltageLast / 10d) / 100d:F2}{_unitLabel}";

            _percentageLabel.Text = $"{_percentLast}%";

            // The left, right and bottom padding are a fixed 3 raw pixels; only the top changes
            // with the charge level.
            _batteryLevelImage.SetPadding(3, GetPaddingOfBatteryIcon(), 3, 3);

            // Above 30 percent the icon uses Kiwi; at exactly 30 or below it uses FullRed.
            int res = (_percentLast > 30) ? Resource.Color.Kiwi : Resource.Color.FullRed;
            _batteryLevelImage.SetImageResource(res);

            var batteryIsCharging = Xamarin.Essentials.Battery.State == Xamarin.Essentials.BatteryState.Charging;
            _batteryChargeImage.Visibility = batteryIsCharging ? ViewStates.Visible : ViewStates.Gone;
        }

        private int GetPaddingOfBatteryIcon()
        {
            // Top padding grows as the percentage falls. At 100 it is 2.8 dp and then clamped to
            // 3.5; at 50 it is 5.65 + 2.8 = 8.45 dp; at 0 it is 14.1 dp.
            double padding = 11.3 - ((double)_percentLast / 100 * 11.3) + 2.8;

            // 0 Padding overlaps the Top button
            padding = Math.Max(padding, 3.5);

            int convertedPadding = DpToPx(padding);


            return convertedPadding;
        }

        /// <summary>
        /// Converts dp to pixels
        /// </summary>
        public static int DpToPx(double dp)
        {
            // Scales by the system display density and rounds to the nearest pixel, so at density
            // 2, 8.45 dp becomes 17 px.
            return (int)Math.Round(dp * global::Android.Content.Res.Resources.System.DisplayMetrics.Density);
        }

        private void Battery_BatteryInfoChanged(object sender, Xamarin.Essentials.BatteryInfoChangedEventArgs e)
        {
            if (_batteryPermissionSet)
            {
                GetBatteryData();
            }
        }

        protected override void
        OnDetachedFromWindow()
        {
            // Removes the handler added in the constructor so the static Essentials event stops
            // calling this view once it leaves the window.
            Xamarin.Essentials.Battery.BatteryInfoChanged -= Battery_BatteryInfoChanged;
            base.OnDetachedFromWindow();
        }
    }
}

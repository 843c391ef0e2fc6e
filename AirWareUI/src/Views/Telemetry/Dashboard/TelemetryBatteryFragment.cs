/*
 * Shows live readings for two batteries side by side, in columns 0 and 1: voltage, temperature,
 * current, cell imbalance and charge cycles, most with a min/max pair. OnCreateView finds and
 * sizes the text views and builds the placeholder and unit strings. It then posts a reset that
 * fills every label with placeholders. Subscription to TelemetryHandler's battery and refresh
 * events follows page visibility: SetMenuVisibility adds or drops the handlers and OnPause drops
 * both. Each battery event carries a Battery whose LatestType picks which group of labels is
 * rewritten, and every label write is posted to the application's synchronization context.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using System.ComponentModel;
using System.Threading;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
#nullable enable
    class TelemetryBatteryFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Each label array has two slots, one per battery column, filled in InitializeViews. A
        /// Battery's Index selects the slot directly, so it must be 0 or 1 or the write throws.
        /// </summary>
        private TextView[]? _voltLabel;
        private TextView[]? _voltMinMaxLabel;
        private TextView[]? _tempLabel;
        private TextView[]? _tempMinMaxLabel;
        private TextView[]? _currentLabel;
        private TextView[]? _currentMinMaxLabel;
        private TextView[]? _imbalanceLabel;
        private TextView[]? _cyclesLabel;

        /// <summary>
        /// Placeholder text and unit suffixes, set in InitializeMessages. Each unit string begins
        /// with a space so it can be appended straight after a number.
        /// </summary>
        private string? _invalid;
        private string? _unitVolt;
        private string? _unitTemp;
        private string? _unitCurrent;

        /// <summary>
        /// True only while OnBatteryUpdate is posting its work; a battery event that arrives while
        /// it is set is dropped, not queued.
        /// </summary>
        private bool _isInEvent;

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle? savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryBatteryFragment, null);
            
            InitializeViews(view);
            // The strings must exist before OnRefresh is called, because the reset it queues reads
            // them when it runs.
            InitializeMessages();

            // Queues a reset of every label to the placeholder, so the page shows "---" with units
            // rather than layout defaults until the first reading arrives; sender and args are
            // unused, so nulls are fine.
            OnRefresh(null, null);

            UpdateShading(view);
            UpdateBkgColorForTheme(view, Resource.Id.SmBattRootLayout);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // OnPause removed both handlers, so they are added back only if this page is the
            // visible one.
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Unsubscribes both handlers while paused; they are added back in SetMenuVisibility,
            // which OnResume calls again when the page is still visible.
            TelemetryHandler tHandler = TelemetryHandler.GetInstance();
            tHandler.BatteryPropertyChanged -= OnBatteryUpdate;
            tHandler.RefreshChanged -= OnRefresh;
        }
        /// <summary>
        /// Removing a handler before adding it keeps each one subscribed at most once, since
        /// removing a handler that is not attached does nothing. When the page is hidden only the
        /// battery handler is dropped; the refresh handler stays attached until OnPause.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            TelemetryHandler tHandler = TelemetryHandler.GetInstance();
            if (!menuVisible)
            {
                tHandler.BatteryPropertyChanged -= OnBatteryUpdate;
                return;
            }

            tHandler.BatteryPropertyChanged -= OnBatteryUpdate;
            tHandler.BatteryPropertyChanged += OnBatteryUpdate;

            tHandler.RefreshChanged -= OnRefresh;
            tHandler.RefreshChanged += OnRefresh;
        }

        private void InitializeViews(View view)
        {
            _voltLabel = new TextView[2];
            _voltMinMaxLabel = new TextView[2];
            _tempLabel = new TextView[2];
            _tempMinMaxLabel = new TextView[2];
            _currentLabel = new TextView[2];
            _currentMinMaxLabel = new TextView[2];
            _imbalanceLabel = new TextView[2];
            _cyclesLabel = new TextView[2];

            // Text sizes in sp: 15 for row headings, 18 for min/max pairs, 23 for values.
            // Extra-high density screens get 17, 20 and 24; the check is an exact match, so every
            // other density keeps the defaults.
            var _defaultMinMaxSize = 15;
            var _defaultMMValsSize = 18;
            var _lblValueSize = 23;
            if (Resources.DisplayMetrics.DensityDpi == Android.Util.DisplayMetricsDensity.Xhigh)
            {
                _defaultMinMaxSize = 17;
                _defaultMMValsSize = 20;
                _lblValueSize = 24;
            }

            // The row headings are shared by both columns, so they are only sized here and not
            // kept in fields.
            TextView voltsLabel = view.FindViewById<TextView>(Resource.Id.lblVolt);
            voltsLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, _defaultMinMaxSize);

            TextView tempLabel = view.FindViewById<TextView>(Resource.Id.lblTemp);
            tempLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, _defaultMinMaxSize);

            TextView currentLabel = view.FindViewById<TextView>(Resource.Id.lblCurrent);
            currentLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, _defaultMinMaxSize);

            TextView imbalanceLabel = view.FindViewById<TextView>(Resource.Id.lblImbalance);
            imbalanceLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, _defaultMinMaxSize);

            TextView cyclesLabel = view.FindViewById<TextView>(Resource.Id.lblCycles);
            cyclesLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, _defaultMinMaxSize);

            // Column 0 uses the views whose ids end in 1, column 1 those ending in 2; each value
            // gets the large size and each min/max pair the medium size.
            _voltLabel[0] = view.FindViewById<TextView>(Resource.Id.voltLabel1);
            _voltLabel[0].SetTextSize(Android.Util.ComplexUnitType.Sp, _lblValueSize);
            _voltMinMaxLabel[0] = view.FindViewById<TextView>(Resource.Id.voltMinMaxLabel1);
            _voltMinMaxLabel[0].SetTextSize(Android.Util.ComplexUnitType.Sp, _defaultMMValsSize);

            _tempLabel[0] = view.FindViewById<TextView>(Resource.Id.tempLabel1);
            _tempLabel[0].SetTextSize(Android.Util.ComplexUnitType.Sp, _lblValueSize);
            _tempMinMaxLabel[0] = view.FindViewById<TextView>(Resource.Id.tempMinMaxLabel1);
            _tempMinMaxLabel[0].SetTextSize(Android.Util.ComplexUnitType.Sp, _defaultMMValsSize);

            _currentLabel[0] = view.FindViewById<TextView>(Resource.Id.currentLabel1);
            _currentLabel[0].SetTextSize(Android.Util.ComplexUnitType.Sp, _lblValueSize);
            _currentMinMaxLabel[0] = view.FindViewById<TextView>(Resource.Id.currentMinMaxLabel1);
            _currentMinMaxLabel[0].SetTextSize(Android.Util.ComplexUnitType.Sp, _defaultMMValsSize);

            _imbalanceLabel[0] = view.FindViewById<TextView>(Resource.Id.imbalanceLabel1);
            _imbalanceLabel[0].SetTextSize(Android.Util.ComplexUnitType.Sp, _lblValueSize);

            _cyclesLabel[0] = view.FindViewById<TextView>(Resource.Id.cyclesLabel1);
            _cyclesLabel[0].SetTextSize(Android.Util.ComplexUnitType.Sp, _lblValueSize);


            _voltLabel[1] = view.FindViewById<TextView>(Resource.Id.voltLabel2);
            _voltLabel[1].SetTextSize(Android.Util.ComplexUnitType.Sp, _lblValueSize);
            _voltMinMaxLabel[1] = view.FindViewById<TextView>(Resource.Id.voltMinMaxLabel2);
            _voltMinMaxLabel[1].SetTextSize(Android.Util.ComplexUnitType.Sp, _defaultMMValsSize);

            _tempLabel[1] = view.FindViewById<TextView>(Resource.Id.tempLabel2);
            _tempLabel[1].SetTextSize(Android.Util.ComplexUnitType.Sp, _lblValueSize);
            _tempMinMaxLabel[1] = view.FindViewById<TextView>(Resource.Id.tempMinMaxLabel2);
            _tempMinMaxLabel[1].SetTextSize(Android.Util.ComplexUnitType.Sp, _defaultMMValsSize);

            _currentLabel[1] = view.FindViewById<TextView>(Resource.Id.currentLabel2);
            _currentLabel[1].SetTextSize(Android.Util.ComplexUnitType.Sp, _lblValueSize);
            _currentMinMaxLabel[1] = view.FindViewById<TextView>(Resource.Id.currentMinMaxLabel2);
            _currentMinMaxLabel[1].SetTextSize(Android.Util.ComplexUnitType.Sp, _defaultMMValsSize);

            _imbalanceLabel[1] = view.FindViewById<TextView>(Resource.Id.imbalanceLabel2);
            _imbalanceLabel[1].SetTextSize(Android.Util.ComplexUnitType.Sp, _lblValueSize);

            _cyclesLabel[1] = view.FindViewById<TextView>(Resource.Id.cyclesLabel2);
            _cyclesLabel[1].SetTextSize(Android.Util.ComplexUnitType.Sp, _lblValueSize);
        }

        private void InitializeMessages()
        {
            _invalid = "---";

            // GetUnitLabel gives the unit text for the volt, degree Celsius and milliampere types;
            // the leading space separates it from the number.
            _unitVolt = " " + ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Volt);
            _unitTemp = " " + ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Celscius);
            _unitCurrent = " " + ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.milli_Ampere);
        }    

        /// <summary>
        /// Builds label text from the Battery passed as sender. Only the group matching LatestType
        /// is rewritten, so the other groups keep their last values. Fields flagged invalid show
        /// the placeholder; voltage and current use two decimals, so 3.8567 becomes "3.86", while
        /// temperature and cycles use default ToString.
        /// </summary>
        private void OnBatteryUpdate(object sender, PropertyChangedEventArgs args)
        {
            // Updates are skipped once the host activity is finishing, and while an earlier event
            // is still being posted.
            if (! Activity.IsFinishing && ! _isInEvent)
            {
                _isInEvent = true;

                Application.SynchronizationContext.Post(_ =>
                {
                    // The Battery cast and its Index are read inside the posted work, on the UI
                    // thread, so they reflect the battery's state when the work runs.
                    Battery bat = sender as Battery;
                    int index = bat.Index;

                    if (bat.LatestType == Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Batt_Status)
                    {
                        string voltsString = bat.Voltage.IsValid ? bat.Voltage.Value.ToString("0.00") : _invalid;
                        string voltsMinString = bat.Voltage.IsValid ? bat.Voltage.Min.ToString("0.00") : _invalid;
                        string voltsMaxString = bat.Voltage.IsValid ? bat.Voltage.Max.ToString("0.00") : _invalid;
                        string tempString = bat.Temperature.IsValid ? bat.Temperature.Value.ToString() : _invalid;
                        string tempMinString = bat.Temperature.IsValid ? bat.Temperature.Min.ToString() : _invalid;
                        string tempMaxString = bat.Temperature.IsValid ? bat.Temperature.Max.ToString() : _invalid;

                        // An extra space is added before _unitVolt, which already begins with one.
                        _voltLabel[index].Text = voltsString + " " + _unitVolt;
                        // Min and max are shown as "(min, max)", e.g. "(3.70, 4.20)", or "(---,
                        // ---)" when the reading is invalid.
                        _voltMinMaxLabel[index].Text = "(" + voltsMinString + ", " + voltsMaxString + ")";
                        _tempLabel[index].Text = (tempString ?? "");
                        _tempMinMaxLabel[index].Text = "(" + tempMinString + ", " + tempMaxString + ")";
                    }
                    else if (bat.LatestType == Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Batt_Current)
                    {
                        // Imbalance has no validity check and is always shown with two decimals
                        // and the volt unit.
                        string imba = bat.Imbalance.ToString( "0.00");
                        // The Batt_Current branch rewrites temperature too, so either message type
                        // refreshes the temperature labels.
                        string tempString = bat.Temperature.IsValid ? bat.Temperature.Value.ToString() : _invalid;
                        string tempMinString = bat.Temperature.IsValid ? bat.Temperature.Min.ToString() : _invalid;
                        string tempMaxString = bat.Temperature.IsValid ? bat.Temperature.Max.ToString() : _invalid;
                        string currString = bat.DischargeCurrent.IsValid ? bat.DischargeCurrent.Value.ToString("0.00") : _invalid;
                        string currMinString = bat.DischargeCurrent.IsValid ? bat.DischargeCurrent.Min.ToString("0.00") : _invalid;
                        string currMaxString = bat.DischargeCurrent.IsValid ? bat.DischargeCurrent.Max.ToString("0.00") : _invalid;

                        _imbalanceLabel[index].Text = imba + _unitVolt;
                        _tempLabel[index].Text = (tempString ?? "");
                        _tempMinMaxLabel[index].Text = "(" + tempMinString + ", " + tempMaxString + ")";
                        _currentLabel[index].Text = currString + " " + _unitCurrent;
                        _currentMinMaxLabel[index].Text = "(" + currMinString + ", " + currMaxString + ")";
                    }
                    else if (bat.LatestType == Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Batt_Cycles)
                    {
                        // Cycles come only with Batt_Cycles messages and show the placeholder when
                        // invalid.
                        _cyclesLabel[index].Text = bat.Cycles.IsValid ? bat.Cycles.Value.ToString() : _invalid;
                    }
                }, null);

                // Cleared as soon as Post returns, not when the posted work runs, so the flag
                // covers only the posting itself.
                _isInEvent = false;
                
            }
        }

        /// <summary>
        /// Handles RefreshChanged and is also called directly from OnCreateView. It queues a reset
        /// of both columns to placeholders with units, e.g. voltage becomes "---" followed by the
        /// volt unit and each min/max becomes "(---, ---)".
        /// </summary>
        private void OnRefresh(object sender, PropertyChangedEventArgs args)
        {
            Application.SynchronizationContext.Post(_ =>
            {
                _voltLabel[0].Text = _invalid + _unitVolt;
                _voltMinMaxLabel[0].Text = "(" + _invalid + ", " + _invalid + ")";
                _tempLabel[0].Text = _invalid + _unitTemp;
                _tempMinMaxLabel[0].Text = "(" + _invalid + ", " + _invalid + ")";
                _currentLabel[0].Text = _invalid + _unitCurrent;
                _currentMinMaxLabel[0].Text = "(" + _invalid + ", " + _invalid + ")";
                _imbalanceLabel[0].Text = _invalid + _unitVolt;
                _cyclesLabel[0].Text = _invalid;

                _voltLabel[1].Text = _invalid + _unitVolt;
                _voltMinMaxLabel[1].Text = "(" + _invalid + ", " + _invalid + ")";
                _tempLabel[1].Text = _invalid + _unitTemp;
                _tempMinMaxLabel[1].Text = "(" + _invalid + ", " + _invalid + ")";
                _currentLabel[1].Text = _invalid + _unitCurrent;
                _currentMinMaxLabel[1].Text = "(" + _invalid + ", " + _invalid + ")";
                _imbalanceLabel[1].Text = _invalid + _unitVolt;
                _cyclesLabel[1].Text = _invalid;
            }, null);
        }
    }
}

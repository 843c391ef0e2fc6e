/*
 * Lets the user edit the GPS sensor's telemetry settings for the selected model: a
 * maximum-distance limit with its alarm, a signed hours:minutes time offset and an AGL or MSL
 * altitude type. OnCreateView finds the controls, fills the altitude spinner, hooks offset
 * validation, then loads the stored configuration into the controls. Configure writes the control
 * values back into the same configuration object and, through ConfigureFragmentHelper, updates or
 * removes the distance warning on the model captured at construction. CreateTelemetryWarning and
 * SetDisplayValue act on that single warning, keyed by GpsDistanceMax with Maximum.
 */
using System;
using System.Linq;
using Android.Views;
using Android.OS;
using Shared.StorageModels.Telemetry.Configuration;
using System.Collections.Generic;
using ModelLib.Audio_Events;
using AirWare.UI.Controls;
using static Shared.StorageModels.Telemetry.Configuration.TeleAttributes;
using static Shared.StorageModels.Telemetry.Configuration.UnitType;
using static ModelLib.Audio_Events.CompareableState;


namespace AirWare.UI.Views.Telemetry.Configuration
{
    class TelemetryGPSSensorConfigurationFragment : TelemetryConfigurationFragment
    {
        private readonly GpsSensorConfiguration _configuration;
        public override ITelemetrySensorConfiguration Configuration => _configuration;

        // Controls
        private TelemetryConfigurationControl _distanceControl;
        private Android.Widget.EditText _offsetControl;
        private Android.Widget.TextView _timeControl;
        private Controls.AirWareSpinner _altTypeControl;


        /// <summary>
        /// Model selected when the fragment is constructed; every later warning change targets it,
        /// since the field is never reassigned.
        /// </summary>
        private ModelLib.GenericModel.Model _selectedModel;

        public TelemetryGPSSensorConfigurationFragment(GpsSensorConfiguration configuration)
        {
            _configuration = configuration;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }
         

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryGPSSensorConfigurationFragment, container, false);

            _distanceControl = view.FindViewById<TelemetryConfigurationControl>(Resource.Id.distControl);
            _offsetControl = view.FindViewById<Android.Widget.EditText>(Resource.Id.gpsOffsetEntry);
            _timeControl = view.FindViewById<Android.Widget.TextView>(Resource.Id.gpsTimeValue);
            _altTypeControl = view.FindViewById<Controls.AirWareSpinner>(Resource.Id.altTypeSpinner);
            // InitializeSpinner runs before SetWarningModelValues so the spinner already holds its
            // AGL and MSL options when the stored altitude is selected.
            InitializeSpinner();
            InitiliazeControls(view);
            SetWarningModelValues();
            return view;
        }

        private void InitiliazeControls(View view)
        {
               // Validation runs only on the keyboard's Done action; text left by any other route
               // is saved by Configure exactly as typed.
               _offsetControl.EditorAction += (sender, args) =>
                {
                    if(args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        // Accepts an optional '+', an optional '-', then one or two digits, a
                        // colon and one or two digits: '5:3', '+05:30' and '-1:0' match, while '5'
                        // and '5:300' do not.
                        System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("^(\\+?\\-?)(\\d{1,2}:\\d{1,2})$");
                        if (rgx.IsMatch(_offsetControl.Text))
                        {
                            if (!_offsetControl.Text.Contains("+") && !_offsetControl.Text.Contains("-"))
                            {
                                _offsetControl.Text = "+" + _offsetControl.Text;
                            }
                            string val = _offsetControl.Text;
                            string operand = "+";
                            string[] arr = val.Split(':');

                            if (arr[0].Contains("+"))
                            {
                                arr[0] = arr[0].Replace("+", "");
                                operand = "+";
                            }
                            if (arr[0].Contains("-"))
                            {
                                arr[0] = arr[0].Replace("-", "");
                                operand = "-";
                            }
                            // Pads each part to two digits: '5:3' gains a '+', splits into '+5'
                            // and '3', and ends as '+05:03'.
                            if (arr[0].ToCharArray().Count() == 1)
                            {
                                arr[0] = "0" + arr[0];
                            }
                            if (arr[1].ToCharArray().Count() == 1)
                            {
                                arr[1] = "0" + arr[1]; 
                            }
                            _offsetControl.Text = operand + arr[0] + ":" + arr[1];
                        }
                        else
                        {
                            // An invalid entry shows a toast and empties the box, so Configure
                            // would store an empty offset.
                            Android.Widget.Toast.MakeText(Context, GetString(Resource.String.Time_OffSet_Validation_Msg), Android.Widget.ToastLength.Short).Show();
                        _offsetControl.Text = string.Empty;
                        }
                        // Leaves the Done action unconsumed so the platform's default handling for
                        // it still runs.
                        args.Handled = false;
                    }
                };        
        }

        private void SetWarningModelValues()
        {
            _distanceControl.UnitLabel = ConfigureFragmentHelper.GetUnitLabel(m_Distance);

            ConfigureFragmentHelper.SetWarningModelValues(_distanceControl, GpsDistanceMax, Maximum, m_Distance,
                _configuration.Distance, _configuration.AlarmType.Value, _configuration.AlarmFileName, 
                _configuration.AlarmFrequency, _configuration.GpsDictContent);

            // Shows the device clock once, in 24-hour form, when the view is built; nothing here
            // refreshes it.
            _timeControl.Text = DateTime.Now.ToString("HH:mm:ss");
            _offsetControl.Text = _configuration.TimeOffSet;

            // Selects the stored altitude only when it is nonzero and not above MSL's number; zero
            // or anything larger falls back to AGL.
            _altTypeControl.SetSelectedItem(_configuration.Altitude.Value != 0 && _configuration.Altitude.Value <= (int)AltitudeType.MSL ? _configuration.Altitude.Value : (int)AltitudeType.AGL, true);
        }

        private void InitializeSpinner()
        {
            Dictionary<string, int> altitudeOptions = new Dictionary<string, int>
            {
                {this.Resources.GetString(Resource.String.AGL), (int)AltitudeType.AGL },
                {this.Resources.GetString(Resource.String.MSL), (int)AltitudeType.MSL }
            };
            _altTypeControl.SetOptions(altitudeOptions, true);
        }

        public override void Configure(bool sensorEnable, List<int> events_deleted)
        {
            // Whitespace-only text counts as cleared; the offset and altitude are saved either
            // way.
            bool cleared = string.IsNullOrWhiteSpace(_distanceControl.TextValue);
            _configuration.TimeOffSet= _offsetControl.Text;
            _configuration.Altitude = _altTypeControl.SelectedItem;
            if (cleared)
            {
                // A cleared distance removes the model's existing maximum-distance warning, if
                // found, and leaves the alarm type, file, frequency and dictionary at their
                // previous values.
                var warn = ConfigureFragmentHelper.FindWarning(GpsDistanceMax, Maximum);

                if (warn != null)
                {
                    _selectedModel.AudioEvent.TelemetryWarnings.Remove(warn);
                }

                _configuration.Distance = float.MaxValue;
            }
            else
            {
                // The entry is converted with the m_Distance unit, the same one behind the label,
                // and the alarm settings are copied in first so ConfigureWarning receives the
                // values just stored.
                _configuration.Distance = ConfigureFragmentHelper.GetProperValue(_distanceControl.Value, false, m_Distance);
                
                _configuration.AlarmType = _distanceControl.AlarmType;
                _configuration.AlarmFileName = _distanceControl.Macro;
                _configuration.AlarmFrequency = _distanceControl.Frequency;
                _configuration.GpsDictContent.IContentDict = _distanceControl.ContentDictionary;

                ConfigureFragmentHelper.ConfigureWarning(GpsDistanceMax, Maximum, _configuration.Distance, _configuration.AlarmType.Value,
                    _configuration.AlarmFileName, _configuration.AlarmFrequency.Value, _configuration.GpsDictContent, sensorEnable, " Max", _selectedModel, events_deleted);
            }
        }

        public override void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false)
        {
            bool alert;
            // Auto-configuration still creates the warning when Display is set but passes alert as
            // false.
            alert = !IsFromAutoConfig && _configuration.Display;
            if (_configuration.Display)
            {
                float dis = !string.IsNullOrEmpty(_configuration.Distance.ToString()) ? _configuration.Distance : 0;
                ConfigureFragmentHelper.CreateTelemetryWarning(GpsDistanceMax, Maximum, dis, _configuration.AlarmType.Value,
                    _configuration.AlarmFileName, _configuration.AlarmFrequency.Value, alert, " Max", _selectedModel, events_deleted);
            }
        }


        public override void SetDisplayValue(bool isChecked, bool remove, List<int> events)
        {
            ConfigureFragmentHelper.SetDisplayValue(GpsDistanceMax, Maximum, isChecked, remove, _selectedModel, events);
        }
    }
}

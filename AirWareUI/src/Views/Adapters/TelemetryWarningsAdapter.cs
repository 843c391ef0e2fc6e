/*
 * Builds one editable row per telemetry warning, with a repeat-interval spinner, an enable switch
 * and a voice alert control. Each edit is written straight back into the TelemetryWarning at that
 * position. GetView inflates a fresh row every time instead of reusing convertView, so each row's
 * handlers belong only to its own new views and capture that row's position. The stored RepeatTime
 * is turned into a spinner value through CommonProperty and converted back when the user picks
 * another option.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Views.Audio_Events;
using ModelLib.Audio_Events;
using Object = Java.Lang.Object;
using static ModelLib.Audio_Events.TelemetryWarning;

namespace AirWare.UI.Views.Adapters
{

    public class TelemetryWarningsAdapter : BaseAdapter<TelemetryWarning>
    {
        Context _context;
        List<TelemetryWarning> _WarningList;
        Dictionary<string, int> SpinnerOptions;

        public TelemetryWarningsAdapter(Context context, List<TelemetryWarning> _WarningList)
        {
            _context = context;
            this._WarningList = _WarningList;
        }

        public override int Count => _WarningList.Count;
        

        public override TelemetryWarning this[int position] => _WarningList[position];

        /// <summary>
        /// Returns the position rather than the warning; the typed indexer above returns the
        /// warning itself.
        /// </summary>
        public override Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listrow_telemetrywarning, parent, false);
            TextView lblTitle = convertView.FindViewById<TextView>(Resource.Id.lblSensorType);
            AirWareSpinner spinner = convertView.FindViewById<AirWareSpinner>(Resource.Id.telemetryWarningAirWareSpinner);
            Android.Widget.Switch wSwitch = convertView.FindViewById<Android.Widget.Switch>(Resource.Id.switchTelemtryWarningList);
            ReportVoiceAlertControl rvaTelemetryWarning = convertView.FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControlTelemetryWarning);
            EditText editText = rvaTelemetryWarning.FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);

            InitializeSpinner(spinner);

            // Passed by ref, so the control can assign straight into the warning's own dictionary
            // field instead of a copied reference.
            rvaTelemetryWarning.SetDictionary(ref _WarningList[position].Warning.dictValueStorage);
            lblTitle.Text = _WarningList[position].SensorName;
            // Stays the raw RepeatTime as the spinner value when WarningReportFrequency has no
            // entry for it.
            int value = _WarningList[position].AssociatedAttribute.RepeatTime;
            int id = 0;


            // Attached before the selection below is set, so any selection event that
            // SetSelectedItem raises is also written back into RepeatTime.
            spinner.ItemSelected += (sender, e) =>
            {
                _WarningList[position].AssociatedAttribute.RepeatTime = CommonProperty.GetWarningInterval(e.Value);

            };

            if (CommonProperty.WarningReportFrequency.ContainsKey(_WarningList[position].AssociatedAttribute.RepeatTime))
            {
                 value = Convert.ToInt16(CommonProperty.WarningReportFrequency[_WarningList[position].AssociatedAttribute.RepeatTime]);
            }

            spinner.SetSelectedItem(value, true);

            rvaTelemetryWarning.SelectedSpinnerChanged += (sender, e) =>
            {
                _WarningList[position].Warning.type = (WarningReportTypes)e.Value;
            };

            // Parsing the enum's own name gives back its numeric value, which the control uses as
            // its spinner selection.
            int type = (int)System.Enum.Parse(typeof(ModelLib.Audio_Events.WarningReportTypes), _WarningList[position].Warning.type.ToString());
            rvaTelemetryWarning.SetSelectedSpinner(type);


            editText.TextChanged += (sender, e) =>
            {
                _WarningList[position].Warning.data = e.Text.ToString();
            };
            rvaTelemetryWarning.SetSelectedText(_WarningList[position].Warning.data);

            // For this event id the spinner is set to item 1, replacing the selection made from
            // RepeatTime above.
            if(_WarningList[position].AssociatedAttribute.EventId == 41)
            {
                id = 1;
                spinner.SetSelectedItem(id, true);
            }

            wSwitch.Checked = _WarningList[position].Enable;

            // The switch's initial state enables or disables the alert control and spinner before
            // the change handler is attached, so this setup does not write Enable back.
            if (wSwitch.Checked)
            {
                rvaTelemetryWarning.IsEnabled = true;
                spinner.Enabled = true;
            }
            else
            {
                rvaTelemetryWarning.IsEnabled = false;
                spinner.Enabled = false;
            }

            wSwitch.CheckedChange += (sender, e) =>
            {
                if (e.IsChecked)
                {
                    rvaTelemetryWarning.IsEnabled = true;
                    spinner.Enabled = true;
                    _WarningList[position].Enable = true;
                    _WarningList[position].Enable = true;
                }
                else
                {
                    rvaTelemetryWarning.IsEnabled = false;
                    spinner.Enabled = false;
                    _WarningList[position].Enable = false;
                    _WarningList[position].Enable = false;
                }
            };
            return convertView;
        }
        void InitializeSpinner(AirWareSpinner spinner)
        {
            // Rebuilt for every row, mapping the eight labels to values 1 to 8. Two resources with
            // the same text would make the dictionary initializer throw on the duplicate key.
            SpinnerOptions = new Dictionary<string, int>()
            {
                {_context.Resources.GetString(Resource.String.Warning_Option_One),1},
                {_context.Resources.GetString(Resource.String.Warning_Option_Two),2},
                {_context.Resources.GetString(Resource.String.Warning_Option_Three),3},
                {_context.Resources.GetString(Resource.String.Warning_Option_Four),4},
                {_context.Resources.GetString(Resource.String.Warning_Option_Five),5},
                {_context.Resources.GetString(Resource.String.Warning_Option_Six),6},
                {_context.Resources.GetString(Resource.String.Warning_Option_Seven),7},
                {_context.Resources.GetString(Resource.String.Warning_Option_Eight),8},
            };
            spinner.SetOptions(SpinnerOptions, true);
        }

        

    }
}

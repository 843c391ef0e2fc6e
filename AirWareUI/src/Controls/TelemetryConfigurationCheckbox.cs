/*
 * Shows one telemetry setting row: a name, a checkbox, a voice-alert control and a
 * report-frequency spinner, with an optional separator. The constructor inflates the layout, finds
 * the child views, applies the name and separator attributes, and fills the frequency spinner with
 * warning options. The properties and setters forward straight to those child controls.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Views.Audio_Events;

namespace AirWare.UI.Controls
{
    public class TelemetryConfigurationCheckbox : LinearLayout
    {
        private TextView _nameLabel;
        private CheckBox _checkBox;
        private TextView _unitLabel;
        private ReportVoiceAlertControl _alertControl;
        private AirWareSpinner _frequencySpinner;

        /// <summary>
        /// The spinner's current name and value pair.
        /// </summary>
        public KeyValuePair<string, int> Frequency {
            get { return _frequencySpinner.SelectedItem; }
        }

        /// <summary>
        /// Read from the alert control's spinner.
        /// </summary>
        public KeyValuePair<string, int> AlarmType => _alertControl.GetSpinnerValue;

        public bool Checked
        {
            get { return _checkBox.Checked; }
            set { _checkBox.Checked = value; }
        }

        /// <summary>
        /// The alert control's text; the setter goes through SetSelectedText.
        /// </summary>
        public string Macro
        {
            get { return _alertControl.GetEditTextValue; }
            set { _alertControl.SetSelectedText(value); }
        }

        public Dictionary<int, string> ContentDictionary {
            get { return _alertControl.GetDictionaryContent();}
            set { _alertControl.SetDictionaryfortelemetry(value); }
        }


        /// <summary>
        /// Views are found right after inflation, so every property works as soon as the
        /// constructor returns.
        /// </summary>
        public TelemetryConfigurationCheckbox(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            LayoutInflater inflator =
                (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflator.Inflate(Resource.Layout.TelemetryConfigurationCheckbox, this);

            _nameLabel = FindViewById<TextView>(Resource.Id.propertyLabel);
            _checkBox = FindViewById<CheckBox>(Resource.Id.checkBox);
            _unitLabel = FindViewById<TextView>(Resource.Id.unitLabel);
            _alertControl = FindViewById<ReportVoiceAlertControl>(Resource.Id.alertTypeSpinner);
            _frequencySpinner = FindViewById<AirWareSpinner>(Resource.Id.frequencySpinner);
            var separator = FindViewById<HorizontalRuleControl>(Resource.Id.separator);

            TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.TelemetryConfigurationCheckbox);
            _nameLabel.Text = a.GetString(Resource.Styleable.TelemetryConfigurationCheckbox_name);
            bool hideSeparator = a.GetBoolean(Resource.Styleable.TelemetryConfigurationCheckbox_hideSeparator, false);
            a.Recycle();

            // Gone, rather than Invisible, removes the separator's space as well.
            separator.Visibility = hideSeparator ? ViewStates.Gone : ViewStates.Visible;

            _frequencySpinner.Title = Resources.GetString(Resource.String.Warning_Reports);
            _frequencySpinner.HelperText = Resources.GetString(Resource.String.Warning_SubTitle);
            // The frequency options are filled here, so SetFrequency can only select values that
            // GetWarningOptions provides.
            _frequencySpinner.SetOptions(CommonProperty.GetWarningOptions(Resources), true);
        }

        /// <summary>
        /// Changes only the alert type; the macro text and dictionary stay as they are.
        /// </summary>
        public void SetAlarmType(int selectedValue) {
            _alertControl.SetSelectedSpinner(selectedValue);
        }

        /// <summary>
        /// Sets the alert type, the macro text and the dictionary in one call.
        /// </summary>
        public void SetAlertDetails(int selectedValue, string macroText, Dictionary<int, string> dictionary)
        {
            _alertControl.SetSelectedSpinner(selectedValue);
            _alertControl.SetSelectedText(macroText);
            _alertControl.SetDictionaryfortelemetry(dictionary);
        }

        /// <summary>
        /// Selects by name and value pair; the int overload below selects by value alone, and both
        /// pass true to SetSelectedItem.
        /// </summary>
        public void SetFrequency(KeyValuePair<string, int> selectedValue) {
            _frequencySpinner.SetSelectedItem(selectedValue, true);
        }

        public void SetFrequency(int selectedValue) {
            _frequencySpinner.SetSelectedItem(selectedValue, true);
        }
    }
}

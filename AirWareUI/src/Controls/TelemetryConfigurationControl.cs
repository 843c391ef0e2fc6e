/*
 * Builds a settings row for one telemetry value: a name label, a numeric entry with an optional
 * unit label, an alert control and a frequency spinner. All of these are inflated from a layout
 * and looked up by id in the constructor. The name and the separator's visibility come from XML
 * styled attributes, and the frequency spinner is filled with the shared warning options. The
 * properties and setters pass values straight through to the child views.
 * TelemetryUserDefConfigControl places two of these rows, Min and Max, under an editable field
 * name and hides both rows' unit labels.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Controls
{
	public class TelemetryConfigurationControl : LinearLayout
	{
		bool _isFirstOnScreen;

		TextView _nameLabel;
		NumberTextEdit _valueBox;
		TextView _unitLabel;
		ReportVoiceAlertControl _alertControl;
		AirWareSpinner _frequencySpinner;

		public string UnitLabel
		{
			get { return _unitLabel.Text; }
			set
			{
				_unitLabel.Text = value;
			}
		}

		/// <summary>
		/// Changing visibility also rebalances the value box's weight in this LinearLayout: 13
		/// while the unit label is Visible, 18 for any other state, so the box takes over the
		/// label's room. Assigning the modified parameters back is what applies the new weight. The
		/// cast needs the box's parent to be a LinearLayout.
		/// </summary>
		public ViewStates UnitLabelVisibility
		{
			get { return _unitLabel.Visibility; }
			set {
				_unitLabel.Visibility = value;
                var valueLayoutparams = (LayoutParams)_valueBox.LayoutParameters;
				valueLayoutparams.Weight = value == ViewStates.Visible ? 13.0f : 18.0f;
                _valueBox.LayoutParameters = valueLayoutparams;
			}
		}

		public KeyValuePair<string, int> Frequency => _frequencySpinner.SelectedItem;

		public float Value
		{
			get { return _valueBox.Value; }
			set { _valueBox.Value = value; }
		}

		public string TextValue => _valueBox.Text;

		public KeyValuePair<string,int> AlarmType => _alertControl.GetSpinnerValue;

		public string Macro
		{
			get { return _alertControl.GetEditTextValue; }
			set { _alertControl.SetSelectedText(value); }
		}

		public Dictionary<int, string> ContentDictionary 
		{ 
			get { return _alertControl.GetDictionaryContent(); } 
			set { _alertControl.SetDictionaryfortelemetry(value); }
		}

		/// <summary>
		/// The layout is inflated first because every FindViewById below looks up children of it.
		/// The styled attributes are read, then recycled, and the separator shows unless
		/// hideSeparator is set to true.
		/// </summary>
		public TelemetryConfigurationControl(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var inflater = (LayoutInflater)context.GetSystemService (Context.LayoutInflaterService);
			inflater.Inflate(Resource.Layout.TelemetryConfigurationControl, this);

			_nameLabel = FindViewById<TextView> (Resource.Id.propertyLabel);
			_valueBox = FindViewById<NumberTextEdit>(Resource.Id.propertyValue);
			_unitLabel = FindViewById<TextView>(Resource.Id.unitLabel);
			_alertControl = FindViewById<ReportVoiceAlertControl>(Resource.Id.alertTypeSpinner);
			_frequencySpinner = FindViewById<AirWareSpinner>(Resource.Id.frequencySpinner);

			var separator = FindViewById<HorizontalRuleControl>(Resource.Id.separator);
			var styledAttrs = context.ObtainStyledAttributes(attrs, Resource.Styleable.TelemetryConfigurationControl);
			_isFirstOnScreen = styledAttrs.GetBoolean(Resource.Styleable.TelemetryConfigurationControl_isFirstOnScreen,
				false);
			_nameLabel.Text = styledAttrs.GetString(Resource.Styleable.TelemetryConfigurationControl_name);
			var hideSeparator = styledAttrs.GetBoolean(Resource.Styleable.TelemetryConfigurationControl_hideSeparator, false);
			styledAttrs.Recycle();
			separator.Visibility = hideSeparator ? ViewStates.Gone : ViewStates.Visible;

			_frequencySpinner.Title = Resources.GetString(Resource.String.Warning_Reports);
			_frequencySpinner.HelperText = Resources.GetString(Resource.String.Warning_SubTitle);
			_frequencySpinner.SetOptions(Views.Audio_Events.CommonProperty.GetWarningOptions(Resources), true);
		}

		public void SetAlarmType(int selectedValue)
		{
			_alertControl.SetSelectedSpinner(selectedValue);			
		}

		/// <summary>
		/// Sets the alert type, macro text and dictionary in one call, in that order; SetAlarmType
		/// and the Macro and ContentDictionary setters each do one of these steps alone.
		/// </summary>
		public void SetAlertDetails(int selectedValue, string macroText, Dictionary<int, string> dictionary)
		{
			_alertControl.SetSelectedSpinner(selectedValue);
			_alertControl.SetSelectedText(macroText);
			_alertControl.SetDictionaryfortelemetry(dictionary);
		}

		public void SetFrequency(KeyValuePair<string, int> selectedValue)
		{
			_frequencySpinner.SetSelectedItem(selectedValue, true);
		}

		/// <summary>
		/// Selects a frequency by an int instead of by the key/value pair; both overloads pass true
		/// as the spinner's second argument.
		/// </summary>
		public void SetFrequency(int selectedValue)
		{
			_frequencySpinner.SetSelectedItem(selectedValue, true);
		}
	}

	public class TelemetryUserDefConfigControl : LinearLayout
	{
		TextView _fieldNameLabel;
		EditText _fieldNameEntry;

		public string Name
		{
			get { return _fieldNameEntry.Text; }
			set { _fieldNameEntry.Text = value; }
		}

		/// <summary>
		/// Assigned once in the constructor from the inflated layout; callers read and set each
		/// limit through these rows.
		/// </summary>
		public readonly TelemetryConfigurationControl Min;
		public readonly TelemetryConfigurationControl Max;


		public TelemetryUserDefConfigControl(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var inflater = (LayoutInflater)context.GetSystemService (Context.LayoutInflaterService);
			inflater.Inflate(Resource.Layout.TelemetryUserDefConfigControl, this);

			Min = FindViewById<TelemetryConfigurationControl>(Resource.Id.minControl);
			Max = FindViewById<TelemetryConfigurationControl>(Resource.Id.maxControl);

			_fieldNameEntry = FindViewById<EditText>(Resource.Id.fieldNameEntry);
			_fieldNameLabel = FindViewById<TextView>(Resource.Id.fieldNameLabel);
			var separator = FindViewById<HorizontalRuleControl>(Resource.Id.separator);

			var styledAttrs = context.ObtainStyledAttributes(attrs, Resource.Styleable.TelemetryUserDefConfigControl);
			_fieldNameLabel.Text = styledAttrs.GetString(Resource.Styleable.TelemetryUserDefConfigControl_name);
			// Unlike TelemetryConfigurationControl, the separator here stays hidden unless
			// hideSeparator is explicitly false.
			var hideSeparator = styledAttrs.GetBoolean(Resource.Styleable.TelemetryUserDefConfigControl_hideSeparator, true);
			styledAttrs.Recycle();
			separator.Visibility = hideSeparator ? ViewStates.Gone : ViewStates.Visible;
			// Hiding both unit labels also widens each value box to weight 18 through
			// UnitLabelVisibility.
			Min.UnitLabelVisibility = Max.UnitLabelVisibility = ViewStates.Gone;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Views;
using ModelLib.Audio_Events;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// The voice-alert editor row of the audio screens: a spinner picks how the alert is given
    /// (tone, voice, vibration or none) and a text field holds what is spoken. The spinner values
    /// are the WarningReportTypes numbers. A dictionary handed in by the owner keeps one text per
    /// alert type, so switching the type stores the typed text under the old type and shows the
    /// text stored for the new one.
    /// </summary>
    public class ReportVoiceAlertControl : LinearLayout
    {
        private AirWareSpinner _spinner;
        private EditText _editText;
        private Dictionary<int, string> _dictionary = new Dictionary<int, string>();
        private Dictionary<string, int> _options;
        private int _previousType;
        private bool _isEnabled = true;

        public event EventHandler<KeyValuePair<string, int>> SelectedSpinnerChanged;
        public event EventHandler SelectedTextChanged;

        public KeyValuePair<string, int> GetSpinnerValue => _spinner.SelectedItem;

        public string GetEditTextValue => _editText.Text;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                _spinner.Enabled = value;
                _editText.Enabled = value;
            }
        }

        public ReportVoiceAlertControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.ReportVoiceAlertControl, this);
            _spinner = FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner);
            _editText = FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);

            _options = new Dictionary<string, int>
            {
                { Resources.GetString(Resource.String.RVA_Alert_Tone), (int)WarningReportTypes.TONE },
                { Resources.GetString(Resource.String.RVA_Alert_Voice), (int)WarningReportTypes.VOICE },
                { Resources.GetString(Resource.String.RVA_Alert_Vibe), (int)WarningReportTypes.VIBE },
                { Resources.GetString(Resource.String.RVA_Alert_ToneVibe), (int)WarningReportTypes.TONEVIBE },
                { Resources.GetString(Resource.String.RVA_Alert_VoiceVibe), (int)WarningReportTypes.VOICEVIBE },
                { Resources.GetString(Resource.String.RVA_Alert_Vibe2), (int)WarningReportTypes.VIBE2 },
                { Resources.GetString(Resource.String.RVA_Alert_ToneVibe2), (int)WarningReportTypes.TONEVIBE2 },
                { Resources.GetString(Resource.String.RVA_Alert_VoiceVibe2), (int)WarningReportTypes.VOICEVIBE2 },
                { Resources.GetString(Resource.String.RVA_Alert_Vibe3), (int)WarningReportTypes.VIBE3 },
                { Resources.GetString(Resource.String.RVA_Alert_ToneVibe3), (int)WarningReportTypes.TONEVIBE3 },
                { Resources.GetString(Resource.String.RVA_Alert_VoiceVibe3), (int)WarningReportTypes.VOICEVIBE3 },
                { Resources.GetString(Resource.String.RVA_Alert_None), (int)WarningReportTypes.NONE },
            };
            _spinner.SetOptions(_options, false);
            _previousType = _spinner.SelectedItem.Value;

            _spinner.ItemSelected += (sender, item) =>
            {
                // The typed text stays with the type it was typed for; the new type shows its own
                // stored text, empty where it has none.
                _dictionary[_previousType] = _editText.Text;
                _editText.Text = _dictionary.TryGetValue(item.Value, out string text) ? text : "";
                _previousType = item.Value;
                SelectedSpinnerChanged?.Invoke(this, item);
            };
            _editText.TextChanged += (sender, args) => SelectedTextChanged?.Invoke(this, EventArgs.Empty);
            // The text is edited on the keyboard screen, which offers the report macros.
            _editText.Click += (sender, args) =>
            {
                if (_isEnabled)
                {
                    CustomKeyboardActivity.Show(Context, _editText.Text, SetSelectedText);
                }
            };
        }

        public void SetSelectedText(string text)
        {
            _editText.Text = text;
        }

        /// <summary>
        /// Selects the entry with the given WarningReportTypes value. A value the list does not
        /// hold, such as one removed by RemoveItemsfromSpinner, selects the first entry.
        /// </summary>
        public void SetSelectedSpinner(int value)
        {
            if (_spinner.ContainsValue(value))
            {
                _spinner.SetSelectedItem(value, true);
            }
            else
            {
                _spinner.SelectItemAtIndex(0, true);
            }
        }

        /// <summary>
        /// The control works on the owner's dictionary itself, so the texts it stores land in the
        /// model.
        /// </summary>
        public void SetDictionary(ref Dictionary<int, string> dictionary)
        {
            _dictionary = dictionary ?? new Dictionary<int, string>();
        }

        public void SetDictionary(Dictionary<int, string> dictionary) => SetDictionary(ref dictionary);

        public void SetDictionaryfortelemetry(Dictionary<int, string> dictionary)
        {
            SetDictionary(ref dictionary);
        }

        public Dictionary<int, string> GetDictionaryContent()
        {
            _dictionary[_spinner.SelectedItem.Value] = _editText.Text;
            return _dictionary;
        }

        /// <summary>
        /// Removes the entries with the given texts. The selection moves to the first remaining
        /// entry when its own entry was removed.
        /// </summary>
        public void RemoveItemsfromSpinner(List<string> items)
        {
            var selected = _spinner.SelectedItem.Value;
            _options = _options.Where(option => !items.Contains(option.Key)).ToDictionary(option => option.Key, option => option.Value);
            _spinner.SetOptions(_options, false);
            if (_options.ContainsValue(selected))
            {
                _spinner.SetSelectedItem(selected, false);
            }
            _previousType = _spinner.SelectedItem.Value;
        }
    }
}

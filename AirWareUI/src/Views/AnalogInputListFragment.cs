/*
 * Builds one row per analog input in the selected model's start-warning list. Each row shows the
 * input name and a voice-alert control whose spinner and text box write straight back into that
 * input's content object. Rows are inflated into a LinearLayout. Every spinner and text box is
 * tagged with its row index, and the handlers use that tag to find which list entry to update.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Dialogs;
using Java.Util;
using ModelLib.Audio_Events;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;

namespace AirWare.UI.Views
{
    class AnalogInputListFragment : AirWareFragment
    {

        private LinearLayout _linearLayout;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.AnalogInputListFragment, null);

            FindControls(view);

            return view;

        }

        public void FindControls(View view)
        {

            _linearLayout = view.FindViewById<LinearLayout>(Resource.Id.linearLayout);

           

            // Duplicate inputs are dropped with Distinct before rows are built, so each distinct
            // entry gets exactly one row.
            _list = ((Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList.AnalogInputList).Distinct()).ToList<ModelStartAnalogInput>();
            for (int i = 0; i < _list.Count; i++)
            {
                

                LayoutInflater _inflater = (LayoutInflater)Activity.GetSystemService(Context.LayoutInflaterService);
                View addView = _inflater.Inflate(Resource.Layout.AnalogInputListItemRow, null);

                TextView _lblSensorName = addView.FindViewById<TextView>(Resource.Id.lblSensorType);                

                ReportVoiceAlertControl _voiceAlertControl = addView.FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControlTelemetryWarning);

               EditText _editTextValue = _voiceAlertControl.FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);
               
               AirWareSpinner _warningReportSpinner = _voiceAlertControl.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner);

                _linearLayout.AddView(addView);

                 _lblSensorName.Text = _list[i].AnalogInputName;
                                   
                  // The stored type is converted to WarningReportTypes by its name, and its
                  // numeric value is used as the spinner index. This assumes the enum values match
                  // the spinner's item positions.
                  int _warningReportSpinnerIndex = (int)Enum.Parse(typeof(WarningReportTypes), _list[i].AnalogInputContent.type.ToString());

                  _voiceAlertControl.SetSelectedSpinner(_warningReportSpinnerIndex);

                 _voiceAlertControl.SetSelectedText(Utils.GetSwitchLangValue(_list[i].AnalogInputContent.data, Locale.Default.Language));

                // The current text is saved under the current spinner value, and the same
                // dictionary field is handed to the control by ref. Both sides then work on one
                // value-per-type store.
                _list[i].AnalogInputContent.dictValueStorage[_voiceAlertControl.GetSpinnerValue.Value] = _voiceAlertControl.GetEditTextValue;
                
                _voiceAlertControl.SetDictionary(ref _list[i].AnalogInputContent.dictValueStorage);

                // The static volume uses -1 to mean not yet known. The first input seeds it from
                // its own volume, and any later input, or any later screen that reads the static,
                // takes on that shared value.
                if (ModelStartAlertsActivity.volume != -1)
                                     _list[i].AnalogInputContent.Volume = ModelStartAlertsActivity.volume;
                                 else
                                    ModelStartAlertsActivity.volume = _list[i].AnalogInputContent.Volume;

                 _warningReportSpinner.ItemSelected += (object sender, KeyValuePair<string, int> e) =>
                    {

                        AirWareSpinner _spinnerSender = (AirWareSpinner)sender;
                        // The row is found through the sender's Tag, set at the end of this loop
                        // iteration before any event can fire. The lambda does not rely on the
                        // loop variable.
                        int spinnerID = (int)_spinnerSender.Tag;
                                                
                        _list[spinnerID].AnalogInputContent.type = (WarningReportTypes)e.Value;
                    };


                    _editTextValue.TextChanged += (object sender, Android.Text.TextChangedEventArgs e) =>
                    {
                        EditText _editTextSender = (EditText)sender;
                        int editTextID = (int)_editTextSender.Tag;
                        // Each edit replaces the input's data with the full current text.
                        _list[editTextID].AnalogInputContent.data = e.Text.ToString();

                    }; 
                    
                    
                    _warningReportSpinner.Tag = i;
                     _editTextValue.Tag = i;
                    _voiceAlertControl.Tag = i;


            }
        }
        private List<ModelStartAnalogInput> _list = new List<ModelStartAnalogInput>();
    }
}

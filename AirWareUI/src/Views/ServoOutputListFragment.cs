/*
 * Builds one row per distinct servo output in the selected model's start-warning list, showing its
 * name with a report-type spinner and a voice text box. Each row's spinner and edit text carry the
 * row's list index in Tag. Their handlers use that index to change type and data on the matching
 * list element in place. All rows also share one volume through ModelStartAlertsActivity.volume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Views.Dialogs;
using ModelLib.Audio_Events;

namespace AirWare.UI.Views
{
    class ServoOutputListFragment : AirWareFragment
    {
        private LinearLayout _linearLayout;
        private List<ModelStartServoOutput> _list = new List<ModelStartServoOutput>();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ServoOutputListFragment, null);
            FindControls(view);
            return view;
        }

        private void FindControls(View view)
        {
            _linearLayout = view.FindViewById<LinearLayout>(Resource.Id.linearLayout);
            // Distinct drops repeated elements by the element type's equality, so i indexes this
            // filtered list, not the model's list.
            _list = Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList.ServoOutputList.Distinct().ToList();
            for (int i = 0; i < _list.Count; i++)
            {
                LayoutInflater inflater = (LayoutInflater)Activity.GetSystemService(Context.LayoutInflaterService);
                View row = inflater.Inflate(Resource.Layout.AnalogInputListItemRow, null);
                TextView textViewSensorType = row.FindViewById<TextView>(Resource.Id.lblSensorType);
                var reportVoiceAlertControl = row.FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControlTelemetryWarning);
                var editText = reportVoiceAlertControl.FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);
                var spinner = reportVoiceAlertControl.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner);
                _linearLayout.AddView(row);

                textViewSensorType.Text = _list[i].ModelStartServoName;

                // Converts the type to its underlying integer through its name, so the spinner
                // position equals the enum's numeric value.
                int spinnerPos = (int)Enum.Parse(typeof(WarningReportTypes), _list[i].ServoOutputContent.type.ToString());
                reportVoiceAlertControl.SetSelectedSpinner(spinnerPos);
                reportVoiceAlertControl.SetSelectedText(_list[i].ServoOutputContent.data);
                reportVoiceAlertControl.SetDictionary(ref _list[i].ServoOutputContent.dictValueStorage);
                // A value of -1 marks the shared volume as unset: the first row to reach here
                // copies its Volume into it, and each later row has its Volume overwritten with
                // that value.
                if (ModelStartAlertsActivity.volume != -1)
                {
                    _list[i].ServoOutputContent.Volume = ModelStartAlertsActivity.volume;
                }
                else
                {
                    ModelStartAlertsActivity.volume = _list[i].ServoOutputContent.Volume;
                }

                //event handler
                spinner.ItemSelected += (sender, e) =>
                {
                    AirWareSpinner ws = (AirWareSpinner)sender;
                    // The row index is read from Tag, which is set at the end of this iteration,
                    // rather than captured from the loop.
                    int j = (int)ws.Tag;
                    _list[j].ServoOutputContent.type =
                        (WarningReportTypes)e.Value;
                };

                editText.TextChanged += (object sender, Android.Text.TextChangedEventArgs e) =>
                {
                    EditText obj = (EditText)sender;
                    int k = (int)obj.Tag;
                    _list[k].ServoOutputContent.data = e.Text.ToString();
                };

                // Stores i on each control so the handlers above can map a change back to
                // _list[i].
                spinner.Tag = i;
                editText.Tag = i;
                reportVoiceAlertControl.Tag = i;
            }
        }
    }
}

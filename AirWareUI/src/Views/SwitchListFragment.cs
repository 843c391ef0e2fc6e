/*
 * Builds one editable alert row for each distinct start-up switch warning in the selected model.
 * Each row shows the device name and the first content entry's report type and text, and the
 * control receives the entry's dictionary by reference. Edits to the spinner and text box write
 * straight back into that entry, finding it by the index stored in the control's Tag. Volume is
 * kept in step with a static value on ModelStartAlertsActivity.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Dialogs;
using IXInterface.Constants;
using ModelLib.Audio_Events;
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable

namespace AirWare.UI.Views
{
    internal class SwitchListFragment : AirWareFragment
    {
        LinearLayout _linearLayout;

        List<ModelStartSwitch> _list = new List<ModelStartSwitch>();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.SwitchListFragment, null);

            FindControls(view);

            return view;
        }

        private void FindControls(View view)
        {
            _linearLayout = view.FindViewById<LinearLayout>(Resource.Id.linearLayout);
            // Distinct drops entries that are equal under ModelStartSwitch's equality, so repeated
            // switches get only one row; the rows and Tags index this filtered list.
            _list = Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList.SwitchList.Distinct().ToList();

            for (int i = 0; i < _list.Count; i ++)
            {
                LayoutInflater inflater = (LayoutInflater)Activity.GetSystemService(Context.LayoutInflaterService);
                View analogInputRow = inflater.Inflate(Resource.Layout.AnalogInputListItemRow, null);
                TextView telemetryLabel = analogInputRow.FindViewById<TextView>(Resource.Id.lblSensorType);
                ReportVoiceAlertControl telemetrySettings = analogInputRow.FindViewById<ReportVoiceAlertControl>(Resource.Id.rvaAlertControlTelemetryWarning);
                EditText rvaVoiceAlertEditText =  telemetrySettings.FindViewById<EditText>(Resource.Id.rvaVoiceAlertEditText);
                AirWareSpinner alertMessageSpinner = telemetrySettings.FindViewById<AirWareSpinner>(Resource.Id.rvaVoiceAlertAirWareSpinner);

                _linearLayout.AddView(analogInputRow);

                // The warning's EventId is read as a device id to get the label.
                telemetryLabel.Text = Utils.GetInputDeviceName((DEVID)_list[i].ModelStartSwitchEvent.EventId);

                // Each switch must have at least one content entry; only entry 0 is shown and
                // edited. The type is converted by its enum name into WarningReportTypes, and that
                // number is the spinner position.
                int telemetrySelectedSpinnerPosition = ((int)Enum.Parse(typeof(WarningReportTypes), _list[i].ModelStartSwitchContent[0].type.ToString()));
                
                telemetrySettings.SetSelectedSpinner(telemetrySelectedSpinnerPosition);
                telemetrySettings.SetSelectedText(_list[i].ModelStartSwitchContent[0].data);
                telemetrySettings.SetDictionary(ref _list[i].ModelStartSwitchContent[0].dictValueStorage);

                // A value of -1 means no volume has been chosen yet. The first row then stores its
                // own volume, and every later row is overwritten with it. For example, with
                // volumes 5 and 8 and a stored -1, the stored value becomes 5 and the second entry
                // also becomes 5.
                if (ModelStartAlertsActivity.volume != -1)
                {
                    _list[i].ModelStartSwitchContent[0].Volume = ModelStartAlertsActivity.volume;
                }
                else
                {
                    ModelStartAlertsActivity.volume = _list[i].ModelStartSwitchContent[0].Volume;
                }

                // The handlers read the index from Tag at event time rather than capturing i. A
                // for-loop variable is shared by every lambda, so a captured i would hold the
                // final count. The range check skips a Tag outside the list.
                alertMessageSpinner.ItemSelected += (sender, e) =>
                {
                    AirWareSpinner spinner = (AirWareSpinner)sender;
                    int getSpinnerTag = (int)spinner.Tag;

                    if (getSpinnerTag >= 0 && getSpinnerTag < _list.Count)
                    {
                        _list[getSpinnerTag].ModelStartSwitchContent[0].type = (WarningReportTypes)e.Value;
                    }
                };

                rvaVoiceAlertEditText.TextChanged += (sender, e) =>
                {
                    EditText? text = (EditText)sender;
                    int getTextTag = (int)text.Tag;

                    if (getTextTag >= 0 && getTextTag < _list.Count)
                    {
                        _list[getTextTag].ModelStartSwitchContent[0].data = e.Text.ToString();
                    }
                };
                // Tags are assigned after the handlers are attached, and the handlers only read
                // them when an event fires.
                alertMessageSpinner.Tag = i;
                rvaVoiceAlertEditText.Tag = i; 
                telemetrySettings.Tag = i;
            }
        }        
    }
}

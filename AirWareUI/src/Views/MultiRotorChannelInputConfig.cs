/*
 * Builds one input row per multirotor channel, then keeps every row's selection in step with the
 * channel set of the current flight mode. ShowFlightMode loads a mode's set into the selectors.
 * Each selector's change handler writes the chosen source back into that same mode's set in the
 * channel processor cache. The current mode is read once at start and then followed through
 * flight-mode events. Those events are posted onto the UI thread, so loading a set and editing one
 * never interleave. _updateInProgress is shared by both paths, so loading a set is not echoed back
 * as an edit.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface.Constants;
using IXInterface.Model;
using ModelLib.GenericModel;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Channel input configuration of a multirotor: each channel's input is set per flight mode,
    /// in the multirotor channel set of the flight mode the transmitter is in. Switching the
    /// flight mode shows that mode's inputs.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public class MultiRotorChannelInputConfig : AirWareActivity
    {
        /// <summary>
        /// One selector per shown channel, where the list index is the channel number; OnDestroy
        /// unsubscribes each one.
        /// </summary>
        private readonly List<SwitchSelectorLightControl> _selectors = new List<SwitchSelectorLightControl>();
        private TextView _flightModeText;
        private IDisposable _flightModeSubscription;
        private Model _selectedModel;
        /// <summary>
        /// Flight mode whose set is on screen; HandleSelectionChanged writes into this mode's set,
        /// so edits always go to the mode being displayed.
        /// </summary>
        private int _flightMode;
        private bool _updateInProgress;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without the splash, nothing is set up; OnDestroy still copes, because the
            // subscription stays null and _selectors stays empty.
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.MultiRotorChannelInputConfig);
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            _flightModeText = FindViewById<TextView>(Resource.Id.FlightModeText);
            LinearLayout[] layouts = { FindViewById<LinearLayout>(Resource.Id.leftInputLayout), FindViewById<LinearLayout>(Resource.Id.rightInputLayout) };
            var channelNames = new List<string>
            {
                Resources.GetString(Resource.String.AirWare_31825_94723), Resources.GetString(Resource.String.AirWare_31827_94753),
                Resources.GetString(Resource.String.AirWare_31829_94783), Resources.GetString(Resource.String.AirWare_31831_94813),
                Resources.GetString(Resource.String.AirWare_20290_24814), Resources.GetString(Resource.String.AirWare_20291_24819),
                Resources.GetString(Resource.String.AirWare_20292_24824), Resources.GetString(Resource.String.AirWare_20293_24829),
                Resources.GetString(Resource.String.AirWare_20294_24834), Resources.GetString(Resource.String.AirWare_20295_24839),
                Resources.GetString(Resource.String.AirWare_20296_69245), Resources.GetString(Resource.String.AirWare_20297_69260),
            };
            // Never shows more rows than there are names: a model with 8 monitor channels gets 8
            // rows, and one with 16 gets 12.
            var count = Math.Min(Convert.ToInt32(_selectedModel.MonitorChannelCount), channelNames.Count);
            for (int i = 0; i < count; i++)
            {
                // Each row is the channel input row of the single-set screen; even channels go left.
                var row = LayoutInflater.Inflate(Resource.Layout.ChannelInputControl, layouts[i % 2], false);
                row.FindViewById<TextView>(Resource.Id.inputName).Text = channelNames[i];
                row.FindViewById<LinearLayout>(Resource.Id.disabledLayout).Visibility = ViewStates.Gone;
                var selector = row.FindViewById<SwitchSelectorLightControl>(Resource.Id.switchSelector);
                selector.SwitchLabel = channelNames[i];
                // Copy of the loop variable: a for loop's i is one variable shared by all
                // iterations, so without the copy every lambda would see its final value.
                int channel = i;
                selector.SelectedSwitchChanged += (sender, args) => HandleSelectionChanged(channel, selector.SelectedSwitch);
                _selectors.Add(selector);
                layouts[i % 2].AddView(row);
            }

            // Loads the mode the flight-mode device is in right now, before any change event
            // arrives.
            ShowFlightMode(Globals.ixCp.GetDevicePosition(DEVID.DEVID_FLIGHT_MODE));
            // Flight mode events can come off the UI thread.
            _flightModeSubscription = Globals.cpEvents.GetFlightModeChangedObservable()
                .Subscribe(flightModeEvent => RunOnUiThread(() => ShowFlightMode(flightModeEvent.FlightMode)));
        }

        private void ShowFlightMode(int flightMode)
        {
            _flightMode = flightMode;
            _flightModeText.Text = _selectedModel.FlightModeDisplayName.ContainsKey(flightMode)
                ? _selectedModel.FlightModeDisplayName[flightMode] : string.Empty;
            // Any SelectedSwitchChanged raised while the rows are loaded is ignored by
            // HandleSelectionChanged, so loading a set never writes it back.
            _updateInProgress = true;
            IMultiChan channelSet = Globals.CPCache.Multirotor.GetChannelSet((uint)_flightMode);
            for (int i = 0; i < _selectors.Count; i++)
            {
                _selectors[i].SetSelectedSwitch(channelSet.SourceId[i], false);
            }
            _updateInProgress = false;
        }

        private void HandleSelectionChanged(int channel, DEVID source)
        {
            if (_updateInProgress) return;
            // Read-modify-write of the whole set: only this channel's source changes, and the
            // other channels keep what the cache holds.
            IMultiChan channelSet = Globals.CPCache.Multirotor.GetChannelSet((uint)_flightMode);
            channelSet.SourceId[channel] = source;
            Globals.CPCache.Multirotor.SetChannelSet(channelSet, (uint)_flightMode);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Globals.IsRFStateSelectionDisabled = false;
            _flightModeSubscription?.Dispose();
            foreach (var selector in _selectors)
            {
                selector.UnsubscribeSwitchEvent();
            }
        }
    }
}

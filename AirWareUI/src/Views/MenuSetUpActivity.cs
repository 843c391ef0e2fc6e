/*
 * Edits the selected model's menu setup: the MyList flag, X-Plus, the receiver and the channel
 * count. The spinners are filled first, then the model is read, the controls are set from it, and
 * handlers are attached. Each change is written straight into the model object, and the model file
 * is saved in OnStop. Choosing a receiver also pushes that receiver's monitor channel count and
 * X-Plus flag into the controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using ModelLib.GenericModel;
using Shared;
using Android.App;
using AirWare.UI.BaseClass;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "MenuSetUpActivity")]
    public class MenuSetUpActivity : AirWareActivity
    {
        private AirWareSpinner channelSpinner;
        private AirWareSpinner rxSpinner;
        private LinearLayout myListSwitchLayout;
        private Switch myListSwitch;
        private Switch xPlusSwitch;

        /// <summary>
        /// Keys are the displayed strings. In channelOptions the value is the channel count, and in
        /// rxOptions it is the receiver's index in Globals.ReceiverList.Receivers, which can skip
        /// numbers because only active receivers are added.
        /// </summary>
        private Dictionary<string, int> channelOptions;
        private Dictionary<string, int> rxOptions;

        private Model _selectedModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.MenuSetUp);

            FindControls();
            // The spinners must be filled before Initialize, which looks up selections in these
            // dictionaries.
            FillSpinneers();
            _selectedModel = GetSelectedModel();
            Initialize();
            RegisterEventHandlers();
        }

        /// <summary>
        /// Finds the view's controls
        /// </summary>
        private void FindControls()
        {
            rxSpinner = FindViewById<AirWareSpinner>(Resource.Id.rxSpinner);
            channelSpinner = FindViewById<AirWareSpinner>(Resource.Id.channelSpinner);
            myListSwitch = FindViewById<Switch>(Resource.Id.myListSwitch);
            myListSwitchLayout = FindViewById<LinearLayout>(Resource.Id.myListSwitchLayout);
            xPlusSwitch = FindViewById<Switch>(Resource.Id.xPlusSwitch);
        }

        /// <summary>
        /// Initializes the selected values in the controls
        /// </summary>
        private void Initialize()
        {
            // When MyList is unsupported, the row is hidden and the stored flag is not loaded into
            // the switch.
            if (Globals.Features.MyListSupported)
            {
                myListSwitch.Checked = _selectedModel.MenuModelSetup.MyListSwitch;
                myListSwitchLayout.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                myListSwitchLayout.Visibility = Android.Views.ViewStates.Gone;
            }

            xPlusSwitch.Checked = _selectedModel.MenuModelSetup.XPlus;

            if (_selectedModel.MenuModelSetup.Receiver != null)
            {
                // FirstOrDefault on a dictionary returns a default pair with a null Key when
                // nothing matches, so the null check means "not found" and leaves the spinner
                // unchanged.
                KeyValuePair<string, int> rxPair = rxOptions
                    .FirstOrDefault(kv => kv.Key == _selectedModel.MenuModelSetup.Receiver);

                if (rxPair.Key != null)
                {
                    rxSpinner.SetSelectedItem(rxPair, true);
                }

                if (_selectedModel.MenuModelSetup.ChannelCount == null)
                {
                    // A missing channel count is filled from MonitorChannelCount, and that value
                    // is written into the model itself.
                    _selectedModel.MenuModelSetup.ChannelCount = _selectedModel.MonitorChannelCount;
                }

                KeyValuePair<string, int> vcPair = channelOptions.FirstOrDefault(kv => kv.Key == _selectedModel.MenuModelSetup.ChannelCount);


                if (vcPair.Key != null)
                {
                    channelSpinner.SetSelectedItem(vcPair, true);
                }
            }
            else
            {
                // With no stored receiver, the first receiver entry is selected and the channel
                // count comes from MonitorChannelCount.
                rxSpinner.SetSelectedItem(0, true);

                KeyValuePair<string, int> kvPair = channelOptions.FirstOrDefault(kv => kv.Key == _selectedModel.MonitorChannelCount);
                if (kvPair.Key != null)
                {
                    channelSpinner.SetSelectedItem(kvPair, true);
                }
            }
        }

        /// <summary>
        /// fills and initializes the spinner control with valid options
        /// </summary>
        private void FillSpinneers()
        {
            // fill the channel spinner with all possble channel counts:
            channelOptions = new Dictionary<string, int>();

            // This produces 17 options, from 4 to 20 inclusive.
            for (int i = 4; i <= 20; ++i)
            {
                channelOptions.Add(i.ToString(), i);
            }
            channelSpinner.SetOptions(channelOptions, true);

            // Fill the rx list control with all useable rxs
            rxOptions = new Dictionary<string, int>();

            for (int i = 0; i < Globals.ReceiverList.Receivers.Count; ++i)
            {
                if (Globals.ReceiverList.Receivers[i].Active)
                {
                    // Dictionary.Add throws if two active receivers share the same name.
                    rxOptions.Add(Globals.ReceiverList.Receivers[i].Reciever, i);
                }
            }
            rxSpinner.SetOptions(rxOptions, true);
        }

        private void RegisterEventHandlers()
        {
            myListSwitch.CheckedChange += MyListSwitchSwitchCheckedChange;
            xPlusSwitch.CheckedChange += XPlusSwitchCheckedChange;

            // ChannelCount keeps the full choice, while MonitorChannelCount is capped. For
            // example, choosing 12 with MaxChannelsDisplayed at 10 stores "12" and "10".
            channelSpinner.ItemSelected += (sender, e) =>
            {
                _selectedModel.MenuModelSetup.ChannelCount = e.Key;
                int channelCount = Math.Min(e.Value, Globals.Features.MaxChannelsDisplayed);
                _selectedModel.MonitorChannelCount = channelCount.ToString();
            };

            rxSpinner.ItemSelected += (sender, e) =>
            {
                _selectedModel.MenuModelSetup.Receiver = e.Key;

                var ViewModel = Globals.ReceiverList.Receivers.FirstOrDefault(vm => vm.Reciever == e.Key);
                if (ViewModel != null)
                {
                    // A receiver with MonitorChannels of 0 leaves the channel selection as it is.
                    if (ViewModel.MonitorChannels != 0)
                    {
                        var cPair = channelOptions.FirstOrDefault(kv => kv.Key == ViewModel.MonitorChannels.ToString());
                        if (cPair.Key != null)
                        {
                            channelSpinner.SetSelectedItem(cPair, true);
                        }
                    }
                    // Setting Checked raises CheckedChange when the value changes, so this also
                    // updates XPlus and EnableXPlusAccess through the handler below.
                    xPlusSwitch.Checked = ViewModel.X_Plus;
                }
            };
        }

        private void MyListSwitchSwitchCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            _selectedModel.MenuModelSetup.MyListSwitch = e.IsChecked;
        }

        private void XPlusSwitchCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            _selectedModel.MenuModelSetup.XPlus = e.IsChecked;
            // Mirrors the switch as a byte flag: 1 when on, 0 when off.
            _selectedModel.EnableXPlusAccess = e.IsChecked ? (byte)1 : (byte)0;
        }

        private Model GetSelectedModel()
        {
            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
            return selectedModel;
        }

        protected override void OnStop()
        {
            base.OnStop();
            // The model file is rewritten on every stop with whatever the handlers changed.
            Utils.HandleUpdateModelFile(this, _selectedModel);
        }
    }
}

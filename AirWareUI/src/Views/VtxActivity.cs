/*
 * Lets the user view and set the video transmitter's channel, band, power and mode. On create it
 * reads the current values from the device into the selected model's VtxModel, builds the spinner
 * options, and then selects the model values in them. Changing a spinner only edits the model.
 * Nothing goes to the device until the send button pushes the model and then writes field group
 * 0x97, subgroup 5. While the screen is resumed, telemetry packets update the status text views on
 * the UI thread.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface;
using IXInterface.CPComms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Util;
using ModelLib;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public partial class VtxActivity : AirWareActivity
    {
        private Button _sendButton;

        private AirWareSpinner _channelSpinner;
        private AirWareSpinner _bandSpinner;
        private AirWareSpinner _powerSpinner;
        private AirWareSpinner _modeSpinner;

        private TextView _channelTextView;
        private TextView _bandTextView;
        private TextView _powerTextView;
        private TextView _modeTextView;
        
        /// <summary>
        /// This is the same object held by the selected model in the global cache, so spinner edits
        /// change that model directly.
        /// </summary>
        private ModelLib.GenericModel.VtxModel _vtxModel;
        private bool isInEvent = false;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                // App was killed and activity was restored but the splash was skipped;
                return;
            }

            SetContentView(Resource.Layout.VtxActivity);
            FindControls();

            var model = Globals.GlobalModelCache.getSelectedModel();
            // A model with no VTX settings gets a new, empty VtxModel, so all later code can
            // assume it is not null.
            if (model.VtxModel == null)
            {
                model.VtxModel = new ModelLib.GenericModel.VtxModel();
            }
            _vtxModel = model.VtxModel;

            // Device values override whatever was cached in the model. They are read before the
            // spinners are built, so the channel list is the one for the device's band.
            GetVtxParameters();

            // Spinners must have their options before InitializeFromModelCache selects items in
            // them.
            InitializeSpinner();
            RegisterEventHandlers();

            // The band is selected before the channel.
            InitializeFromModelCache();
        }

        protected override void OnResume()
        {
            base.OnResume();

            var vtxHandler = TelemetryHandler.GetInstance();
            // Removing the handler before adding it keeps a single subscription, even if OnResume
            // runs twice without an OnPause in between.
            vtxHandler.VtxPropertyChanged -= HandleVtxPropertyChanged;
            vtxHandler.VtxPropertyChanged += HandleVtxPropertyChanged;
        }


        protected override void OnPause()
        {
            base.OnPause();

            var vtxHandler = TelemetryHandler.GetInstance();
            // Once paused, the screen stops receiving telemetry, so no posted updates reach a
            // hidden activity.
            vtxHandler.VtxPropertyChanged -= HandleVtxPropertyChanged;
        }


        private void HandleVtxPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The packet comes in as the event sender, not in the event args.
            updateUI((VtxPacket)sender);
        }

        private void updateUI(VtxPacket pkt)
        {
            // The event can be raised off the UI thread, so the view updates are posted to the
            // application's synchronization context.
            Application.SynchronizationContext.Post(_ => {

                try
                {
                    // Packet fields are zero-based and the option values are one-based, so one is
                    // added before the lookup. For example, a packet channel of 2 matches the
                    // option with value 3.
                    var channelStatus =
                        _channelSpinner.GetOptions().First(pair => pair.Value == (pkt.Channel + 1));

                    _channelTextView.Text = channelStatus.Key;


                    var bandStatus =
                        _bandSpinner.GetOptions().First(pair => pair.Value == (pkt.Band + 1));
                    _bandTextView.Text = bandStatus.Key;

                    var powerStatus =
                        _powerSpinner.GetOptions().First(pair => pair.Value == (pkt.Power + 1));
                    // The power text shows the option label followed by the packet's PowerDec
                    // value in parentheses.
                    _powerTextView.Text = $"{powerStatus.Key} ({pkt.PowerDec})";

                    var modeStatus =
                        _modeSpinner.GetOptions().First(pair => pair.Value == (pkt.Pit + 1));
                    _modeTextView.Text = modeStatus.Key;
                }
                catch (Exception ex)
                {
                    // First throws when no option matches the packet value, for example a band
                    // that is out of range. In that case all four status fields show "---" rather
                    // than a partial update.
                    _channelTextView.Text = "---";
                    _bandTextView.Text = "---";
                    _modeTextView.Text = "---";
                    _powerTextView.Text = "---";
                }

            }, null);
        }


        private void FindControls()
        {
            _sendButton = FindViewById<Button>(Resource.Id.VtxSendButton);
            _channelSpinner = FindViewById<AirWareSpinner>(Resource.Id.vtxChannelAirWareSpinner);
            _bandSpinner = FindViewById<AirWareSpinner>(Resource.Id.vtxBandAirWareSpinner);
            _powerSpinner = FindViewById<AirWareSpinner>(Resource.Id.vtxPowerAirWareSpinner);
            _modeSpinner = FindViewById<AirWareSpinner>(Resource.Id.vtxModeAirWareSpinner);

            // The click handler is attached here, during control lookup, and not in
            // RegisterEventHandlers.
            _sendButton.Click += _sendButton_Click;

            _channelTextView = FindViewById<TextView>(Resource.Id.vtxChannelStatus);
            _bandTextView = FindViewById<TextView>(Resource.Id.vtxBandStatus);
            _powerTextView = FindViewById<TextView>(Resource.Id.vtxPowerStatus);
            _modeTextView = FindViewById<TextView>(Resource.Id.vtxModeStatus);

        }

        void _sendButton_Click(object sender, EventArgs e)
        {
            // The model values set through the spinners are pushed first, and then the value 1 is
            // written to subgroup 5 of the same field group.
            Util.VtxUtils.SetVtxParameters(_vtxModel);

            var autotune = new FieldDataX()
            {
                GroupId = 0x97,
                SubGroupId = 5
            };
            byte value = 1;
            Globals.ixCp.SetField(autotune, value);
        }

        public void GetVtxParameters()
        {
            byte value;

            // One FieldDataX is reused for all four reads. Only SubGroupId changes, from 0x01 to
            // 0x04.
            var fieldData = new FieldDataX()
            {
                GroupId = 0x97,
                GroupIndex = 0,
                SubGroupIndex = 0,
                SubGroupId = 0x01
            };

            value = Globals.ixCp.GetCPField<byte>(fieldData);
            // Each device value is capped at the largest zero-based index for its spinner and then
            // made one-based. A device power of 3 becomes 4, and a device power of 9 is capped at
            // 6 and becomes 7.
            if (value > 6) value = 6;
            value++;
            _vtxModel.SelectedPower = value;

            fieldData.SubGroupId = 0x02;
            value = Globals.ixCp.GetCPField<byte>(fieldData);
            // Band is capped at 4, so the model band is always between 1 and 5 and
            // UpdateChannelOptions can pick a channel list for it.
            if (value > 4) value = 4;
            value++;
            _vtxModel.SelectedBand = value;

            fieldData.SubGroupId = 0x03;
            value = Globals.ixCp.GetCPField<byte>(fieldData);
            // Channel is capped at 7, giving 1 to 8, the values used in every channel list.
            if (value > 7) value = 7;
            value++;
            _vtxModel.SelectedChannel = value;

            fieldData.SubGroupId = 0x04;
            value = Globals.ixCp.GetCPField<byte>(fieldData);
            // Mode is capped at 1, giving 1 or 2, the two mode option values.
            if (value > 1) value = 1;
            value++;
            _vtxModel.SelectedMode = value;
        }

        private void InitializeSpinner()
        {
            // The channel options come from _vtxModel.SelectedBand, so GetVtxParameters has to run
            // before this method.
            UpdateChannelOptions();

            // The option values are one-based, matching the model values and the packet value plus
            // one that updateUI looks up.
            var bandOptions = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.VTX_Band_One), 0x01 },
                { Resources.GetString(Resource.String.VTX_Band_Two), 0x02 },
                { Resources.GetString(Resource.String.VTX_Band_Three), 0x03 },
                { Resources.GetString(Resource.String.VTX_Band_Four), 0x04 },
                { Resources.GetString(Resource.String.VTX_Band_Five), 0x05 }
            };
            _bandSpinner.SetOptions(bandOptions, true);

            var powerOptions = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.VTX_Power_ZERO), 0x01 },
                { Resources.GetString(Resource.String.VTX_Power_One), 0x02 },
                { Resources.GetString(Resource.String.VTX_Power_Two), 0x03 },
                { Resources.GetString(Resource.String.VTX_Power_Three), 0x04 },
                { Resources.GetString(Resource.String.VTX_Power_Four), 0x05 },
                { Resources.GetString(Resource.String.VTX_Power_Five), 0x06 },
                { Resources.GetString(Resource.String.VTX_Power_Six), 0x07 }
            };
            _powerSpinner.SetOptions(powerOptions, true);

            var modeOptions = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.VTX_Mode_One), 0x01 },
                { Resources.GetString(Resource.String.VTX_Mode_Two), 0x02 }
            };
            _modeSpinner.SetOptions(modeOptions, true);
        }

        private void RegisterEventHandlers()
        {
            // The spinner handlers only store the choice in the model. It reaches the device when
            // the send button is pressed.
            _channelSpinner.ItemSelected += (sender, args) =>
            {
                if (_vtxModel.SelectedChannel != args.Value)
                {
                    _vtxModel.SelectedChannel = args.Value;
                }
            };

            _bandSpinner.ItemSelected += (sender, args) =>
            {
                if (_vtxModel.SelectedBand != args.Value)
                {
                    _vtxModel.SelectedBand = args.Value;
                    // A new band replaces the channel list, so the channel spinner then offers the
                    // names for the new band.
                    UpdateChannelOptions();
                }
            };

            _powerSpinner.ItemSelected += (sender, args) =>
            {
                if (_vtxModel.SelectedPower != args.Value)
                {
                    _vtxModel.SelectedPower = args.Value;
                }
            };

            _modeSpinner.ItemSelected += (sender, args) =>
            {
                if (_vtxModel.SelectedMode != args.Value)
                {
                    _vtxModel.SelectedMode = args.Value;
                }
            };
        }

        /// <summary>
        /// All five channel lists are built from string resources on every call, and only the one
        /// matching the model's band is set on the spinner.
        /// </summary>
        private void UpdateChannelOptions()
        {
            var CHANNEL_BAND_A = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.VTX_Channel_Band_A_One), 0x01 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_A_Two), 0x02 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_A_Three), 0x03 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_A_Four), 0x04 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_A_Five), 0x05 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_A_Six), 0x06 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_A_Seven), 0x07 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_A_Eight), 0x08 }
            };

            var CHANNEL_BAND_B = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.VTX_Channel_Band_B_One), 0x01 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_B_Two), 0x02 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_B_Three), 0x03 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_B_Four), 0x04 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_B_Five), 0x05 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_B_Six), 0x06 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_B_Seven), 0x07 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_B_Eight), 0x08 }
            };

            var CHANNEL_BAND_E = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.VTX_Channel_Band_E_One), 0x01 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_E_Two), 0x02 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_E_Three), 0x03 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_E_Four), 0x04 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_E_Five), 0x05 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_E_Six), 0x06 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_E_Seven), 0x07 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_E_Eight), 0x08 }
            };

            var CHANNEL_BAND_F = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.VTX_Channel_Band_F_One), 0x01 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_F_Two), 0x02 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_F_Three), 0x03 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_F_Four), 0x04 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_F_Five), 0x05 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_F_Six), 0x06 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_F_Seven), 0x07 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_F_Eight), 0x08 }
            };

            var CHANNEL_BAND_C = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.VTX_Channel_Band_C_One), 0x01 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_C_Two), 0x02 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_C_Three), 0x03 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_C_Four), 0x04 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_C_Five), 0x05 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_C_Six), 0x06 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_C_Seven), 0x07 },
                { Resources.GetString(Resource.String.VTX_Channel_Band_C_Eight), 0x08 }
            };

            // Band values map to lists in this order: 1 (or anything lower) to F, 2 to C, 3 to E,
            // 4 to B, and 5 to A. Any band above 5 leaves the current channel list as it is.
            if (_vtxModel.SelectedBand <= 0x01)
            {
                _channelSpinner.SetOptions(CHANNEL_BAND_F, true);
            }
            else if(_vtxModel.SelectedBand == 0x02)
            {
                _channelSpinner.SetOptions(CHANNEL_BAND_C, true);
            }
            else if (_vtxModel.SelectedBand == 0x03)
            {
                _channelSpinner.SetOptions(CHANNEL_BAND_E, true);
            }
            else if(_vtxModel.SelectedBand == 0x04)
            {
                _channelSpinner.SetOptions(CHANNEL_BAND_B, true);
            }
            else if (_vtxModel.SelectedBand == 0x05)
            {
                _channelSpinner.SetOptions(CHANNEL_BAND_A, true);
            }
        }

        private void InitializeFromModelCache()
        {
            // The null check is kept, although OnCreate has already made sure the model exists.
            if (_vtxModel != null)
            {
                // Values below 1 are skipped and the spinner keeps its default selection. After
                // GetVtxParameters, though, every value is at least 1.
                if (_vtxModel.SelectedBand >= 0x01)
                    _bandSpinner.SetSelectedItem(_vtxModel.SelectedBand, true);
                if (_vtxModel.SelectedChannel >= 0x01)
                    _channelSpinner.SetSelectedItem(_vtxModel.SelectedChannel, true);
                if (_vtxModel.SelectedPower >= 0x01)
                    _powerSpinner.SetSelectedItem(_vtxModel.SelectedPower, true);
                if (_vtxModel.SelectedMode >= 0x01)
                    _modeSpinner.SetSelectedItem(_vtxModel.SelectedMode, true);
            }
        }

    }
}

/*
 * Lets the user pick the input source for one channel, shown as a switch picker or as a disabled
 * layout. The constructor inflates the views first, because binding needs the picker. Binding
 * fetches the channel's servo, checks the channel number against the mask to set Enabled, and
 * shows the servo's current source in the picker. After that, each picker change writes the new
 * source to the servo and saves it, but only while the control is enabled.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using IXInterface.Constants;
using AirWare.UI.Util;

namespace AirWare.UI.Controls
    {
        /// <summary>
        /// Picks the source for one channel; the picker is hidden when the channel number is in the
        /// mask.
        /// </summary>
        internal class ChannelInputControl : LinearLayout
        {
            #region Variables
            private LinearLayout _switchLayout;
            private LinearLayout _disabledLayout;
            private SwitchSelectorLightControl _inputSelector;
            private TextView _inputName;
            private readonly int _inputNumber;    // the AIR input control (#1)
            private IXInterface.Model.IServo _inputChannel; // that cp will map source, usually to 1:1;
            #endregion Variables

            #region Properties
            public override bool Enabled 
            { 
                get => base.Enabled; 
                set 
                { 
                    base.Enabled = value;
                    // Every change to Enabled swaps which layout is shown.
                    UpdateVisibility();
                } 
            }
            #endregion Properties

            public ChannelInputControl(Context context, string name, int channelNumber, VSourceId[] cpChanMask) : base(context)
            {
                // Must run first, since every later step reads the views found here.
                InitializeViews(context);
                _inputNumber = channelNumber;
                _inputSelector.SwitchLabel = name;
                _inputName.Text = name;
                BindToInput(cpChanMask);
                // Subscribed after binding, so a change event raised by the initial selection in
                // BindToInput reaches no handler of this control and is not saved back.
                RegisterEventHandler();
                // Still needed when BindToInput returned early for a negative channel, so the two
                // layouts match the default Enabled value.
                UpdateVisibility();
            }

            private void UpdateVisibility()
            {
                _switchLayout.Visibility = Enabled ? ViewStates.Visible : ViewStates.Gone;
                _disabledLayout.Visibility = Enabled ? ViewStates.Gone : ViewStates.Visible;
            }

            private void InitializeViews(Context context)
            {
                var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                var view = inflater.Inflate(Resource.Layout.ChannelInputControl, this);
                _inputSelector = view.FindViewById<SwitchSelectorLightControl>(Resource.Id.switchSelector);
                _switchLayout = view.FindViewById<LinearLayout>(Resource.Id.switchLayout);
                _disabledLayout = view.FindViewById<LinearLayout>(Resource.Id.disabledLayout);
                _inputName = view.FindViewById<TextView>(Resource.Id.inputName);
            }

            public void BindToInput(VSourceId[] cpChanMask)
            {
                // A negative channel number leaves the control unbound, so _inputChannel stays
                // null.
                if(_inputNumber < 0)
                {
                    return;
                }

                // The channel number is cast to byte, so it is expected to fit in 0-255.
                _inputChannel = ChannelUtils.GetServo((byte)_inputNumber);
                // Setting Enabled here also updates the visible layout through the override.
                Enabled = !cpChanMask.Contains((VSourceId)_inputNumber);
                if(Enabled)
                {
                    try
                    {
                        _inputSelector.SetSelectedSwitch(_inputChannel.SourceId, true);
                    }
                    catch (Exception)
                    {
                        // Cannot set SourceId. Reset the channel to default
                        Globals.CmContainer.ResetChannelToDefault(ModelLib.Common.FieldName.All, ((byte)_inputNumber));
                        // The servo is fetched again after the reset so the picker shows the
                        // default source. This second attempt has no catch, so a further failure
                        // leaves the constructor.
                        _inputChannel = ChannelUtils.GetServo((byte)_inputNumber);
                        _inputSelector.SetSelectedSwitch(_inputChannel.SourceId, true);
                    }
                
                }
            }

            public void UnBind()
            {
                // Only detaches the picker's switch event; _inputChannel and this control's own
                // handler stay as they are.
                _inputSelector.UnsubscribeSwitchEvent();
            }

            private void RegisterEventHandler()
            {
                _inputSelector.SelectedSwitchChanged += delegate
                {
                    HandleSelectionChanged();
                };
            }

            private void HandleSelectionChanged()
            {
                // Disabled channels are never written, even if the picker raises an event.
                if (!Enabled || _inputChannel == null) { return; }

                // The servo object is updated first, and SaveServo then stores it under the same
                // channel number it was fetched with.
                _inputChannel.SourceId = _inputSelector.SelectedSwitch;

                ChannelUtils.SaveServo(_inputChannel, _inputNumber);
            }
        }
    }

/*
 * Shows and edits one analog switch. A two-value seek bar edits the switch's two stored positions
 * in its CPCache entry, and live monitor samples update a percent readout. The constructor
 * inflates the layout and reads switchName and switchNumber from XML attributes. It then derives
 * the device id, loads the cached positions into the seek bar, wires seek bar changes to write
 * back, and subscribes. The position label comes first from the first monitor sample, classified
 * against the two positions, and after that from button events for this switch on the global event
 * stream. All view text changes are posted to the application's synchronization context.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI;
using AirWare.UI.Util;
using IXInterface;
using Constants = IXInterface.Constants;
using IXInterface.Model;
using ModelLib;
using Shared;
using Shared.DataStructures;
using Shared.Events;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Analog switch control.
    /// </summary>
    public class AnalogSwitchControl : LinearLayout
    {
        /// <summary>
        /// The analog seek bar.
        /// </summary>
        ExpandableSettingRowSeekBar _analogSeekBar;
        /// <summary>
        /// The analog position text.
        /// </summary>
        TextView _analogPosText;
        /// <summary>
        /// Set once the first monitor sample has produced a position label. Nothing here clears it,
        /// so rebinding does not recompute the label from the stick.
        /// </summary>
        bool _posTextInitialized = false;
        /// <summary>
        /// The analog position value.
        /// </summary>
        TextView _analogPosValue;

        /// <summary>
        /// Cached analog entry for _switchId. The seek bar handlers change Pos1 or Pos2 on this
        /// object and then hand the whole object back to CPCache.
        /// </summary>
        IInputData _viewModel;

        static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// The default first value.
        /// </summary>
        const int DefaultFirstValue = 75;
        /// <summary>
        /// The default second value.
        /// </summary>
        const int DefaultSecondValue = -75;

        /// <summary>
        /// The switch number.
        /// </summary>
        readonly int _switchNumber;
        /// <summary>
        /// The switch identifier.
        /// </summary>
        readonly Constants.DEVID _switchId;

        /// <summary>
        /// Last percent shown. Starting at Int32.MaxValue makes the first sample differ, so the
        /// readout is filled in on the first update.
        /// </summary>
        private int _curPercent = Int32.MaxValue;

        /// <summary>
        /// Held so UnbindFromChannel can dispose them; null while not bound.
        /// </summary>
        System.IDisposable _channelMonitorSubscription;
        System.IDisposable _buttonSubscription;

        public AnalogSwitchControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {

            // The views must exist before UpdateViewModelForSwitch and InitializeSeekBar use
            // _analogSeekBar.
            InitializeViews(context);

            var styledAttrs = context.ObtainStyledAttributes(attrs, Resource.Styleable.AnalogSwitchControl);
            var switchName = styledAttrs.GetString(Resource.Styleable.AnalogSwitchControl_switchName);
            // Defaults to -1 when the attribute is absent, which makes BindToSwitch return without
            // subscribing.
            _switchNumber = styledAttrs.GetInt(Resource.Styleable.AnalogSwitchControl_switchNumber, -1);
            // Recycle returns the TypedArray to Android's pool, so every attribute must be read
            // before this call.
            styledAttrs.Recycle();

            // Offsets from DEVID_ANALOG_SWITCH_1: switch number 0 gives that id and 2 gives the id
            // two past it. With the -1 default it lands one below.
            _switchId = (Constants.DEVID)((int)Constants.DEVID.DEVID_ANALOG_SWITCH_1 + _switchNumber);

            // Needs _switchId, and must run before InitializeSeekBar, whose handlers write through
            // _viewModel.
            UpdateViewModelForSwitch();
            InitializeSeekBar(switchName);


            BindToSwitch();
        }

        /// <summary>
        /// Initializes the views.
        /// </summary>
        /// <param name="context">Context.</param>
        void InitializeViews(Context context)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.AnalogSwitchControl, this);
            _analogSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.analogSeekBar);
            _analogPosText = FindViewById<TextView>(Resource.Id.analogPosText);
            _analogPosValue = FindViewById<TextView>(Resource.Id.analogPosValue);
        }

        /// <summary>
        /// Initializes the seek bar.
        /// </summary>
        /// <param name="name">Name.</param>
        void InitializeSeekBar(string name)
        {
            _analogSeekBar.LabelName = name;

            _analogSeekBar.FirstValueContinuousObservable.Subscribe(
                newValue =>
                {
                    // Converts the seek bar value with the same two ranges the loading step uses,
                    // passed in swapped order. The whole entry is written back to CPCache on every
                    // continuous change.
                    int _newValue = Shared.MathUtils.Interpolate(-2047, 2047, -100, 100, newValue);
                    _viewModel.Pos1 = (short)_newValue;
                    WriteViewModel();
                });

            _analogSeekBar.SecondValueContinuousObservable.Subscribe(
                newValue =>
                {
                    int _newValue = Shared.MathUtils.Interpolate(-2047, 2047, -100, 100, newValue);
                    _viewModel.Pos2 = (short)_newValue;
                    WriteViewModel();
                });
        }

        /// <summary>
        /// Binds to switch.
        /// </summary>
        public void BindToSwitch()
        {
            if (_switchNumber < 0)
            {
                return;
            }

            // The monitor is looked up by the raw switch number, not the device id.
            var slot = AnalogMonitorUtils.GetMonitor((byte)_switchNumber);
            // Disposing first keeps repeated BindToSwitch calls from stacking subscriptions.
            UnbindFromChannel();
            SubscribeToChannelValueObservable(slot);
            SubscribeToButtonEvents();
        }

        /// <summary>
        /// Unbinds from channel.
        /// </summary>
        public void UnbindFromChannel()
        {
            // Each subscription is disposed and set to null, so a second call finds nothing to do.
            if (_channelMonitorSubscription != null)
            {
                _channelMonitorSubscription?.Dispose();
                _channelMonitorSubscription = null;
            }
            if (_buttonSubscription != null)
            {
                _buttonSubscription?.Dispose();
                _buttonSubscription = null;
            }
        }

        void SubscribeToChannelValueObservable(AnalogMonitor slot)
        {
            _channelMonitorSubscription?.Dispose();
            _channelMonitorSubscription = slot.AnalogValueObservable.Subscribe(analogMonitorData =>
            {
                var percentValue = analogMonitorData.StickPositionPercentage;
                var analogValue = analogMonitorData.StickPosition;
                // A view update is posted only when the percent changes, so there is one post per
                // distinct value.
                if (_curPercent != percentValue)
                {
                    _curPercent = percentValue;
                    Android.App.Application.SynchronizationContext.Post(o =>
                    {
                        _analogPosValue.Text = string.Format("{0}", _curPercent);
                    }, null);
                }

                //initialize the label only at first time
                if (!_posTextInitialized)
                {
                    // Classifies the stick position against the two stored positions as 0, 1 or 2
                    // and sends it through the same path as a real button event.
                    var pos = new Shared.Events.ButtonClickEvent();
                    pos.Button = _switchId;
                    // Example: with Pos2 -75 and Pos1 75, a stick position of -100 gives 2, 0
                    // gives 1 and 100 gives 0.
                    if (_viewModel.Pos2 <= _viewModel.Pos1)
                    {
                        if (analogValue <= _viewModel.Pos2)
                        {
                            pos.Position = 2;
                        }
                        else if (analogValue <= _viewModel.Pos1)
                        {
                            pos.Position = 1;
                        }
                        else
                        {
                            pos.Position = 0;
                        }

                    }
                    else
                    {
                        // Reversed order, for example Pos1 -75 and Pos2 75: 100 gives 2, 0 gives 1
                        // and -100 gives 0.
                        if (analogValue >= _viewModel.Pos2)
                        {
                            pos.Position = 2;
                            
                        }
                        else if (analogValue >= _viewModel.Pos1)
                        {
                            pos.Position = 1;
                        }
                        else
                        {
                            pos.Position = 0;
                        }
                    }
                    OnButtonEvent(pos);
                    // Set after the label event, so only the first sample after construction runs
                    // this block.
                    _posTextInitialized = true;
                }
            });
        }

        void SubscribeToButtonEvents()
        {
            _buttonSubscription?.Dispose();
            // Button events for every switch arrive here; OnButtonEvent keeps only those for this
            // switch.
            _buttonSubscription = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);
        }

        void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            if (buttonClick.Button == _switchId)
            {
                string sPos;
                switch (buttonClick.Position)
                {
                    case 0:
                        sPos = this.Resources.GetString(Resource.String.AirWare_20672_25843);
                        break;
                    case 1:
                        sPos = this.Resources.GetString(Resource.String.AirWare_20673_25848);
                        break;
                    case 2:
                        sPos = this.Resources.GetString(Resource.String.AirWare_20678_25863);
                        break;
                    // Any position other than 0, 1 or 2 falls back to the position-0 text.
                    default:
                        sPos = this.Resources.GetString(Resource.String.AirWare_20672_25843);
                        break;
                }

                // The text is compared on the UI thread, where earlier posted updates have already
                // run, and set only when the label would actually change.
                Android.App.Application.SynchronizationContext.Post(o =>
                {
                    if (!_analogPosText.Text.Equals(sPos))
                    {
                        _analogPosText.Text = sPos;
                    }
                }, null);
            }
        }

        /// <summary>
        /// Gets the view model for channel.
        /// </summary>
        /// <returns>The view model for channel.</returns>
        IInputData GetViewModelForChannel()
        {
            // Reads the global CPCache entry for this switch's device id.
            return Globals.CPCache.GetAnalog(_switchId);
        }

        /// <summary>
        /// Writes the view model.
        /// </summary>
        private void WriteViewModel()
        {
            // Writes both positions at once, keyed by this switch's device id.
            Globals.CPCache.SetAnalog(_viewModel, _switchId);
        }

        /// <summary>
        /// Updates the view model for switch.
        /// </summary>
        void UpdateViewModelForSwitch()
        {
            // Both ranges are set before the loaded values are assigned.
            _analogSeekBar.SetFirstRange(-100, 100);
            _analogSeekBar.SetSecondRange(-100, 100);
            _viewModel = GetViewModelForChannel();

            // Uses the same ranges as InitializeSeekBar, in swapped order.
            var firstValue = Shared.MathUtils.Interpolate(-100, 100, -2047, 2047, _viewModel.Pos1);
            var secondValue = Shared.MathUtils.Interpolate(-100, 100, -2047, 2047, _viewModel.Pos2);

            _analogSeekBar.FirstValue = firstValue;
            _analogSeekBar.SecondValue = secondValue;

            // Reset sets the seek bar to DefaultFirstValue and DefaultSecondValue directly and
            // does not touch _viewModel here.
            _analogSeekBar.ResetClicked += (sender, args) =>
            {
                _analogSeekBar.FirstValue = DefaultFirstValue;
                _analogSeekBar.SecondValue = DefaultSecondValue;
            };
        }
    }
}

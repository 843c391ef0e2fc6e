using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using IXInterface.Constants;
using IXInterface.Model;
using Shared;
using Shared.Events;
using System;
using System.Threading;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// A control that allows binding to an IX Analog Trim.  
    /// </summary>
    class AnalogTrimSwitchControl : LinearLayout
    {
        protected IInputTrim _viewModel;
        private readonly int _switchNumber; // the Zero Based index to the S1-S8 switch
        protected readonly DEVID _trimId;  // the binding channel for the Trim
        protected readonly DEVID _trimAnalogId;  // the binding channel to the analog value of the trim
        
        private ExpandableSettingRowSeekBar _analogSeekBar;
        private TextView _analogPosText;
        private TextView _analogPosValue;
        private IObservable<TrimClickEvent> _trimClickObservable;   // Watches all trims for a given channel processor
        private IDisposable _trimClickSubScription;           // Watches one S1 or S3  Switch controller representing that trim
        private IDisposable _buttonSubscription;
        private String[] _posLabels;
        private const int DefaultFirstValue = 75;
        private const int DefaultSecondValue = -75;
        /// <summary>
        /// int.MaxValue is never a valid percentage, so the first computed value always differs and
        /// is shown.
        /// </summary>
        int _curPercent = int.MaxValue;

        /// <summary>
        /// Creates the Analog View for the analog trim.   This is designed to show the output value of the trim.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="attrs"></param>
        public AnalogTrimSwitchControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Must run first, because every later step uses the views it looks up.
            InitializeViews(context);
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.AnalogSwitchControl);

            String switchName = a.GetString(Resource.Styleable.AnalogSwitchControl_switchName);
            _switchNumber = a.GetInt(Resource.Styleable.AnalogSwitchControl_switchNumber, -1);
            
            a.Recycle();

            // A missing switchNumber attribute gives -1, which yields an id just below Trim1.
            // BindToSwitch then skips binding for any negative number.
            _trimId = (DEVID)((int)DEVID.Trim1 + _switchNumber);
            _trimAnalogId = MapTrimToAnalog(_trimId);
            // Must be filled before BindToSwitch, because GetInitialPosition formats the first
            // position label from this array. Its three entries cover positions 0 to 2.
            _posLabels = new string[]{Resources.GetString(Resource.String.AirWare_20672_25843), Resources.GetString(Resource.String.AirWare_20673_25848), Resources.GetString(Resource.String.AirWare_20678_25863) };
            // Runs before InitializeSeekBar, so the stored positions are loaded into the slider
            // before any write-back handler is subscribed.
            UpdateViewModelForSwitch();
            InitializeSeekBar(switchName);
            BindToSwitch();
        }

        /// <summary>
        /// Initialize the views.
        /// </summary>
        /// <param name="context"></param>
        private void InitializeViews(Context context)
        {
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.AnalogSwitchControl, this);

            _analogSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.analogSeekBar);
            _analogPosText = FindViewById<TextView>(Resource.Id.analogPosText);
            _analogPosValue = FindViewById<TextView>(Resource.Id.analogPosValue);
        }

        /// <summary>
        /// Load up the appropriate view model object for IX.
        /// </summary>
        private void UpdateViewModelForSwitch()
        {
            _analogSeekBar.SetFirstRange(-100, 100);
            _analogSeekBar.SetSecondRange(-100, 100);
            _viewModel = GetViewModelForChannel();
            // The switch is enabled if the IX view model exists.
            if (_viewModel != null)
            {
                // Converts the device range -2047..2047 to a percentage. For example, a stored
                // 1024 shows as about 50.
                int pos1percent = MathUtils.Interpolate(-100, 100, -2047, 2047, _viewModel.InputData.Pos1);
                int pos2percent = MathUtils.Interpolate(-100, 100, -2047, 2047, _viewModel.InputData.Pos2);
                _analogSeekBar.FirstValue = pos1percent;
                _analogSeekBar.SecondValue = pos2percent;
                // Reset restores the defaults of 75 and -75 percent. The handler is only attached
                // when a trim exists.
                _analogSeekBar.ResetClicked += (sender, args) =>
                {
                    _analogSeekBar.FirstValue = DefaultFirstValue;
                    _analogSeekBar.SecondValue = DefaultSecondValue;
                };
            }
        }

        /// <summary>
        /// Get the associated view model based on the index of the attached switch.
        /// </summary>
        protected IInputTrim GetViewModelForChannel()
        {
            return Globals.CPCache.GetTrim(_trimId);
        }

        /// <summary>
        /// Does nothing when no trim exists for this switch, so slider moves are not written for
        /// that control.
        /// </summary>
        protected void WriteViewModel() 
        {
            if (_viewModel != null) 
            {
                Globals.CPCache.SetTrim(_viewModel, _trimId);
            } 
        }

        private DEVID MapTrimToAnalog(DEVID trimId) 
        {
            // Only Trim5 to Trim8 have an analog channel; every other trim maps to UNBOUND.
            DEVID analogId = DEVID.UNBOUND;
            switch (trimId) 
            {
                case DEVID.Trim5:
                    analogId = DEVID.TrimAnalog1;
                    break;
                case DEVID.Trim6:
                    analogId = DEVID.TrimAnalog2;
                    break;
                case DEVID.Trim7:
                    analogId = DEVID.TrimAnalog3;
                    break;
                case DEVID.Trim8:
                    analogId = DEVID.TrimAnalog4;
                    break;
            }
            return analogId;
        }

        private void UpdateProgressBarForTrim(TrimClickEvent evt) 
        {
            // Events arrive for every trim; those whose mapped id is not this control's trim are
            // ignored.
            var trim = TrimUtils.MapTrimToDevId((Shared.DataStructures.Trim)evt.TrimId);
            if (trim == _trimId) 
            {
                    // UI Updates need to be transferred to UI thread.  Eventually all of IX should
                    // be transitioned to RX streams to make it easier to define a UI thread.
                    Android.App.Application.SynchronizationContext.Post(_ => 
                    {
                        var rawtrimposition = Globals.ixCp.GetOutputValue(_trimAnalogId);
                        var percent = Globals.ixCp.PositionToPercent(rawtrimposition);
                        // Skips the text update when the percentage is unchanged.
                        if (_curPercent != percent) 
                        {
                            _curPercent = percent;
                            _analogPosValue.Text = $"{percent}";
                        }

                    }, null);
            }
           
        }

        /// <summary>
        /// Initialize the seekbar.   This control is bi-directional.
        /// </summary>
        private void InitializeSeekBar(String name)
        {
            _analogSeekBar.LabelName = name;
            _analogSeekBar.FirstValueContinuousObservable.Subscribe(newValue =>
            {
                if (_viewModel == null)
                    return;

                // Reverse of the load conversion: 75 percent becomes about 1535. The result stays
                // within ±2047, so the cast to short cannot overflow.
                int new1IXValue = MathUtils.Interpolate(-2047, 2047, -100, 100, newValue);
                _viewModel.InputData.Pos1 = (short)new1IXValue;
                WriteViewModel();
            });

            _analogSeekBar.SecondValueContinuousObservable.Subscribe(newValue =>
            {
                if (_viewModel == null)
                    return;

                int new2IXValue = MathUtils.Interpolate(-2047, 2047, -100, 100, newValue);
                _viewModel.InputData.Pos2 = (short)new2IXValue;
                WriteViewModel();
            });
        }

        /// <summary>
        /// Bind this control to the switch.   This will create the IObservable event that will click through the
        /// appropriate IX property on the view model.
        /// </summary>
        public void BindToSwitch()
        {
            if (_switchNumber < 0)
                return;

            // Clears any earlier subscriptions so calling BindToSwitch again does not leave
            // duplicate handlers.
            UnbindFromChannel();
            SubscribeToButtonEvents();
            InitializeTrimEventObservable();
            // Runs after subscribing, so the label and percentage are filled without waiting for
            // the first event.
            GetInitialPosition();
        }

        /// <summary>
        /// Unbind the connections.
        /// </summary>
        public void UnbindFromChannel()
        {
            if (_buttonSubscription != null)
            {
                _buttonSubscription?.Dispose();
                _buttonSubscription = null;
            }

            if (_trimClickSubScription != null)
            {
                _trimClickSubScription?.Dispose();
                _trimClickSubScription = null;
            }
        }

        private void SubscribeToButtonEvents()
        {
            // Update the position on button changes.
            _buttonSubscription?.Dispose();
            _buttonSubscription = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);
        }

        private void InitializeTrimEventObservable() 
        {

             _trimClickObservable = Globals.cpEvents.GetTrimEventObservable();
            _trimClickSubScription?.Dispose();
            _trimClickSubScription = _trimClickObservable.Subscribe(UpdateProgressBarForTrim);
        }

        protected void GetInitialPosition()
        {
            ButtonClickEvent buttonClickEvent = new ButtonClickEvent();
            buttonClickEvent.Button = _trimAnalogId;
            buttonClickEvent.Position = (int)Globals.ixCp.GetDevicePosition(_trimAnalogId);
            OnButtonEvent(buttonClickEvent);

            var rawtrimposition = Globals.ixCp.GetOutputValue(_trimAnalogId);
            var percent = Globals.ixCp.PositionToPercent(rawtrimposition);
            _analogPosValue.Text = $"{percent}";
        }

        private String ButtonPosLabel(int pos)
        {
            String label = "---";
            // Positions outside 0..2 show "---" instead of indexing past the array.
            if (pos >= 0 && pos < 3)
                label = _posLabels[pos];

            return label;
        }


        /// <summary>
        /// Intercept the posiiton.
        /// </summary>
        /// <param name="buttonClick"></param>
        private void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            if (buttonClick.Button == _trimAnalogId) 
            {
                var sPos = ButtonPosLabel(buttonClick.Position);
                // The check and the assignment are both posted to the UI thread, so the check sees
                // the label that earlier posted updates left.
                Android.App.Application.SynchronizationContext.Post(_ => 
                {
                    if (!_analogPosText.Text.Equals(sPos)) 
                    {
                        _analogPosText.Text = sPos;
                    }
                }, null);
            }

        }

        void UpdateTrimPercent(Object state) 
        {
            var rawtrimposition = Globals.ixCp.GetOutputValue(_trimAnalogId);
            var percent = Globals.ixCp.PositionToPercent(rawtrimposition);
            if (_curPercent != percent) 
            {
                _curPercent = percent;
                _analogPosValue.Text = $"{percent}";
            }
        }
    }
}

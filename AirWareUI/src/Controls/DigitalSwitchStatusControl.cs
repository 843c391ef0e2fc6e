/*
 * Shows a digital switch's name, its per-position values as percentages, and a bar under the
 * position the switch is currently in. Setting SwitchID, or using the two-argument constructor,
 * reads the position values from Globals.CPCache and the live position from Globals.ixCp. A
 * button-event subscription, made when the UI is built, moves the bar whenever an event names this
 * switch, until Unsubscribe disposes it. Bar changes run through the activity's RunOnUiThread.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shared.Events;
using System;
using Shared;
using AirWare.UI.Util;
using IXInterface;
using Constants = IXInterface.Constants;

namespace AirWare.UI.Controls
{
    class DigitalSwitchStatusControl : LinearLayout
    {
        TextView _switchName;
        TextView _pos0ValueText;
        TextView _pos1ValueText;
        TextView _pos2ValueText;
        View _pos0ActiveBar;
        View _pos1ActiveBar;
        View _pos2ActiveBar;
        Activity _context;
        Constants.DEVID _switchID;
        IDisposable btnObservable;

        public Constants.DEVID SwitchID
        {
            get => this._switchID;
            set => SetSwitch(value);
        }

        public DigitalSwitchStatusControl(Activity context) : base(context)
        {
            CreateUI(context);
        }

        public DigitalSwitchStatusControl(Activity context, Constants.DEVID devID) : base(context)
        {
            CreateUI(context);
            SetSwitch(devID);
        }

        private void CreateUI(Activity context)
        {
            this._context = context;
            var inflator = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflator.Inflate(Resource.Layout.DigitalSwitchStatusControl, this);
            FindControls();

            // Subscribes as soon as the UI is built, even before a switch is set, and stays
            // subscribed until Unsubscribe is called.
            this.btnObservable = Globals.cpEvents.GetButonEventObservable()
                .Subscribe(this.SwitchEventChanged);
        }
        
        private void FindControls()
        {
            _switchName = FindViewById<TextView>(Resource.Id.SwitchName);
            _pos0ValueText = FindViewById<TextView>(Resource.Id.pos0value);
            _pos0ActiveBar = FindViewById<View>(Resource.Id.pos0activeLine);
            _pos1ValueText = FindViewById<TextView>(Resource.Id.pos1value);
            _pos1ActiveBar = FindViewById<View>(Resource.Id.pos1activeLine);
            _pos2ValueText = FindViewById<TextView>(Resource.Id.pos2value);
            _pos2ActiveBar = FindViewById<View>(Resource.Id.pos2activeLine);
        }

        private void SetSwitch(Constants.DEVID value)
        {
            this._switchID = value;
            SetValues();

            // get active position for switch
            var activePosition = Globals.ixCp.GetDevicePosition(this._switchID);
            this.ShowActivePosition(activePosition);
        }

        private void SetValues()
        {
            var inputData = Globals.CPCache.GetDigital(this._switchID);
            // Only texts for positions the switch has are filled; for a two-position switch the
            // pos2 text keeps its inflated content.
            int numPos = SwitchSelectorData.GetSwitchPositions(this._switchID);
            _pos0ValueText.Text = MathUtils.PositionToPercent(inputData.Pos0) + "%";
            if (numPos > 1)
            {
                _pos1ValueText.Text = MathUtils.PositionToPercent(inputData.Pos1) + "%";
                if (numPos > 2)
                {
                    _pos2ValueText.Text = MathUtils.PositionToPercent(inputData.Pos2) + "%";
                }
            }

            _switchName.Text = SwitchNameUtils.GetFullName(Resources, this._switchID);
        }

        /// <summary>
        /// Hides all three bars, then shows the one for the reported position. A position the
        /// switch does not have leaves every bar hidden; for example, a two-position switch
        /// reporting POS_2 shows none.
        /// </summary>
        private void ShowActivePosition(uint position)
        {
            var numPos = SwitchSelectorData.GetSwitchPositions(_switchID);
            this._context.RunOnUiThread(() =>
            {
                _pos0ActiveBar.Visibility = ViewStates.Invisible;
                _pos1ActiveBar.Visibility = ViewStates.Invisible;
                _pos2ActiveBar.Visibility = ViewStates.Invisible;
                if (position == (uint)Constants.SwitchPos.POS_0)
                {
                    _pos0ActiveBar.Visibility = ViewStates.Visible;
                }
                else if (position == (uint)Constants.SwitchPos.POS_1)
                {
                    if (numPos > 1)
                    {
                        _pos1ActiveBar.Visibility = ViewStates.Visible;
                    }
                }
                else if (position == (uint)Constants.SwitchPos.POS_2)
                {
                    if (numPos > 2)
                    {
                        _pos2ActiveBar.Visibility = ViewStates.Visible;
                    }
                }
            });
        }

        /// <summary>
        /// Events for other switches are ignored.
        /// </summary>
        private void SwitchEventChanged(ButtonClickEvent click)
        {
            if (click.Button == this._switchID)
            {
                ShowActivePosition((uint)click.Position);
            }
        }

        public void Unsubscribe()
        {
            // Nulling the field makes a second call do nothing.
            this.btnObservable?.Dispose();
            this.btnObservable = null;
        }
    }
}

/*
 * Shows up to ten toggle buttons for the positions of one selected switch, lets the user check
 * which positions are active, and marks the switch's current position with an indicator. The
 * constructor inflates the layout and subscribes to touch and button events from Globals.cpEvents.
 * OnFinishInflate then finds the buttons, so the position setters and label methods need inflation
 * to have finished first. A real change of SelectedSwitch shows only that switch's buttons,
 * relabels them and reads its position from Globals.ixCp. Events for the selected switch update
 * Position, raise PositionChanged and post the indicator change to the UI thread.
 */
using AirWare.UI.Util;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using IXInterface;
using IXInterface.Constants;
using Shared.Events;
using System;
using System.Linq;
using System.Reactive.Subjects;

namespace AirWare.UI.Controls
{
    public class ActivePositionControl : LinearLayout
    {
        #region Fields
        /// <summary>
        /// Backing field for SelectedSwitch. Writing it directly skips the UI refresh that the
        /// property setter performs.
        /// </summary>
        public DEVID _selectedSwitch;
        private LinearLayout _mainLayout;
        private LinearLayout _activePosLayout;
        /// <summary>
        /// The ten buttons in layout order, filled by FindControls. The field is null until
        /// OnFinishInflate runs.
        /// </summary>
        private SwitchValueToggleButton[] _activePosButtons;

        /// <summary>
        /// Positions the user has checked. The array starts empty and is replaced as a whole, never
        /// edited in place.
        /// </summary>
        private int[] _activePositions;
        /// <summary>
        /// Positions whose buttons are shown with Active false. The array starts empty.
        /// </summary>
        private int[] _inActivePositions;

        /// <summary>
        /// Subscriptions made in the constructor. UnsubscribeSwitchEvent disposes them and sets
        /// them to null.
        /// </summary>
        private IDisposable _touchObservable;
        private IDisposable _switchObservable;

        #endregion

        #region Properties

        public DEVID SelectedSwitch
        {
            get
            {
                return _selectedSwitch;
            }

            // Only SetSelectedSwitch writes through here. Assigning the value already held does
            // nothing, so the UI is refreshed only on a real change.
            private set
            {
                if (_selectedSwitch != value)
                {
                    _selectedSwitch = value;
                    UpdateUiToReflectSelectedSwitch();
                }
            }
        }

        /// <summary>
        /// Last position known for the selected switch, either read from Globals.ixCp or taken from
        /// an incoming event.
        /// </summary>
        public int Position { get; set; }
        /// <summary>
        /// Count of resource ids SwitchSelectorData returns for the selected switch, refreshed each
        /// time the indicators are updated.
        /// </summary>
        public int AvailablePositions { get; set; }

        public event EventHandler PositionChanged;
        public event EventHandler ActivePositionsChanged;

        public int[] ActivePositions
        {
            get
            {
                return _activePositions;
            }

            // Stores a copy, so later edits to the caller's array don't change this state. It then
            // checks exactly the buttons whose Pos is in the new set. Clone on a null value
            // throws.
            set
            {
                _activePositions = (int[])value.Clone();

                foreach (SwitchValueToggleButton b in _activePosButtons)
                {
                    b.Checked = _activePositions.Contains(b.Pos);
                }
            }
        }

        public int[] InActivePositions
        {
            get
            {
                return _inActivePositions;
            }
            // Same copy-then-apply pattern. A button is Active only when its Pos is absent from
            // the set, so with the empty default every button stays active.
            set
            {
                _inActivePositions = (int[])value.Clone();

                foreach (SwitchValueToggleButton b in _activePosButtons)
                {
                    b.Active = !_inActivePositions.Contains(b.Pos);
                }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Both arrays start empty so the Contains checks work before any caller sets them. The
        /// subscriptions stay live until UnsubscribeSwitchEvent is called.
        /// </summary>
        public ActivePositionControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _activePositions = new int[] { };
            _inActivePositions = new int[] { };

            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            View view = inflater.Inflate(Resource.Layout.ActivePositionControl, this as ViewGroup);

            // Both observables feed overloads of SwitchEventChanged, picked by the event type each
            // one emits.
            _touchObservable = Globals.cpEvents.GetTouchEventObservable().Subscribe(SwitchEventChanged);
            _switchObservable = Globals.cpEvents.GetButonEventObservable().Subscribe(SwitchEventChanged);
        }
        #endregion

        #region Lifecycle 

        /// <summary>
        /// The buttons exist only after inflation, so FindControls must run before the first UI
        /// refresh. This refresh uses whatever SelectedSwitch holds, which is the DEVID default
        /// until SetSelectedSwitch is called.
        /// </summary>
        protected override void OnFinishInflate()
        {
            FindControls();
            UpdateUiToReflectSelectedSwitch();
        }

        #endregion

        #region Control and Subscription Setup

        private void FindControls()
        {
            _mainLayout = FindViewById<LinearLayout>(Resource.Id.MainLayout);
            _activePosLayout = FindViewById<LinearLayout>(Resource.Id.ActivePositionsLayout);
            // The buttons are listed SwitchValue0 to SwitchValue9, but each button's meaning comes
            // from its Pos, not from its index here.
            _activePosButtons = new SwitchValueToggleButton[] {
                FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue0),
                FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue1),
                FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue2),
                FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue3),
                FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue4),
                FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue5),
                FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue6),
                FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue7),
                FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue8),
                FindViewById<SwitchValueToggleButton>(Resource.Id.SwitchValue9)
            };

            foreach (SwitchValueToggleButton b in _activePosButtons)
            {
                b.Click += ActivePositionButtonClicked;
            }
        }

        /// <summary>
        /// Rebuilds ActivePositions from every checked button, so the setter re-applies the same
        /// checks. For example, with the buttons at Pos 0 and 2 checked, the new set is {0, 2}.
        /// Listeners are told only after the array has been replaced.
        /// </summary>
        private void ActivePositionButtonClicked(object sender, EventArgs args)
        {
            ActivePositions = _activePosButtons.Where(b => b.Checked).Select(b => b.Pos).ToArray();

            ActivePositionsChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        
        #region Event Handlers
        /// <summary>
        /// Button and touch events both reduce to a device id and a position, and
        /// SwitchEventChangedHelper filters them.
        /// </summary>
        private void SwitchEventChanged(ButtonClickEvent click)
        {
            SwitchEventChangedHelper(click.Button, click.Position);
        }

        private void SwitchEventChanged(TouchEvent touch)
        {
            SwitchEventChangedHelper(touch.TouchId, touch.Position);
        }

        /// <summary>
        /// Counts the resource ids for the selected switch, the same list that decides which
        /// buttons are visible.
        /// </summary>
        public int GetNumberOfAvailablePostions()
        {
            return GetResourceIdsForSwitchValueButtonsToShow().Length;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Changes only whether the buttons respond to input. Their checked and active states stay
        /// as they are.
        /// </summary>
        public void SetActivePositionEnable(bool enable)
        {
            foreach (SwitchValueToggleButton b in _activePosButtons)
            {
                b.Enabled = enable;
            }
        }

        public void SetSelectedSwitch(DEVID desiredValue)
        {
            SelectedSwitch = desiredValue;
        }

        /// <summary>
        /// A second call does nothing, since both fields are null after the first.
        /// </summary>
        public void UnsubscribeSwitchEvent()
        {
            _touchObservable?.Dispose();
            _touchObservable = null;

            _switchObservable?.Dispose();
            _switchObservable = null;
        }

        /// <summary>
        /// Unlike in the ActivePositions setter, a button is also checked when its Pos is in
        /// InActivePositions, so inactive positions show as checked but not active. Only positions
        /// 0 to 4 get new text. Others keep the numeric label set by UpdateButtonLabels.
        /// </summary>
        public void UpdateLableTextForHeli()
        {
            foreach (SwitchValueToggleButton b in _activePosButtons)
            {
                b.Checked = ActivePositions.Contains(b.Pos) ||
                    InActivePositions.Contains(b.Pos);
                b.Active = !InActivePositions.Contains(b.Pos);

                if (b.Pos == 1)
                {
                    b.Text = "N";
                }
                if (b.Pos == 2)
                {
                    b.Text = "1";
                }
                if (b.Pos == 3)
                {
                    b.Text = "2";
                }
                if (b.Pos == 4)
                {
                    b.Text = "3";
                }
                if (b.Pos == 0)
                {
                    b.Text = "H";
                }
            }
        }

        /// <summary>
        /// Checked and active states follow the same rule as UpdateLableTextForHeli. Text changes
        /// only when SwitchSelectorData reports more than five distinct flight modes. In that case
        /// positions 0 to 4 read A1 to A5 and positions 5 to 9 read B1 to B5; otherwise the numeric
        /// labels stay.
        /// </summary>
        public void UpdateLableTextForSail()
        {
            foreach (SwitchValueToggleButton b in _activePosButtons)
            {
                b.Checked = ActivePositions.Contains(b.Pos) ||
                    InActivePositions.Contains(b.Pos);
                b.Active = !InActivePositions.Contains(b.Pos);

                if (SwitchSelectorData.GetAvailableDistinctFlightModes().Count > 5)
                {
                    if (b.Pos == 0)
                    {
                        b.Text = "A1";
                    }
                    if (b.Pos == 1)
                    {
                        b.Text = "A2";
                    }
                    if (b.Pos == 2)
                    {
                        b.Text = "A3";
                    }
                    if (b.Pos == 3)
                    {
                        b.Text = "A4";
                    }
                    if (b.Pos == 4)
                    {
                        b.Text = "A5";
                    }
                    if (b.Pos == 5)
                    {
                        b.Text = "B1";
                    }
                    if (b.Pos == 6)
                    {
                        b.Text = "B2";
                    }
                    if (b.Pos == 7)
                    {
                        b.Text = "B3";
                    }
                    if (b.Pos == 8)
                    {
                        b.Text = "B4";
                    }
                    if (b.Pos == 9)
                    {
                        b.Text = "B5";
                    }
                }   
            }
         }


        #endregion

        #region Utilities

        /// <summary>
        /// Returns the layout resource ids of the buttons that apply to the selected switch.
        /// Callers match these against a button's view Id, not its Pos.
        /// </summary>
        private int[] GetResourceIdsForSwitchValueButtonsToShow()
        {

            return SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(SelectedSwitch);
        }

        /// <summary>
        /// Drops events for every device other than the selected switch.
        /// </summary>
        private void SwitchEventChangedHelper(DEVID id, int position)
        {   
            if (id == SelectedSwitch)
            {
                UpdateSwitchValueIndicators(id, position);
            }
        }



        #endregion

        #region UI Updates

        /// <summary>
        /// Runs on each real switch change and once after inflation. It shows the switch's buttons,
        /// relabels them, then reads the device's current position and updates the indicators.
        /// </summary>
        private void UpdateUiToReflectSelectedSwitch()
        {
            UpdateSwitchValueVisibility();
            UpdateButtonLabels();
            UpdateSwitchPositionFromCp(SelectedSwitch);
        }

        private void UpdateSwitchValueVisibility()
        {
            int[] applicableSwitchValues = GetResourceIdsForSwitchValueButtonsToShow();
            foreach (SwitchValueToggleButton button in _activePosButtons)
            {
                button.Visibility = applicableSwitchValues.Contains(button.Id) ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Labels show Pos as it is, except for DEVID.FLAPANDAIL, where they are shifted by one:
        /// Pos 0 reads "1" and Pos 9 reads "10".
        /// </summary>
        private void UpdateButtonLabels()
        {
            foreach (SwitchValueToggleButton button in _activePosButtons)
            {
                int labelNum = button.Pos;
                if (SelectedSwitch == DEVID.FLAPANDAIL)
                {
                    labelNum += 1;
                }
                button.Text = labelNum.ToString();

            }
        }

        /// <summary>
        /// Pulls the current position from Globals.ixCp, so the indicator is right before any event
        /// arrives.
        /// </summary>
        private void UpdateSwitchPositionFromCp(DEVID deviceId)
        {
            Position = Globals.ixCp.GetDevicePosition(deviceId);
            UpdateSwitchValueIndicators(deviceId, Position);
        }

        /// <summary>
        /// Shows the indicator only on the button whose resource id the mapping gives for pos and
        /// hides it on the others. If pos has no mapping entry, no indicator changes. For example,
        /// if pos maps to SwitchValue2, then among ids {SwitchValue0, SwitchValue1, SwitchValue2}
        /// only SwitchValue2 shows its indicator.
        /// </summary>
        private void ApplySwitchValueIds(int[] switchValueIds, int pos)
        {
            try
            {
                for (int i = 0; i < switchValueIds.Length; i++)
                {
                    if (SwitchSelectorData.SwitchPosToSwitchValueResourceIdMapping.ContainsKey(pos))
                    {
                        bool visible = SwitchSelectorData.SwitchPosToSwitchValueResourceIdMapping[pos] == switchValueIds[i];
                        var indicator = FindViewById<SwitchValueToggleButton>(switchValueIds[i]);
                        indicator.SetIndicatorVisible(visible);
                    }
                }
            }
            catch (Exception ex)
            {
                string strDebug = ex.Message;
            }
        }

        /// <summary>
        /// Reached both from event subscriptions and from UpdateSwitchPositionFromCp. The id check
        /// filters the direct call as well. Position, AvailablePositions and PositionChanged change
        /// on the calling thread, while the view changes are posted.
        /// </summary>
        private void UpdateSwitchValueIndicators(DEVID id, int pos)
        {
            int[] switchValueIds;
            try
            {
                if (id == SelectedSwitch)
                {
                    Position = pos;
                    PositionChanged?.Invoke(this, EventArgs.Empty);

                    switchValueIds = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(id);
                    AvailablePositions = switchValueIds.Length;

                    // Post queues the indicator change on the application's main synchronization
                    // context. It runs after this method returns, using the captured ids and pos.
                    Application.SynchronizationContext.Post(_ =>
                    {
                        ApplySwitchValueIds(switchValueIds, pos);
                    }, null);
                }
            }
            catch (Exception ex)
            {
                string strDebug = ex.Message;
            }
        }

        #endregion
    }
}

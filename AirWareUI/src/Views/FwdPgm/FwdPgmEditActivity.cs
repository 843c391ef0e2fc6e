/*
 * Runs the forward-programming editor screen, which drives a receiver menu session through the
 * shared FwdPgmManager. Connecting is gated by guif_motorIsOff: only when throttle cut, hold or
 * stick position allow it does the Connect path send the session command and arm a five-second out
 * timer. After that, the manager's page, field and timer events each end in RefreshUi, which
 * rebuilds the view from the manager's current page buffer. Tapping a line either opens a child
 * editor activity or sends commands straight to the manager. One page pattern switches to an aux
 * view, where an input-source selector writes the chosen source into a servo record. OnCreate must
 * pass the splash check before any manager or view field is set, and OnDestroy detaches the
 * manager events.
 */
namespace AirWare.UI.Views.FwdPgm
{
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Android.Content;
    using Android.App;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using AirWare.ChannelProcessor.FwdPgm;
    using AirWare.UI.BaseClass;
    using Newtonsoft.Json;
    using System;
    using AndroidX.Core.Content;
    using IXInterface.Model;
    using IXInterface.Constants;
    using System.Linq;
    using Shared;
    using AirWare.UI.Controls;
    using AirWare.UI.Util;
    using Shared.Events;
    using AirWare.UI.Views.Adapters;
    using System.Collections.Generic;
    using System.Reactive.Linq;

    /// <summary>
    /// Not exported, so other apps cannot start it, and locked to landscape.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class FwdPgmEditActivity : AirWareActivity
    {
        // Views
        private TextView _titleTextView;
        private string _menuTitle;
        private ListView _lineList;
        private LinearLayout _auxAssignLayout;
        private ListView _auxAssignList;

        // Channel Line Selectable View (when Aux Page is active)
        private RelativeLayout _channelSelectableLayout;
        private TextView _channelLineLabel;
        private TextView _channelLineValue;
        private SwitchSelectorLightControl _inputLineSwitch;
        /// <summary>
        /// Set by HandleNewPageReceived when the page number matches the aux pattern. RefreshUi
        /// reads it to pick the aux layout, and HandleSelectionChanged reads it to decide whether
        /// to write servos.
        /// </summary>
        private bool _auxAssignActive = false;
        /// <summary>
        /// RefreshUi sets this around SetSelectedSwitch, which raises SelectedSwitchChanged;
        /// HandleSelectionChanged then returns early, so showing the stored source does not save it
        /// back.
        /// </summary>
        private bool _auxInUpdate = false; // Flag that is set when AUX UI is being updated, to avoid recursion

        // Nav Footer
        private LinearLayout _NavPrevLayout;
        private FrameLayout _ConnectBtnLayout;
        private LinearLayout _NavNextLayout;

        private Button _BackBtn;
        private Button _PrevBtn;
        private Button _ConnectBtn;
        private Button _NextBtn;

        // Status Layout
        private RelativeLayout _StatusLayout;
        private TextView _StatusText;

        // Device Info
        private TextView _deviceInfoText;

        // Graphical Control
        private ImageView _graphicImage;
        /// <summary>
        /// -1 means the current page has no graphical list field. HandleFieldInfoReceived sets it,
        /// HandleNewPageReceived resets it, and HandleFieldValueUpdated compares incoming variable
        /// IDs against it.
        /// </summary>
        private int _graphicalVariableId = -1;
        /// <summary>
        /// Offset added to a field's relative current value to get the absolute ID that
        /// FwdPgmId2ResMap maps to an image.
        /// </summary>
        private int _graphicalMinValue = 0;

        // Local managers
        private FwdPgmManager _fwdPgmManager;

        // local flags
        private bool _receiverRebooting;

        private const int _activity_Connect = 0;

        // guif_motorIsOff vars
        private const int MOTOROFF_IS_OFF = 0;
        private const int MOTOROFF_THRCUT_FAILED = 1;
        private const int MOTOROFF_STICKPOS_FAILED = 2;

        /// <summary>
        /// Both IDs are recomputed on every guif_motorIsOff call and stay non-NONE only for a
        /// switch that is blocking the connect. SwitchEventChanged ignores button events from any
        /// other device.
        /// </summary>
        private DEVID _cutSwitchID = DEVID.DEVID_NONE;          // Tells us if we are configured to wait for a specific switch (aircraft) or stick (helicopter)
        private DEVID _holdSwitchID = DEVID.DEVID_NONE;     // Flight Condition Hold  Switch
        /// <summary>
        /// Subscription to the global button event stream; it is disposed in OnDestroy.
        /// </summary>
        private IDisposable _switchObservable;

        /// <summary>
        /// Returns MOTOROFF_IS_OFF, MOTOROFF_THRCUT_FAILED or MOTOROFF_STICKPOS_FAILED, and as a
        /// side effect records the blocking switch in _cutSwitchID or _holdSwitchID. A switch
        /// counts as engaged when bit (device position) is set in its ActivePositions mask. For
        /// example, position 2 gives 1 &lt;&lt; 2 = 4, and ActivePositions 0b0110 &amp; 4 is
        /// nonzero, so it is engaged. A throttle output below -1000 counts as stick low.
        /// </summary>
        protected int guif_motorIsOff()
        {
            // Starts pessimistic: any path that finds no engaged switch and no low stick returns
            // the stick-position failure.
            int return_code = MOTOROFF_STICKPOS_FAILED;

            IThrottleCut thrcut = getThrottleCut();
            ModelType line = Globals.CPCache.AircraftType;
            uint subtype = Globals.CPCache.SubTypeC;
            DEVID cutSwitchID = thrcut.CutSwitchId;
            uint activePositions = thrcut.ActivePositions;
            var throttleValue = Globals.ixCp.GetOutputValue(DEVID.THRO);

            // Helicopters check both the hold switch and the cut switch, and either one engaged is
            // enough. The cut check runs second and cannot undo an IS_OFF already set by hold.
            if (line == ModelType.HELI)
            {
                IFlightMode flightCon = Globals.CPCache.GetFlightMode();

                // Cleared first so that only switches which fail below are remembered for
                // SwitchEventChanged.
                _holdSwitchID = DEVID.DEVID_NONE;
                _cutSwitchID = DEVID.DEVID_NONE;

                if (flightCon.SwitchC != DEVID.DEVID_NONE)            // Flight Condition Hold  Switch
                {
                    // Hold is engaged while SwitchC sits in a position whose bit is set in
                    // ActivePositions, the same test the throttle cut switch gets below.
                    if (((1 << Globals.ixCp.GetDevicePosition(flightCon.SwitchC)) & flightCon.ActivePositions) != 0)
                    {
                        return_code = MOTOROFF_IS_OFF;
                    }
                    else
                    {
                        return_code = MOTOROFF_THRCUT_FAILED;
                        _holdSwitchID = flightCon.SwitchC;
                    }
                }

                if (cutSwitchID != DEVID.DEVID_NONE)              // Throttle Cut  Switch
                {
                    if (((1 << Globals.ixCp.GetDevicePosition(cutSwitchID)) & activePositions) != 0)
                    {
                        return_code = MOTOROFF_IS_OFF;
                    }
                    else if (return_code != MOTOROFF_IS_OFF)
                    {
                        return_code = MOTOROFF_THRCUT_FAILED;
                        _cutSwitchID = cutSwitchID;
                    }
                }

                //For preservation for HeliX compatibility but the Application should never be in this state
                if ((flightCon.SwitchC == DEVID.DEVID_NONE) && (cutSwitchID == DEVID.DEVID_NONE))
                {
                    if (throttleValue < -1000)                              // Use the Throttle Stick
                    {
                        return_code = MOTOROFF_IS_OFF;
                    }
                }
            }
            else if (cutSwitchID != DEVID.DEVID_NONE)                 // Throttle  Switch
            {
                _holdSwitchID = DEVID.DEVID_NONE;

                if (((1 << Globals.ixCp.GetDevicePosition(cutSwitchID)) & activePositions) != 0)
                {
                    return_code = MOTOROFF_IS_OFF;
                    _cutSwitchID = DEVID.DEVID_NONE;
                }
                else
                {
                    return_code = MOTOROFF_THRCUT_FAILED;
                    _cutSwitchID = cutSwitchID;
                }
            }
            else  // No Throttle Switch
            {
                _holdSwitchID = DEVID.DEVID_NONE;
                _cutSwitchID = DEVID.DEVID_NONE;

                // Plane without a cut switch: the subtype is reinterpreted as a DEVID. If it
                // equals THRO, the stick must be low. Any other subtype is treated as motor off
                // without checking the stick.
                if (line == ModelType.PLANE)
                {
                    DEVID subtypeID = (DEVID)subtype;
                    if (subtypeID == DEVID.THRO)
                    {
                        if (throttleValue < -1000)
                        {
                            return_code = MOTOROFF_IS_OFF;
                        }
                    }
                    else
                    {
                        return_code = MOTOROFF_IS_OFF;
                    }
                }
                else if (throttleValue < -1000)
                {
                    return_code = MOTOROFF_IS_OFF;
                }
            }

            return return_code;
        }
        /// <summary>
        /// Runs on Connect press, at the end of OnCreate, and from SwitchEventChanged. The two
        /// failure codes only set a status message. The session command and the five-second out
        /// timer are issued only when the motor-off check passes, and HandleOutTimerExpire later
        /// refreshes the UI.
        /// </summary>
        private void HandleConnectButtonPress()
        {
            int return_code = guif_motorIsOff();
            if (return_code == MOTOROFF_THRCUT_FAILED)
            {
                this.StatusText = this.Resources.GetString(Resource.String.FwdPgm_ThrottleCutWarningEnter);
            }
            else if (return_code == MOTOROFF_STICKPOS_FAILED)
            {
                this.StatusText = this.Resources.GetString(Resource.String.AirWare_CommonLabelErrorTitle) + ": " + this.Resources.GetString(Resource.String.FwdPgm_ThrottleNotLow);
            }
            else
            {
                // connect button just cycles the power to try to connect
                this.StatusText = this.Resources.GetString(Resource.String.Fwd_LongReset);
                // The session argument is passed as it stands.
                _fwdPgmManager.FwdSessionInfo(17);

                // Always refresh UI after 5 seconds
                _fwdPgmManager.UpdateOutTimer(5000);
                return;
            }
        }
        /// <summary>
        /// Ends the session and opens the dashboard with ClearTop, which removes any activities
        /// stacked above an existing dashboard in the task.
        /// </summary>
        private void HandleBackButtonLongPress()
        {
            //Prevent a 'Shared.Exceptions.XUeFwdPgmIndexOutOfRangeException' if going into (long press) EditMode
            _fwdPgmManager.Terminate();
            Intent intent = new Intent(AirWareActivityManager.CurrentActivity, typeof(DashboardActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            AirWareActivityManager.CurrentActivity.StartActivity(intent);
        }

        /// <summary>
        /// This method handles the back button press, terminating the session if this is the first page,
        /// or going to the parent page otherwise.
        /// </summary>
        private void HandleBackButtonPress()
        {
            // The page is the session root when no parent page is recorded or when it is the
            // current page. RefreshUi uses the same test to choose the back button label.
            if ((_fwdPgmManager.SessionParentPageID == 0) || (_fwdPgmManager.SessionParentPageID == _fwdPgmManager.Page.page))
            {
                _fwdPgmManager.Terminate();

                ((Activity)AirWareActivityManager.CurrentActivity)?.Finish();
            }
            else
            {
                // A page with no parent (ID 0) ignores the press instead of sending a navigation
                // command.
                if (_fwdPgmManager.Page.parentPageID != 0)
                {
                    _fwdPgmManager.FwdSimple(22, 6, _fwdPgmManager.Page.parentPageID,
                                                            128);
                }
            }
        }
        /// <summary>
        /// Same command shape as back navigation, differing only in target page and last argument.
        /// RefreshUi hides the Prev button when prevPageID is 0.
        /// </summary>
        private void HandlePrevButtonPress()
        {
            _fwdPgmManager.FwdSimple(22, 6, _fwdPgmManager.Page.prevPageID,
                                                    129);
        }

        /// <summary>
        /// Mirrors HandlePrevButtonPress using nextPageID; the Next button is hidden when that ID
        /// is 0.
        /// </summary>
        private void HandleNextButtonPress()
        {
            _fwdPgmManager.FwdSimple(22, 6, _fwdPgmManager.Page.nextPageID,
                                                    130);
        }

        /// <summary>
        /// Matches three fixed min/max ranges. For example, min 203 with max 210 matches, but min
        /// 203 with max 230 does not. Line clicks use it to open the graphical picker, and field
        /// info uses it to show the image.
        /// </summary>
        private bool IsGraphicalList(int min, int max)
        {
            bool logModelChan = (min == 86) && (max == 93);
            bool transmitterChan = (min == 203) && (max <= 226);
            bool category = (min == 144) && (max <= 152);

            return logModelChan || transmitterChan || category;
        }

        /// <summary>
        /// For example, min 0 and max 1 is a two-element list, which the click handler toggles in
        /// place instead of opening an editor.
        /// </summary>
        private bool IsTwoElementList(int min, int max)
        {
            return max == (min + 1);
        }

        /// <summary>
        /// The position indexes the adapter built by GetLineListAdapter, whose items mirror the
        /// manager's page lines. Editors receive the line details as JSON plus the line index.
        /// </summary>
        private void HandleListItemClicked(int position)
        {
            FwdPgmDataProvider<FwdPgmLine> dataProvider = (FwdPgmDataProvider<FwdPgmLine>)_lineList.Adapter;
            FwdPgmLine line = dataProvider.GetItemAt(position);
            string jsonOptions = JsonConvert.SerializeObject(line.LineDetails);

            // Taps on lines that are not selectable are ignored, and LastSelected is left
            // unchanged.
            bool isSelectable = line.IsSelectable(_fwdPgmManager.Page.page);

            if (!isSelectable)
            {
                return;
            }

            // Remembered so that RefreshUi, which runs in OnResume after the editor closes, can
            // scroll back to this line.
            LastSelected = position;
            byte mode = line.LineDetails.modeUnits;

            // Masking with 28 keeps only bits 2–4 of modeUnits to choose the editor; the other
            // bits of the byte do not affect the choice.
            switch ((FwdPgmRx.Mode)(byte)(mode & 28))
            {
                // These three modes share the numeric slider editor.
                case FwdPgmRx.Mode.MODE_SLIDER:
                case FwdPgmRx.Mode.MODE_SLIDER_LRCURVE:
                case FwdPgmRx.Mode.MODE_NOTHING:
                    Intent intentSlider = new Intent(this, typeof(FwdPgmNumericSliderActivity));
                    intentSlider.PutExtra(FwdPgmNumericSliderActivity.LOAD_OPTIONS_JSON, jsonOptions);
                    intentSlider.PutExtra(FwdPgmNumericSliderActivity.LINE_INDEX, position);
                    StartActivity(intentSlider);
                    break;
                case FwdPgmRx.Mode.MODE_LIST:
                    if (IsTwoElementList(line.LineDetails.minValue, line.LineDetails.maxValue))
                    {
                        // Line values are relative to minValue. Any nonzero value becomes 0 and
                        // zero becomes 1, so a current value of 1 toggles to 0.
                        ushort currentVal = (line.LineDetails.currentValue != 0) ? (ushort)0 : (ushort)1;
                        SollazaLogger.WriteLine($"Two Element List ({line.LineDetails.minValue}/{line.LineDetails.maxValue}): {line.LineDetails.currentValue} -> {currentVal}");

                        // Commands go out in this order: go to line, set new value, save, then the
                        // focus-advance command twice.
                        _fwdPgmManager.FwdSimple((int)FwdPgmCC.FP_CMD_GOTOLINE, 4, (ushort)position, FwdPgmRx.ERRTOLERANCE_ANY);
                        _fwdPgmManager.FwdSimple((int)FwdPgmCC.FP_CMD_NEWVALUE, 6, line.LineDetails.variableID, currentVal);
                        _fwdPgmManager.FwdSimple((int)FwdPgmCC.FP_CMD_SAVE, 4, line.LineDetails.variableID, FwdPgmRx.ERRTOLERANCE_ANY);
                        _fwdPgmManager.FwdSimple((int)FwdPgmCC.FP_CMD_ADVFOCUSLINE, 4, (ushort)position, FwdPgmRx.ERRTOLERANCE_ANY);
                        _fwdPgmManager.FwdSimple((int)FwdPgmCC.FP_CMD_ADVFOCUSLINE, 4, (ushort)position, FwdPgmRx.ERRTOLERANCE_ANY);
                    }
                    else if (IsGraphicalList(line.LineDetails.minValue, line.LineDetails.maxValue))
                    {
                        Intent intentSpinner = new Intent(this, typeof(FwdPgmGraphicalListActivity));
                        intentSpinner.PutExtra(FwdPgmGraphicalListActivity.SPINNER_OPTIONS_JSON, jsonOptions);
                        intentSpinner.PutExtra(FwdPgmGraphicalListActivity.LINE_INDEX, position);
                        StartActivity(intentSpinner);
                    }
                    else
                    {
                        Intent intentList = new Intent(this, typeof(FwdPgmListActivity));
                        intentList.PutExtra(FwdPgmListActivity.LOAD_OPTIONS_JSON, jsonOptions);
                        intentList.PutExtra(FwdPgmListActivity.LINE_INDEX, position);
                        StartActivity(intentList);
                    }
                    break;
                // Jumps send the target page ID with the line index. A line that targets the
                // current page is skipped unless bit 0 of its defaultValue is set; for example,
                // defaultValue 3 still sends.
                case FwdPgmRx.Mode.MODE_JUMP:
                    if ((_fwdPgmManager.Page.line[position].variableID != _fwdPgmManager.Page.page)  // Skip going to myself
                    || ((_fwdPgmManager.Page.line[position].defaultValue & 1) == 1))                    // Exception - Go to self if variable ID is P7 (bit16)
                    {
                        _fwdPgmManager.FwdSimple((int)FwdPgmCC.FP_CMD_DATA, 6, _fwdPgmManager.Page.line[position].variableID,
                                                                (ushort)position);

                        // Rx will reboot if we go to the MODEL_OPTIONS page (1)
                        _receiverRebooting = _fwdPgmManager.Page.line[position].variableID == 1;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Bits cleared from each channel's axis type in BuildAuxChannelList before its filter
        /// test. 0x7020 covers bits 5, 12, 13 and 14.
        /// </summary>
        private ushort _axisMask = 0x7020;

        /// <summary>
        /// Set by line clicks, then consumed and reset to 0 by RefreshUi.
        /// </summary>
        private int LastSelected { get; set; }
        /// <summary>
        /// Before FindControls runs, the setter only stores the value, because the title view is
        /// still null.
        /// </summary>
        public string MenuTitle
        {
            get { return _menuTitle; }
            set
            {
                _menuTitle = value;
                if (_titleTextView != null)
                {
                    _titleTextView.Text = MenuTitle;
                    _titleTextView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Prev and Next become Invisible, keeping their space, while ConnectVisible uses Gone,
        /// which collapses the layout.
        /// </summary>
        public bool PrevVisible
        {
            get { return _NavPrevLayout?.Visibility == ViewStates.Visible; }
            set { if (_NavPrevLayout != null) _NavPrevLayout.Visibility = value ? ViewStates.Visible : ViewStates.Invisible; }
        }

        public bool ConnectVisible
        {
            get { return _ConnectBtnLayout?.Visibility == ViewStates.Visible; }
            set { if (_ConnectBtnLayout != null) _ConnectBtnLayout.Visibility = value ? ViewStates.Visible : ViewStates.Gone; }
        }

        public bool NextVisible
        {
            get { return _NavNextLayout?.Visibility == ViewStates.Visible; }
            set { if (_NavNextLayout != null) _NavNextLayout.Visibility = value ? ViewStates.Visible : ViewStates.Invisible; }
        }

        /// <summary>
        /// The setter does nothing when the status view was not found.
        /// </summary>
        public string StatusText
        {
            get { return _StatusText.Text; }
            set { if (_StatusText != null) _StatusText.Text = value; }
        }

        /// <summary>
        /// If the splash has not started, the screen is left empty with no handlers. RefreshUi
        /// would then hit null fields, so OnResume skips it in that case.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Verify we finished splash before attempting to access Globals members
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            // Tell framework which file defines the UI for this activity
            SetContentView(Resource.Layout.FwdPgmEditActivity);

            // The manager is global and is only assigned after the splash check, which is why
            // OnResume and OnDestroy test it for null.
            _fwdPgmManager = Globals.FwdPgmMgr;

            // Must run before RegisterEventHandlers, which attaches handlers to the fields found
            // here.
            FindControls();
            PrevVisible = false;
            NextVisible = false;

            // Register event handlers
            RegisterEventHandlers();

            // Opening the screen attempts a connection exactly as a Connect press would.
            HandleConnectButtonPress();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Null only when OnCreate returned early because the splash had not started.
            if (_fwdPgmManager == null)
            {
                return;
            }
            RefreshUi();
        }

        /// <summary>
        /// The manager is global and outlives this activity, so its events are detached here.
        /// Otherwise they would keep calling RefreshUi on a destroyed screen.
        /// </summary>
        protected override void OnDestroy()
        {
            if (_fwdPgmManager != null)
            {
                _fwdPgmManager.InTimerExpired -= HandleInTimerExpire;
                _fwdPgmManager.OutTimerExpired -= HandleOutTimerExpire;
                _fwdPgmManager.ConnectionEstablished -= HandleConnectionEstablished;
                _fwdPgmManager.ConnectionTerminated -= HandleConnectionTerminated;
                _fwdPgmManager.NewPageReceived -= HandleNewPageReceived;
                _fwdPgmManager.FieldInfoReceived -= HandleFieldInfoReceived;
                _fwdPgmManager.FieldValueUpdated -= HandleFieldValueUpdated;
            }

            _inputLineSwitch?.UnsubscribeSwitchEvent();
            _switchObservable?.Dispose();
            _switchObservable = null;

            base.OnDestroy();
        }

        /// <summary>
        /// Rebuilds the whole screen from the manager's state. When connected, it shows the page
        /// lines or the aux view. Otherwise it shows the status panel and Connect button, with the
        /// status text left as set by the caller.
        /// </summary>
        private void RefreshUi()
        {

            if (_fwdPgmManager.UIState == FwdPgmManager.EUIState.Connected)
            {
                ConnectVisible = false;
                // Navigation buttons show only for nonzero page IDs, matching the checks the
                // command handlers rely on.
                PrevVisible = _fwdPgmManager.Page.prevPageID != 0;
                NextVisible = _fwdPgmManager.Page.nextPageID != 0;
                _lineList.Adapter = GetLineListAdapter();
                // Scrolls back to the line last tapped, then resets so later refreshes start at
                // the top.
                _lineList.SetSelection(LastSelected);
                LastSelected = 0;

                // Divider color depends on the theme
                int divRes = (Globals.Theme == AppTheme.Light) ? Resource.Color.BackgroundGrey : Resource.Color.themeDark;
                _lineList.Divider = new ColorDrawable(new Color(ContextCompat.GetColor(this, divRes)));
                _lineList.DividerHeight = 3;

                // Aux Assignment: When Aux Page is active, we hide the ListView of lines
                // and we only use line 1 from the page buffer, which holds the channel
                // line value (i.e. value of aux channel selected).  We combine the active
                // in Aux assignment logic using the InputLineSwitch instead, so user
                // can only select a single servo with input source
                if (_auxAssignActive == true)
                {
                    // Guards the SelectedSwitchChanged event raised by SetSelectedSwitch below;
                    // cleared again at the end of this block.
                    _auxInUpdate = true;
                    _lineList.Visibility = ViewStates.Gone;
                    _auxAssignLayout.Visibility = ViewStates.Visible;

                    // Get from single-line buffer
                    STRU_LINE line = _fwdPgmManager.Page.line[0].Copy();

                    // Channel Line
                    _channelLineLabel.Text = FwdMsg.Message(this.Resources, _fwdPgmManager.Page.pageTitleID);
                    // Line values are relative, so the absolute message ID is currentValue +
                    // minValue. For example, min 5 with current 2 shows message 7.
                    _channelLineValue.Text = FwdMsgPD.Message(this.Resources, line.currentValue + line.minValue);

                    // Compute SevoId from line value
                    int serIdAux = line.currentValue - 1;
                    // The servo index is currentValue - 1; for example, current 5 selects servo
                    // index 4, which BuildAuxChannelList labels "5". A current value of 0 gives
                    // -1, which the byte cast turns into 255.
                    IServo servo = ChannelUtils.GetServo((byte)serIdAux);

                    // Message 428 is looked up as it stands for the selector label.
                    _inputLineSwitch.SwitchLabel = FwdMsg.Message(this.Resources, 428);

                    // Without a servo record, the selector shows no source.
                    if (servo != null)
                    {
                        _inputLineSwitch.SetSelectedSwitch(servo.SourceId, true);
                    }
                    else
                    {
                        _inputLineSwitch.SetSelectedSwitch(DEVID.DEVID_NONE, true);
                    }

                    // Build list of channels for ListView aux selector
                    int selectedIdx = -1;
                    // selectedIdx stays -1 when the servo is filtered out of the list, and then no
                    // row is highlighted.
                    List<string> channelList = BuildAuxChannelList(serIdAux, ref selectedIdx);
                    StringListAdapter listAdapter = new StringListAdapter(this, channelList);
                    listAdapter.SetSelection(selectedIdx);

                    _auxAssignList.Adapter = listAdapter;

                    if (selectedIdx >= 0)
                    {
                        _auxAssignList.SetSelection(selectedIdx);
                    }

                    _auxInUpdate = false;
                }
                else
                {
                    _lineList.Visibility = ViewStates.Visible;
                    _auxAssignLayout.Visibility = ViewStates.Gone;
                }

                _StatusLayout.Visibility = ViewStates.Gone;

                MenuTitle = FwdMsg.Message(this.Resources, _fwdPgmManager.Page.pageTitleID);

                // Same root-page test as HandleBackButtonPress: the root shows the alternate
                // label, and deeper pages show Back.
                if (_fwdPgmManager.SessionParentPageID == 0 || (_fwdPgmManager.SessionParentPageID == _fwdPgmManager.Page.page))
                {
                    _BackBtn.Text = this.Resources.GetString(Resource.String.Untranslated_52);
                }
                else
                {
                    _BackBtn.Text = this.Resources.GetString(Resource.String.Back_Label);
                }

                // Read on every connected refresh.
                _deviceInfoText.Text = DeviceInfoString;
                LastSelected = 0;
            }
            else
            {
                // Not connected: the line adapter is dropped and only the status panel, with the
                // text the caller just set, and the Connect button remain.
                ConnectVisible = true;
                PrevVisible = false;
                NextVisible = false;
                _lineList.Adapter = null;

                _graphicImage.Visibility = ViewStates.Gone;
                _lineList.Visibility = ViewStates.Gone;
                _auxAssignLayout.Visibility = ViewStates.Gone;
                _StatusLayout.Visibility = ViewStates.Visible;

                MenuTitle = this.Resources.GetString(Resource.String.Forward_Programming);

                _BackBtn.Text = this.Resources.GetString(Resource.String.Untranslated_52);
            }
        }

        /// <summary>
        /// The high byte of typeID picks the device name message and the low byte becomes a hex
        /// variant suffix. For example, typeID 0x1203 with firmware 1.2.3 gives name message 18,
        /// then "-03 1.02.03". A variant of 0 adds no suffix, and dashes show before any init
        /// acknowledgement arrives.
        /// </summary>
        public string DeviceInfoString
        {
            get
            {
                STRU_FWD_INITACK initAck = _fwdPgmManager.DeviceInfo;
                if (initAck == null)
                {
                    return "----------";
                }

                int deviceTypeInt = (initAck.typeID >> 8) & 0xFF;
                int variantInt = (initAck.typeID) & 0xFF;
                string deviceTypeStr = FwdMsg.Message(this.Resources, deviceTypeInt);
                string variantStr = string.Empty;
                if (variantInt > 0)
                {
                    variantStr = string.Format("-{0:X2}", variantInt);
                }

                return string.Format("{0}{1} {2}.{3:D2}.{4:D2}",
                                     deviceTypeStr, variantStr, initAck.fwVerMajor, initAck.fwVerMinor, initAck.fwVerBuild);
            }
        }

        /// <summary>
        /// Looks up every view the screen uses. It also starts the aux layout hidden, limits the
        /// aux list to single choice, and picks the selector background for the current theme.
        /// </summary>
        private void FindControls()
        {
            _titleTextView = FindViewById<TextView>(Resource.Id.Title);
            _NavPrevLayout = FindViewById<LinearLayout>(Resource.Id.NavPrevLayout);
            _ConnectBtnLayout = FindViewById<FrameLayout>(Resource.Id.connectBtnLayout);
            _NavNextLayout = FindViewById<LinearLayout>(Resource.Id.NavNextLayout);
            _BackBtn = FindViewById<Button>(Resource.Id.BackButton);
            _PrevBtn = FindViewById<Button>(Resource.Id.NavPrevButton);
            _ConnectBtn = FindViewById<Button>(Resource.Id.connectButton);
            _NextBtn = FindViewById<Button>(Resource.Id.NavNextButton);
            _lineList = FindViewById<ListView>(Resource.Id.lineList);

            _auxAssignLayout = FindViewById<LinearLayout>(Resource.Id.auxAssignLayout);
            _auxAssignLayout.Visibility = ViewStates.Gone;
            _auxAssignList = FindViewById<ListView>(Resource.Id.auxAssignList);
            _auxAssignList.ChoiceMode = ChoiceMode.Single;

            _channelSelectableLayout = FindViewById<RelativeLayout>(Resource.Id.channelSelectableLayout);
            _channelLineLabel = FindViewById<TextView>(Resource.Id.channelLineLabel);
            _channelLineValue = FindViewById<TextView>(Resource.Id.channelLineValue);
            _inputLineSwitch = FindViewById<SwitchSelectorLightControl>(Resource.Id.inputLineSwitch);

            // The inner text view may be absent, so the background is only set when it is found.
            TextView spinnerText = _inputLineSwitch.FindViewById<TextView>(Resource.Id.AirWareSpinnerText);
            int spinnerRes = (Globals.Theme == AppTheme.Light) ? Resource.Drawable.spinner_background_orange : Resource.Drawable.spinner_background_orange_dark;
            spinnerText?.SetBackgroundResource(spinnerRes);

            _StatusLayout = FindViewById<RelativeLayout>(Resource.Id.StatusLayout);
            _StatusText = FindViewById<TextView>(Resource.Id.StatusText);
            _deviceInfoText = FindViewById<TextView>(Resource.Id.DeviceInfoLabel);
            _graphicImage = FindViewById<ImageView>(Resource.Id.GraphicImage);
        }

        /// <summary>
        /// Attaches view handlers, the seven manager events that OnDestroy detaches, the aux
        /// selector and channel handlers, and the global button stream. It relies on FindControls
        /// having filled every field.
        /// </summary>
        private void RegisterEventHandlers()
        {
            _BackBtn.Click += (s, args) => HandleBackButtonPress();
            _BackBtn.LongClick += (s, args) => HandleBackButtonLongPress();
            _PrevBtn.Click += (s, args) => HandlePrevButtonPress();
            _ConnectBtn.Click += (s, args) => HandleConnectButtonPress();
            _NextBtn.Click += (s, args) => HandleNextButtonPress();
            _lineList.ItemClick += (s, args) => HandleListItemClicked(args.Position);
            _fwdPgmManager.InTimerExpired += HandleInTimerExpire;
            _fwdPgmManager.OutTimerExpired += HandleOutTimerExpire;
            _fwdPgmManager.ConnectionEstablished += HandleConnectionEstablished;
            _fwdPgmManager.ConnectionTerminated += HandleConnectionTerminated;
            _fwdPgmManager.NewPageReceived += HandleNewPageReceived;
            _fwdPgmManager.FieldInfoReceived += HandleFieldInfoReceived;
            _fwdPgmManager.FieldValueUpdated += HandleFieldValueUpdated;

            _inputLineSwitch.SelectedSwitchChanged += (s, args) => HandleSelectionChanged();
            _channelSelectableLayout.Click += HandleAuxChannelClick;

            // Switch Button Observable
            _switchObservable = Globals.cpEvents.GetButonEventObservable()
                                            .Subscribe<ButtonClickEvent>(new Action<ButtonClickEvent>(SwitchEventChanged));
        }

        private IThrottleCut getThrottleCut()
        {
            IThrottleCut thrcut = Globals.CPCache.GetThrCut();
            return thrcut;
        }

        /// <summary>
        /// Reacts only to button events from the switch that blocked the last connect attempt, then
        /// retries the connection on the UI thread. The retry runs guif_motorIsOff again, which
        /// recomputes both remembered switch IDs.
        /// </summary>
        private void SwitchEventChanged(ButtonClickEvent click)
        {
            if (click.Button == DEVID.DEVID_NONE)
            {
                return;
            }

            if ((_cutSwitchID == DEVID.DEVID_NONE) && (_holdSwitchID == DEVID.DEVID_NONE))
            {
                return; // No cut switch, nothing to do 
            }

            if ((_cutSwitchID != click.Button) && (_holdSwitchID != click.Button))
            {
                return; // Not a cut switch, nothing to do
            }

            // The retry touches views, so it is posted to the UI synchronization context.
            Application.SynchronizationContext.Post(_ =>
            {
                SollazaLogger.WriteLine("EditActivity: SwitchEventChanged");
                // Re-Try device connection, now that Throttle Is Low
                // NOTE: Currently we retry if Switch is off (throttle hold off), or
                // if user pulls the throttle stick low.  We could also rely on timer loop, similar
                // to how Sticks UI handles the listening.

                _cutSwitchID = DEVID.DEVID_NONE; // Ensure this switch can't trigger connection again
                HandleConnectButtonPress();
                RefreshUi();
            }, null);
        }

        /// <summary>
        /// Builds exactly seven adapter items from the first seven page lines using Copy(), so the
        /// page buffer must hold at least seven lines. The page number is passed so the adapter can
        /// judge which lines are selectable.
        /// </summary>
        private IListAdapter GetLineListAdapter()
        {
            FwdPgmLine[] lines = new FwdPgmLine[7];
            for (int q = 0; q < lines.Length; q++)
            {
                lines[q] = new FwdPgmLine();
                lines[q].LineDetails = _fwdPgmManager.Page.line[q].Copy();
            }

            return new FwdPgmLineAdapter(this, lines, _fwdPgmManager.Page.page);
        }

        /// <summary>
        /// The reboot message is shown when the last jump targeted page 1. Otherwise the generic
        /// timeout text is shown, and the screen falls back to its disconnected layout if the
        /// manager is no longer connected.
        /// </summary>
        private void HandleOutTimerExpire(object sender, EventArgs e)
        {
            // Always dispatch to main thread, since other events are in other threads
            Application.SynchronizationContext.Post(_ =>
            {
                StatusText = _receiverRebooting ? this.Resources.GetString(Resource.String.Untranslated_63) :
                                                    this.Resources.GetString(Resource.String.Untranslated_57);
                RefreshUi();
            }, null);
        }

        /// <summary>
        /// Shows the in-timer message, then refreshes the screen.
        /// </summary>
        private void HandleInTimerExpire(object sender, EventArgs e)
        {
            // Always dispatch to main thread, since other events are in other threads
            Application.SynchronizationContext.Post(_ =>
            {
                StatusText = this.Resources.GetString(Resource.String.Untranslated_58);
                RefreshUi();
            }, null);
        }

        /// <summary>
        /// Receivers reporting a forward-programming version below 16 get a status warning; both
        /// paths refresh the screen.
        /// </summary>
        private void HandleConnectionEstablished(object sender, EventArgs e)
        {
            //CHECK Connection state, if OK, clear status
            if (_fwdPgmManager.DeviceInfo.rxFwdProgVersion >= 16)
            {
                RefreshUi();
            }
            else
            {
                StatusText = this.Resources.GetString(Resource.String.Untranslated_59);
                RefreshUi();
            }
        }

        /// <summary>
        /// Sets the terminated message; RefreshUi then shows the status panel if the UI state is no
        /// longer Connected.
        /// </summary>
        private void HandleConnectionTerminated(object sender, EventArgs e)
        {
            SollazaLogger.WriteLine("EditActivity: Connection Terminated");
            // Always dispatch to main thread, since other events are in other threads
            Application.SynchronizationContext.Post(_ =>
            {
                SollazaLogger.WriteLine("EditActivity: Connection Terminated, Refreshing");
                StatusText = this.Resources.GetString(Resource.String.Untranslated_60);
                RefreshUi();
            }, null);
        }

        /// <summary>
        /// Each new page clears the graphical image state, so only a graphical field on this page
        /// can show it again. The aux view is chosen by masking off the low four bits of the page
        /// number: for example, 0x7CA3 &amp; 0xFFF0 = 0x7CA0 matches. RefreshUi runs even when no
        /// page data arrived.
        /// </summary>
        private void HandleNewPageReceived(object sender, FwdPgmReturn e)
        {
            STRU_FWD_NEWPAGE data = ((STRU_FWD_NEWPAGE)e);

            if (data != null)
            {
                if (_graphicImage != null)
                {
                    _graphicalVariableId = -1;
                    _graphicalMinValue = 0;
                    _graphicImage.SetImageResource(0);
                    _graphicImage.Visibility = ViewStates.Gone;
                }

                _auxAssignActive = false;

                // AUX Assignment Logic:
                //  For devices with auxillary channel assignment (most), we
                //  want to have input source selection replace old logic for
                //  selecting channel type from list (i.e. Brake, AUX2, Gear, etc.).
                //  In this logic, we use [Aux_x Channel Selection] page, moving
                //  from T0 to T1 -> Aue Assignment.  On this page, channel 
                //  assignment is not available, so we use it only a input source
                //  selector for a single channel (Aux_1-8, etc.) that ends up 
                //  creating a channel with the displayed input source. 
                ushort page = (ushort)(data.page & 0xFFF0);
                if (page == 0x7CA0)
                {
                    // Hides page lines ListView, replacing with Input Source
                    _auxAssignActive = true;
                }
            }

            RefreshUi();
        }

        /// <summary>
        /// Only a field whose min/max range matches IsGraphicalList shows the image and records its
        /// ID and min. The picture itself is set later, when that field's value arrives.
        /// </summary>
        private void HandleFieldInfoReceived(object sender, FwdPgmReturn e)
        {
            STRU_FWD_FIELDINFO data = ((STRU_FWD_FIELDINFO)e);

            if (data != null)
            {
                if (IsGraphicalList(data.minValue, data.maxValue))
                {
                    _graphicImage.Visibility = ViewStates.Visible;
                    _graphicalVariableId = data.variableID;
                    _graphicalMinValue = data.minValue;
                }
            }

            RefreshUi();
        }

        /// <summary>
        /// For the graphical field, the absolute ID is min + current value; for example, 203 + 4 =
        /// 207. That ID and the receiver type are then mapped to a drawable. Values for other
        /// fields only trigger a refresh.
        /// </summary>
        private void HandleFieldValueUpdated(object sender, FwdPgmReturn e)
        {
            STRU_FWD_FIELDVALUE data = (STRU_FWD_FIELDVALUE)e;

            if (data != null)
            {
                if (_graphicalVariableId == data.variableID)
                {
                    int variableValue = _graphicalMinValue + data.currentValue;

                    SollazaLogger.WriteLine($"HandleFieldValue({variableValue}): {_graphicalMinValue}, {data.currentValue}, {_fwdPgmManager.ReceiverType}");

                    int drawableResId = FwdPgmId2ResMap.GetResource(variableValue, _fwdPgmManager.ReceiverType);
                    _graphicImage.SetImageResource(drawableResId);
                }
            }

            RefreshUi();
        }

        /// <summary>
        /// Walks channel indexes from 4 up to MaxChannelsSupported - 1 and keeps those whose masked
        /// axis type is 0 or has bit 3 or bit 4 set. selectedIdx is a position in the filtered
        /// list, not a channel index. For example, if channel 5 is filtered out, servo 6 lands at
        /// index 1.
        /// </summary>
        private List<string> BuildAuxChannelList(int selectedServo, ref int selectedIdx)
        {
            List<string> channelList = new List<string>();

            // AUX(1-8) Channel list - Start at AUX1
            int startChan = 4; // 4 is index for CH 5, aka Aux1

            for (int chan = startChan; chan < Globals.Features.MaxChannelsSupported; chan++)
            {
                IServo servo = ChannelUtils.GetServo((byte)chan);
                ushort axisType = _fwdPgmManager.GetAxis(servo);

                // Clears the _axisMask bits so they do not affect the filter below.
                axisType &= (ushort)~_axisMask;

                // Only filter for custom mix (Library)
                if ((axisType == 0) || ((axisType & 16) == 16) || ((axisType & 8) == 8))
                {
                    string channelName = ChannelNameUtils.GetFullName(this.Resources, servo);
                    string inputSource = String.Empty;

                    // If the source name lookup throws, the name for no source is shown instead.
                    try
                    {
                        inputSource = SwitchNameUtils.GetFullName(this.Resources, servo.SourceId, ScreenName.ChannelInput);
                    }
                    catch (System.Exception)
                    {
                        inputSource = SwitchNameUtils.GetFullName(this.Resources, IXInterface.Constants.DEVID.DEVID_NONE);
                    }


                    // Rows are numbered from 1, so channel index 4 shows as "5".
                    channelList.Add($"{chan + 1} {channelName}: {inputSource}");

                    if (chan == selectedServo)
                    {
                        selectedIdx = channelList.Count - 1;
                    }
                }
            }

            return channelList;
        }

        private void HandleSelectionChanged()
        {
            if (_auxAssignActive != true)
            {
                return;
            }

            if (_auxInUpdate == true)
            {
                return;
            }

            // For Aux Assignment, we only are using line[0] as "selected channel",
            // so we use its value to select the Servo (aka channel/aux) to update
            // by setting the input Source selection value.
            STRU_LINE line = _fwdPgmManager.Page.line[0];

            // Note: The line.currentValue (and other line fields) are relative offset values (i.e. min = 0), so the minimum
            // current value is 0.  This means for AUX assignment, we use the line value as an offset into the channel index;
            // that is, the currentValue -1 gives us the serIdAux, used for the ServoID row index in the DB.
            int serIdAux = line.currentValue - 1;

            // Uses the same currentValue - 1 index that RefreshUi used, so it saves the servo
            // shown on screen.
            IServo servo = ChannelUtils.GetServo((byte)serIdAux);

            if (servo != null)
            {
                servo.SourceId = _inputLineSwitch.SelectedSwitch;
                ChannelUtils.SaveServo(servo, serIdAux);
            }
        }

        private void HandleAuxChannelClick(object sender, EventArgs e)
        {
            STRU_LINE line = _fwdPgmManager.Page.line[0];
            string jsonOptions = JsonConvert.SerializeObject(line);

            Intent intentList = new Intent(this, typeof(FwdPgmListActivity));
            intentList.PutExtra(FwdPgmListActivity.LOAD_OPTIONS_JSON, jsonOptions);
            intentList.PutExtra(FwdPgmListActivity.LINE_INDEX, 0);
            StartActivity(intentList);
        }
    }
}

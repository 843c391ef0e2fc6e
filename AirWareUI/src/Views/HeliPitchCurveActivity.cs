/*
 * Runs a landscape Android screen that edits the helicopter pitch curves held in
 * Globals.CPCache.Helicopter: a spinner picks one of five curves, up to seven seek bars edit its Y
 * values, a switch toggles spline smoothing, and Add/Del buttons insert or remove a point at the
 * current stick position. The model is read once on create into _viewModel; every handler edits
 * that object, sets _viewModelDirty and calls WriteViewModel, which pushes the whole model back. A
 * channel monitor streams the stick position, which decides the nearest point, the segment the
 * stick lies in and which of Add or Del is shown. _curveUpdateInProgress mutes the seek bar and
 * spline handlers while UpdateActiveCurve fills the controls from the model, so loading a curve
 * does not write it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Threading;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;

using IXInterface;
using Constants = IXInterface.Constants;

using ModelLib;

using System.Reactive;
using System.Reactive.Linq;

using Shared;
using Shared.DataStructures;
using Shared.Events;
using IXInterface.SupportStructs;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    class HeliPitchCurveActivity : AirWareActivity
    {
        #region Controls
        private TextView _switchPositionLabel;
        private SevenPointCurveGraph _curveGraph;
        private Switch _expoEnabledSwitch;
        private AirWareSpinner _curveAirWareSpinner;
        private SwitchSelectorControl _switchSelector;

        /// <summary>
        /// One seek bar per curve point, in point order: index i edits Y value i of the active
        /// curve and sits inside _rowLayouts[i].
        /// </summary>
        private SingleSettingRowSeekBar[] _posSeekBars;
        /// <summary>
        /// Row containers for the seek bars; UpdateRowVisibilty shows only the first Points rows.
        /// </summary>
        private LinearLayout[] _rowLayouts;

        private LinearLayout _addDelLinearLayout;
        private Button _addButton;
        private Button _delButton;

        private FrameLayout _addButtonFrame;
        private FrameLayout _delButtonFrame;

        private TextView _curveText;
        private LinearLayout _throttleCurveLinearLayout3;
        #endregion

        #region Member Variables


        /// <summary>
        /// Percent values that each seek bar's reset button restores. There is one array for all
        /// curves, and add and delete shift its entries along with the curve points, so a reset
        /// brings back the value tied to the point that now occupies that slot.
        /// </summary>
        private int[] _defaultSeekBarValues = new int[] { 0, 25, 50, 75, 100, 0, 0 };
        /// <summary>
        /// Starts true but ApplySettingsFromCP clears it right after loading; WriteViewModel writes
        /// to the cache only while it is set.
        /// </summary>
        private bool _viewModelDirty = true;

        private IDisposable _channelMonitorObservable;
        private IXInterface.Model.IThrottlePitchCurve _viewModel;
        /// <summary>
        /// Last stick position reported by the channel monitor, in the same raw units as the curve
        /// X values.
        /// </summary>
        private short _curStickPos;

        /// <summary>
        /// Index of the last point whose X is at or below the stick; stays 0 when the stick is left
        /// of every point.
        /// </summary>
        private int _afterPoint = 0;
        /// <summary>
        /// Index of a point within 50 raw units of the stick, or -1 when none is that close.
        /// </summary>
        private int _nearPoint = -1;
        /// <summary>
        /// Add and Del visibility, recomputed by UpdateChannelMonitorData and applied by
        /// UpdateRowVisibilty.
        /// </summary>
        private bool _hideAdd = true;
        private bool _hideDel = true;

        /// <summary>
        /// Set while controls are filled from the model so HandleSeekbarChange and
        /// HandleExpoEnabled ignore the resulting change events.
        /// </summary>
        private bool _curveUpdateInProgress = false;
        /// <summary>
        /// True while a stick update is queued on the UI thread, so at most one such update is
        /// pending at a time.
        /// </summary>
        private bool _updateActive;

        /// <summary>
        /// Converts curve Y values in the raw -2047..2047 range to the 0..100 percent of the seek
        /// bars: Transform is used when loading a curve into the bars and InvTransform when writing
        /// bar values back.
        /// </summary>
        private ScaleMap _stickToPercentScaleMap = new ScaleMap
        {
            ToMin = 0,
            ToMax = 100,
            FromMin = -2047,
            FromMax = 2047
        };


        private IObservable<FlightModeEvent> _flightModeChangedObservable;
        private ModelLib.GenericModel.Model _selectedModel;

        private IDisposable subscription;
        private IDisposable buttonObservableSubscription;

        /// <summary>
        /// Maps flight mode display names to curve indices 0..4; the spinner's SelectedItem.Value
        /// is used directly as the index into _viewModel.Curve.
        /// </summary>
        private Dictionary<string, int> curveOptions = new Dictionary<string, int>();

        /// <summary>
        /// One subscription per seek bar, disposed in OnDestroy.
        /// </summary>
        private IDisposable[] posSeekBarObservable;
        private IDisposable _switchSubscription;
        private IDisposable _apSubscription;

        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Curve index given back to a switch position when its curve is unassigned from it; it is
        /// the index of the fifth curveOptions entry.
        /// </summary>
        private static readonly byte DefaultCurveIdx = 4;
        #endregion

        #region OnCreate
        /// <summary>
        /// Setup order matters: curveOptions must exist before FindControls hands it to the
        /// spinner, and the model is applied before RegisterEventHandlers, so the initial control
        /// values do not fire the change handlers.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            // Without the splash having started, the activity stops here with no layout and no
            // subscriptions; OnDestroy copes with that through its null checks.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.HeliPitchCurveActivity);

            curveOptions = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.DisplayFM_H), 0 },
               { Resources.GetString(Resource.String.DisplayFM_N), 1 },
               { Resources.GetString(Resource.String.DisplayFM_1), 2},
               { Resources.GetString(Resource.String.DisplayFM_2), 3 },
               { Resources.GetString(Resource.String.DisplayFM_3), 4 },
            };
            FindControls();
            ApplySettingsFromCP();

            RegisterEventHandlers();
            SubscribeToChannelMonitorForChannel();
            DisableCurveOption();

            UpdateSwitchSelectorText();
        }

        /// <summary>
        /// Relabels the switch selector for the helicopter only when the heli pitch switch is the
        /// one selected.
        /// </summary>
        private void UpdateSwitchSelectorText()
        {            
            if (_switchSelector.SelectedSwitch == Constants.DEVID.DEVID_SWTCH_HELI_PITCH)
            {
                _switchSelector.UpdateLableTextForHeli();
            }
        }
        private void DisableCurveOption()
        {
        }

        /// <summary>
        /// Looks up every control once; the graph's X and Y axes are both set to 0..100 percent to
        /// match the seek bar scale.
        /// </summary>
        private void FindControls()
        {
            _switchPositionLabel = FindViewById<TextView>(Resource.Id.HeliPitchCurveSwitchPosition);
            _curveGraph = FindViewById<SevenPointCurveGraph>(Resource.Id.HeliPitchCurveGraph);
            _curveGraph.MinYPercentValue = 0;
            _curveGraph.MaxYPercentValue = 100;
            _curveGraph.MinXPercentValue = 0;
            _curveGraph.MaxXPercentValue = 100;
            _expoEnabledSwitch = FindViewById<Switch>(Resource.Id.expoEnabledSwitch);
            _curveText = FindViewById<TextView>(Resource.Id.curveText);
            _throttleCurveLinearLayout3 = FindViewById<LinearLayout>(Resource.Id.throttleCurveLinearLayout3);

            _curveAirWareSpinner = FindViewById<AirWareSpinner>(Resource.Id.curveAirWareSpinner);
            _curveAirWareSpinner.SetOptions(curveOptions, true);

            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.switchSelector);
            Utils.MakeViewClickable(_switchSelector, false);


            _posSeekBars = GetSeekbars();
            _rowLayouts = GetRowLayouts();

            _addDelLinearLayout = FindViewById<LinearLayout>(Resource.Id.throttleCurveButtonLayout);
            _addButton = FindViewById<Button>(Resource.Id.AddPtButton);
            _delButton = FindViewById<Button>(Resource.Id.DelPtButton);
            _addButtonFrame = FindViewById<FrameLayout>(Resource.Id.AddPtButtonFrame);
            _delButtonFrame = FindViewById<FrameLayout>(Resource.Id.DelPtButtonFrame);
        }

        /// <summary>
        /// The order of the IDs sets each bar's index, which must match the curve point index;
        /// FindViewById is passed as a method group to look up each one.
        /// </summary>
        private SingleSettingRowSeekBar[] GetSeekbars()
        {
            return new int[]
            {
                Resource.Id.throttleCurveSeekBar1,
                Resource.Id.throttleCurveSeekBar2,
                Resource.Id.throttleCurveSeekBar3,
                Resource.Id.throttleCurveSeekBar4,
                Resource.Id.throttleCurveSeekBar5,
                Resource.Id.throttleCurveSeekBar6,
                Resource.Id.throttleCurveSeekBar7,
            }.Select(FindViewById<SingleSettingRowSeekBar>).ToArray();
        }

        private LinearLayout[] GetRowLayouts()
        {
            return new int[]
            {
                Resource.Id.Row1,
                Resource.Id.Row2,
                Resource.Id.Row3,
                Resource.Id.Row4,
                Resource.Id.Row5,
                Resource.Id.Row6,
                Resource.Id.Row7
            }.Select(FindViewById<LinearLayout>).ToArray();
        }

        /// <summary>
        /// Loads the pitch curve model, shows the first curve, forces the condition switch to the
        /// heli pitch switch, then lets the switch selector confirm it. If the selector picks a
        /// different switch, the model takes that one and is marked dirty.
        /// </summary>
        private void ApplySettingsFromCP()
        {
            _viewModel = GetViewModel();
            _viewModelDirty = false;

            _curveAirWareSpinner.SetSelectedItem(0, true);

            if (_viewModel.ConditionId != Constants.DEVID.DEVID_SWTCH_HELI_PITCH)
            {
                _viewModel.ConditionId = Constants.DEVID.DEVID_SWTCH_HELI_PITCH;   
            }
            
            // Must run before InitializeSubscriptions, since the flight mode callback reads the
            // _selectedModel set here.
            UpdateSelectedModelText();
            InitializeSubscriptions();
            // SetSelectedSwitch returns the switch it actually selected, which may differ from the
            // one requested.
            var updatedSwitch = _switchSelector.SetSelectedSwitch(_viewModel.ConditionId);
            if (updatedSwitch != _viewModel.ConditionId)
            {
                _viewModel.ConditionId = updatedSwitch;
                _viewModelDirty = true;
            }

            _curveUpdateInProgress = true;
            UpdateForSelectedSwitch();
            UpdateActiveCurve();
            _curveUpdateInProgress = false;

            // UpdateForSelectedSwitch may already have written and cleared the flag, so this write
            // happens only if something is still pending.
            if(_viewModelDirty)
            {
                WriteViewModel();
            }
        }

        private IThrottlePitchCurve GetViewModel()
        {
            return Globals.CPCache.Helicopter.GetPitCurve();
        }

        /// <summary>
        /// Writes the whole model to the cache only when dirty, then clears the flag; a second call
        /// with no change in between writes nothing.
        /// </summary>
        private void WriteViewModel()
        {
            if (_viewModelDirty)
            {
                Globals.CPCache.Helicopter.SetPitCurve(_viewModel);
                _viewModelDirty = false;
            }
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Wires every control to its handler. Each of them reads the active curve from the spinner
        /// at the moment it runs, so changing the spinner retargets all later edits.
        /// </summary>
        private void RegisterEventHandlers()
        {
            _curveAirWareSpinner.ItemSelected += delegate
            {
                UpdateActiveCurve();
                UpdateSwitchSelectorText(); 
            };
            _switchSubscription = Observable.FromEventPattern(
                handler => _switchSelector.SelectedSwitchChanged += handler,
                handler => _switchSelector.SelectedSwitchChanged -= handler
            ).Subscribe(_ => {
                    UpdateForSelectedSwitch();
                    UpdateSwitchSelectorText();
            });
            _apSubscription = Observable.FromEventPattern(
                handler => _switchSelector.ActivePositionsChanged += handler,
                handler => _switchSelector.ActivePositionsChanged -= handler
            ).Subscribe(_ => HandleActivePositionsChanged());
            // Hardware button events may arrive off the UI thread; OnButtonEvent moves its work
            // onto it.
            buttonObservableSubscription = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);

            _expoEnabledSwitch.CheckedChange += (sender, args) => HandleExpoEnabled(args.IsChecked);
            posSeekBarObservable = new IDisposable[_posSeekBars.Length];
            
            for (var i = 0; i < _posSeekBars.Length; i++)
            {
                // Every bar feeds the same handler, which rereads all bars rather than only the
                // one that moved.
                posSeekBarObservable[i] = _posSeekBars[i].FirstValueContinuousObservable.Subscribe(newValue => HandleSeekbarChange());
            }

            // Each reset lambda reads _defaultSeekBarValues when clicked, not when registered, so
            // entries shifted by add or delete are honoured.
            _posSeekBars[0].ResetClicked += (sender, args) =>
            {
                _posSeekBars[0].FirstValue = _defaultSeekBarValues[0];
            };
            _posSeekBars[1].ResetClicked += (sender, args) =>
            {
                _posSeekBars[1].FirstValue = _defaultSeekBarValues[1];
            };
            _posSeekBars[2].ResetClicked += (sender, args) =>
            {
                _posSeekBars[2].FirstValue = _defaultSeekBarValues[2];

            };
            _posSeekBars[3].ResetClicked += (sender, args) =>
            {
                _posSeekBars[3].FirstValue = _defaultSeekBarValues[3];

            };
            _posSeekBars[4].ResetClicked += (sender, args) =>
            {
                _posSeekBars[4].FirstValue = _defaultSeekBarValues[4];
            };
            _posSeekBars[5].ResetClicked += (sender, args) =>
            {
                _posSeekBars[5].FirstValue = _defaultSeekBarValues[5];
            };
            _posSeekBars[6].ResetClicked += (sender, args) =>
            {
                _posSeekBars[6].FirstValue = _defaultSeekBarValues[6];
            };

            _addButton.Click += (sender, args) => HandleAddBtnClicked();
            _delButton.Click += (sender, args) => HandleDelBtnClicked();
        }        

        #endregion

        #region Subscriptions & Analog monitor

        private void InitializeSubscriptions()
        {
            SubscribeToFlightMode();
        }

        /// <summary>
        /// Looks up the current position of the heli pitch switch and shows the selected model's
        /// display name for it, or a blank label if the model has no name for that position.
        /// </summary>
        private void UpdateSelectedModelText()
        {
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            var currentFlightMode = Globals.ixCp.GetDevicePosition(Constants.DEVID.DEVID_SWTCH_HELI_PITCH);
            if (_selectedModel.FlightModeDisplayName.ContainsKey(currentFlightMode))
            {
                _switchPositionLabel.Text = _selectedModel.FlightModeDisplayName[currentFlightMode];
            }
            else
            {
                _switchPositionLabel.Text = string.Empty;
            }
        }

        /// <summary>
        /// Disposes any earlier subscription first so repeated calls do not stack callbacks. Each
        /// flight mode event is posted to the application's synchronization context before the
        /// label is touched.
        /// </summary>
        private void SubscribeToFlightMode()
        {
            subscription?.Dispose();
            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();

            subscription = _flightModeChangedObservable.Subscribe(flightModeEvent =>
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    if (_selectedModel.FlightModeDisplayName.ContainsKey(flightModeEvent.FlightMode))
                    {
                        _switchPositionLabel.Text = _selectedModel.FlightModeDisplayName[flightModeEvent.FlightMode];
                    }
                    else
                    {
                        _switchPositionLabel.Text = string.Empty;
                    }
                }, null);
            });
        }
        /// <summary>
        /// Reacts only to the button that is the currently selected switch, then moves the spinner
        /// to that switch's position on the UI thread.
        /// </summary>
        private void OnButtonEvent(Shared.Events.ButtonClickEvent buttonClick)
        {
            if (buttonClick.Button == _switchSelector.SelectedSwitch)
            {
                RunOnUiThread(UpdatePosLabelForSwitch);
            }
        }

        /// <summary>
        /// The channel minus DEVID_INC_MIX_3 is 0, so this always uses analog monitor 0.
        /// </summary>
        private void SubscribeToChannelMonitorForChannel()
        {
            var channel = Constants.DEVID.DEVID_INC_MIX_3;
            var analogMonitor = AnalogMonitorUtils.GetMonitor((byte)(channel - Constants.DEVID.DEVID_INC_MIX_3));

            _channelMonitorObservable?.Dispose();
            // Unchanged positions are dropped. The near and after points are computed at once on
            // the monitor's callback, while the graph and rows are updated on the UI thread, and
            // positions that arrive while an update is queued are skipped because the queued
            // update reads the latest _curStickPos when it runs.
            _channelMonitorObservable = analogMonitor.AnalogValueObservable.Subscribe(data =>
            {
                if(_curStickPos != data.StickPosition)
                {
                    UpdateChannelMonitorData(data.StickPosition);

                    if (_updateActive) return;
                    _updateActive = true;
                    RunOnUiThread(() =>
                    {
                        _curveGraph.SetStickPosition(_curStickPos);
                        UpdateRowVisibilty();
                        _updateActive = false;
                    });            
                }
               
            });
        }

        #endregion

        #region Helper methods
        /// <summary>
        /// Finds the point near the stick and the segment it lies in, then decides Add and Del.
        /// Example with X values -2047, -1000, 0, 1000, 2047: with the stick at 500 no point is
        /// within 50, _afterPoint is 2, and 500 lies between 0+70 and 1000-70, so Add shows. With
        /// the stick at 20, _nearPoint is 2 and Del shows.
        /// </summary>
        private void UpdateChannelMonitorData(int stickPosition)
        {
            _curStickPos = (short)stickPosition;
            int activeCurve = _curveAirWareSpinner.SelectedItem.Value;
            var points = _viewModel.Curve[activeCurve].Points;

            _nearPoint = -1;
            _afterPoint = 0;
            for (int i = 0; i < points; ++i)
            {
                if (_curStickPos >= (_viewModel.Curve[activeCurve].XValues[i] - 50) &&
                    _curStickPos <= (_viewModel.Curve[activeCurve].XValues[i] + 50) )
                {
                    _nearPoint = i;
                }
                if(_curStickPos >= _viewModel.Curve[activeCurve].XValues[i])
                {
                    _afterPoint = i;
                }
            }
            _hideAdd = true;
            _hideDel = true;
            // Add needs no nearby point, fewer than seven points, a stick that is not past the
            // last point, and a clear 70-unit margin from both ends of its segment.
            if (_nearPoint == -1 && points < 7 && (_afterPoint + 1) < points)
            {
                if (_curStickPos > (_viewModel.Curve[activeCurve].XValues[_afterPoint] + 70) &&
                    _curStickPos < (_viewModel.Curve[activeCurve].XValues[_afterPoint + 1] - 70) )
                {
                    _hideAdd = false;
                }
            }
            else if(_nearPoint != -1 && points > 3 && (_nearPoint + 1) < points && _nearPoint > 0)
            {
                _hideDel = false;
            }
        }

        /// <summary>
        /// Single needs exactly one curveOptions entry whose value equals the switch position, so a
        /// position outside 0..4 throws.
        /// </summary>
        private void UpdatePosLabelForSwitch()
        {            
            if (_switchSelector.SelectedSwitch == Constants.DEVID.DEVID_SWTCH_HELI_PITCH)
            {
                _curveAirWareSpinner.SetSelectedItem(curveOptions.Single(x => x.Value == _switchSelector.Position), true);
            }
            else
            {
                _curveAirWareSpinner.SetSelectedItem(curveOptions.Single(x => x.Value == _switchSelector.Position), true);
            }
        }

        /// <summary>
        /// Loads the spinner's curve into the controls: which switch positions use it, the spline
        /// switch, one seek bar per point, the graph, then row visibility. Bars beyond Points keep
        /// stale values but their rows are hidden.
        /// </summary>
        private void UpdateActiveCurve()
        {
            _curveUpdateInProgress = true;

            int activeCurve = _curveAirWareSpinner.SelectedItem.Value;
            var points = _viewModel.Curve[activeCurve].Points;

            var toggleSwitchResourceIds = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(_switchSelector.SelectedSwitch);
            var activePositions = new List<int>();
            // A position counts as active when the selected switch has a toggle whose mapped
            // position equals the active curve index and AssignedCurve maps that position to this
            // curve.
            foreach (var toggleResourceId in toggleSwitchResourceIds)
            {
                if (SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping.ContainsKey(toggleResourceId) &&
                    activeCurve == SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping[toggleResourceId])
                {
                    for (var idx = 0; idx < _viewModel.AssignedCurve.Length; idx++)
                    {
                        if (_viewModel.AssignedCurve[idx] == activeCurve)
                        {
                            activePositions.Add(idx);
                        }
                    }
                }
            }
            _switchSelector.ActivePositions = activePositions.ToArray();          
            
            _expoEnabledSwitch.Checked = _viewModel.Curve[activeCurve].SplineActive;
            for (var i = 0; i < points; ++i)
            {
                _posSeekBars[i].FirstValue = _stickToPercentScaleMap.Transform(_viewModel.Curve[activeCurve].YValues[i]);
            }
            _curveGraph.SetCurve(_viewModel.Curve[activeCurve].ToSupportCurve());

            UpdateRowVisibilty();

            _curveUpdateInProgress = false;
        }


        /// <summary>
        /// A selected switch of 0 hides every row and the Add/Del layout. The Add and Del frames
        /// use Invisible rather than Gone, so they keep their space in the layout.
        /// </summary>
        private void UpdateRowVisibilty()
        {
            int activeCurve = _curveAirWareSpinner.SelectedItem.Value;
            var points = _viewModel.Curve[activeCurve].Points;

            if ((int)_switchSelector.SelectedSwitch == 0)
                points=0;

            for (var i = 0; i < _rowLayouts.Length; i++)
            {
                _rowLayouts[i].Visibility = i < points ? ViewStates.Visible : ViewStates.Gone;
            }
            for (var i = 0; i < _posSeekBars.Length; i++)
            {
                // Highlights only the seek bar of the point near the stick; with _nearPoint at -1
                // no label is highlighted.
                _posSeekBars[i].HighlightLabel = _nearPoint == i;
            }
            _addDelLinearLayout.Visibility = (points == 0) ? ViewStates.Gone : ViewStates.Visible;
            _addButtonFrame.Visibility = _hideAdd ? ViewStates.Invisible : ViewStates.Visible;
            _delButtonFrame.Visibility = _hideDel ? ViewStates.Invisible : ViewStates.Visible;
        }


        #endregion
        #region Event handler methods
        /// <summary>
        /// Copies the chosen switch into the model's condition, moves the spinner to the curve for
        /// the switch's position, refreshes the rows and writes any change.
        /// </summary>
        private void UpdateForSelectedSwitch()
        {
            var selectedSwitch = _switchSelector.SelectedSwitch;
            if (_viewModel.ConditionId != selectedSwitch)
            {
                _viewModel.ConditionId = selectedSwitch;
                _viewModelDirty = true;
            }
            if ((int)selectedSwitch == (int)Constants.DEVID.DEVID_SWITCHGRP_AIRPLANE_STANDARD_NORMAL_POSITIVE)
            {
                _curveAirWareSpinner.SetSelectedItem(1, true);
            }
            UpdatePosLabelForSwitch();
            UpdateRowVisibilty();
            WriteViewModel();
        }

        /// <summary>
        /// Syncs AssignedCurve with the selector's active positions for the active curve. Example:
        /// with curve 2 active and positions {0, 1} checked, positions 0 and 1 become 2, a position
        /// that was 2 but is now unchecked becomes 4, and positions assigned to other curves stay
        /// as they are.
        /// </summary>
        private void HandleActivePositionsChanged()
        {
            var activeCurve = _curveAirWareSpinner.SelectedItem.Value;
            var toggleSwitchResourceIds = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(_switchSelector.SelectedSwitch);
            var activePositions = _switchSelector.ActivePositions;
            foreach (var toggleResourceId in toggleSwitchResourceIds)
            {
                if (SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping.ContainsKey(toggleResourceId))
                {
                    var position = SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping[toggleResourceId];
                    if (activePositions.Contains(position))
                    {
                        _viewModel.AssignedCurve[position] = (byte)activeCurve;
                        _viewModelDirty = true;
                    }
                    else if (_viewModel.AssignedCurve[position] == activeCurve)
                    {
                        _viewModel.AssignedCurve[position] = DefaultCurveIdx;
                        _viewModelDirty = true;
                    }
                }
            }
            WriteViewModel();
        }

        /// <summary>
        /// Rebuilds every Y value of the active curve from the bars. A bar at 75 percent goes
        /// through InvTransform and is truncated to short, and each change writes to the cache at
        /// once.
        /// </summary>
        private void HandleSeekbarChange()
        {
            if (_curveUpdateInProgress)
            {
                return;
            }

            int activeCurve = _curveAirWareSpinner.SelectedItem.Value;
            for (var i = 0; i < _viewModel.Curve[activeCurve].Points; ++i)
            {
                _viewModel.Curve[activeCurve].YValues[i] = (short)_stickToPercentScaleMap.InvTransform(_posSeekBars[i].FirstValue);
                _viewModelDirty = true;
            }
            _curveGraph.SetCurve(_viewModel.Curve[activeCurve].ToSupportCurve());
            WriteViewModel();
        }

        /// <summary>
        /// Stores the spline flag for the active curve and redraws it; events raised while the
        /// curve is being loaded are ignored.
        /// </summary>
        private void HandleExpoEnabled(bool isChecked)
        {
            if (_curveUpdateInProgress)
            {
                return;
            }

            int activeCurve = _curveAirWareSpinner.SelectedItem.Value;
            _viewModel.Curve[activeCurve].SplineActive = isChecked;
            _viewModelDirty = true;
            _curveGraph.SetCurve(_viewModel.Curve[activeCurve].ToSupportCurve());
            WriteViewModel();
        }

        /// <summary>
        /// Checks again the conditions that showed Add, since the stick may have moved after the
        /// button appeared, then inserts a point at _afterPoint + 1. Example with five points and
        /// _afterPoint 2: slots 6, 5 and 4 take the values of 5, 4 and 3, the new point goes into
        /// slot 3, and Points becomes 6.
        /// </summary>
        private void HandleAddBtnClicked()
        {
            int activeCurve = _curveAirWareSpinner.SelectedItem.Value;
            var curve = _viewModel.Curve[activeCurve].ToSupportCurve();
            byte totalPoints = curve.Points;

            int max = 7;
            if (totalPoints >= max || _nearPoint != -1 || _afterPoint < 0 || _afterPoint >= (totalPoints - 1))
            {
                return;
            }

            // Move point values up one space
            int nearPointUI = _afterPoint + 1;

            for (var i = (max - 1); i > nearPointUI; i--)
            {
                curve.X[i] = curve.X[i - 1];
                curve.Y[i] = curve.Y[i - 1];
                _defaultSeekBarValues[i] = _defaultSeekBarValues[i - 1];
            }

            // The new point sits at the stick position; the graph supplies its Y value through the
            // ref argument, and the reset value stores it as a percent.
            curve.X[nearPointUI] = _curStickPos;
            int yValue = 0;
            _curveGraph.GetPointForStickPosition(_curStickPos, ref yValue);
            curve.Y[nearPointUI] = (short)yValue;
            _defaultSeekBarValues[nearPointUI] = _stickToPercentScaleMap.Transform(yValue);
            curve.Points = (byte)(totalPoints + 1);

            _viewModel.Curve[activeCurve].FromSupportCurve(curve);
            _viewModelDirty = true;
            WriteViewModel();
            // Recomputes near and after against the new point before reloading, so the stick now
            // counts as near the inserted point.
            UpdateChannelMonitorData(_curStickPos);
            UpdateActiveCurve();
        }

        /// <summary>
        /// Removes the point near the stick by shifting later slots down one. Example with five
        /// points and _nearPoint 2: slots 2 to 5 take the values of 3 to 6, slot 6 is zeroed, and
        /// Points becomes 4.
        /// </summary>
        private void HandleDelBtnClicked()
        {
            int activeCurve = _curveAirWareSpinner.SelectedItem.Value;
            var curve = _viewModel.Curve[activeCurve].ToSupportCurve();
            byte totalPoints = curve.Points;

            int max = 7;
            // Any curve with 3 or fewer points is rejected here. Deleting is only offered when
            // there are more than 3 points.
            if (totalPoints <= 3 || _nearPoint <= 0 || _nearPoint >= (totalPoints - 1))
            {
                return;
            }

            // Move point values down one space
            int nearPointUI = _nearPoint;
            for (var i = nearPointUI; i < max - 1; i++)
            {
                curve.X[i] = curve.X[i + 1];
                curve.Y[i] = curve.Y[i + 1];
                _defaultSeekBarValues[i] = _defaultSeekBarValues[i + 1];
            }
            curve.X[max - 1] = 0;
            curve.Y[max - 1] = 0;
            curve.Points = (byte)(totalPoints - 1);
            // The support curve's ShowCurved flag is set before it is copied back into the model.
            curve.ShowCurved = true;
            _viewModel.Curve[activeCurve].FromSupportCurve(curve);
            _viewModelDirty = true;
            WriteViewModel();
            UpdateChannelMonitorData(_curStickPos);
            UpdateActiveCurve();
        }
        #endregion

        /// <summary>
        /// Disposes every subscription; each is null-checked because OnCreate may have returned
        /// before any of them existed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _channelMonitorObservable?.Dispose();
            subscription?.Dispose();
            buttonObservableSubscription?.Dispose();
            _switchSelector?.UnsubscribeSwitchEvent();
            _switchSubscription?.Dispose();
            _apSubscription?.Dispose();
            if (posSeekBarObservable != null)
            {
                foreach (IDisposable tempVar in posSeekBarObservable)
                {
                    if (tempVar != null)
                        tempVar.Dispose();
                }
            }
        }
    }
}

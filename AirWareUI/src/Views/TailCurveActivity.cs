/*
 * Lets the user edit a set of up-to-seven-point curves read from
 * Globals.CPCache.Helicopter.GetTailCurve, and pushes the model back with SetTailCurve whenever an
 * edit sets the dirty flag. A spinner picks the curve being edited. When the selected switch is
 * DEVID_FLIGHT_MODE, the switch selector's position takes the spinner's place, and every handler
 * repeats that same index resolution. Seven seek bars show the curve's Y values converted from
 * stick units to percent, and the graph redraws the same curve. A stick-position stream works out
 * which point the stick is near or just past, and that drives row highlighting and the add/delete
 * buttons. _curveUpdateInProgress keeps seek-bar and expo handlers from writing back while the UI
 * is being filled from the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

using Newtonsoft.Json;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Views;

using AndroidX.Fragment.App;

using IXInterface;
using IXInterface.Constants;
using IXInterface.Model;
using IXInterface.SupportStructs;

using Shared;
using Shared.Events;
using Shared.DataStructures;

using ModelLib.GenericModel;

using AirWare.UI;
using AirWare.UI.Util;
using AirWare.UI.Controls;
using AirWare.UI.BaseClass;

using Microsoft.AppCenter.Analytics;

using Xamarin.Essentials;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TailCurveActivity : AirWareActivity
    {
        private TextView _switchPositionLabel;
        private SevenPointCurveGraph _curveGraph;
        private Switch _expoEnabledSwitch;
        private AirWareSpinner _curveAirWareSpinner;
        private SwitchSelectorControl _switchSelector;
        /// <summary>
        /// Index i edits the Y value of curve point i, so the order here must match the curve's
        /// point order.
        /// </summary>
        private SingleSettingRowSeekBar[] _posSeekBars;
        private LinearLayout[] _rowLayouts;
        private IDisposable _channelMonitorObservable;
        private IDisposable subscription;
        private LinearLayout _addDelLinearLayout;
        private Button _addButton;
        private Button _delButton;
        private FrameLayout _addButtonFrame;
        private FrameLayout _delButtonFrame;
        private CheckBox _advancedCheckbox;
        private RelativeLayout _advancedLayout;
        private IThrottlePitchCurve _viewModel;
        /// <summary>
        /// True when _viewModel holds edits not yet sent through SetTailCurve; WriteViewModel
        /// writes only when this is set and then clears it.
        /// </summary>
        private bool _viewModelDirty = true;
        /// <summary>
        /// Latest stick position in raw stick units, stored by UpdateChannelMonitorData.
        /// </summary>
        private short _curStickPos;
        /// <summary>
        /// Index of the last curve point whose X is at or below the stick position, or 0 when none
        /// is; HandleAddBtnClicked inserts just after it.
        /// </summary>
        private int _afterPoint;
        /// <summary>
        /// While true, HandleSeekbarChange and HandleExpoEnabled return at once, so filling
        /// controls from the model is not taken as a user edit.
        /// </summary>
        private bool _curveUpdateInProgress;
        private IObservable<FlightModeEvent> _flightModeChangedObservable;
        private ModelLib.GenericModel.Model _selectedModel;
        private IDisposable buttonEventSubscription;
        /// <summary>
        /// Values each seek bar's reset button restores; add and delete shift entries along with
        /// the curve points so each reset value stays with its point.
        /// </summary>
        private int[] _defaultSeekBarValues = { 50, 50, 50, 50, 50, 0, 0 };
        private IDisposable[] posSeekBarObservable;
        /// <summary>
        /// Set while a graph and row refresh is queued on the UI thread, so further stick samples
        /// do not queue more; the queued work clears it.
        /// </summary>
        private bool _updateActive;
        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Index of a curve point within 50 stick units of the stick, or -1; when several match,
        /// the last one wins.
        /// </summary>
        private int _nearPoint = -1;
        /// <summary>
        /// Curve index given to a switch position when it is taken off the curve being edited.
        /// </summary>
        private static readonly byte DefaultCurveIdx = (byte)CurveIdx.IDX_5_EXPO;
        /// <summary>
        /// Both flags are recomputed by UpdateChannelMonitorData; when set, the button frame is
        /// hidden and the click handler returns without changes.
        /// </summary>
        private bool _hideAdd = true;
        private bool _hideDel = true;

        /// <summary>
        /// Spinner entries map a display key to curve index 0 to 3.
        /// </summary>
        Dictionary<string, int> curveOptions = new Dictionary<string, int>
        {
            {"0",0},
            {"1",1},
            {"2",2},
            {"3",3}
        };
        /// <summary>
        /// Converts between raw stick units (-2047 to 2047) and the 0 to 100 percent the seek bars
        /// show: Transform goes stick to percent, InvTransform goes back.
        /// </summary>
        private ScaleMap _stickToPercentScaleMap = new ScaleMap
        {
            ToMax = 100,
            ToMin = 0,
            FromMax = 2047,
            FromMin = -2047
        };

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without a started splash the activity returns before loading a layout, so nothing
            // below runs.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.TailCurveActivity);

            // Order matters: controls must exist before ApplySettingsFromCP fills them, and
            // handlers and the stick monitor read _viewModel, which ApplySettingsFromCP loads.
            FindControls();
            ApplySettingsFromCP();
            RegisterEventHandlers();
            SubscribeToChannelMonitorForChannel();
            // We set pos label befoire updating flight mode here so we can first see 'unknown' as feedback
            // then we switch to a real label once we receive correct data
            UpdatePosLabelForSwitch();

        }

        private void FindControls()
        {
            _switchPositionLabel = FindViewById<TextView>(Resource.Id.ThrottleCurveSwitchPosition);
            _curveGraph = FindViewById<SevenPointCurveGraph>(Resource.Id.throttleCurveGraph);
            // Both graph axes use percent, the same scale as the seek bars.
            _curveGraph.MinYPercentValue = 0;
            _curveGraph.MaxYPercentValue = 100;
            _curveGraph.MinXPercentValue = 0;
            _curveGraph.MaxXPercentValue = 100;
            _expoEnabledSwitch = FindViewById<Switch>(Resource.Id.expoEnabledSwitch);
            _curveAirWareSpinner = FindViewById<AirWareSpinner>(Resource.Id.curveAirWareSpinner);
            _curveAirWareSpinner.SetOptions(curveOptions, true);
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.switchSelector);
            _posSeekBars = GetSeekbars();
            _rowLayouts = GetRowLayouts();

            _addDelLinearLayout = FindViewById<LinearLayout>(Resource.Id.throttleCurveButtonLayout);
            _addButton = FindViewById<Button>(Resource.Id.AddPtButton);
            _delButton = FindViewById<Button>(Resource.Id.DelPtButton);
            _addButtonFrame = FindViewById<FrameLayout>(Resource.Id.AddPtButtonFrame);
            _delButtonFrame = FindViewById<FrameLayout>(Resource.Id.DelPtButtonFrame);

            _advancedLayout = FindViewById<RelativeLayout>(Resource.Id.advancedLayout);
            _advancedCheckbox = FindViewById<CheckBox>(Resource.Id.advancedCheckbox);
        }

        /// <summary>
        /// Ids are listed in point order, so array index equals curve point index.
        /// </summary>
        private SingleSettingRowSeekBar[] GetSeekbars()
        {
            return new[] {
                Resource.Id.throttleCurveSeekBar1,
                Resource.Id.throttleCurveSeekBar2,
                Resource.Id.throttleCurveSeekBar3,
                Resource.Id.throttleCurveSeekBar4,
                Resource.Id.throttleCurveSeekBar5,
                Resource.Id.throttleCurveSeekBar6,
                Resource.Id.throttleCurveSeekBar7
                }.Select(FindViewById<SingleSettingRowSeekBar>).ToArray();
        }

        /// <summary>
        /// Rows follow the same order as the seek bars; UpdateRowVisibilty shows the first Points
        /// of them.
        /// </summary>
        private LinearLayout[] GetRowLayouts()
        {
            return new[] {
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
        /// Reloads the model, starts on spinner item 0 and lets the switch selector confirm the
        /// stored condition switch. SetSelectedSwitch returns the switch it actually selected; if
        /// that differs from ConditionId, the model takes it and is marked dirty. The UI fill runs
        /// inside the in-progress flag so seek-bar and expo events it raises are ignored.
        /// </summary>
        private void ApplySettingsFromCP()
        {
            _viewModel = GetViewModel();
            _viewModelDirty = false;

            _curveAirWareSpinner.SetSelectedItem(0);
            DEVID condition = _switchSelector.SetSelectedSwitch(_viewModel.ConditionId);
            if (condition != _viewModel.ConditionId)
            {
                _viewModel.ConditionId = condition;
                _viewModelDirty = true;
            }
            _curveUpdateInProgress = true;
            UpdateForSelectedSwitch();
            UpdateActiveCurve();
            _curveUpdateInProgress = false;

            if (_viewModelDirty)
            {
                WriteViewModel();
            }
        }

        private IThrottlePitchCurve GetViewModel()
        {
            return Globals.CPCache.Helicopter.GetTailCurve();
        }

        /// <summary>
        /// Calling this repeatedly is cheap, because after one write the cleared flag makes further
        /// calls do nothing until the next edit.
        /// </summary>
        private void WriteViewModel()
        {
            if (_viewModelDirty)
            {
                Globals.CPCache.Helicopter.SetTailCurve(_viewModel);
                _viewModelDirty = false;
            }
        }

        /// <summary>
        /// Only the flight-mode switch gets helicopter-specific label text.
        /// </summary>
        private void UpdateSwitchSelectorText()
        {
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_FLIGHT_MODE)
            {
                _switchSelector.UpdateLableTextForHeli();
            }
        }
        private void RegisterEventHandlers()
        {
            // A new spinner choice reloads the controls and graph from that curve.
            _curveAirWareSpinner.ItemSelected += (sender, args) =>
            {
                UpdateActiveCurve();
                UpdateSwitchSelectorText();
            };

            // Changing the switch updates ConditionId, the label and the rows, and saves.
            Observable.FromEventPattern(
                h => _switchSelector.SelectedSwitchChanged += h,
                h => _switchSelector.SelectedSwitchChanged -= h).Subscribe(_ =>
                {
                    UpdateForSelectedSwitch();
                    UpdateSwitchSelectorText();
                });

            // Toggling positions in the selector reassigns which positions use the current curve.
            Observable.FromEventPattern(
                h => _switchSelector.ActivePositionsChanged += h,
                h => _switchSelector.ActivePositionsChanged -= h).Subscribe(_ => HandleActivePositionsChanged());

            // Kept in a field so OnDestroy can dispose it.
            buttonEventSubscription = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);

            _expoEnabledSwitch.CheckedChange += (sender, args) => HandleExpoEnabled(args.IsChecked);

            // One subscription per seek bar, kept for disposal in OnDestroy; a change on any bar
            // makes HandleSeekbarChange re-read all of them.
            posSeekBarObservable = new IDisposable[_posSeekBars.Length];
            int i = 0;
            foreach (var seekbar in _posSeekBars)
            {
                posSeekBarObservable[i] = seekbar.FirstValueContinuousObservable.Subscribe(newValue => HandleSeekbarChange());
                i++;
            }
            // Each lambda reads _defaultSeekBarValues at click time, so entries shifted by add or
            // delete are the ones restored.
            _posSeekBars[0].ResetClicked += (sender, args) => _posSeekBars[0].FirstValue = _defaultSeekBarValues[0];
            _posSeekBars[1].ResetClicked += (sender, args) => _posSeekBars[1].FirstValue = _defaultSeekBarValues[1];
            _posSeekBars[2].ResetClicked += (sender, args) => _posSeekBars[2].FirstValue = _defaultSeekBarValues[2];
            _posSeekBars[3].ResetClicked += (sender, args) => _posSeekBars[3].FirstValue = _defaultSeekBarValues[3];
            _posSeekBars[4].ResetClicked += (sender, args) => _posSeekBars[4].FirstValue = _defaultSeekBarValues[4];
            _posSeekBars[5].ResetClicked += (sender, args) => _posSeekBars[5].FirstValue = _defaultSeekBarValues[5];
            _posSeekBars[6].ResetClicked += (sender, args) => _posSeekBars[6].FirstValue = _defaultSeekBarValues[6];

            _addButton.Click += (sender, args) => { HandleAddBtnClicked(); };
            _delButton.Click += (sender, args) => { HandleDelBtnClicked(); };

            _advancedLayout.Visibility = ViewStates.Gone;
        }

        private void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            // Only button events for the switch shown in the selector refresh the label;
            // RunOnUiThread is needed because the label update touches views.
            if (buttonClick.Button == _switchSelector.SelectedSwitch)
            {
                RunOnUiThread(UpdatePosLabelForSwitch);
            }
        }

        private void SubscribeToChannelMonitorForChannel()
        {
            // The channel is fixed, so the monitor index is DEVID_AIL_JS minus DEVID_AIL_JS, which
            // is 0.
            DEVID activeChannel = DEVID.DEVID_AIL_JS;
            AnalogMonitor analogMonitor = AnalogMonitorUtils.GetMonitor((byte)(activeChannel - DEVID.DEVID_AIL_JS));

            // Drops any earlier stick subscription so only one feeds this screen.
            _channelMonitorObservable?.Dispose();
            _channelMonitorObservable = analogMonitor.AnalogValueObservable
                .Subscribe(data =>
                {
                    // Repeated samples at the same position are ignored.
                    if (_curStickPos != data.StickPosition)
                    {
                        // Point detection runs on the monitor's callback thread; only the view
                        // updates are posted to the UI thread.
                        UpdateChannelMonitorData(data.StickPosition);
                        if (!_updateActive)
                        {
                            _updateActive = true;
                            // The queued work reads _curStickPos when it runs, so a refresh
                            // skipped because one was pending still shows the latest position.
                            RunOnUiThread(() =>
                            {
                                _curveGraph.SetStickPosition(_curStickPos);
                                UpdateRowVisibilty();
                                _updateActive = false;
                            });

                        }
                    }
                });
        }

        /// <summary>
        /// Finds where the stick sits on the active curve and decides whether adding or deleting a
        /// point is allowed there. _nearPoint is the last point within 50 units of the stick; with
        /// X values in ascending order, _afterPoint is the start of the segment holding the stick.
        /// For example, with X values -2047, 0 and 2047 and the stick at 500, _nearPoint stays -1
        /// and _afterPoint becomes 1, and since 500 is more than 70 past 0 and more than 70 short
        /// of 2047, add is shown.
        /// </summary>
        private void UpdateChannelMonitorData(int stickPosition)
        {
            _curStickPos = (short)stickPosition;
            int position = _curveAirWareSpinner.SelectedItem.Value;
            if(_switchSelector.SelectedSwitch == DEVID.DEVID_FLIGHT_MODE)
            {
                if(_switchSelector.Position != position)
                {
                    position = _switchSelector.Position;
                }
            }
            // The loop reads only the first Points X values; slots beyond that are not compared.
            uint pointCount = _viewModel.Curve[position].Points;
            _nearPoint = -1;
            _afterPoint = 0;
            for (int i = 0; i < pointCount; ++i)
            {
                if (_curStickPos >= (_viewModel.Curve[position].XValues[i] - 50) &&
                     _curStickPos <= (_viewModel.Curve[position].XValues[i]) + 50)
                {
                    _nearPoint = i;
                }

                if (_curStickPos >= (_viewModel.Curve[position].XValues[i]))
                {
                    _afterPoint = i;
                }
            }
            // Both buttons start hidden on every sample, so a case that matches neither branch
            // hides both.
            _hideAdd = true;
            _hideDel = true;
            // Adding needs the stick away from every point, room for a seventh point, a following
            // point, and a 70-unit gap to both neighbours.
            if (_nearPoint == -1 && pointCount < 7 && _afterPoint + 1 < pointCount)
            {
                if (_curStickPos > _viewModel.Curve[position].XValues[_afterPoint] + 70 && _curStickPos < _viewModel.Curve[position].XValues[_afterPoint + 1] - 70)
                {
                    _hideAdd = false;
                }
            }
            else if (_nearPoint != -1 && pointCount > 3 && _nearPoint + 1 < pointCount && _nearPoint > 0)
            {
                _hideDel = false;
            }
        }

        private void InitializeSubscriptions()
        {
            SubscribeToFlightMode();
        }

        /// <summary>
        /// Loads the selected model and shows its display name for the current flight-mode
        /// position, or an empty label when it has none. It also sets _selectedModel, which the
        /// flight-mode subscription callback reads, so it must run before that subscription starts.
        /// </summary>
        private void UpdateSelectedModelText()
        {
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            ushort flightMode = Globals.ixCp.GetDevicePosition(DEVID.DEVID_FLIGHT_MODE);

            if (_selectedModel.FlightModeDisplayName.ContainsKey(flightMode))
            {
                _switchPositionLabel.Text = _selectedModel.FlightModeDisplayName[flightMode];
            }
            else
            {
                _switchPositionLabel.Text = string.Empty;
            }
        }

        /// <summary>
        /// Replaces any earlier flight-mode subscription. Each event is posted to
        /// Application.SynchronizationContext so the label is changed from that context.
        /// </summary>
        private void SubscribeToFlightMode()
        {
            subscription?.Dispose();

            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();
            subscription = _flightModeChangedObservable.Subscribe((FlightModeEvent flightModeEvent) =>
            {
                Application.SynchronizationContext.Post((_) =>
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
        /// curvePos is the curve assigned to the selector's current position. For the flight-mode
        /// switch, the label comes from model display names and the subscription is created once,
        /// when still null; for any other switch, the label is a resource string followed by the
        /// curve number.
        /// </summary>
        private void UpdatePosLabelForSwitch()
        {
            uint curvePos = _viewModel.AssignedCurve[ _switchSelector.Position ];
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_FLIGHT_MODE)
            {
                if (subscription == null)
                {
                    UpdateSelectedModelText();
                    InitializeSubscriptions();
                }
                // Single requires exactly one spinner option with the looked-up value, so curve
                // indices above IDX_3 are shown as the IDX_3 entry.
                if (curvePos > (int)CurveIdx.IDX_3)
                {
                    _curveAirWareSpinner.SetSelectedItem(
                        curveOptions.Single(x => x.Value == (int)CurveIdx.IDX_3));
                }
                else
                {
                    _curveAirWareSpinner.SetSelectedItem(
                        curveOptions.Single(x => x.Value == curvePos));
                }
            }
            else
            {
                _switchPositionLabel.Text = $"{Resources.GetString(Resource.String.Untranslated_16)}: {curvePos}";
                if (curvePos > (int)CurveIdx.IDX_3)
                {
                    _curveAirWareSpinner.SetSelectedItem(
                        curveOptions.Single(x => x.Value == (int)CurveIdx.IDX_3));
                }
                else
                {
                    _curveAirWareSpinner.SetSelectedItem(
                        curveOptions.Single(x => x.Value == curvePos));
                }
            }
        }

        /// <summary>
        /// Loads the resolved curve into every control. It marks in the selector which positions of
        /// the current switch are assigned to this curve, then sets the expo switch, the seek bars
        /// for the first Points rows and the graph, all inside the in-progress flag so the
        /// resulting events are ignored. Seek bars past Points are left as they were and hidden by
        /// UpdateRowVisibilty.
        /// </summary>
        private void UpdateActiveCurve()
        {
            _curveUpdateInProgress = true;
            int position = _curveAirWareSpinner.SelectedItem.Value;
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_FLIGHT_MODE)
            {
                if (_switchSelector.Position != position)
                {
                    position = _switchSelector.Position;
                }
            }
            uint pointCount = _viewModel.Curve[position].Points;
            int[] resourceIdsForSwitch = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(_switchSelector.SelectedSwitch);
            List<int> activePositions = new List<int>();
            // Resource ids with no position mapping are skipped.
            foreach (int id in resourceIdsForSwitch)
            {
                if (SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping.ContainsKey(id))
                {
                    int pos = SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping[id];
                    if (_viewModel.AssignedCurve[pos] == position)
                    {
                        activePositions.Add(pos);
                    }
                }
            }

            _switchSelector.ActivePositions = activePositions.ToArray();

            _expoEnabledSwitch.Checked = _viewModel.Curve[position].SplineActive;

            for (int i = 0; i < pointCount; ++i)
            {
                _posSeekBars[i].FirstValue = _stickToPercentScaleMap.Transform(_viewModel.Curve[position].YValues[i]);
            }

            _curveGraph.SetCurve(_viewModel.Curve[position].ToSupportCurve());

            UpdateRowVisibilty();

            _curveUpdateInProgress = false;
        }

        /// <summary>
        /// Shows one row per curve point, highlights the seek bar of the point the stick is near,
        /// and shows or hides the add/delete controls.
        /// </summary>
        private void UpdateRowVisibilty()
        {
            int position = _curveAirWareSpinner.SelectedItem.Value;
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_FLIGHT_MODE)
            {
                if (_switchSelector.Position != position)
                {
                    position = _switchSelector.Position;
                }
            }
            uint pointCount = _viewModel.Curve[position].Points;
            // A selected switch whose numeric value is 0 shows no rows and hides the add/delete
            // layout.
            if ((int) _switchSelector.SelectedSwitch == 0) {
                pointCount = 0;
            }
            for (int i = 0; i < _rowLayouts.Length; ++i)
            {
                _rowLayouts[i].Visibility = (i < pointCount) ? ViewStates.Visible : ViewStates.Gone;
            }
            //Highlight conditional seekbar + label when stick at specific point
            for(int i = 0; i < _posSeekBars.Length; ++i)
            {
                _posSeekBars[i].HighlightLabel = (_nearPoint == i);
            }
            _addDelLinearLayout.Visibility = (pointCount == 0) ? ViewStates.Gone : ViewStates.Visible;
            // Invisible rather than Gone keeps the space of a hidden button, so the other button
            // does not shift.
            _addButtonFrame.Visibility = _hideAdd ? ViewStates.Invisible : ViewStates.Visible;
            _delButtonFrame.Visibility = _hideDel ? ViewStates.Invisible : ViewStates.Visible;
        }

        /// <summary>
        /// Records the selected switch as the model's condition and saves it. Selecting
        /// DEVID_FLIGHT_MODE_SW also forces spinner item 1.
        /// </summary>
        private void UpdateForSelectedSwitch()
        {

            DEVID device = _switchSelector.SelectedSwitch;

            if (_viewModel.ConditionId != device)
            {
                _viewModel.ConditionId = device;
                _viewModelDirty = true;
            }
            if (device == DEVID.DEVID_FLIGHT_MODE_SW)
            {
                _curveAirWareSpinner.SetSelectedItem( 1 );
            }
            UpdatePosLabelForSwitch();
            UpdateRowVisibilty();
            WriteViewModel();
        }

        /// <summary>
        /// Brings AssignedCurve in line with the selector for the current switch's positions. An
        /// active position is assigned the current curve; an inactive one that held this curve
        /// falls back to DefaultCurveIdx; positions on other curves are left alone. For example,
        /// editing curve 2 with only position 0 active, where position 1 held curve 2, gives
        /// position 0 curve 2 and position 1 the default.
        /// </summary>
        private void HandleActivePositionsChanged()
        {
            int idx = _curveAirWareSpinner.SelectedItem.Value;
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_FLIGHT_MODE)
            {
                if (_switchSelector.Position != idx)
                {
                    idx = _switchSelector.Position;
                }
            }
            int[] resourceIdsForSwitch = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(_switchSelector.SelectedSwitch);
            int[] activePositions = _switchSelector.ActivePositions;
            foreach (int id in resourceIdsForSwitch)
            {
                if (SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping.ContainsKey(id))
                {
                    int pos = SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping[id];
                    if (activePositions.Contains(pos))
                    {
                        _viewModel.AssignedCurve[ pos ] = (byte)idx;
                        _viewModelDirty = true;
                    }
                    else if (_viewModel.AssignedCurve[ pos ] == (byte)idx)
                    {
                        _viewModel.AssignedCurve[ pos ] = DefaultCurveIdx;
                        _viewModelDirty = true;
                    }
                }
            }

            WriteViewModel();
        }

        /// <summary>
        /// Rewrites every Y value of the resolved curve from all visible seek bars, not only the
        /// one that moved, then redraws and saves. A curve with zero points leaves the dirty flag
        /// unchanged.
        /// </summary>
        private void HandleSeekbarChange()
        {
            if (_curveUpdateInProgress)
            {
                return;
            }

            int position = _curveAirWareSpinner.SelectedItem.Value;
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_FLIGHT_MODE)
            {
                if (_switchSelector.Position != position)
                {
                    position = _switchSelector.Position;
                }
            }
            for (int curRow = 0; curRow < _viewModel.Curve[position].Points; curRow++)
            {
                _viewModel.Curve[position].YValues[curRow] = (short)_stickToPercentScaleMap.InvTransform(_posSeekBars[curRow].FirstValue);
                _viewModelDirty = true;
            }
            _curveGraph.SetCurve(_viewModel.Curve[position].ToSupportCurve());
            WriteViewModel();
        }

        /// <summary>
        /// Turns the curve's spline on or off from the expo switch, then redraws and saves.
        /// </summary>
        private void HandleExpoEnabled(bool isChecked)
        {
            if (_curveUpdateInProgress)
            {
                return;
            }

            int position = _curveAirWareSpinner.SelectedItem.Value;
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_FLIGHT_MODE)
            {
                if (_switchSelector.Position != position)
                {
                    position = _switchSelector.Position;
                }
            }
            _viewModel.Curve[position].SplineActive = isChecked;
            _viewModelDirty = true;
            _curveGraph.SetCurve(_viewModel.Curve[position].ToSupportCurve());
            WriteViewModel();
        }

        /// <summary>
        /// Inserts a point at the stick position, right after _afterPoint. The guard repeats the
        /// conditions UpdateChannelMonitorData used and also requires a point after _afterPoint.
        /// </summary>
        private void HandleAddBtnClicked()
        {
            int position = _curveAirWareSpinner.SelectedItem.Value;
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_FLIGHT_MODE)
            {
                if (_switchSelector.Position != position)
                {
                    position = _switchSelector.Position;
                }
            }
            Curve curve = _viewModel.Curve[position].ToSupportCurve();
            byte curPoints = curve.Points;
            int kMaxPoints = 7;
            if (_hideAdd || curPoints >= kMaxPoints || _afterPoint < 0 || _afterPoint >= curPoints - 1)
            {
                return;
            }
            int newPointSite = (_afterPoint + 1);
            // Shifts points from the end down to the insertion slot one place right; the last slot
            // is free because there are fewer than 7 points. For example, with 4 points and
            // _afterPoint 1, points 2 and 3 move to 3 and 4 and the new point takes slot 2.
            for (int i = kMaxPoints - 1; i > newPointSite; --i)
            {
                curve.X[i] = curve.X[i - 1];
                curve.Y[i] = curve.Y[i - 1];
                _defaultSeekBarValues[i] = _defaultSeekBarValues[i - 1];
            }
            curve.X[newPointSite] = _curStickPos;
            int yValue = 0;
            // The new Y is read off the drawn curve at the stick, so inserting the point does not
            // change the curve's shape there.
            _curveGraph.GetPointForStickPosition(_curStickPos, ref yValue);
            curve.Y[newPointSite] = (short)yValue;
            _defaultSeekBarValues[newPointSite] = _stickToPercentScaleMap.Transform(yValue);
            curve.Points = (byte)(curPoints + 1);

            _viewModel.Curve[position].FromSupportCurve(curve);
            _viewModelDirty = true;
            WriteViewModel();
            // Recomputing near and after before reloading lets the button state reflect the new
            // point, which now sits at the stick.
            UpdateChannelMonitorData(_curStickPos);
            UpdateActiveCurve();

        }

        /// <summary>
        /// Removes the interior point the stick is on, only while more than three points exist.
        /// </summary>
        private void HandleDelBtnClicked()
        {
            int position = _curveAirWareSpinner.SelectedItem.Value;
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_FLIGHT_MODE)
            {
                if (_switchSelector.Position != position)
                {
                    position = _switchSelector.Position;
                }
            }
            Curve curve = _viewModel.Curve[position].ToSupportCurve();
            byte curPoints = curve.Points;
            int kMaxPoints = 7;
            if (_hideDel || curPoints <= 3 || _nearPoint <= 0 || _nearPoint >= curPoints - 1)
            {
                return;
            }
            // Moves every later point one slot left over the removed one, then zeroes the freed
            // last slot. For example, removing point 2 of 5 moves points 3 and 4 to 2 and 3 and
            // leaves 4 points.
            for (int i = _nearPoint; i < kMaxPoints - 1; ++i)
            {
                curve.X[i] = curve.X[i + 1];
                curve.Y[i] = curve.Y[i + 1];
                _defaultSeekBarValues[i] = _defaultSeekBarValues[i + 1];
            }
            curve.X[kMaxPoints - 1] = 0;
            curve.Y[kMaxPoints - 1] = 0;
            curve.Points = (byte)(curPoints - 1);
            curve.ShowCurved = true;

            _viewModel.Curve[position].FromSupportCurve(curve);
            _viewModelDirty = true;
            WriteViewModel();
            UpdateChannelMonitorData(_curStickPos);
            UpdateActiveCurve();
        }

        /// <summary>
        /// Releases every subscription held in a field and unhooks the switch selector's switch
        /// events.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _channelMonitorObservable?.Dispose();
            subscription?.Dispose();
            buttonEventSubscription?.Dispose();
            _switchSelector?.UnsubscribeSwitchEvent();

            if (posSeekBarObservable != null)
            {
                foreach (var item in posSeekBarObservable)
                {
                    item?.Dispose();
                }
            }
        }
    }
}

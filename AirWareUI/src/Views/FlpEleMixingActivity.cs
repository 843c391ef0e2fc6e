/*
 * Android screen for editing a sailplane flap-to-elevator mix made of several curves of up to
 * seven points, one curve chosen per position of a selectable switch. OnCreate finds the controls,
 * fills them from the cached view model, wires the handlers and then starts watching the channel 1
 * stick position. Each user edit changes the shared view model, sets the dirty flag and calls
 * WriteViewModel, which stores the model back at once. The live stick position decides which row
 * is highlighted and whether the add or delete point buttons are shown. OnDestroy disposes the Rx
 * subscriptions made here.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Linq;
using System.Reactive.Concurrency;
using System.Timers;

using ModelLib;
using ModelLib.GenericModel;
using Android.App;
using Android.Widget;
using IXInterface;
using Constants = IXInterface.Constants;
using Shared;
using Android.Content.PM;
using AirWare.UI.Util;
using Shared.Events;
using AirWare.UI.Controls;
using Shared.DataStructures;
using AirWare.UI.BaseClass;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    [Activity(Exported = false,
        ScreenOrientation = ScreenOrientation.Unspecified)]
    public class FlpEleMixingActivity : AirWareActivity
    {
        /// <summary>
        /// Model whose flight mode display names label the switch position when the flight mode
        /// switch is selected.
        /// </summary>
        Model _selectedModel;

        TextView _switchPositionLabel;
        SevenPointCurveGraph _curveGraph;

        Switch _expoEnabledSwitch;
        CustomSwitchCurveControl _switchCurveSelector;
        SingleSettingRowSeekBar[] _posSeekBars;
        LinearLayout[] _rowLayouts;

        LinearLayout _addDelLinearLayout;
        Button _addButton;
        Button _delButton;
        FrameLayout _addButtonFrame;
        FrameLayout _delButtonFrame;

        IDisposable _channelMonitorObservable;

        IThrottlePitchCurve _viewModel;
        /// <summary>
        /// Last stick position from the channel monitor, in raw analog units; it becomes the X of a
        /// point added by the add button.
        /// </summary>
        short _curStickPos;
        /// <summary>
        /// Index of the last curve point whose X is at or below the stick position, set by
        /// UpdateChannelMonitorData.
        /// </summary>
        int _afterPoint;
        /// <summary>
        /// True while controls are filled from the model, so the seek bar and expo handlers ignore
        /// those programmatic changes and write nothing back.
        /// </summary>
        bool _curveUpdateInProgress;
        /// <summary>
        /// Index into _viewModel.Curve of the curve shown and edited.
        /// </summary>
        uint _selectedCurve;
        /// <summary>
        /// Raw analog reset value per row, used by the reset handlers; add and delete shift these
        /// along with the points, and they start at zero.
        /// </summary>
        int[] _defaultSeekBarValues = new int[7];
        bool _viewModelDirty = true;

        /// <summary>
        /// Index of a curve point within 50 units of the stick, or -1 when none is that close.
        /// </summary>
        int _nearPoint = -1;
        bool _hideAdd = true;
        bool _hideDel = true;

        /// <summary>
        /// Pairs the stick range -2047..2047 with a percent range of 0..100.
        /// </summary>
        ScaleMap _stickToPercentScaleMap = new ScaleMap()
        {
            ToMax = 100,
            ToMin = 0,
            FromMax = 2047,
            FromMin = -2047
        };

        IDisposable buttonEventSubscription;

        /// <summary>
        /// Order matters: controls must be found before ApplySettingsFromCP touches them, and
        /// handlers are wired only after the first fill.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the splash flag is not set, setup stops here and fields stay null; OnDestroy
            // uses null checks for them.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.FlpEleMixingActivity);

            AircraftType = Globals.CPCache.AircraftType;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();

            FindControls();

            ApplySettingsFromCP();

            RegisterEventHandlers();

            SubscribeToChannelMonitorForChannel();
        }
        /// <summary>
        /// Number of curves available: 10 with extended assigned curves, otherwise 4. Without the
        /// extension, an assigned curve equal to or above this value marks a switch position as
        /// inactive.
        /// </summary>
        protected byte MaxCurves
        {
            get
            {
                return Globals.Features.ExtendedAssignedCurvesSupported ? (byte)10 : (byte)4;
            }
        }

        uint[] _defaultAssignedCurve = new uint[] { 0, 1, 2, 3 };
        uint[] _defaultAssignedCurve_Ex = new uint[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        IObservable<FlightModeEvent> _flightModeChangedObservable;
        IDisposable _fmChangeSubscription;
        public Constants.ModelType AircraftType;

        /// <summary>
        /// Flight mode key used to look up a display name in the selected model.
        /// </summary>
        int _modeEventKey;

        void UpdateUIForFlightMode()
        {
            _modeEventKey = Globals.ixCp.GetDevicePosition(Constants.DEVID.FLIGHT_MODE_NS);
            UpdateSelectedModeText();
        }
        /// <summary>
        /// Disposes any previous subscription first so repeated calls leave one listener. The key
        /// is stored on the event's thread and the label update is posted to the UI context.
        /// </summary>
        void SubscribeToFlightMode()
        {
            _fmChangeSubscription?.Dispose();
            _fmChangeSubscription = null;
            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();
            _fmChangeSubscription = _flightModeChangedObservable.Subscribe((flightModeEvent) =>
            {
                _modeEventKey = flightModeEvent.FlightMode;
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    UpdateSelectedModeText();
                }, null);

            });
        }
        /// <summary>
        /// Falls back to an empty label when the model has no name for the current key.
        /// </summary>
        void UpdateSelectedModeText()
        {
            if (_selectedModel.FlightModeDisplayName.ContainsKey(_modeEventKey))
            {
                _switchPositionLabel.Text = Utils.GetFlightModeLangValue(_selectedModel.FlightModeDisplayName[_modeEventKey], Java.Util.Locale.Default.Language);
            }
            else
            {
                _switchPositionLabel.Text = string.Empty;
            }
        }

        bool IsSail()
        {
            return AircraftType == Constants.ModelType.SAILPLANE;
        }

        #region initializers

        /// <summary>
        /// Every seek bar uses the half-percent value dictionary, so FirstValue is an index into
        /// that dictionary, not a percent or analog value. The expo switch starts disabled until
        /// UpdateFieldEnable sets it.
        /// </summary>
        void FindControls()
        {
            _switchPositionLabel = FindViewById<TextView>(Resource.Id.ThrottleCurveSwitchPosition);
            _curveGraph = FindViewById<SevenPointCurveGraph>(Resource.Id.throttleCurveGraph);

            _curveGraph.MinYPercentValue = 0;
            _curveGraph.MaxYPercentValue = 100;
            _curveGraph.MinXPercentValue = 0;
            _curveGraph.MaxXPercentValue = 100;

            _expoEnabledSwitch = FindViewById<Switch>(Resource.Id.expoEnabledSwitch);
            _expoEnabledSwitch.Enabled = false;
            _switchCurveSelector = FindViewById<CustomSwitchCurveControl>(Resource.Id.switchCurveControl);

            _posSeekBars = GetSeekbars();
            _rowLayouts = GetRowLayouts();

            foreach (var bar in _posSeekBars)
            {
                bar.ValueDictionary = HalfPercentUtils.GetValueDictionary();
                bar.SetFirstRange(0, bar.ValueDictionary.Count - 1);
                bar.SetDragInterval(HalfPercentUtils.IntegerInterval());
            }

            _addDelLinearLayout = FindViewById<LinearLayout>(Resource.Id.throttleCurveButtonLayout);
            _addButton = FindViewById<Button>(Resource.Id.AddPtButton);
            _delButton = FindViewById<Button>(Resource.Id.DelPtButton);
            _addButtonFrame = FindViewById<FrameLayout>(Resource.Id.AddPtButtonFrame);
            _delButtonFrame = FindViewById<FrameLayout>(Resource.Id.DelPtButtonFrame);
        }

        /// <summary>
        /// The order of ids sets the row index, which matches the curve point index used everywhere
        /// else.
        /// </summary>
        SingleSettingRowSeekBar[] GetSeekbars()
        {
            return new[]{
            Resource.Id.throttleCurveSeekBar1,
            Resource.Id.throttleCurveSeekBar2,
            Resource.Id.throttleCurveSeekBar3,
            Resource.Id.throttleCurveSeekBar4,
            Resource.Id.throttleCurveSeekBar5,
            Resource.Id.throttleCurveSeekBar6,
            Resource.Id.throttleCurveSeekBar7
            }.Select(FindViewById<SingleSettingRowSeekBar>).ToArray();
        }

        LinearLayout[] GetRowLayouts()
        {
            return new[]{
            Resource.Id.Row1,
            Resource.Id.Row2,
            Resource.Id.Row3,
            Resource.Id.Row4,
            Resource.Id.Row5,
            Resource.Id.Row6,
            Resource.Id.Row7
            }.Select(FindViewById<LinearLayout>).ToArray();
        }

        #endregion

        #region cp <-> ui

        /// <summary>
        /// The assigned curves are cloned so the selector works on its own copy. Without the
        /// extension the active position bits are rebuilt from the curves: with MaxCurves 4 and
        /// curves {0, 4, 2}, bits 0 and 2 are set and bit 1 is cleared. ApplyViewModel's result
        /// marks the model dirty, and any remaining dirty state is written at the end.
        /// </summary>
        void ApplySettingsFromCP()
        {
            _viewModel = GetViewModel();
            _viewModelDirty = false;
            var assignedCurve = (uint[])_viewModel.AssignedCurve.Clone();
            var activePositions = _viewModel.ActivePositions;
            if (!Globals.Features.ExtendedAssignedCurvesSupported)
            {
                for (int i = 0; i < assignedCurve.Count(); ++i)
                {
                    uint bitFlag = 1u << i;

                    if (assignedCurve[i] >= MaxCurves)
                    {
                        activePositions &= ~bitFlag;
                    }
                    else
                    {
                        activePositions |= bitFlag;
                    }
                }
            }
            _viewModelDirty = _switchCurveSelector.ApplyViewModel(_viewModel.ConditionId, assignedCurve, activePositions, MaxCurves, DefaultAssignedCurve(), !Globals.Features.ExtendedAssignedCurvesSupported, false);
            // UpdateForSelectedSwitch and UpdateActiveCurve change controls; the flag keeps the
            // change handlers from treating that as user input.
            _curveUpdateInProgress = true;
            UpdateForSelectedSwitch();

            // The current physical position of the selected switch picks which assigned curve is
            // shown; an out-of-range curve number falls back to curve 0.
            ushort switchpos = Globals.ixCp.GetDevicePosition(_switchCurveSelector.SelectedSwitch);
            _selectedCurve = _viewModel.AssignedCurve[switchpos];
            if (_selectedCurve >= _viewModel.Curve.Length)
            {
                _selectedCurve = 0;
            }

            UpdateActiveCurve();
            _curveUpdateInProgress = false;


            if (_viewModelDirty)
            {
                WriteViewModel();
            }
        }

        IThrottlePitchCurve GetViewModel()
        {
            return Globals.CPCache.Sailplane.GetFlpEleMix();
        }

        /// <summary>
        /// Writes only when dirty and then clears the flag, so callers set _viewModelDirty before
        /// calling.
        /// </summary>
        void WriteViewModel()
        {
            if (_viewModelDirty)
            {
                Globals.CPCache.Sailplane.SetFlpEleMix(_viewModel);
                _viewModelDirty = false;
            }
        }

        #endregion

        #region event handlers

        IDisposable _switchSubscription;
        IDisposable _apSubscription;

        /// <summary>
        /// Curve selection is posted to the UI context before refreshing. Switch and active
        /// position changes come through Rx wrappers so they can be disposed in OnDestroy.
        /// </summary>
        void RegisterEventHandlers()
        {
            _switchCurveSelector.CurveItemSelected += (sender, args) =>
            {
                _selectedCurve = (uint)args;
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    UpdateActiveCurve();
                }, null);

            };

            _switchSubscription = Observable.FromEventPattern(handler => _switchCurveSelector.SelectedSwitchChanged += handler,
                    handler => _switchCurveSelector.SelectedSwitchChanged -= handler)
                .Subscribe(_ =>
                {
                    UpdateForSelectedSwitch();
                });

            _apSubscription = Observable.FromEventPattern(handler => _switchCurveSelector.ActivePositionsChanged += handler,
                    handler => _switchCurveSelector.ActivePositionsChanged -= handler)
            .Subscribe(_ =>
            {
                HandleActivePositionsChanged();
            });

            // Hardware button events only matter when they come from the switch selected in the
            // curve selector.
            buttonEventSubscription = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);
            _expoEnabledSwitch.CheckedChange += (sender, args) =>
            {
                HandleExpoEnabled(args.IsChecked);
            };
            // Each seek bar gets its own subscription; any change re-reads all shown bars in
            // HandleSeekbarChange.
            posSeekBarObservable = new IDisposable[_posSeekBars.Length];
            int i = 0;
            foreach (var bar in _posSeekBars)
            {
                posSeekBarObservable[i] = bar.FirstValueContinuousObservable.Subscribe((newValue) =>
                {
                    HandleSeekbarChange();
                });
                ++i;
            }

            // Reset converts the row's stored analog default into a seek bar index.
            _posSeekBars[0].ResetClicked += (sender, args) => { _posSeekBars[0].FirstValue = HalfPercentUtils.GetIndexForAnalog(_defaultSeekBarValues[0]); };
            _posSeekBars[1].ResetClicked += (sender, args) => { _posSeekBars[1].FirstValue = HalfPercentUtils.GetIndexForAnalog(_defaultSeekBarValues[1]); };
            _posSeekBars[2].ResetClicked += (sender, args) => { _posSeekBars[2].FirstValue = HalfPercentUtils.GetIndexForAnalog(_defaultSeekBarValues[2]); };
            _posSeekBars[3].ResetClicked += (sender, args) => { _posSeekBars[3].FirstValue = HalfPercentUtils.GetIndexForAnalog(_defaultSeekBarValues[3]); };
            _posSeekBars[4].ResetClicked += (sender, args) => { _posSeekBars[4].FirstValue = HalfPercentUtils.GetIndexForAnalog(_defaultSeekBarValues[4]); };
            _posSeekBars[5].ResetClicked += (sender, args) => { _posSeekBars[5].FirstValue = HalfPercentUtils.GetIndexForAnalog(_defaultSeekBarValues[5]); };
            _posSeekBars[6].ResetClicked += (sender, args) => { _posSeekBars[6].FirstValue = HalfPercentUtils.GetIndexForAnalog(_defaultSeekBarValues[6]); };

            _addButton.Click += (sender, args) =>
            {
                HandleAddBtnClicked();
            };

            _delButton.Click += (sender, args) =>
            {
                HandleDelBtnClicked();
            };
        }

        /// <summary>
        /// Default curve per switch position: positions 0..3 map to curves 0..3, or 0..9 with the
        /// extension.
        /// </summary>
        uint[] DefaultAssignedCurve()
        {
            return Globals.Features.ExtendedAssignedCurvesSupported ? _defaultAssignedCurve_Ex : _defaultAssignedCurve;
        }

        /// <summary>
        /// The refresh runs on the UI thread because it changes views.
        /// </summary>
        private void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            if (buttonClick.Button == _switchCurveSelector.SelectedSwitch)
            {
                RunOnUiThread(UpdatePosLabelForSwitch);
            }

        }





        #endregion

        #region other methods

        private IDisposable[] posSeekBarObservable;

        /// <summary>
        /// The source index is the offset from CHANNEL_1, which is 0 here. Samples that leave the
        /// stick position unchanged are dropped.
        /// </summary>
        void SubscribeToChannelMonitorForChannel()
        {
            Constants.DEVID target = Constants.DEVID.CHANNEL_1;
            byte selectedSource = (byte)(target - Constants.DEVID.CHANNEL_1);
            var magr = AnalogMonitorUtils.GetMonitor(selectedSource);
            _channelMonitorObservable?.Dispose();
            _channelMonitorObservable = magr.AnalogValueObservable.Subscribe((data) =>
            {
                if (_curStickPos != data.StickPosition)
                {
                    UpdateChannelMonitorData(data.StickPosition);
                    // While a UI refresh is queued, new samples only update the state; the queued
                    // refresh reads the newest _curStickPos when it runs, so refreshes do not pile
                    // up.
                    if (!_updateActive)
                    {
                        _updateActive = true;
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

        bool _updateActive = false;

        static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Finds the point near the stick and the point before it, then decides which button to
        /// show. With X values -2047, 0, 2047 and the stick at 1000, no point is within 50,
        /// _afterPoint is 1, and 1000 lies more than 70 from both 0 and 2047, so add is shown.
        /// </summary>
        void UpdateChannelMonitorData(int stickPosition)
        {
            _curStickPos = (short)stickPosition;
            uint numPoints = _viewModel.Curve[_selectedCurve].Points;

            _nearPoint = -1;
            _afterPoint = 0; 

            for (int i = 0; i < numPoints; i++)
            {
                // If two points are within 50 of the stick, the later index wins.
                if (_curStickPos >= _viewModel.Curve[_selectedCurve].XValues[i] - 50 &&
                    _curStickPos <= _viewModel.Curve[_selectedCurve].XValues[i] + 50)
                {
                    _nearPoint = i;
                }
                if (_curStickPos >= _viewModel.Curve[_selectedCurve].XValues[i])
                {
                    _afterPoint = i;
                }
            }

            _hideAdd = true;
            _hideDel = true;

            // Add needs no nearby point, fewer than seven points, a following point, and a gap of
            // more than 70 to both neighbours.
            if (_nearPoint == -1 && numPoints < 7 && _afterPoint + 1 < numPoints)
            {
                if (_curStickPos > _viewModel.Curve[_selectedCurve].XValues[_afterPoint] + 70 &&
                    _curStickPos < _viewModel.Curve[_selectedCurve].XValues[_afterPoint + 1] - 70)
                {
                    _hideAdd = false;
                }
            }
            else if (_nearPoint != -1 && numPoints > 3 && _nearPoint + 1 < numPoints && _nearPoint > 0)
            {
                _hideDel = false;
            }
        }

        /// <summary>
        /// For the flight mode switch the label shows the mode name and follows mode changes; for
        /// any other switch the flight mode subscription is dropped and the label shows the
        /// selected curve number.
        /// </summary>
        void UpdatePosLabelForSwitch()
        {
            if (_switchCurveSelector.SelectedSwitch == Constants.DEVID.FLIGHT_MODE_NS)
            {
                UpdateUIForFlightMode();
                SubscribeToFlightMode();
            }
            else
            {
                _fmChangeSubscription?.Dispose();
                _fmChangeSubscription = null;
                _switchPositionLabel.Text = string.Format("{0}: {1}", Resources.GetString(Resource.String.Untranslated_16),
                    _selectedCurve);
            }
        }

        /// <summary>
        /// Only the first Points seek bars are set; the others keep stale values, but
        /// UpdateFieldEnable hides their rows.
        /// </summary>
        void UpdateActiveCurve()
        {
            _curveUpdateInProgress = true;

            uint numPoints = _viewModel.Curve[_selectedCurve].Points;
            _expoEnabledSwitch.Checked = _viewModel.Curve[_selectedCurve].SplineActive;
            for (int i = 0; i < numPoints; i++)
            {
                _posSeekBars[i].FirstValue = HalfPercentUtils.GetIndexForAnalog(_viewModel.Curve[_selectedCurve].YValues[i]);
            }
            _curveGraph.SetCurve(_viewModel.Curve[_selectedCurve].ToSupportCurve());

            UpdateRowVisibilty();
            UpdateFieldEnable();

            _curveUpdateInProgress = false;
        }

        /// <summary>
        /// Rows beyond the point count are hidden. With FLIGHT_MODE selected, all rows and the
        /// add/delete layout are hidden.
        /// </summary>
        void UpdateFieldEnable()
        {
            uint numPoints = _viewModel.Curve[_selectedCurve].Points;

            if(_switchCurveSelector.SelectedSwitch == Constants.DEVID.FLIGHT_MODE)
            {
                numPoints = 0;
            }
            for (int i = 0; i < _rowLayouts.Length; i++)
            {
                _rowLayouts[i].Visibility = i < numPoints ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            }

            // Despite its name, true here enables editing. Without the extension, the curve number
            // equal to MaxCurves (the inactive marker) makes the fields read-only.
            bool fieldDisable = true;
            if (!Globals.Features.ExtendedAssignedCurvesSupported)
            {
                fieldDisable = !(_selectedCurve == MaxCurves);
            }
            for (int i = 0; i < _posSeekBars.Length; i++)
            {
                _posSeekBars[i].Enabled = fieldDisable;
                _posSeekBars[i].MakeViewClickable(fieldDisable);
            }

            _expoEnabledSwitch.Enabled = fieldDisable;
            _expoEnabledSwitch.MakeViewClickable(fieldDisable);

            _addDelLinearLayout.Visibility = numPoints == 0 ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
        }

        /// <summary>
        /// Highlights the row of the near point. Invisible keeps the buttons' space, so the layout
        /// does not jump as they appear and disappear.
        /// </summary>
        void UpdateRowVisibilty()
        {
            for (int i = 0; i < _posSeekBars.Length; i++)
            {
                _posSeekBars[i].HighlightLabel = _nearPoint == i;
            }

            _addButtonFrame.Visibility = _hideAdd ? Android.Views.ViewStates.Invisible : Android.Views.ViewStates.Visible;
            _delButtonFrame.Visibility = _hideDel ? Android.Views.ViewStates.Invisible : Android.Views.ViewStates.Visible;
        }

        /// <summary>
        /// Stores the newly selected switch in the model only when it differs, then refreshes the
        /// label and fields and writes any change.
        /// </summary>
        void UpdateForSelectedSwitch()
        {
            Constants.DEVID selectedSwitch = _switchCurveSelector.SelectedSwitch;
            if (_viewModel.ConditionId != selectedSwitch)
            {
                _viewModel.ConditionId = selectedSwitch;
                _viewModelDirty = true;
            }
            UpdatePosLabelForSwitch();
            UpdateRowVisibilty();
            UpdateFieldEnable();
            WriteViewModel();
        }

        /// <summary>
        /// Only indices present in both arrays are copied. Without the extension, inactive
        /// positions are stored as MaxCurves, mirroring ApplySettingsFromCP: bits 0b101, selector
        /// curves {0, 1, 2} and MaxCurves 4 give {0, 4, 2}.
        /// </summary>
        void HandleActivePositionsChanged()
        {
            _viewModelDirty = true;
            _viewModel.ActivePositions = _switchCurveSelector.ActivePositions;
            var commonCount = Math.Min(_switchCurveSelector.AssignedCurve.Count(), _viewModel.AssignedCurve.Count());

            if (Globals.Features.ExtendedAssignedCurvesSupported)
            {
                for (int i = 0; i < commonCount; ++i)
                {
                    _viewModel.AssignedCurve[i] = _switchCurveSelector.AssignedCurve[i];
                }
            }
            else
            {
                for (int i = 0; i < commonCount; ++i)
                {
                    uint bitFlag = 1u << i;

                    if ((_switchCurveSelector.ActivePositions & bitFlag) == 0)
                    {
                        _viewModel.AssignedCurve[i] = MaxCurves;
                    }
                    else
                    {
                        _viewModel.AssignedCurve[i] = _switchCurveSelector.AssignedCurve[i];
                    }
                }
            }
            WriteViewModel();
        }

        /// <summary>
        /// Seek bar indexes are converted back to analog values for every shown point; a curve with
        /// zero points leaves the model clean.
        /// </summary>
        void HandleSeekbarChange()
        {
            if (_curveUpdateInProgress)
            {
                return;
            }

            for (int i = 0; i < _viewModel.Curve[_selectedCurve].Points; i++)
            {
                _viewModel.Curve[_selectedCurve].YValues[i] = HalfPercentUtils.GetAnalogForIndex(_posSeekBars[i].FirstValue);

                _viewModelDirty = true;
            }

            _curveGraph.SetCurve(_viewModel.Curve[_selectedCurve].ToSupportCurve());

            WriteViewModel();
        }

        /// <summary>
        /// Ignored while the UI is being filled; otherwise stores the spline flag and redraws.
        /// </summary>
        void HandleExpoEnabled(bool isChecked)
        {
            if (_curveUpdateInProgress)
            {
                return;
            }
            _viewModel.Curve[_selectedCurve].SplineActive = isChecked;
            _viewModelDirty = true;

            _curveGraph.SetCurve(_viewModel.Curve[_selectedCurve].ToSupportCurve());

            WriteViewModel();
        }

        /// <summary>
        /// The button rules are checked again here because the stick can move after the button was
        /// shown.
        /// </summary>
        void HandleAddBtnClicked()
        {
            var curve = _viewModel.Curve[_selectedCurve].ToSupportCurve();
            byte numPoints = curve.Points;
            int maxPoints = 7;
            if (numPoints >= maxPoints || _nearPoint != -1 || _afterPoint < 0 || _afterPoint >= numPoints - 1)
            {
                return;
            }
            // Points after the new index move one slot to the right, dropping whatever was in the
            // last slot. With three points and _afterPoint 1, the new point goes to index 2 and
            // the old point 2 moves to 3, giving four points.
            int point = _afterPoint + 1;
            for (int j = maxPoints - 1; j > point; j--)
            {
                curve.X[j] = curve.X[j - 1];
                curve.Y[j] = curve.Y[j - 1];
                _defaultSeekBarValues[j] = _defaultSeekBarValues[j - 1];
            }
            curve.X[point] = _curStickPos;
            int y = 0;
            // The new Y is read from the graph at the stick position, so inserting the point keeps
            // the curve's shape at that spot.
            _curveGraph.GetPointForStickPosition(_curStickPos, ref y);
            curve.Y[point] = (short)y;
            // The reset default keeps the raw analog value, which the reset handlers convert
            // to a seek bar index.
            _defaultSeekBarValues[point] = y;

            curve.Points = (byte)(numPoints + 1);
            _viewModel.Curve[_selectedCurve].FromSupportCurve(curve);
            _viewModelDirty = true;
            WriteViewModel();
            // Near and after points are recomputed for the changed curve before the controls are
            // refreshed, so the buttons match the new points.
            UpdateChannelMonitorData(_curStickPos);
            UpdateActiveCurve();
        }

        /// <summary>
        /// The first and last points can never be deleted, and a curve keeps at least three points.
        /// Later points move one slot to the left and the freed last slot is zeroed: deleting index
        /// 1 of four points leaves three points.
        /// </summary>
        void HandleDelBtnClicked()
        {
            var curve = _viewModel.Curve[_selectedCurve].ToSupportCurve();
            byte numPoints = curve.Points;
            int maxPoints = 7;
            if (numPoints <= 3 || _nearPoint <= 0 || _nearPoint >= numPoints - 1)
            {
                return;
            }

            for (int j = _nearPoint; j < maxPoints - 1; j++)
            {
                curve.X[j] = curve.X[j + 1];
                curve.Y[j] = curve.Y[j + 1];
                _defaultSeekBarValues[j] = _defaultSeekBarValues[j + 1];
            }

            curve.X[maxPoints - 1] = 0;
            curve.Y[maxPoints - 1] = 0;
            curve.Points = (byte)(numPoints - 1);
            curve.ShowCurved = true;

            _viewModel.Curve[_selectedCurve].FromSupportCurve(curve);
            _viewModelDirty = true;
            WriteViewModel();
            UpdateChannelMonitorData(_curStickPos);
            UpdateActiveCurve();
        }
        #endregion



        /// <summary>
        /// Releases the monitor, button, flight mode, selector and seek bar subscriptions; null
        /// checks cover an OnCreate that returned early.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            _channelMonitorObservable?.Dispose();
            _channelMonitorObservable = null;

            buttonEventSubscription?.Dispose();

            _switchCurveSelector?.UnsubscribeSwitchEvent();

            _fmChangeSubscription?.Dispose();
            _fmChangeSubscription = null;

            _switchSubscription?.Dispose();
            _apSubscription?.Dispose();

            if (posSeekBarObservable != null)
            {
                foreach (var obs in posSeekBarObservable)
                {
                    obs?.Dispose();
                }
            }
        }
    }
}

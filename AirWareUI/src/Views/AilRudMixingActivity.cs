/*
 * Edits the AilRud mix held in Globals.CPCache.Acro. It offers a switch and curve selector, a
 * two-thumb seekbar for the Y0 and Y2 points of the chosen curve, and optional OTF controls. The
 * right-hand layout is inflated either asynchronously or inline, and both paths meet in
 * FinishLoadingInternal. That method finds the controls, loads the model, then registers handlers,
 * so the initial values are not written back. Each user edit writes the whole model back through
 * SetAilRudMix. _updateInProgress blocks those writes while code sets the seekbar itself. The
 * seekbar shows the negated stored Y values.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AsyncLayoutInflater.View;
using IXInterface;
using Constants = IXInterface.Constants;
using IXInterface.Model;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared.Events;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class AilRudMixingActivity : AirWareActivity
    {
        /// <summary>
        /// Working copy of the mix. The OTF handlers replace it with a fresh read from the cache
        /// before changing a field.
        /// </summary>
        private IPMix _viewModel;
        private DoubleSettingRowSeekBar _seekbar;
        private PMixSwitchCurveControl _switchCurveSelector;
        private OtfSelectorControl2 _otfSelectorControl;
        private FrameLayout _otfRule;
        private LinearLayout _rightView;
        private IDisposable _otfSubscription;
        /// <summary>
        /// Index into _viewModel.Curve whose Y0 and Y2 the seekbar shows and saves.
        /// </summary>
        private int _selectedCurve;
        /// <summary>
        /// Set while seekbar values are assigned in code, so that value-changed handlers skip
        /// saving.
        /// </summary>
        private bool _updateInProgress;
        private int[] _defaultSeekBarValues = new int[3];
        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returning here leaves every control null, and OnDestroy's null checks cover that
            // case.
            if (Globals.IsSplashStarted == false)
                return;

            SetContentView(Resource.Layout.AilRudMixingActivity);

            _selectedCurve = 0; // Default to first curve.
            LoadInternalStuff();
        }

        protected void LoadInternalStuff()
        {
            _rightView = FindViewById<LinearLayout>(Resource.Id.RightView);

            // The async path inflates without attaching and calls FinishInflatingRight. The inline
            // Inflate call, given a root, attaches to _rightView by itself.
            if (Globals.Features.AsyncLayoutSupported)
            {
                var asyncLayoutInflater = new AsyncLayoutInflater(this);

                var asyncInflateFinishedListener = new AsyncInflateFinishedListener(
                    (view) => FinishInflatingRight(view));

                asyncLayoutInflater.Inflate(Resource.Layout.AilRudMixingActivityRight, _rightView, asyncInflateFinishedListener);
            }
            else
            {
                var inflater = (LayoutInflater)GetSystemService(LayoutInflaterService);
                inflater.Inflate(Resource.Layout.AilRudMixingActivityRight, _rightView);

                FinishLoadingInternal();
            }
        }
        
        protected void FinishInflatingRight(View view)
        {
            // The inflated view is added to _rightView and loading finishes through a post to the
            // application's main context.
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                _rightView.AddView(view);
                FinishLoadingInternal();
            }, null);
        }
        protected void FinishLoadingInternal()
        {
            LinearLayout loadingLayout = (LinearLayout)FindViewById(Resource.Id.loadingLayout);

            loadingLayout.Visibility = ViewStates.Gone;

            // Order matters: the controls must exist before the model is applied, and handlers
            // come last so the initial assignments do not trigger saves.
            FindControls();
            InitializeSettingsFromCp();
            RegisterEventHandlers();
            UpdateFieldEnable();
        }

        private void FindControls()
        {
            _seekbar = FindViewById<DoubleSettingRowSeekBar>(Resource.Id.mixingSeekBar);
            _switchCurveSelector = FindViewById<PMixSwitchCurveControl>(Resource.Id.switchCurveControl);
            _otfSelectorControl = FindViewById<OtfSelectorControl2>(Resource.Id.otfControl);
            _otfRule = FindViewById<FrameLayout>(Resource.Id.otfRule);

            // Fill the values list and set the ranges:
            _seekbar.ValueDictionary = Shared.DataStructures.HalfPercentUtils.GetValueDictionary();
            // Both thumbs hold indices into the value dictionary, not analog values.
            // HalfPercentUtils converts between the two.
            _seekbar.SetFirstRange(0, _seekbar.ValueDictionary.Count - 1);
            _seekbar.SetSecondRange(0, _seekbar.ValueDictionary.Count - 1);
            _seekbar.SetDragInterval(Shared.DataStructures.HalfPercentUtils.IntegerInterval());

            if (Globals.Features.OtfSupported)
            {
                _otfSelectorControl.SetFunction(Constants.OtfFunction.PmixCurveSelect, 0);
                _otfSelectorControl.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_18072_53652);
                _otfSelectorControl.RightOtfLabel = Resources.GetString(Resource.String.AirWare_18072_53653);
                _otfSelectorControl.Visibility = ViewStates.Visible;
                _otfRule.Visibility = ViewStates.Visible;
            }
        }


        private void UpdateFieldEnable()
        {
            // The seekbar is enabled only when a switch (non-zero) is selected.
            var show = _switchCurveSelector.SelectedSwitch != 0;
            _seekbar.Enabled = show;
        }


        private void InitializeSettingsFromCp()
        {
            _viewModel = Globals.CPCache.Acro.GetAilRudMix(); // This is the IxCp model for this specific control.

            // If _switchCurveSelector disagrees with any model information, this will return true indicating a reset of
            // the switch selector information, so the model should be recommitted. This will also update the view.
            if (_switchCurveSelector.ApplyViewModel(_viewModel))
                Globals.CPCache.Acro.SetAilRudMix(_viewModel);

            if (Globals.Features.OtfSupported)
            {
                // The left OTF drives Y0 and the right one drives Y2, matching the seekbar's first
                // and second values.
                _otfSelectorControl.LeftOTF = _viewModel.OtfY0.ConditionId;
                _otfSelectorControl.RightOTF = _viewModel.OtfY2.ConditionId;
                _otfSelectorControl.LeftRange = new Tuple<int, int>(_viewModel.OtfY0.Min, _viewModel.OtfY0.Max);
                _otfSelectorControl.RightRange = new Tuple<int, int>(_viewModel.OtfY2.Min, _viewModel.OtfY2.Max);
            }
                
            // The seekbar values will get set in ChangeCurve.
            if (Globals.Features.PMixCurvePerSwitchSupported)
            {
                // Shows the curve assigned to the switch's current position. For example, if the
                // position is 2 and AssignedCurve[2] is 1, curve 1 is loaded.
                ushort devicePosition = Globals.ixCp.GetDevicePosition(_switchCurveSelector.SelectedSwitch);

                _selectedCurve = (int)_viewModel.AssignedCurve[devicePosition];
                ChangeCurve(_selectedCurve);
            }
            else
            {
                // Without per-switch curves, curve 0 is always shown.
                ChangeCurve(0);
            }
        }

        private void RegisterEventHandlers()
        {
            // Switch and position changes save the assignments but leave the curve Y values
            // untouched.
            _switchCurveSelector.SelectedSwitchChanged += (sender, args) =>
            {
                HandleControlDataChange(saveCurve: false);
                UpdateFieldEnable();
            };

            _switchCurveSelector.ActivePositionsChanged += (sender, args) =>
            {
                HandleControlDataChange(saveCurve: false);
            };

            // OK and thumb moves also store the seekbar values into the selected curve.
            _seekbar.OkClicked += (sender, args) =>
            {
                HandleControlDataChange(saveCurve: true);
            };

            _seekbar.ResetClicked += (sender, args) =>
            {
                _seekbar.FirstValue = Shared.DataStructures.HalfPercentUtils.GetIndexForAnalog(_defaultSeekBarValues[0]);
                _seekbar.SecondValue = Shared.DataStructures.HalfPercentUtils.GetIndexForAnalog(_defaultSeekBarValues[2]);
            };

            _seekbar.FirstValueChanged += HandleSeekbarValueChanged;
            _seekbar.SecondValueChanged += HandleSeekbarValueChanged;

            if (Globals.Features.OtfSupported)
            {
                _otfSelectorControl.LeftOtfChanged += (sender, args) => {
                    _viewModel = Globals.CPCache.Acro.GetAilRudMix();
                    // Each OTF handler reads the mix from the cache again, changes one field and
                    // writes it back. _viewModel then matches the cache before any later save.
                    _viewModel.OtfY0.ConditionId = _otfSelectorControl.LeftOTF;
                    Globals.CPCache.Acro.SetAilRudMix(_viewModel);
                };
                _otfSelectorControl.LeftRangeChanged += (sender, args) => {
                    Tuple<int, int> newRange = _otfSelectorControl.LeftRange;
                    _viewModel = Globals.CPCache.Acro.GetAilRudMix();
                    _viewModel.OtfY0.Min = newRange.Item1;
                    _viewModel.OtfY0.Max = newRange.Item2;
                    Globals.CPCache.Acro.SetAilRudMix(_viewModel);
                };

                _otfSelectorControl.RightOtfChanged += (sender, args) => {
                    _viewModel = Globals.CPCache.Acro.GetAilRudMix();
                    _viewModel.OtfY2.ConditionId = _otfSelectorControl.RightOTF;
                    Globals.CPCache.Acro.SetAilRudMix(_viewModel);
                };
                _otfSelectorControl.RightRangeChanged += (sender, args) => {
                    Tuple<int, int> newRange = _otfSelectorControl.RightRange;
                    _viewModel = Globals.CPCache.Acro.GetAilRudMix();
                    _viewModel.OtfY2.Min = newRange.Item1;
                    _viewModel.OtfY2.Max = newRange.Item2;
                    Globals.CPCache.Acro.SetAilRudMix(_viewModel);
                };

                // When the OTF function fires, the mix is read again, and each side not set to
                // AlwaysOff has its thumb refreshed on the UI thread. The guard flag keeps that
                // refresh from saving.
                _otfSubscription = Globals.OtfMgr.GetOtfObservable(Constants.OtfFunction.PmixCurveSelect).Subscribe((OtfEvent _btnEvent) => {
                    _viewModel = Globals.CPCache.Acro.GetAilRudMix();
                    if (_viewModel.OtfY0.ConditionId != Constants.OtfSelector.AlwaysOff)
                    {
                        RunOnUiThread(() =>
                        {
                            _updateInProgress = true;
                            _seekbar.FirstValue = Shared.DataStructures.HalfPercentUtils.GetIndexForAnalog(0 - _viewModel.Curve[_selectedCurve].YValues[(int)Constants.PMix.Y0]);
                            _updateInProgress = false;
                        });
                    }

                    if (_viewModel.OtfY2.ConditionId != Constants.OtfSelector.AlwaysOff)
                    {
                        RunOnUiThread(() =>
                        {
                            _updateInProgress = true;
                            _seekbar.SecondValue = Shared.DataStructures.HalfPercentUtils.GetIndexForAnalog(0 - _viewModel.Curve[_selectedCurve].YValues[(int)Constants.PMix.Y2]);
                            _updateInProgress = false;
                        });
                    }
                });
            }

            _switchCurveSelector.CurveItemSelected += (sender, args) =>
            {
                _selectedCurve = args;

                // ChangeCurve is posted so it runs after the selector's event handling has
                // returned.
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    ChangeCurve(_selectedCurve);
                }, null);
            };
        }

        private void HandleSeekbarValueChanged(object sender, SeekbarValueChangedEventArgs args)
        {
            HandleControlDataChange(saveCurve: true);
        }

        private void HandleControlDataChange(bool saveCurve)
        {
            // Skips saving while ChangeCurve or the OTF refresh sets the thumbs.
            if (_updateInProgress)
                return;
            
            _viewModel.ConditionId = _switchCurveSelector.SelectedSwitch;
            _viewModel.ActivePositions = _switchCurveSelector.ActivePositions;

            // Copies only as many entries as both arrays hold. For example, lengths 3 and 4 copy
            // 3.
            int count = Math.Min(_switchCurveSelector.AssignedCurve.Count(), _viewModel.AssignedCurve.Count());
            for (int i = 0; i < count; i++)
                _viewModel.AssignedCurve[i] = _switchCurveSelector.AssignedCurve[i];

            if (saveCurve)
            {
                // The stored Y is the negated analog value of the thumb index, which is the
                // inverse of the negation ChangeCurve applies when reading.
                _viewModel.Curve[_selectedCurve].YValues[(int)Constants.PMix.Y0] = (short)(0 - Shared.DataStructures.HalfPercentUtils.GetAnalogForIndex(_seekbar.FirstValue));
                _viewModel.Curve[_selectedCurve].YValues[(int)Constants.PMix.Y2] = (short)(0 - Shared.DataStructures.HalfPercentUtils.GetAnalogForIndex(_seekbar.SecondValue));
            }
                
            Globals.CPCache.Acro.SetAilRudMix(_viewModel);
        }

        private void ChangeCurve(int which)
        {
            // Both thumb assignments happen under the guard, so switching curves never writes to
            // the cache.
            _updateInProgress = true;

            _seekbar.FirstValue = Shared.DataStructures.HalfPercentUtils.GetIndexForAnalog(0 - _viewModel.Curve[which].YValues[(int)Constants.PMix.Y0]);
            _seekbar.SecondValue = Shared.DataStructures.HalfPercentUtils.GetIndexForAnalog(0 - _viewModel.Curve[which].YValues[(int)Constants.PMix.Y2]);

            _updateInProgress = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Null checks cover the early return in OnCreate and an async inflation that has not
            // yet finished.
            _switchCurveSelector?.UnsubscribeSwitchEvent();
            if (_seekbar != null)
            {
                _seekbar.FirstValueChanged -= HandleSeekbarValueChanged;
                _seekbar.SecondValueChanged -= HandleSeekbarValueChanged;
            }
            _otfSubscription?.Dispose();
        }

        /// <summary>
        /// Bridges AsyncLayoutInflater's Java callback to a C# delegate, passing on only the
        /// inflated view.
        /// </summary>
        private class AsyncInflateFinishedListener : Java.Lang.Object, AsyncLayoutInflater.IOnInflateFinishedListener
        {
            private readonly Action<View> _onCreated;

            public AsyncInflateFinishedListener(Action<View> onCreated)
            {
                _onCreated = onCreated;
            }

            public void OnInflateFinished(View p0, int p1, ViewGroup p2)
            {
                _onCreated.Invoke(p0);
            }
        }
    }
}

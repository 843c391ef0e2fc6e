/*
 * Lets the user pick a condition switch, map each of its positions to a curve and choose which
 * positions are active, keeping the result in a CustomSwitchCurveViewModel. An owner calls
 * ApplyViewModel to load a switch id, a per-position curve array and an active-position mask. That
 * call fills the curve spinner, syncs the switch selector and the active-position child, and
 * selects the curve for the switch's current physical position. Changes from the switch selector,
 * active-position control, spinner and advanced toggle update the view model and raise the public
 * events only while _updateInProgress is false, so programmatic updates stay silent. A
 * button-event subscription follows live moves of the selected switch; UnsubscribeSwitchEvent
 * releases it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using IXInterface;
using Constants = IXInterface.Constants;
using Shared.ViewModels;
using Shared.Events;
using Shared;
using ModelLib;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Expands when a real switch is chosen and collapses for DEV_NULL or DEV_REG1;
    /// _updateAdvancedLayout uses the same two ids to hide the curve and advanced rows.
    /// </summary>
    class CustomSwitchCurveControl : ExpandableLayout
    {
        Context _context;
        SwitchSelectorLightControl _switchSelector;
        ActivePositionControl _activePosCtrl;
        protected Space _space;
        RelativeLayout _advancedLayout;
        Switch _advancedSwitch;
        LinearLayout _curveLayout;
        AirWareSpinner _curveSelector;
        /// <summary>
        /// Guard flag. While it is true, UpdateUi does nothing and the handlers skip raising
        /// SelectedSwitchChanged, CurveItemSelected, PositionChanged and ActivePositionsChanged. It
        /// is held true during OnFinishInflate's wiring and through most of ApplyViewModel.
        /// </summary>
        bool _updateInProgress;
        public Constants.ModelType AircraftType;
        bool IsSail => AircraftType == Constants.ModelType.SAIL;
        bool IsHeli => AircraftType == Constants.ModelType.HELI;
        bool IsAcro => AircraftType == Constants.ModelType.ACRO;
        bool IsMulti => AircraftType == Constants.ModelType.MULTI;

        /// <summary>
        /// Static, so it holds the dialog most recently shown by any instance; the Yes and No
        /// handlers dismiss whatever it refers to when they run.
        /// </summary>
        public static Dialog CurrentDialog;

        /// <summary>
        /// True when the assigned curves differ from the defaults or the user turns the advanced
        /// toggle on; it decides whether the active-position control can be edited.
        /// </summary>
        protected bool IsCustomSetup { get; set; }
        protected bool IncludeInhibit { get; set; }
        /// <summary>
        /// Stays -1 until ApplyViewModel adds an inhibit option, then equals maxCurves, the spinner
        /// value one past the last numbered curve.
        /// </summary>
        protected int InhibitCurve { get; set; } = -1;
        private bool _heliSpecificBehavior;

        public event EventHandler SelectedSwitchChanged;
        public event EventHandler PositionChanged;
        public event EventHandler ActivePositionsChanged;
        public event EventHandler<int> CurveItemSelected;
        /// <summary>
        /// Reads through to the view model; the setter is empty, so assignments through it have no
        /// effect.
        /// </summary>
        public Constants.DEVID SelectedSwitch
        {
            get => _viewModel?.ConditionId ?? Constants.DEVID.DEV_NULL;
            private set { }
        }
        public uint ActivePositions
        {
            get => _viewModel?.ActivePositions ?? 0;
            private set { }
        }

        public uint[] AssignedCurve
        {
            // Falls back to the view model's stock array when there is no view model.
            get => _viewModel?.AssignedCurve ?? CustomSwitchCurveViewModel.StockAssignedCurve;
            private set { }
        }

        CustomSwitchCurveViewModel _viewModel;
        private IDisposable _switchListener;
        private bool _extWiggleSelect = true;
        private int[] _onactiveposition = new int[] { 1 };
        ScreenName _screenName;

        /// <summary>
        /// AircraftType is read from the cached model once, here, and the view model exists before
        /// the child layout is inflated.
        /// </summary>
        public CustomSwitchCurveControl(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            _context = context;
            AircraftType = Globals.CPCache.AircraftType;
            _viewModel = new CustomSwitchCurveViewModel();
            GetLayoutAttributes(_context, attrs);
            InitializeViews(context);
        }

        private void InitializeViews(Context context)
        {
            var inflator = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflator.Inflate(Resource.Layout.CustomSwitchCurveControl, this);
        }

        /// <summary>
        /// Wires the children with _updateInProgress set, so setup raises no public events, then
        /// clears it so the final UpdateUi actually refreshes.
        /// </summary>
        protected override void OnFinishInflate()
        {
            this._updateInProgress = true;
            FindControls();
            RegisterEventHandlers();
            this._updateInProgress = false;
            this.UpdateUi(true);
        }

        private void GetLayoutAttributes(Context context, IAttributeSet attrs)
        {
            var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.SwitchSelectorControl);
            var screen = attributes.GetString(Resource.Styleable.SwitchSelectorControl_screenNameForOptions);
            // Matching is case-insensitive; a missing or unknown screen name falls back to
            // ComboMixing.
            if (!Enum.TryParse(screen, true, out _screenName))
            {
                _screenName = ScreenName.ComboMixing;
            }
            _extWiggleSelect = attributes.GetBoolean(Resource.Styleable.SwitchSelectorControl_extWiggleSelect, true);
            attributes.Recycle();
        }

        private void FindControls()
        {
            _switchSelector = FindViewById<SwitchSelectorLightControl>(Resource.Id.switchSelector);
            // _screenName and _extWiggleSelect were read from the layout attributes in the
            // constructor, before this runs.
            _switchSelector.SetScreenName(_screenName);
            _switchSelector.SetExtWiggleSelect(_extWiggleSelect);
            _activePosCtrl = FindViewById<ActivePositionControl>(Resource.Id.activePosCtrl);
            _advancedLayout = FindViewById<RelativeLayout>(Resource.Id.advancedLayout);
            _advancedSwitch = FindViewById<Switch>(Resource.Id.advancedCheckbox);
            _curveLayout = FindViewById<LinearLayout>(Resource.Id.curveLayout);
            _curveSelector = FindViewById<AirWareSpinner>(Resource.Id.curveSpinner);
            _space = FindViewById<Space>(Resource.Id.Space1);
        }

        private void RegisterEventHandlers()
        {
            // A new spinner selection re-marks which positions use that curve; outside
            // programmatic updates it also reports the selected curve value.
            _curveSelector.ItemSelected += (sender, args) =>
            {
                UpdateUi();
                if (!_updateInProgress)
                {
                    this.CurveItemSelected?.Invoke(this, _curveSelector.SelectedItem.Value);
                }
            };

            Observable.FromEventPattern(handler => this._switchSelector.SelectedSwitchChanged += handler,
                    handler => this._switchSelector.SelectedSwitchChanged -= handler)
                    .Subscribe(_ =>
                    {
                        // The view model and the expand or collapse state change only on a real
                        // change of switch, but UpdateForSelectedSwitch runs on every
                        // notification.
                        if (this._viewModel.ConditionId != this._switchSelector.SelectedSwitch)
                        {
                            this._viewModel.ConditionId = this._switchSelector.SelectedSwitch;
                            if (this._viewModel.ConditionId == Constants.DEVID.DEV_NULL
                                     || this._viewModel.ConditionId == Constants.DEVID.DEV_REG1)
                            {
                                this.OnCollapse();
                            }
                            else
                            {
                                this.OnExpand();
                            }
                        }
                        this.UpdateForSelectedSwitch();

                        if (!this._updateInProgress)
                        {
                            this.SelectedSwitchChanged?.Invoke(this, EventArgs.Empty);
                        }
                    });

            Observable.FromEventPattern(handler => this._activePosCtrl.ActivePositionsChanged += handler,
                    handler => this._activePosCtrl.ActivePositionsChanged -= handler)
                    .Subscribe(_ =>
                    {
                        this.HandleActivePositionsChanged();
                    });

            // IsCustomSetup is still false here, so editing starts disabled and the advanced
            // toggle starts unchecked.
            _activePosCtrl.SetActivePositionEnable(IsCustomSetup);
            _advancedSwitch.Checked = IsCustomSetup;
            // Turning the toggle on enables editing at once; turning it off goes through a
            // confirmation, because answering No resets the custom setup.
            _advancedSwitch.CheckedChange += (sender, args) =>
            {
                if (_updateInProgress)
                {
                    return;
                }
                if (_advancedSwitch.Checked)
                {
                    IsCustomSetup = true;
                    _activePosCtrl.SetActivePositionEnable(IsCustomSetup);
                }
                else
                {
                    ShowConfirmationDialog();
                }
            };

            // Reacts only to events for the switch currently selected, and posts to the
            // application's synchronization context so the spinner is updated on the main thread
            // with the reported position.
            _switchListener = Globals.cpEvents.GetButonEventObservable()
                .Subscribe((btnEvent) =>
                {
                    if (btnEvent.Button == _switchSelector.SelectedSwitch)
                    {
                        Android.App.Application.SynchronizationContext.Post((_) =>
                        {
                            CheckCurveSwitch(btnEvent.Position);
                        }, null);
                    }
                });
        }

        /// <summary>
        /// Disposes this control's button-event subscription and asks the active-position child to
        /// release its own.
        /// </summary>
        public void UnsubscribeSwitchEvent()
        {
            _activePosCtrl?.UnsubscribeSwitchEvent();
            _switchListener?.Dispose();
        }

        /// <summary>
        /// Loads one mix into the control. Heli mode offers five flight-mode labels valued 0 to 4
        /// and ignores maxCurves. Otherwise, with maxCurves 3 and includeInhibit true, the options
        /// are "0", "1" and "2" valued 0 to 2 plus the inhibit label valued 3, and InhibitCurve
        /// becomes 3. It returns true only when the switch selector settled on a different switch
        /// than condID, so the caller knows the view model changed.
        /// </summary>
        public bool ApplyViewModel(Constants.DEVID condID, uint[] assignedCurve, uint actPos, int maxCurves, uint[] defAssignedCurve, bool includeInhibit, bool heliSpecificBehavior)
        {
            var viewModelUpdated = false;
            IncludeInhibit = includeInhibit;
            _heliSpecificBehavior = heliSpecificBehavior;
            Dictionary<string, int> options;
            if (heliSpecificBehavior)
            {
                options = new Dictionary<string, int>
                {
                    { Resources.GetString(Resource.String.DisplayFM_H), 0 },
                    { Resources.GetString(Resource.String.DisplayFM_N), 1 },
                    { Resources.GetString(Resource.String.DisplayFM_1), 2 },
                    { Resources.GetString(Resource.String.DisplayFM_2), 3 },
                    { Resources.GetString(Resource.String.DisplayFM_3), 4 },
                };
            }
            else
            {
                options = Enumerable.Range(0, maxCurves)
                .ToDictionary((value) => value.ToString(), (value) => value);
                if (IncludeInhibit)
                {
                    options.Add(_context.Resources.GetString(Resource.String.AirWare_31079_86925), maxCurves);
                    this.InhibitCurve = maxCurves;
                }
            }
            this._curveSelector.SetOptions(options, true);
            this._viewModel.ApplyMix(condID, assignedCurve, actPos , defAssignedCurve);
            // From here until the flag is cleared, callbacks triggered by the programmatic changes
            // below raise no public events and UpdateUi does nothing.
            _updateInProgress = true;

            // Custom setup is inferred from the loaded curves rather than passed in.
            this.IsCustomSetup = this.CheckCustomSetup(this._viewModel);
            this._activePosCtrl.SetActivePositionEnable(IsCustomSetup);
            // This can raise CheckedChange; the handler ignores it while an update is in
            // progress, so no confirmation dialog opens for this programmatic change.
            this._advancedSwitch.Checked = IsCustomSetup;

            // The selector can settle on a different id than the one requested; when it does, the
            // view model adopts it.
            var newSelectedSwitch = _switchSelector.SetSelectedSwitch(_viewModel.ConditionId, true);
            if (newSelectedSwitch != _viewModel.ConditionId)
            {
                _viewModel.ConditionId = newSelectedSwitch;
                viewModelUpdated = true;
            }

            this._activePosCtrl.SetSelectedSwitch(this._viewModel.ConditionId);
            // -1 makes CheckCurveSwitch read the switch's live position, so the spinner opens on
            // the curve currently in effect.
            this.CheckCurveSwitch(-1);

            if (heliSpecificBehavior)
            {
                // In heli mode the switch cannot be changed from this control.
                Utils.MakeViewClickable(this._switchSelector, false);
            }

            _updateInProgress = false;
            // Runs after the flag is cleared so the refresh is not skipped.
            this.UpdateUi();

            return viewModelUpdated;
        }          

        /// <summary>
        /// Compares only the overlapping part of the two arrays. For example, assigned {0,1,2}
        /// against default {0,1,1} returns true at index 2, while a null view model, equal prefixes
        /// or empty arrays return false.
        /// </summary>
        private bool CheckCustomSetup(CustomSwitchCurveViewModel viewModel)
        {
            if (viewModel == null)
            {
                return false;
            }
            var defaultCurve = viewModel.DefaultAssignedCurve;
            var count = Math.Min(viewModel.AssignedCurve.Length, defaultCurve.Length);

            for (int i = 0; i < count; i++)
            {
                if (viewModel.AssignedCurve[i] != defaultCurve[i])
                {
                    return true;
                }
            }

            return false;
        }

        private void UpdateForSelectedSwitch()
        {
            // For DEV_REG1 it forces position 1 active and assigns curve 1 to POS_1 before the
            // spinner is synced.
            if (this._viewModel.ConditionId == Constants.DEVID.DEV_REG1)
            {
                this._viewModel.SetActivePosition(1);
                this._viewModel.AssignedCurve[(int)Constants.SwitchPos.POS_1] = 1;
            }

            this.CheckCurveSwitch(-1);
            this.UpdateUi();
        }

        /// <summary>
        /// Writes the child's selection into the view model first, so the refresh and any listener
        /// see the updated curves and mask.
        /// </summary>
        private void HandleActivePositionsChanged()
        {
            this.UpdateViewModelForActivePositions();
            this.UpdateUi();
            if (!_updateInProgress)
            {
                this.ActivePositionsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Asks whether to keep the custom setup. Yes keeps it and re-checks the toggle. No resets
        /// the view model using InhibitCurve, which is -1 when there is no inhibit option, reports
        /// ActivePositionsChanged, clears IsCustomSetup and re-syncs the spinner and markers.
        /// </summary>
        public void ShowConfirmationDialog()
        {
            CurrentDialog = new BusyDialog(_context);
            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

            View confirmationMessage = LayoutInflater.From(_context).Inflate(Resource.Layout.NoticeDialog, null);
            CurrentDialog.SetContentView(confirmationMessage);
            Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);

            TextView confirmation = CurrentDialog.FindViewById<TextView>(Resource.Id.NoticeTitle);
            TextView warning = CurrentDialog.FindViewById<TextView>(Resource.Id.NoticeMessage);
            Button yes = CurrentDialog.FindViewById<Button>(Resource.Id.NoticeButtonLeft);
            Button no = CurrentDialog.FindViewById<Button>(Resource.Id.NoticeButtonRight);

            warning.Text = Resources.GetString(Resource.String.Reset_Custom_Setup);
            confirmation.Text = Resources.GetString(Resource.String.Warning_Title);
            yes.Text = Resources.GetString(Resource.String.Untranslated_18);
            no.Text = Resources.GetString(Resource.String.Untranslated_7);

            yes.Click += (a, b) =>
            {
                this.IsCustomSetup = true;
                this._activePosCtrl.SetActivePositionEnable(IsCustomSetup);
                this._advancedSwitch.Checked = IsCustomSetup;
                CurrentDialog.Dismiss();
            };

            no.Click += (a, b) =>
            {
                ushort devicePos = Globals.ixCp.GetDevicePosition(this._switchSelector.SelectedSwitch);
                this._viewModel.ResetCustomSetup(InhibitCurve);
                if (!_updateInProgress)
                {
                    this.ActivePositionsChanged?.Invoke(this, EventArgs.Empty);
                }
                this.IsCustomSetup = false;
                CheckCurveSwitch(-1);
                this.UpdateUi();
                CurrentDialog.Dismiss();
            };

            // Back keeps the custom setup, as Yes does, so the switch is checked again.
            CurrentDialog.CancelEvent += (a, b) =>
            {
                this._advancedSwitch.Checked = IsCustomSetup;
            };
            // Touching outside does not close the dialog, but Back does and raises CancelEvent.
            CurrentDialog.SetCanceledOnTouchOutside(false);
            CurrentDialog.SetCancelable(true);
            CurrentDialog.Show();
        }

        #region set ui methods

        /// <summary>
        /// A no-op while _updateInProgress is set, so batched programmatic changes refresh once at
        /// the end.
        /// </summary>
        private void UpdateUi(bool initialStartup = false)
        {
            if (!_updateInProgress)
            {
                _updateActivePositionsText();
                _updateUiForActivePositions();
                _updateAdvancedLayout();
            }
        }

        /// <summary>
        /// Relabels the positions only for heli and sail models with DEV_24 selected; other cases
        /// leave the labels unchanged.
        /// </summary>
        private void _updateActivePositionsText()
        {
            if (IsHeli && _switchSelector.SelectedSwitch == Constants.DEVID.DEV_24)
            {
                _activePosCtrl.UpdateLableTextForHeli();
            }
            if (IsSail && _switchSelector.SelectedSwitch == Constants.DEVID.DEV_24)
            {
                _activePosCtrl.UpdateLableTextForSail();
            }
        }

        /// <summary>
        /// Marks only the positions whose assigned curve equals the spinner value: active if the
        /// view model's mask holds them, inactive otherwise. For example, with curve 2 selected,
        /// assigned {2,0,2} and only position 0 in the mask, ActivePositions is [0] and
        /// InActivePositions is [2].
        /// </summary>
        private void _updateUiForActivePositions()
        {
            _activePosCtrl.SetSelectedSwitch(_viewModel.ConditionId);
            int value = _curveSelector.SelectedItem.Value;
            int[] resIDs = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(_switchSelector.SelectedSwitch);
            var activePositions = new List<int>();
            var inactivePositions = new List<int>();

            foreach (int r in resIDs)
            {
                // Resource ids with no position mapping are skipped.
                if (SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping.ContainsKey(r))
                {
                    var index = SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping[r];
                    if (_viewModel.AssignedCurve[index] == value)
                    {
                        if (_viewModel.ActivePositionsContains(index))
                        {
                            activePositions.Add(index);
                        }
                        else
                        {
                            inactivePositions.Add(index);
                        }
                    }
                }
            }

            _activePosCtrl.ActivePositions = activePositions.ToArray();
            _activePosCtrl.InActivePositions = inactivePositions.ToArray();
            _activePosCtrl.SetActivePositionEnable(IsCustomSetup);
        }

        /// <summary>
        /// Curve and advanced rows are hidden for DEV_NULL and DEV_REG1, and heli mode always hides
        /// the advanced row. The spacer shows only when the advanced row is hidden and the child
        /// reports available positions.
        /// </summary>
        private void _updateAdvancedLayout()
        {
            ViewStates displayState = _switchSelector.SelectedSwitch == Constants.DEVID.DEV_NULL
                || _switchSelector.SelectedSwitch == Constants.DEVID.DEV_REG1 ? ViewStates.Gone : ViewStates.Visible;
            var curveSelectorCategoreyTextVisibility = displayState;
            if (this._heliSpecificBehavior)
            {
                curveSelectorCategoreyTextVisibility = ViewStates.Gone;
            }

            _advancedLayout.Visibility = curveSelectorCategoreyTextVisibility;
            _curveLayout.Visibility = displayState;
            var availablePositions = _activePosCtrl.AvailablePositions;
            _space.Visibility = (availablePositions > 0 && curveSelectorCategoreyTextVisibility == ViewStates.Gone) ? ViewStates.Visible : ViewStates.Gone;
        }

        #endregion

        /// <summary>
        /// An argument of -1 means read the live device position. The curve assigned to that
        /// position is selected only if the spinner offers it; otherwise nothing changes and no
        /// event is raised. For example, with position 2 and AssignedCurve[2] = 1, the spinner
        /// selects 1 and PositionChanged fires outside programmatic updates.
        /// </summary>
        public void CheckCurveSwitch(int newPos)
        {
            int pos = newPos;
            if (newPos == -1)
            {
                pos = Globals.ixCp.GetDevicePosition(_switchSelector.SelectedSwitch);
            }
            int curve = (int)_viewModel.AssignedCurve[pos];
            if (_curveSelector.ContainsValue(curve))
            {
                _curveSelector.SetSelectedItem(curve, true);
                if (!_updateInProgress)
                {
                    this.PositionChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Enabled positions take the spinner's curve and become active, unless that curve is the
        /// inhibit one, in which case they are cleared. Disabled positions that used this curve are
        /// cleared and, when inhibit exists, moved to it. For example, with InhibitCurve 3, spinner
        /// 1 and positions 0 and 2 enabled, assigned {1,1,0} becomes {1,3,1}.
        /// </summary>
        private void UpdateViewModelForActivePositions()
        {
            int value = _curveSelector.SelectedItem.Value;
            int[] resIDs = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(_switchSelector.SelectedSwitch);
            int[] enabledPositions = this._activePosCtrl.ActivePositions;
            foreach (int r in resIDs)
            {
                if (SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping.ContainsKey(r))
                {
                    var index = SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping[r];
                    if (enabledPositions.Contains(index))
                    {
                        this._viewModel.AssignedCurve[index] = (byte)value;
                        if (this.IncludeInhibit && value == this.InhibitCurve)
                        {
                            this._viewModel.ClearActivePosition(index);
                        }
                        else 
                        {
                            this._viewModel.SetActivePosition(index);
                        }
                    }
                    else if (this._viewModel.AssignedCurve[index] == (byte)value)
                    {
                        this._viewModel.ClearActivePosition(index);
                        if (IncludeInhibit && this.InhibitCurve >= 0)
                        {
                            this._viewModel.AssignedCurve[index] = (uint)this.InhibitCurve;
                            // Re-syncs the spinner, since the live position may have been one of
                            // the positions just moved to inhibit.
                            this.CheckCurveSwitch(-1);
                        }
                    }
                }
            }
        }
    }
}

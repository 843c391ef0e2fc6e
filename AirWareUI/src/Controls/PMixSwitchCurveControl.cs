/*
 * An expandable control lets the user pick a condition switch, mark which of its positions are
 * active and, when Globals.Features.PMixCurvePerSwitchSupported is set, give each position one of
 * ten curves, keeping a PMixSwitchCurveViewModel in step. The constructor reads the screen-name
 * attribute and inflates the layout; OnFinishInflate finds the child controls and wires their
 * handlers; ApplyViewModel loads a mix. The shared _updateInProgress flag mutes UI refreshes and
 * the outward events while state is being pushed into the children. Button events for the selected
 * switch move the curve spinner to that switch's current position, and UnsubscribeSwitchEvent
 * releases those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using AirWare.UI.Util;
using IXInterface.Constants;
using IXInterface.Model;
using Shared.Events;
using Shared.ViewModels;

using Utils = AirWare.UI.Util.Utils;

namespace AirWare.UI.Controls
{
	
	internal class PMixSwitchCurveControl : ExpandableLayout, IDisposable
	{
		Context _context;

		SwitchSelectorLightControl _switchSelector;
		ActivePositionControl _activePosCtrl;
		protected Space _space;

		RelativeLayout _advancedLayout;
		CheckBox _advancedCheckbox;
		LinearLayout _curveLayout;
		AirWareSpinner _curveSelector;

		int [] _onactiveposition = new [] { 1 };
		/// <summary>
		/// While true, UpdateUi returns at once and none of the outward events are raised;
		/// OnFinishInflate and ApplyViewModel set it around their work.
		/// </summary>
		bool _updateInProgress;

		public event EventHandler SelectedSwitchChanged;
		public event EventHandler PositionChanged;
		public event EventHandler ActivePositionsChanged;
		public event EventHandler<int> CurveItemSelected;

		public ModelType AircraftType;

		bool IsSail      => AircraftType == ModelType.SAIL;
		bool IsHeli      => AircraftType == ModelType.HELI;
		bool IsAcro      => AircraftType == ModelType.ACRO;
		bool IsMulti     => AircraftType == ModelType.MULTICOPTER;
		protected bool IsCustomSetup { get; set; }

		PMixSwitchCurveViewModel _viewModel;
		IDisposable _switchListener;

		public DEVID SelectedSwitch
		{
			// DEVID_OFF stands in when there is no view model.
			get => _viewModel?.ConditionId ?? DEVID.DEVID_OFF;
			private set { }
		}

		public uint ActivePositions
		{
			get => _viewModel?.ActivePositions ?? 0;
			private set { }
		}

		public uint [] AssignedCurve
		{
			// Indexed by switch position, each entry holding the curve number for that position.
			get => _viewModel?.AssignedCurve ?? PMixSwitchCurveViewModel.DefaultAssignedCurve;
			private set { }
		}

		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				// The four children are only assigned in OnFinishInflate, so setting this earlier
				// would dereference null fields.
				base.Enabled = value;
				_switchSelector.Enabled = base.Enabled;
				_activePosCtrl.Enabled = base.Enabled;
				_advancedCheckbox.Enabled = base.Enabled;
				_curveSelector.Enabled = base.Enabled;
			}
		}

		/// <summary>
		/// Attributes are read before inflation so _screenName is ready when FindControls passes it
		/// to the switch selector.
		/// </summary>
		public PMixSwitchCurveControl(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			_context = context;
			AircraftType = Globals.CPCache.AircraftType;
			_viewModel = new PMixSwitchCurveViewModel();

			GetLayoutAttributes(_context, attrs);

			InitializeViews(context);
		}

		private void InitializeViews(Context context)
		{
			var layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			layoutInflater.Inflate(Resource.Layout.PMixSwitchCurveControl, this);
		}

		protected override void OnFinishInflate()
		{
			// Child events fired while handlers are wired are kept from reaching listeners; the
			// full refresh runs only after the flag is cleared.
			_updateInProgress = true;
			
			FindControls();
			RegisterEventHandlers();
			
			_updateInProgress = false;
			UpdateUi(initialStartup: true);
		}

		ScreenName _screenName;

		private void GetLayoutAttributes(Context context, IAttributeSet attrs)
		{
			// A missing or unparsable screenNameForOptions value falls back to ComboMixing. The
			// typed array is recycled once read.
			var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.SwitchSelectorControl);
			var strValue = typedArray.GetString(Resource.Styleable.SwitchSelectorControl_screenNameForOptions);
			if (!Enum.TryParse(strValue, ignoreCase: true, result: out _screenName))
			{
				_screenName = ScreenName.ComboMixing;
			}

			typedArray.Recycle();
		}

		private void FindControls()
		{
			_switchSelector = FindViewById<SwitchSelectorLightControl>(Resource.Id.switchSelector);
			_switchSelector.SetScreenName(_screenName);

			_activePosCtrl = FindViewById<ActivePositionControl>(Resource.Id.activePosCtrl);
			_advancedLayout = FindViewById<RelativeLayout>(Resource.Id.advancedLayout);
			_advancedCheckbox = FindViewById<CheckBox>(Resource.Id.advancedCheckbox);
			_curveLayout = FindViewById<LinearLayout>(Resource.Id.curveLayout);
			_curveSelector = FindViewById<AirWareSpinner>(Resource.Id.curveSpinner);
			_space = FindViewById<Space>(Resource.Id.Space1);

			// Ten spinner entries, "0" to "9", each mapped to its own number as a curve index.
			var spinnerItems = Enumerable.Range(0, 10).ToDictionary(value => value.ToString(), value => value);
			_curveSelector.SetOptions(spinnerItems, true);
		}

		private void RegisterEventHandlers()
		{
			// The UI is refreshed first, so listeners of CurveItemSelected see positions already
			// filtered for the new curve.
			_curveSelector.ItemSelected += (sender, args) =>
			{
				UpdateUi();

				if (!_updateInProgress)
				{
					CurveItemSelected?.Invoke(this, _curveSelector.SelectedItem.Value);
				}
			};

			Observable.FromEventPattern(h => _switchSelector.SelectedSwitchChanged += h, h => _switchSelector.SelectedSwitchChanged -= h)
				.Subscribe(_ =>
				{
					// Only a real change updates ConditionId and expands or collapses; OFF and
					// IS_POS collapse because they have no positions to configure.
					// UpdateForSelectedSwitch runs either way.
					if (_viewModel.ConditionId != _switchSelector.SelectedSwitch)
					{
						_viewModel.ConditionId = _switchSelector.SelectedSwitch;
						if (_viewModel.ConditionId == DEVID.DEVID_OFF || _viewModel.ConditionId == DEVID.DEVID_IS_POS)
						{
							OnCollapse();
						}
						else
						{
							OnExpand();
						}
					}
					
					UpdateForSelectedSwitch();

					if (!_updateInProgress)
					{
						SelectedSwitchChanged?.Invoke(this, EventArgs.Empty);
					}
				});

			Observable.FromEventPattern(h => _activePosCtrl.ActivePositionsChanged += h, h => _activePosCtrl.ActivePositionsChanged -= h)
				.Subscribe(_ => HandleActivePositionsChanged());

			// The position toggles and checkbox start out matching IsCustomSetup.
			_activePosCtrl.SetActivePositionEnable(IsCustomSetup);

			_advancedCheckbox.Checked = IsCustomSetup;

			// Checking turns custom setup on at once; unchecking does not clear it here but asks
			// through the dialog, which either keeps or resets it.
			_advancedCheckbox.Click += (sender, args) =>
			{
				if (_advancedCheckbox.Checked == true)
				{
					IsCustomSetup = true;
					_activePosCtrl.SetActivePositionEnable(IsCustomSetup);
				}
				else
				{
					ShowConfirmationDialog();
				}
			};

			// Only events for the currently selected switch matter. The work is posted to the
			// application's synchronization context so the spinner is changed on the UI thread,
			// with the reported position used directly instead of querying it.
			_switchListener = Globals.cpEvents.GetButonEventObservable().Subscribe((btnEvent) =>
			{
				if (Globals.Features.PMixCurvePerSwitchSupported)
				{
					if (btnEvent.Button == _switchSelector.SelectedSwitch)
					{
						Android.App.Application.SynchronizationContext.Post(_ =>
						{
							CheckCurveSwitch(btnEvent.Position);

						}, null);
					}
				}
			});
		}

		
		/// <summary>
		/// The null-conditional calls let this run even when the children were never found.
		/// </summary>
		public void UnsubscribeSwitchEvent()
		{
			_switchSelector?.UnsubscribeSwitchEvent();
			_activePosCtrl?.UnsubscribeSwitchEvent();
			_switchListener?.Dispose();
		}

		/// <summary>
		/// Returns true only when the switch selector replaced the mix's condition with a different
		/// switch, telling the caller to save; a null mix or an accepted switch returns false.
		/// Example: a mix with condition A that the selector turns into B leaves ConditionId as B
		/// and returns true.
		/// </summary>
		public bool ApplyViewModel(IPMix pmix)
		{
			var newSwitchSet = false;

			if (pmix == null)
			{
				return newSwitchSet;
			}

			_viewModel.ApplyMix(pmix);

			// suppress control callbacks while the new mix is applied
			_updateInProgress = true;

			// update ui controls
			IsCustomSetup = CheckCustomSetup(_viewModel);
			_activePosCtrl.SetActivePositionEnable(IsCustomSetup);
			_advancedCheckbox.Checked = IsCustomSetup;

			var switchId = _switchSelector.SetSelectedSwitch(_viewModel.ConditionId, true);
			if (switchId != _viewModel.ConditionId)
			{
				_viewModel.ConditionId = switchId;
				// this means that the validated condition switch changed so mark as new switch set so
				// changes can be saved to the underlying object the view model is based upon
				newSwitchSet = true;
			}

			_activePosCtrl.SetSelectedSwitch(_viewModel.ConditionId);

			// curve control
			CheckCurveSwitch(-1);

			// restore the updateInProgress flag to false
			_updateInProgress = false;

			// finally update the ui since the callbacks from the controls were suppressed earlier
			UpdateUi();

			return newSwitchSet;
		}

		/// <summary>
		/// Custom means any entry in the shared prefix differs from the default; extra entries
		/// beyond the shorter array are ignored. Example: default {0,0} against {0,3} returns true
		/// at index 1.
		/// </summary>
		bool CheckCustomSetup(PMixSwitchCurveViewModel viewModel)
		{
			if (viewModel == null)
			{
				return false;
			}

			var defaultCurve = PMixSwitchCurveViewModel.DefaultAssignedCurve;
			var len = Math.Min(viewModel.AssignedCurve.Length, defaultCurve.Length);

			for (var i = 0; i < len; i++)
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
			// IS_POS forces position 1 active with curve 1.
			if (_viewModel.ConditionId == DEVID.DEVID_IS_POS)
			{
				_viewModel.SetActivePosition(1);
				_viewModel.AssignedCurve[1] = 1;
			}

			CheckCurveSwitch(-1);
			UpdateUi();
		}

		private void HandleActivePositionsChanged()
		{
			// The control's ticks go into the view model before the refresh, which rebuilds the
			// control's lists from that model.
			UpdateViewModelForActivePositions();
			UpdateUi();
	
			if (!_updateInProgress)
			{
				ActivePositionsChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Static, so one dialog reference is shared by every instance, and each call replaces it.
		/// </summary>
		public static Dialog CurrentDialog;

		public void ShowConfirmationDialog()
		{
			CurrentDialog = new BaseClass.BusyDialog(_context);
			CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
			var dialogView = LayoutInflater.From(_context).Inflate(Resource.Layout.NoticeDialog, null);

			CurrentDialog.SetContentView(dialogView);
			Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);

			var title = CurrentDialog.FindViewById<TextView>(Resource.Id.NoticeTitle);
			var message = CurrentDialog.FindViewById<TextView>(Resource.Id.NoticeMessage);
			var leftBtn = CurrentDialog.FindViewById<Button>(Resource.Id.NoticeButtonLeft);
			var rightBtn = CurrentDialog.FindViewById<Button>(Resource.Id.NoticeButtonRight);

			message.Text = this.Resources.GetString(Resource.String.Reset_Custom_Setup);
			title.Text = this.Resources.GetString(Resource.String.Warning_Title);
			leftBtn.Text = this.Resources.GetString(Resource.String.Untranslated_18);
			rightBtn.Text = this.Resources.GetString(Resource.String.Untranslated_7);

			// Keeping the setup re-checks the box, which the user's click had just unchecked.
			leftBtn.Click += (a, b) =>
			{
				IsCustomSetup = true;
				_activePosCtrl.SetActivePositionEnable(IsCustomSetup);
				_advancedCheckbox.Checked = IsCustomSetup;
				CurrentDialog.Dismiss();
			};

			// Resetting notifies listeners of the new positions, then re-reads the curve for the
			// switch's current position.
			rightBtn.Click += (a, b) =>
			{
				var currentPosition = Globals.ixCp.GetDevicePosition(_switchSelector.SelectedSwitch);
				_viewModel.ResetCustomSetup();

				if (!_updateInProgress)
				{
					ActivePositionsChanged?.Invoke(this, EventArgs.Empty);
				}

				IsCustomSetup = false;
				CheckCurveSwitch(-1);
				UpdateUi();
				CurrentDialog.Dismiss();
			};

			CurrentDialog.SetCanceledOnTouchOutside(false);
			// Back can dismiss the dialog, but a touch outside it cannot.
			CurrentDialog.SetCancelable(true);
			CurrentDialog.Show();
		}

		private void UpdateUi(bool initialStartup = false)
		{
			if (_updateInProgress)
			{
				return;
			}
			
			_updateActivePositionsText();
			_updateUiForActivePositions();
			_updateAdvancedLayout();
		}

		private void _updateActivePositionsText()
		{
			// Only the gear switch on helicopter or sailplane models gets different label text.
			if (IsHeli && _switchSelector.SelectedSwitch == DEVID.DEVID_GEAR)
			{
				_activePosCtrl.UpdateLableTextForHeli();
			}

			if (IsSail && _switchSelector.SelectedSwitch == DEVID.DEVID_GEAR)
			{
				_activePosCtrl.UpdateLableTextForSail();
			}
		}

		/// <summary>
		/// With per-switch curves, only positions whose assigned curve equals the spinner's curve
		/// are shown, split by active state. Example: curve 2 assigned to positions 0 and 2, with
		/// only 0 active, gives ActivePositions {0} and InActivePositions {2}. Resource IDs without
		/// a position mapping are skipped.
		/// </summary>
		private void _updateUiForActivePositions()
		{
			_activePosCtrl.SetSelectedSwitch(_viewModel.ConditionId);

			if (Globals.Features.PMixCurvePerSwitchSupported)
			{
				var curve = _curveSelector.SelectedItem.Value;
				var switchesForSelectedCurve = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(_switchSelector.SelectedSwitch);
				var _activePositions = new List<int>();
				var _inActivePositions = new List<int>();

				foreach (var switchResId in switchesForSelectedCurve)
				{
					if (SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping.ContainsKey(switchResId))
					{
						var pos = SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping[switchResId];
						if (_viewModel.AssignedCurve[pos] == curve)
						{
							if (_viewModel.ActivePositionsContains(pos))
							{
								_activePositions.Add(pos);
							}
							else
							{
								_inActivePositions.Add(pos);
							}
						}
					}
				}

				_activePosCtrl.ActivePositions = _activePositions.ToArray();
				_activePosCtrl.InActivePositions = _inActivePositions.ToArray();
				_activePosCtrl.SetActivePositionEnable(IsCustomSetup);
			}
			else
			{
				// Without the feature, every active position is shown and always editable.
				_activePosCtrl.ActivePositions = _viewModel.ActivePositionsToIntArray();
				_activePosCtrl.SetActivePositionEnable(enable: true);
			}
		}

		private void _updateAdvancedLayout()
		{
			if (Globals.Features.PMixCurvePerSwitchSupported)
			{
				// The advanced and curve rows are hidden for OFF and IS_POS; the spacer shows only
				// when they are hidden and the position control reports available positions.
				var visibility = _switchSelector.SelectedSwitch == DEVID.DEVID_OFF || _switchSelector.SelectedSwitch == DEVID.DEVID_IS_POS
					? ViewStates.Gone
					: ViewStates.Visible;

				_advancedLayout.Visibility = visibility;
				_curveLayout.Visibility = visibility;

				var enabledPositions = _activePosCtrl.AvailablePositions;
				_space.Visibility = enabledPositions > 0 && visibility == ViewStates.Gone ? ViewStates.Visible : ViewStates.Gone;
			}
			else
			{
				_advancedLayout.Visibility = ViewStates.Gone;
				_curveLayout.Visibility = ViewStates.Gone;
				_space.Visibility = ViewStates.Visible;
			}
		}

		/// <summary>
		/// A newPos of -1 means query the switch's live position. The resulting position indexes
		/// AssignedCurve, so it must lie within that array.
		/// </summary>
		private void CheckCurveSwitch(int newPos)
		{
			if (Globals.Features.PMixCurvePerSwitchSupported)
			{
				var pos = newPos;
				if (newPos == -1)
				{
					pos = Globals.ixCp.GetDevicePosition(_switchSelector.SelectedSwitch);
				}

				var curve = (int)_viewModel.AssignedCurve[pos];
				_curveSelector.SetSelectedItem(curve, true);

				if (!_updateInProgress)
				{
					PositionChanged?.Invoke(this, EventArgs.Empty);
				}
			}
			else
			{
				// Without the feature the spinner is held at curve 0 and no PositionChanged is
				// raised.
				_curveSelector.SetSelectedItem(0, true);
			}
		}

		/// <summary>
		/// Mirrors _updateUiForActivePositions: ticked positions take the spinner's curve and
		/// become active, while unticked positions are cleared only if they carry this curve.
		/// Example: spinner on curve 3 with position 1 unticked but assigned curve 1 leaves
		/// position 1 unchanged.
		/// </summary>
		private void UpdateViewModelForActivePositions()
		{
			if (Globals.Features.PMixCurvePerSwitchSupported)
			{
				var curve = _curveSelector.SelectedItem.Value;
				var switchesForSelectedSwitch = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(_switchSelector.SelectedSwitch);
				var activePositions = _activePosCtrl.ActivePositions;

				foreach (var switchResId in switchesForSelectedSwitch)
				{
					if (SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping.ContainsKey(switchResId))
					{
						var pos = SwitchSelectorData.SwitchValueResourceIdToSwitchPosMapping[switchResId];

						if (activePositions.Contains(pos))
						{
							_viewModel.AssignedCurve[pos] = (byte)curve;
							_viewModel.SetActivePosition(pos);
						}
						else
						{
							if (_viewModel.AssignedCurve[pos] == (byte)curve)
							{
								_viewModel.ClearActivePosition(pos);
							}
						}
					}
				}
			}
			else
			{
				// Without the feature the whole active set is copied from the control.
				_viewModel.ActivePositionsFromIntArray(_activePosCtrl.ActivePositions);
			}
		}
	}
}

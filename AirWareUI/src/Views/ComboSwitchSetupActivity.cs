/*
 * Lets the user pick a combo switch and define it from two condition switches, their active
 * positions and a relation between them, and shows whether the combination is currently on.
 * HandleSwitchChanged loads the chosen combo switch from Globals.CPCache into _viewModel and
 * pushes it into the condition selectors, the relation spinner, the name field and the status
 * switch. It sets _updateInProgress during that load so the control events it raises are ignored.
 * User edits in those controls update _viewModel and go back through WriteViewModel, while name
 * edits go to the selected model's custom names and its model file. Each condition selector keeps
 * the other's current choice out of its list, and the two OptionsChanged flags skip the selection
 * event this can cause.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using ModelLib.GenericModel;
using Shared.Events;
using Shared.StorageModels;
using Shared.ViewModels;
using Shared.ViewModelConversionHelpers;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using System.Reactive.Linq;
using System.Reactive;
using System.Collections.Generic;
using IXInterface.Constants;
using IXInterface.Model;
using IXInterface;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Activity that provides user input interface for adding a ComboSwitch
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Exported = false)]
    public class ComboSwitchSetupActivity : AirWareActivity
    {
        #region UI variables

        /// <summary>
        /// Chooses which combo switch is being edited; its SelectedSwitch becomes _comboSwId on
        /// every reload.
        /// </summary>
        private SwitchSelectorLightControl _switchSelector;
        /// <summary>
        /// Pick the first and second condition switch of the combo and their active positions; each
        /// list leaves out the other's current choice.
        /// </summary>
        private SwitchSelectorControl _comboSwitch1SelectorControl;
        private SwitchSelectorControl _comboSwitch2SelectorControl;
        private AirWareSpinner _relationSpinner;
        private LinearLayout _comboSwitchLayout;
        /// <summary>
        /// Display-only indicator of whether the combination is on, set by CalculateComboStatus;
        /// FindControls makes it unclickable.
        /// </summary>
        private Switch _comboStatusSwitch;
        private EditTextWithIcon _nameEditText;

        #endregion

        #region Instance variables
        /// <summary>
        /// True while HandleSwitchChanged pushes stored values into the controls; control handlers
        /// and WriteViewModel return early while it is set, so loading values is not written back
        /// as an edit.
        /// </summary>
        private bool _updateInProgress = false;
        private IDisposable buttonEventSubscription;
        /// <summary>
        /// Set when RemoveItemFromComboSwitch1 re-selects condition 1 after the switch 2 handler
        /// changed its list; the next HandleSwitch1Changed clears it and returns without writing.
        /// The second flag does the same for condition 2.
        /// </summary>
        private bool ComboSwitch1OptionsChanged = false;
        private bool ComboSwitch2OptionsChanged = false;
        /// <summary>
        /// Settings of the combo switch being edited, read from Globals.CPCache; null when no combo
        /// switch is selected, and each method that touches it checks for that.
        /// </summary>
        private IComboSwitch _viewModel;
        /// <summary>
        /// Device id of the combo switch being edited; cast to int, it is also the key into the
        /// model's custom combo switch names.
        /// </summary>
        private DEVID _comboSwId;
        /// <summary>
        /// Flight mode settings read once in OnCreate, used by ApplyViewModel to drop the flight
        /// mode entry when this combo switch is one of the flight mode switches.
        /// </summary>
        private FlightModeViewModel _fmViewModel;

        #endregion

        #region AirWareActivity Event handlers
        /// <summary>
        /// Setup state, find the widgets and hook up the event handlers.
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returning here leaves no layout and no handlers; OnDestroy uses null-conditional
            // calls, so it still works on this path.
            if (Globals.IsSplashStarted == false)
            {
                return;
            }
            _fmViewModel = Globals.CmContainer.GetFlightModes();

            SetContentView(Resource.Layout.ComboSwitchSetupActivity);
            // Controls must be found before handlers are attached to them, and the handlers must
            // exist before the first load below.
            FindControls();
            RegisterEventHandlers();
            

            
            // Loads whatever the selector currently shows, so the screen starts filled in instead
            // of waiting for the first selection event.
            HandleSwitchChanged();
        }

        /// <summary>
        /// Dispose of the button event subscription and unsubscribe
        /// the switch selector from switch events.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            buttonEventSubscription?.Dispose();
            _switchSelector?.UnsubscribeSwitchEvent();

        }

        /// <summary>
        /// Find all the widgets we need to work with.
        /// </summary>
        private void FindControls()
        {
            // Get a handle to the AirWarelight's SwitchSelector
            _switchSelector = FindViewById<SwitchSelectorLightControl>(Resource.Id.switchSpinner);
            _switchSelector.ChangeName(DEVID.DEV_NONE, Resources.GetString(Resource.String.AirWare_32006_96179));

            _nameEditText = FindViewById<EditTextWithIcon>(Resource.Id.nameEditText);

            _comboSwitchLayout = FindViewById<LinearLayout>(Resource.Id.comboSwitchLayout);

            _comboSwitch1SelectorControl = FindViewById<SwitchSelectorControl>(Resource.Id.comboSwitch1Selector);
            _comboSwitch2SelectorControl = FindViewById<SwitchSelectorControl>(Resource.Id.comboSwitch2Selector);
            _relationSpinner = FindViewById<AirWareSpinner>(Resource.Id.RelationSpinner);
            // Runs before RegisterEventHandlers, so any selection event from filling the spinner
            // has no handler yet.
            InitializeRelationSpinner();

            _comboStatusSwitch = FindViewById<Switch>(Resource.Id.ComboStatusSwitch);
            _comboStatusSwitch.Checked = false;
            _comboStatusSwitch.MakeViewClickable(false);
        }

        /// <summary>
        /// Register Event handlers for individual widgets.
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Hook up to _switchSelector
            var selectedSwitchObservable = Observable.FromEventPattern(
                handler => _switchSelector.SelectedSwitchChanged += handler,
                handler => _switchSelector.SelectedSwitchChanged -= handler);
            // Every change of the edited combo switch reloads the whole screen through
            // HandleSwitchChanged.
            selectedSwitchObservable.Subscribe(_ => HandleSwitchChanged());

            buttonEventSubscription = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);

            // Hook up to _nameEditText
            _nameEditText.TextChanged += (s, a) =>
            {
                // ApplyCustomName sets this text during a load; returning here keeps that text
                // from being stored as a user edit.
                if (_updateInProgress)
                {
                    return;
                }

                try
                {
                    Model currModel = Globals.GlobalModelCache.getSelectedModel();
                    if (currModel != null)
                    {
                        var writeModelFile = false;

                        string newNameString = _nameEditText.EditText.Text;
                        // The custom names dictionary is keyed by the device id as an int.
                        int comboSwitchIndex = (int)_comboSwId;

                        if (currModel.CustomNames.ComboSwitchNames.ContainsKey(comboSwitchIndex))
                        {
                            // Only a changed name is stored, so entering the same text again does
                            // not rewrite the model file.
                            if (!newNameString.Equals(currModel.CustomNames.ComboSwitchNames[comboSwitchIndex].LongName))
                            {
                                // Update custom name and mark model's names for update
                                currModel.CustomNames.ComboSwitchNames[comboSwitchIndex].LongName = newNameString;
                                writeModelFile = true;
                            }
                        }
                        else
                        {
                            // Switch not found, add to custom names
                            var nameInfo = new CustomSwitchNames.NameInfo()
                            {
                                LongName = newNameString
                            };

                            // First custom name for this switch: a new entry with only LongName
                            // set is added.
                            currModel.CustomNames.ComboSwitchNames.Add(comboSwitchIndex, nameInfo);
                            writeModelFile = true;
                        }
                        if (writeModelFile)
                        {
                            // One model file write covers both the update path and the add path.
                            this.HandleUpdateModelFile(currModel);
                        }
                    }
                }
                catch (Exception)
                {
                    // Safety first
                }
            };

            _comboSwitch1SelectorControl.SelectedSwitchChanged += (object sender, EventArgs args) =>
            {
                HandleSwitch1Changed();
            };

            _comboSwitch1SelectorControl.ActivePositionsChanged += (object sender, EventArgs args) =>
            {
                if (_updateInProgress)
                {
                    return;
                }

                if (_viewModel != null)
                {
                    // The control's position list is stored as bit flags; ApplyViewModel turns
                    // them back into a list with ConvertBitFlagsToIntArray.
                    _viewModel.ActivePositions1 = (uint)ActivePositionConverter
                        .ConvertStringArrayToBitFlags(_comboSwitch1SelectorControl.ActivePositions);
                }

                // The status is recalculated even when no combo switch is loaded and nothing is
                // written, so the indicator still follows the controls.
                CalculateComboStatus();
                WriteViewModel();
            };

            // A position change only affects the live status and changes nothing stored, so there
            // is no write here.
            _comboSwitch1SelectorControl.PositionChanged += (object sender, EventArgs args) =>
            {
                if (_updateInProgress)
                {
                    return;
                }

                CalculateComboStatus();
            };

            _comboSwitch2SelectorControl.SelectedSwitchChanged += (object sender, EventArgs args) =>
            {
                HandleSwitch2Changed();
            };

            // Same handling as condition 1, stored in ActivePositions2.
            _comboSwitch2SelectorControl.ActivePositionsChanged += (object sender, EventArgs args) =>
            {
                if (_updateInProgress)
                {
                    return;
                }

                if (_viewModel != null)
                {
                    _viewModel.ActivePositions2 = (uint)ActivePositionConverter
                        .ConvertStringArrayToBitFlags(_comboSwitch2SelectorControl.ActivePositions);
                }

                CalculateComboStatus();
                WriteViewModel();
            };

            _comboSwitch2SelectorControl.PositionChanged += (object sender, EventArgs args) =>
            {
                if (_updateInProgress)
                {
                    return;
                }

                CalculateComboStatus();
            };

            _relationSpinner.ItemSelected += (sender, args) =>
            {
                if (_updateInProgress)
                {
                    return;
                }

                if (_viewModel != null)
                {
                    // The spinner value is the number given to the option in
                    // InitializeRelationSpinner (0, 1 or 2), stored as a byte.
                    _viewModel.Relation = (byte) args.Value;
                    
                }

                CalculateComboStatus();
                WriteViewModel();
            };
        }

        private void HandleSwitch1Changed()
        {
            // Consumes the flag set by RemoveItemFromComboSwitch1, so a re-selection caused by
            // changing this list is not stored as a user choice.
            if (ComboSwitch1OptionsChanged)
            {
                ComboSwitch1OptionsChanged = false;
                return;
            }

            if (_updateInProgress)
            {
                return;
            }

            if (_viewModel != null)
            {
                // The positions are read again with the new condition, so both stored values
                // reflect the same control state.
                _viewModel.ConditionId1 = _comboSwitch1SelectorControl.SelectedSwitch;
                _viewModel.ActivePositions1 = (uint)ActivePositionConverter
                    .ConvertStringArrayToBitFlags(_comboSwitch1SelectorControl.ActivePositions);
            }

            // Takes the new condition 1 out of the condition 2 list, so the two conditions cannot
            // be the same switch.
            RemoveItemFromComboSwitch2(true);

            WriteViewModel();
        }

        private void HandleSwitch2Changed()
        {
            if (ComboSwitch2OptionsChanged)
            {
                ComboSwitch2OptionsChanged = false;
                return;
            }

            if (_updateInProgress)
            {
                return;
            }

            if (_viewModel != null)
            {
                _viewModel.ConditionId2 = _comboSwitch2SelectorControl.SelectedSwitch;
                _viewModel.ActivePositions2 = (uint)ActivePositionConverter
                    .ConvertStringArrayToBitFlags(_comboSwitch2SelectorControl.ActivePositions);
            }

            // Takes the new condition 2 out of the condition 1 list, mirroring
            // HandleSwitch1Changed.
            RemoveItemFromComboSwitch1(true);

            WriteViewModel();
        }

        private void InitializeRelationSpinner()
        {
            // Each option text maps to the relation number stored in the view model;
            // CalculateComboStatus casts that number to eComboRelation.
            var relationsDict = new Dictionary<string, int>
            {
                { Resources.GetString(Resource.String.AirWare_16853_13370), 0 },
                { Resources.GetString(Resource.String.AirWare_21082_26742), 1 },
                { Resources.GetString(Resource.String.AirWare_21083_26747), 2 }
            };
            _relationSpinner.SetOptions(relationsDict,true);
        }
        #endregion

        #region Update event handlers
        private void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            var buttonClicked = buttonClick.Button;
            var currentSwitchDevId = _switchSelector.SelectedSwitch;
        }

        /// <summary>
        /// The order matters: ApplyViewModel needs _viewModel from ReadViewModel, and
        /// CalculateComboStatus reads the controls ApplyViewModel has set and _viewModel.Relation.
        /// </summary>
        private void HandleSwitchChanged()
        {
            
            if (_updateInProgress)
            {
                return;
            }
            // Set before any control is touched, so every handler fired by the updates below
            // returns early.
            _updateInProgress = true;
            _comboSwId = _switchSelector.SelectedSwitch;
            _viewModel = ReadViewModel();
            ApplyViewModel();
            ApplyCustomName();
            CalculateComboStatus();
            ShowHideCombolayout();
            _updateInProgress = false;
        }

        /// <summary>
        /// Rebuilds both condition lists from scratch, then selects the stored conditions in them.
        /// Entries are removed so a combo switch cannot use as a condition itself, a flight mode it
        /// drives, or any combo or logical switch that already uses it as a condition.
        /// </summary>
        private void ApplyViewModel()
        {
            var viewModelModified = false;
            if (_viewModel == null)
            {
                return;
            }
            _comboSwitch1SelectorControl.ResetOptions();
            _comboSwitch1SelectorControl.RemoveSwitch(_comboSwId);
            _comboSwitch2SelectorControl.ResetOptions();
            _comboSwitch2SelectorControl.RemoveSwitch(_comboSwId);

            if (_fmViewModel != null)
            {
                // If this combo switch is any of the four flight mode switches, the flight mode
                // device is removed from both lists.
                if (_fmViewModel.SwitchA == _comboSwId || _fmViewModel.SwitchB == _comboSwId || _fmViewModel.SwitchC == _comboSwId || _fmViewModel.SwitchD == _comboSwId)
                {
                    _comboSwitch1SelectorControl.RemoveSwitch(DEVID.DEV_FLIGHT_MODE);
                    _comboSwitch2SelectorControl.RemoveSwitch(DEVID.DEV_FLIGHT_MODE);
                }
            }


            try
            {
                var numComboSwitches = Globals.CPCache.NumComboSwitches;
                // Combo switch ids are consecutive from DEV_COMBO_SW1: with NumComboSwitches = 3
                // the loop checks DEV_COMBO_SW1 to DEV_COMBO_SW1 + 2, including the one being
                // edited.
                for (int i = 0; i < numComboSwitches; i++)
                {
                    var comboswitch = (DEVID)(i + DEVID.DEV_COMBO_SW1);
                    var comboSwitch = Globals.CPCache.GetComboSwitch(comboswitch);
                    if (comboSwitch == null)
                    {
                        continue;
                    }

                    // Any combo switch that has the edited switch as either condition is removed
                    // from both lists.
                    if (comboSwitch.ConditionId1 == _comboSwId || comboSwitch.ConditionId2 == _comboSwId)
                    {
                        _comboSwitch1SelectorControl.RemoveSwitch(comboswitch);
                        _comboSwitch2SelectorControl.RemoveSwitch(comboswitch);
                    }
                }
            }
            catch (Exception)
            {

            }

            // Logical switches are checked only when the feature reports them as supported; their
            // ids run from DEV_LOGIC_SW1, like the combo switches.
            if (Globals.Features.LogicalSwitchesSupported)
            {
                try
                {
                    var numLogicSwitches = Globals.CPCache.NumLogicalSwitches;
                    for (int i = 0; i < numLogicSwitches; i++)
                    {
                        var logicswitch = (DEVID)(i + DEVID.DEV_LOGIC_SW1);
                        var logicSwitch = Globals.CPCache.GetLogicalSwitch(logicswitch);
                        if (logicSwitch == null)
                        {
                            continue;
                        }

                        if (logicSwitch.SwitchA == _comboSwId || logicSwitch.SwitchB == _comboSwId)
                        {
                            _comboSwitch1SelectorControl.RemoveSwitch(logicswitch);
                            _comboSwitch2SelectorControl.RemoveSwitch(logicswitch);
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            // The selector returns the switch it actually selected; if that differs from the
            // stored condition, for example because the stored one was just removed from the list,
            // it replaces the stored condition.
            var conditionId1 = _comboSwitch1SelectorControl.SetSelectedSwitch(_viewModel.ConditionId1);
            if (conditionId1 != _viewModel.ConditionId1)
            {
                _viewModel.ConditionId1 = conditionId1;
                viewModelModified = true;
            }
            // The cast to ushort keeps only the low 16 bits of the stored flags.
            _comboSwitch1SelectorControl.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort) _viewModel.ActivePositions1);
            
            // Because _updateInProgress is set, the spinner's ItemSelected handler returns without
            // writing.
            _relationSpinner.SetSelectedItem((int)_viewModel.Relation, true);
            var conditionId2 = _comboSwitch2SelectorControl.SetSelectedSwitch(_viewModel.ConditionId2);
            if (conditionId2 != _viewModel.ConditionId2)
            {
                _viewModel.ConditionId2 = conditionId2;
                viewModelModified = true;
            }
            _comboSwitch2SelectorControl.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)_viewModel.ActivePositions2);
            if (viewModelModified)
            {
                WriteViewModel();
            }
        }

        /// <summary>
        /// A condition counts as active when a switch is chosen and its current Position is one of
        /// its ActivePositions. For example, ActivePositions {0, 2} with Position 2 gives true, and
        /// with Position 1 gives false. The relation then combines the two results.
        /// </summary>
        private void CalculateComboStatus()
        {
            var switch1Active = false;
            var switch2Active = false;

            if (_comboSwitch1SelectorControl.SelectedSwitch != DEVID.DEV_NONE)
            {
                foreach (var position in _comboSwitch1SelectorControl.ActivePositions)
                {
                    if (position == _comboSwitch1SelectorControl.Position)
                    {
                        switch1Active = true;
                    }
                        
                }
            }
            else
            {
                switch1Active = false;
            }

            if (_comboSwitch2SelectorControl.SelectedSwitch != DEVID.DEV_NONE)
            {
                foreach (var position in _comboSwitch2SelectorControl.ActivePositions)
                {
                    if (position == _comboSwitch2SelectorControl.Position)
                    {
                        switch2Active = true;
                    }

                }
            }
            else
            {
                switch2Active = false;
            }
            // With no combo switch loaded the relation is null; this falls to the default case and
            // shows the status as off.
            var relationValue = _viewModel == null
                ? (ComboSwitchModel.DataModel.eComboRelation?)null
                : (ComboSwitchModel.DataModel.eComboRelation)_viewModel.Relation;
            switch (relationValue)
            {
                case ComboSwitchModel.DataModel.eComboRelation.OR: 
                    _comboStatusSwitch.Checked = switch1Active;
                    break;
                case ComboSwitchModel.DataModel.eComboRelation.ORNOT:
                    _comboStatusSwitch.Checked = switch1Active || switch2Active;
                    break;
                case ComboSwitchModel.DataModel.eComboRelation.AND:
                    _comboStatusSwitch.Checked = switch1Active && switch2Active;
                    break;
                default:
                    _comboStatusSwitch.Checked = false;
                    break;
            }
        }

        /// <summary>
        /// Takes condition 1's choice out of the condition 2 list. If it was there, condition 2's
        /// stored choice is selected again, and IsFromSwitchChanged sets the flag that makes the
        /// next HandleSwitch2Changed return early.
        /// </summary>
        private void RemoveItemFromComboSwitch2(bool IsFromSwitchChanged = false)
        {
            if (_viewModel == null)
            {
                return;
            }
            var switchWasRemoved = _comboSwitch2SelectorControl.RemoveSwitch(_comboSwitch1SelectorControl.SelectedSwitch);
            if (switchWasRemoved)
            {
                ComboSwitch2OptionsChanged = IsFromSwitchChanged;
                _comboSwitch2SelectorControl.SetSelectedSwitch(_viewModel.ConditionId2);
            }
        }

        /// <summary>
        /// Mirror of RemoveItemFromComboSwitch2: takes condition 2's choice out of the condition 1
        /// list and arms ComboSwitch1OptionsChanged.
        /// </summary>
        private void RemoveItemFromComboSwitch1(bool IsFromSwitchChanged = false)
        {
            if (_viewModel == null)
            {
                return;
            }
            var switchWasRemoved = _comboSwitch1SelectorControl.RemoveSwitch(_comboSwitch2SelectorControl.SelectedSwitch);
            if (switchWasRemoved)
            {
                ComboSwitch1OptionsChanged = IsFromSwitchChanged;
                _comboSwitch1SelectorControl.SetSelectedSwitch(_viewModel.ConditionId1);
            }
        }

        private void ShowHideCombolayout()
        {
            // The condition controls are hidden entirely while no combo switch is chosen.
            if (_switchSelector.SelectedSwitch == DEVID.DEV_NONE)
            {
                _comboSwitchLayout.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                _comboSwitchLayout.Visibility = Android.Views.ViewStates.Visible;
            }
            
        }

        private void ApplyCustomName()
        {
            if (_comboSwId != DEVID.DEV_NONE)
            {
                // The shown name comes from SwitchNameUtils, not straight from the custom names
                // dictionary that the text handler writes.
                var name = SwitchNameUtils.GetFullName(Resources, _comboSwId);
                _nameEditText.EditText.Text = name;                
            }
            else
            {
                _nameEditText.EditText.Text = string.Empty;
            }
        }
        #endregion

        #region Command / viewmodel processing
        /// <summary>
        /// Returns null for DEV_NONE without asking the cache; callers treat null as nothing to
        /// edit.
        /// </summary>
        private IComboSwitch ReadViewModel()
        {
            IComboSwitch comboSwitchViewModel = null;
            if (_comboSwId != DEVID.DEV_NONE)
            {
                // Call command to get current settings from channel processor
                comboSwitchViewModel = Globals.CPCache.GetComboSwitch(_comboSwId);
            }

            return comboSwitchViewModel;
        }

        /// <summary>
        /// Sends _viewModel to the cache under _comboSwId; does nothing during a load or when no
        /// combo switch is loaded.
        /// </summary>
        private void WriteViewModel()
        {
            if (_updateInProgress)
            {
                return;
            }

            if (_viewModel != null)
            {
                Globals.CPCache.SetComboSwitch(_viewModel, _comboSwId);
            }
        }
        #endregion
    }
}

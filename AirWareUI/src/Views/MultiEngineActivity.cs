/*
 * Provides a landscape settings screen for multi-engine starting, which reads and writes the
 * IMultiEngine record held in Globals.CPCache.Acro. On creation it loads the link position into a
 * spinner and the two start-lock devices into selectors. It unpacks StartMode into four two-bit
 * engine positions and shows one position control per engine. Those positions, the link position
 * and the live switch positions read from Globals.ixCp live in fields that every handler shares.
 * Each edit writes the model back through SetMultiEngine and then redraws column colours or
 * recomputes which engines are active. Control-panel button events arrive through a subscription
 * that OnDestroy disposes.
 */
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using IXInterface.Constants;
using IXInterface.Model;
using Shared.Events;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using System;
using System.Collections.Generic;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Not exported, so only this app can launch it.
    /// </summary>
    [Android.App.Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    class MultiEngineActivity : AirWareActivity
    {
        //  Tabs
        TextView _typeTab;
        TextView _optionsTab;
        TextView _namesTab;

        //  Link Position Spinner
        AirWareSpinner _linkPos;

        //  Switches
        HorizontalRuleControl _switch2rule;
        SwitchSelectorLightControl _switch1;
        SwitchSelectorLightControl _switch2;

        // 4 engine positions controls
        MultiEnginePositionsControl[] _engines;

        //  Switch listener
        IDisposable _switchListener;

        //  Keep current engine position switch values
        uint[] _enginePositions;
        /// <summary>
        /// Link position picked in the spinner (0 to 2): a switch sitting here selects every
        /// engine, and ValidatePositions keeps each position pair off this value.
        /// </summary>
        uint _allEnginesPos;
        /// <summary>
        /// Set while one selector handler runs, because that handler edits the other selector,
        /// whose change event must not write the model back in turn.
        /// </summary>
        bool _updating;

        //  Engine titles obtained from model
        string[] _throttleTitles;

        //  Current switch positions
        int _switchAPos;
        /// <summary>
        /// Live positions of start-lock switches A and B, compared against the engine positions in
        /// CheckEngineSelection.
        /// </summary>
        int _switchBPos;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Returning here leaves every field unassigned, which is why OnDestroy null-checks the
            // listener.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            _enginePositions = new uint[4];

            SetContentView(Resource.Layout.MultiEngineActivity);
            // Order matters: the views must exist before anything touches them. Selectors are set
            // before RegisterEventHandlers, so any change event raised during SetSwitches finds no
            // handler. Positions and the link position must be loaded before ReadSwitches runs
            // CheckEngineSelection.
            FindControls();
            SetLinkPosSpinner();
            SetSwitches();
            RegisterEventHandlers();
            ReadStartMode();
            ConfigureEngineControls();
            ReadSwitches();
            RefreshDisplay();
        }

        private void FindControls()
        {
            _typeTab = FindViewById<TextView>(Resource.Id.AircraftTypeText);
            _optionsTab = FindViewById<TextView>(Resource.Id.AircraftOptionsText);
            _namesTab = FindViewById<TextView>(Resource.Id.ThrottleNamesText);

            _switch2rule = FindViewById<HorizontalRuleControl>(Resource.Id.switch2rule);
            _switch1 = FindViewById<SwitchSelectorLightControl>(Resource.Id.switch1Selector);
            _switch2 = FindViewById<SwitchSelectorLightControl>(Resource.Id.switch2Selector);
            _linkPos = FindViewById<AirWareSpinner>(Resource.Id.linkPosSpinner);
            // Array order matters: elsewhere engine index 0 or 1 picks the switch A slot and index
            // 0-1 or 2-3 picks the switch B slot.
            _engines = new MultiEnginePositionsControl[]
            {
                FindViewById<MultiEnginePositionsControl>(Resource.Id.engine1ActivePositions),
                FindViewById<MultiEnginePositionsControl>(Resource.Id.engine2ActivePositions),
                FindViewById<MultiEnginePositionsControl>(Resource.Id.engine3ActivePositions),
                FindViewById<MultiEnginePositionsControl>(Resource.Id.engine4ActivePositions),
            };
        }

        /// <summary>
        /// Marks which engine controls are active from the current switch positions. The model is
        /// read on the calling thread and the view changes are posted to the UI thread. Example:
        /// with positions [0,1,2,1] and four engines, switch A at 1 and switch B at 2 give a2 and
        /// b1 true, so only engine index 1 is active.
        /// </summary>
        private void CheckEngineSelection()
        {
            IMultiEngine multiEng = Globals.CPCache.Acro.GetMultiEngine();
            RunOnUiThread(() =>
            {
                // With two engines only switch A counts; with more, both switches must sit on the
                // link position. Every control, hidden ones included, is then made active.
                if (_switchAPos == _allEnginesPos && (multiEng.NumEngines < 3 || _switchBPos == _allEnginesPos))
                {
                    //  Both switches are on "All"
                    foreach (var control in _engines)
                    {
                        control.IsActive = true;
                    }
                }
                else
                {
                    //  "All" is not selected for either switch
                    bool a1 = _switchAPos == _enginePositions[0];
                    // a1 and a2 compare switch A with slots 0 and 1; b1 and b2 compare switch B
                    // with slots 2 and 3.
                    bool a2 = _switchAPos == _enginePositions[1];
                    bool b1 = _switchBPos == _enginePositions[2];
                    bool b2 = _switchBPos == _enginePositions[3];
                    // Two engines use a single column, so switch A alone decides, one slot per
                    // engine.
                    if (multiEng.NumEngines < 3)
                    {
                        //  Only two engines
                        _engines[0].IsActive = a1;
                        _engines[1].IsActive = a2;
                    }
                    else
                    {
                        //  More than two engines
                        _engines[0].IsActive = a1 && b1;
                        // Engines form a 2x2 grid: index 0 is (a1,b1), 1 is (a2,b1), 2 is (a1,b2),
                        // 3 is (a2,b2).
                        _engines[1].IsActive = a2 && b1;
                        _engines[2].IsActive = a1 && b2;
                        if (multiEng.NumEngines == 4)
                        {
                            // With three engines the fourth, hidden control keeps whatever state
                            // it already had.
                            _engines[3].IsActive = a2 && b2;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Shows one control per engine, hides the rest, hooks each shown control's click and
        /// records titles so OnEngineClick can find a control's index by title.
        /// </summary>
        private void ConfigureEngineControls()
        {
            IMultiEngine multiEng = Globals.CPCache.Acro.GetMultiEngine();
            // Up to two engines need only switch A, so each control shows one column; three or
            // four engines use switch B too and get two columns.
            int matrix = multiEng.NumEngines > 2 ? 2 : 1;
            _throttleTitles = new string[multiEng.NumEngines];
            for (int i = 0; i < multiEng.NumEngines; i++)
            {
                _engines[i].Visibility = Android.Views.ViewStates.Visible;
                _engines[i].Clicked += OnEngineClick;
                _engines[i].SwitchCount = matrix;
                _engines[i].Title = multiEng.Engine[i].NameShort;
                _throttleTitles[i] = _engines[i].Title;
            }
            for (int i = (int)multiEng.NumEngines; i < _engines.Length; i++)
            {
                _engines[i].Visibility = Android.Views.ViewStates.Gone;
            }
            // Engine 0's title is replaced by a string resource. The title array is updated as
            // well, so the title lookup in OnEngineClick still matches.
            _throttleTitles[0] = Resources.GetString(Resource.String.AirWare_19754_23619);
            _engines[0].Title = _throttleTitles[0];
        }

        protected override void OnDestroy()
        {
            // The listener is null when OnCreate returned early, hence the null-conditional call.
            _switchListener?.Dispose();
            base.OnDestroy();
        }

        /// <summary>
        /// Only presses on the devices chosen as start lock A or B update a switch position; any
        /// other button returns before the engine selection is recomputed. If both locks named the
        /// same device, only switch A would update.
        /// </summary>
        private void ProcessSwitchEvent(ButtonClickEvent e)
        {
            IMultiEngine multiEng = Globals.CPCache.Acro.GetMultiEngine();
            if (multiEng.StartLockA == e.Button)
            {
                _switchAPos = e.Position;
            }
            else if (multiEng.StartLockB == e.Button)
            {
                _switchBPos = e.Position;
            }
            else
            {
                return;
            }
            CheckEngineSelection();
        }

        /// <summary>
        /// StartMode packs four 2-bit fields, slot 0 in the lowest bits. Example: 0x94 (10010100b)
        /// unpacks to [0,1,1,2].
        /// </summary>
        private void ReadStartMode()
        {
            IMultiEngine multiEng = Globals.CPCache.Acro.GetMultiEngine();
            uint mode = multiEng.StartMode;
            _enginePositions[0] = mode & 0x03;
            _enginePositions[1] = (mode & 0x0C) >> 2;
            _enginePositions[2] = (mode & 0x30) >> 4;
            _enginePositions[3] = (mode & 0xC0) >> 6;
        }

        private void ReadSwitches()
        {
            IMultiEngine multiEng = Globals.CPCache.Acro.GetMultiEngine();
            // Seeds the switch positions from the device itself, since button events only report
            // later changes.
            _switchAPos = Globals.ixCp.GetDevicePosition(multiEng.StartLockA);
            _switchBPos = Globals.ixCp.GetDevicePosition(multiEng.StartLockB);
            CheckEngineSelection();
        }

        /// <summary>
        /// Colours each control's columns with the link position and the engine's switch position,
        /// using the same slot grid as CheckEngineSelection. Column A uses slot 0 or 1 and column B
        /// uses slot 2 or 3.
        /// </summary>
        private void RefreshDisplay()
        {
            IMultiEngine multiEng = Globals.CPCache.Acro.GetMultiEngine();
            _engines[0].SetColumnColoration(MultiEnginePositionsControl.Column.A, _allEnginesPos, _enginePositions[0]);
            _engines[1].SetColumnColoration(MultiEnginePositionsControl.Column.A, _allEnginesPos, _enginePositions[1]);
            if (multiEng.NumEngines > 2)
            {
                _engines[0].SetColumnColoration(MultiEnginePositionsControl.Column.B, _allEnginesPos, _enginePositions[2]);
                _engines[1].SetColumnColoration(MultiEnginePositionsControl.Column.B, _allEnginesPos, _enginePositions[2]);
                _engines[2].SetColumnColoration(MultiEnginePositionsControl.Column.A, _allEnginesPos, _enginePositions[0]);
                _engines[2].SetColumnColoration(MultiEnginePositionsControl.Column.B, _allEnginesPos, _enginePositions[3]);
                if (multiEng.NumEngines > 3)
                {
                    _engines[3].SetColumnColoration(MultiEnginePositionsControl.Column.A, _allEnginesPos, _enginePositions[1]);
                    _engines[3].SetColumnColoration(MultiEnginePositionsControl.Column.B, _allEnginesPos, _enginePositions[3]);
                }
            }
        }

        private void RegisterEventHandlers()
        {
            // Each tab starts its own activity and finishes this one, so the screens replace
            // rather than stack.
            _typeTab.Click += (s, e) => 
            {
                StartActivity(typeof(AircraftTypeActivity));
                //  This activity is slow enough that we want to 
                //  make sure we Finish the activity
                Finish();
            };
            _optionsTab.Click += (s, e) => 
            {
                StartActivity(typeof(AircraftOption));
                Finish();
            };
            _namesTab.Click += (s, e) => 
            {
                StartActivity(typeof(ThrottleNamesActivity));
                Finish();
            };

            _linkPos.ItemSelected += (s, e) =>
            {
                IMultiEngine multiEng = Globals.CPCache.Acro.GetMultiEngine();
                // The new link position is saved to the model and cached before validation,
                // because ValidatePositions compares against _allEnginesPos.
                multiEng.AllEnginePos = (uint)e.Value;
                _allEnginesPos = multiEng.AllEnginePos;
                Globals.CPCache.Acro.SetMultiEngine(multiEng);
                // Validation can rewrite engine positions so none equals the new link position,
                // and it saves StartMode before the redraw.
                ValidatePositions();
                RefreshDisplay();
                //  NOTE: CheckEngineSelection not updated
            };

            _switch1.SelectedSwitchChanged += (s, e) =>
            {
                // UpdateSpinnerValues below calls SetSelectedSwitch on switch 2, whose own handler
                // would otherwise run and write StartLockB. The flag makes that nested run do
                // nothing.
                if (!_updating)
                {
                    _updating = true;
                    IMultiEngine multiEng = Globals.CPCache.Acro.GetMultiEngine();
                    multiEng.StartLockA = _switch1.SelectedSwitch;
                    Globals.CPCache.Acro.SetMultiEngine(multiEng);
                    // The position is reread because the newly chosen device may sit elsewhere
                    // than the old one did.
                    _switchAPos = Globals.ixCp.GetDevicePosition(multiEng.StartLockA);
                    CheckEngineSelection();
                    // Takes switch 1's device out of switch 2's list, so the two locks cannot name
                    // the same device.
                    UpdateSpinnerValues(_switch2, _switch1.SelectedSwitch);
                    _updating = false;
                }
            };
            _switch2.SelectedSwitchChanged += (s, e) =>
            {
                if (!_updating)
                {
                    _updating = true;
                    IMultiEngine multiEng = Globals.CPCache.Acro.GetMultiEngine();
                    multiEng.StartLockB = _switch2.SelectedSwitch;
                    Globals.CPCache.Acro.SetMultiEngine(multiEng);
                    _switchBPos = Globals.ixCp.GetDevicePosition(multiEng.StartLockB);
                    CheckEngineSelection();
                    UpdateSpinnerValues(_switch1, _switch2.SelectedSwitch);
                    _updating = false;
                }
            };
            // Each control-panel button event goes to ProcessSwitchEvent. CheckEngineSelection
            // posts its view changes to the UI thread.
            _switchListener = Globals.cpEvents.GetButonEventObservable().Subscribe(btnEvent =>
            {
                ProcessSwitchEvent(btnEvent);
            });
        }

        private void SetLinkPosSpinner()
        {
            IMultiEngine multiEng = Globals.CPCache.Acro.GetMultiEngine();
            // Offers link positions 0, 1 and 2, matching the three cases ValidatePositions
            // handles.
            var keyValueMap = new Dictionary<string, int>()
            {
                {"0", 0},
                {"1", 1},
                {"2", 2},
            };
            _linkPos.SetOptions(keyValueMap, true);
            _linkPos.SetSelectedItem((int)multiEng.AllEnginePos, true);
            // Cached so the first CheckEngineSelection and RefreshDisplay already know the link
            // position.
            _allEnginesPos = multiEng.AllEnginePos;
        }

        /// <summary>
        /// Repacks the four positions into StartMode, the reverse of ReadStartMode, and saves the
        /// model. Each value is masked to 2 bits. Example: [0,1,1,2] gives 0 | 4 | 16 | 128 = 0x94.
        /// </summary>
        private void SetStartMode()
        {
            IMultiEngine multiEng = Globals.CPCache.Acro.GetMultiEngine();
            uint mode = 0;
            mode |= _enginePositions[0] & 0x03;
            mode |= (_enginePositions[1] & 0x03) << 2;
            mode |= (_enginePositions[2] & 0x03) << 4;
            mode |= (_enginePositions[3] & 0x03) << 6;
            multiEng.StartMode = mode;
            Globals.CPCache.Acro.SetMultiEngine(multiEng);
        }

        private void SetSwitches()
        {
            IMultiEngine multiEng = Globals.CPCache.Acro.GetMultiEngine();
            bool changed = false;
            // SetSelectedSwitch returns the device it really selected. When that differs from the
            // stored StartLockA, the model takes the returned value.
            var result = _switch1.SetSelectedSwitch(multiEng.StartLockA, true);
            if (result != multiEng.StartLockA)
            {
                //  Set Link Pos switch because Switch 1 has been corrected
                multiEng.StartLockA = result;
                changed = true;
            }
            //  Match Switch 2 items to Switch 1
            UpdateSpinnerValues(_switch1, multiEng.StartLockB);

            result = _switch2.SetSelectedSwitch(multiEng.StartLockB, true);
            if (result != multiEng.StartLockB)
            {
                //  Set Link Pos switch because Switch 2 has been corrected
                multiEng.StartLockB = result;
                changed = true;
            }
            //  Match Switch 1 items to Switch 2
            UpdateSpinnerValues(_switch2, multiEng.StartLockA);

            if (changed)
            {
                // The model is written only when a stored lock device was replaced.
                Globals.CPCache.Acro.SetMultiEngine(multiEng);
            }
        }

        /// <summary>
        /// Removes the value from the spinner and
        /// correctly updates the selection
        /// </summary>
        /// <param name="spinner"></param>
        /// <param name="value"></param>
        private void UpdateSpinnerValues(SwitchSelectorLightControl spinner, DEVID value)
        {
            // The current choice is saved first and reselected after the removal, so removing
            // another device leaves the selection as it was.
            DEVID currentValue = spinner.SelectedSwitch;
            spinner.RemoveSwitch(value, false);
            spinner.SetSelectedSwitch(currentValue, true);
        }

        /// <summary>
        /// Value 3 marks a slot as having no position; valid positions are 0 to 2.
        /// </summary>
        const uint ACRO_MULTI_MASK_DISALLOW = 0x03;

        /// <summary>
        /// Makes one slot pair hold the two positions other than the link position, once each. A
        /// slot equal to the link position is cleared to 3, a duplicate second slot is cleared, and
        /// each cleared slot takes the leftover position. Example: link 1 and pair [1,2] gives
        /// [3,2] and then [0,2]. Link 0 and [2,2] gives [2,3] and then [2,1]. A pair already
        /// distinct and off the link position is left unchanged.
        /// </summary>
        private void ValidatePositions(uint one, uint two)
        {
            if (_enginePositions[one] == _allEnginesPos)
            {
                _enginePositions[one] = ACRO_MULTI_MASK_DISALLOW;
            }
            if (_enginePositions[two] == _allEnginesPos)
            {
                _enginePositions[two] = ACRO_MULTI_MASK_DISALLOW;
            }
            //  Make sure values are different
            if (_enginePositions[one] == _enginePositions[two])
            {
                // Only the second slot is cleared, so the first slot's value wins.
                _enginePositions[two] = ACRO_MULTI_MASK_DISALLOW;
            }
            if (_enginePositions[one] == ACRO_MULTI_MASK_DISALLOW)
            {
                //  Engine one not selected
                if (_enginePositions[two] == ACRO_MULTI_MASK_DISALLOW)
                {
                    //  Engine two not selected either
                    //  Both not selected - load defaults
                    switch (_allEnginesPos)
                    {
                        // Neither slot is usable, so they take the two non-link positions in
                        // ascending order.
                        case 0:
                            //  Give engine 1 and 2 their default positions
                            _enginePositions[one] = 1;
                            _enginePositions[two] = 2;
                            break;
                        case 1:
                            //  Give engine 1 and 2 their default positions
                            _enginePositions[one] = 0;
                            _enginePositions[two] = 2;
                            break;
                        case 2:
                            //  Give engine 1 and 2 their default positions
                            _enginePositions[one] = 0;
                            _enginePositions[two] = 1;
                            break;
                    }
                }
                else
                {
                    //  Engine two is selected - we only need to set engine one's position
                    switch (_allEnginesPos)
                    {
                        case 0:
                            //  Give engine one the position that isn't what two has
                            _enginePositions[one] = _enginePositions[two] == 1 ? (uint)2 : (uint)1;
                            break;
                        case 1:
                            //  Give engine one the position that isn't what two has
                            _enginePositions[one] = _enginePositions[two] == 0 ? (uint)2 : (uint)0;
                            break;
                        case 2:
                            //  Give engine one the position that isn't what two has
                            _enginePositions[one] = _enginePositions[two] == 1 ? (uint)0 : (uint)1;
                            break;
                    }
                }
            }
            //  Check engine two
            else if (_enginePositions[two] == ACRO_MULTI_MASK_DISALLOW)
            {
                //  Engine two is not selected - engine one must be selected
                switch (_allEnginesPos)
                {
                    case 0:
                        //  Give engine two the position that isn't what one has
                        _enginePositions[two] = _enginePositions[one] == 1 ? (uint)2 : (uint)1;
                        break;
                    case 1:
                        //  Give engine two the position that isn't what one has
                        _enginePositions[two] = _enginePositions[one] == 0 ? (uint)2 : (uint)0;
                        break;
                    case 2:
                        //  Give engine two the position that isn't what one has
                        _enginePositions[two] = _enginePositions[one] == 1 ? (uint)0 : (uint)1;
                        break;
                }
            }
        }

        /// <summary>
        /// Validate the current start modes
        /// </summary>
        private void ValidatePositions()
        {
            //  Do each pair is it's own context
            ValidatePositions(0, 1);
            ValidatePositions(2, 3);
            // Both pairs are validated before a single write of StartMode to the model.
            SetStartMode();
        }

        /// <summary>
        /// Handles a click on one column of an engine control by swapping that column's pair of
        /// positions. Column A exchanges slots 0 and 1 and column B exchanges slots 2 and 3, so the
        /// two engines sharing a column trade switch positions. The model is then saved and the
        /// colours redrawn.
        /// </summary>
        private void OnEngineClick(object sender, MultiEnginePositionsControl.Column column)
        {
            //  Find the control for to self discover the position
            MultiEnginePositionsControl control = sender as MultiEnginePositionsControl;
            //  Find the index
            int index = -1;
            // Finds the control's index by title, stopping at the first match; a control whose
            // title is not found causes no change.
            for (int i = 0; i < _throttleTitles.Length && index == -1; i++)
            {
                if (control.Title.Equals(_throttleTitles[i]))
                {
                    index = i;
                }
            }
            //  Val check
            if (index != -1)
            {
                //  This method is clever since it returns the available position for the 
                //  passed in column
                var pos = control.PickAvailablePos(column);
                if (column == MultiEnginePositionsControl.Column.A)
                {
                    //  Column A minus to switch
                    var temp = _enginePositions[0];
                    // Swapping keeps the pair's two values, so it keeps a pair that
                    // ValidatePositions left distinct and off the link position.
                    _enginePositions[0] = _enginePositions[1];
                    _enginePositions[1] = temp;
                }
                else
                {
                    //  Column B minus toggle switch
                    var temp = _enginePositions[2];
                    _enginePositions[2] = _enginePositions[3];
                    _enginePositions[3] = temp;
                }
                //  Set the model object
                SetStartMode();
                //  Refresh the display
                RefreshDisplay();
            }
        }
    }
}

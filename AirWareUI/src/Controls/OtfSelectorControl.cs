/*
 * Provides a view with a left and an optional right trimmer selector that bind trimmer devices to
 * one OTF function of the currently selected model, recording each choice in that model's
 * OtfMappingTable. After inflation, each selector's change event goes to SwitchAssigned. That
 * handler clears the mapping when a side is set to none, assigns at once when the trimmer is free
 * for this function, and otherwise opens a dialog naming the function that already holds it.
 * Confirming strips the trimmer from its old function's settings in Globals.CPCache, resets its
 * mapping and trim clicks, then assigns it; declining or backing out restores the selector from
 * _switches, the per-side record of the last confirmed device. SetFunction should be called before
 * the user picks a trimmer, because every availability check and assignment uses the stored
 * function and index.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shared.DataStructures;
using IXInterface.Constants;
using IXInterface.Model;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Layout-backed control whose child views are looked up only in OnFinishInflate, so the
    /// properties and methods that touch the selectors, Heading or the spacers fail with a
    /// NullReferenceException if used before inflation has finished.
    /// </summary>
    internal class OtfSelectorControl : LinearLayout
    {
        /// <summary>
        /// Last confirmed device per side, written by the LeftOTF/RightOTF setters and by
        /// DoSwitchAssignment. The dialog's no and cancel paths restore selectors from it, and
        /// SwitchAssigned hands it to mapping.Clear when a side is set to none. While a dialog is
        /// open it still holds the old device, even though the selector already shows the new one.
        /// </summary>
        private Dictionary<Side, DEVID> _switches;
        /// <summary>
        /// Maps each function to the string resource that names it in the already-assigned dialog.
        /// Some functions share one string: RaeAileron and RaeAileronLeft, Rudder and AsRudder, and
        /// AilRud and SailAr. A function with no entry here makes MakeDialogMessage throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<OtfFunction, int> functionStrings = new Dictionary<OtfFunction, int>()
        {
            { OtfFunction.PMix, Resource.String.OTF_PMix },
            { OtfFunction.EleFlp, Resource.String.OTF_ELE_FLP },
            { OtfFunction.AilRud, Resource.String.OTF_AIL_RUD },
            { OtfFunction.CrowMix, Resource.String.OTF_Crow_Mix },
            { OtfFunction.DualRate, Resource.String.OTF_DUAL_RATE },
            { OtfFunction.Expo, Resource.String.OTF_EXPO },
            { OtfFunction.RaeAileron, Resource.String.OTF_RAE_Mix },
            { OtfFunction.RaeAileronLeft, Resource.String.OTF_RAE_Mix },
            { OtfFunction.FlpSysFlap, Resource.String.OTF_Flap_Sys_Flap },
            { OtfFunction.FlpSysElev, Resource.String.OTF_Flap_Sys_Ele },
            { OtfFunction.FlpSysAil, Resource.String.OTF_Flap_Sys_Ail },
            { OtfFunction.AcroDiff, Resource.String.OTF_Acro_Diff },
            { OtfFunction.Rudder, Resource.String.OTF_Rud_Diff },
            { OtfFunction.AsRudder, Resource.String.OTF_Rud_Diff },
            { OtfFunction.AsAil, Resource.String.OTF_Ail_Diff },
            { OtfFunction.AsFlp, Resource.String.OTF_Flap_Diff },
            { OtfFunction.AsTip, Resource.String.OTF_Tip_Diff },
            { OtfFunction.Gyro, Resource.String.OTF_Acro_Gyro },
            { OtfFunction.HeliGyro, Resource.String.OTF_Gyro },
            { OtfFunction.HeliGov, Resource.String.OTF_Gov },
            { OtfFunction.CamberFlap, Resource.String.OTF_Camber_Pre_Flap },
            { OtfFunction.CamberFlaperon, Resource.String.OTF_Camber_Pre_Flaperon },
            { OtfFunction.CamberTiperon, Resource.String.OTF_Camber_Pre_Tiperon },
            { OtfFunction.CamberElevator, Resource.String.OTF_Camber_Pre_Elevator },
            { OtfFunction.CamberSysFlap, Resource.String.OTF_Camber_Sys_Flap },
            { OtfFunction.CamberSysFlaperon, Resource.String.OTF_Camber_Sys_Flaperon },
            { OtfFunction.CamberSysTiperon, Resource.String.OTF_Camber_Sys_Tiperon },
            { OtfFunction.EleFlpFlap, Resource.String.OTF_ELE_FLP_Flap },
            { OtfFunction.EleFlpFlaperon, Resource.String.OTF_ELE_FLP_Flaperon },
            { OtfFunction.EleFlpTiperon, Resource.String.OTF_ELE_FLP_Tiperon },
            { OtfFunction.SailAr, Resource.String.OTF_AIL_RUD },
            { OtfFunction.SailAf, Resource.String.OTF_AIL_FLP},
        };
        /// <summary>
        /// Display names for the only four trimmers that MakeDialogMessage can describe, using the
        /// left, left top, right and right top trimmer strings; any other device passed there
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<DEVID, int> trimmerStrings = new Dictionary<DEVID, int>()
        {
            { DEVID.TRIMMER_1, Resource.String.OTF_Left_Trimmer },
            { DEVID.TRIMMER_7, Resource.String.OTF_Left_Top_Trimmer },
            { DEVID.TRIMMER_2, Resource.String.OTF_Right_Trimmer },
            { DEVID.TRIMMER_8, Resource.String.OTF_Right_Top_Trimmer }
        };
        /// <summary>
        /// SingleOtf hides the right selector together with the heading and both spacers, leaving
        /// only the left selector; DualOtf shows all of them.
        /// </summary>
        public enum DisplayModes
        {
            SingleOtf,
            DualOtf
        }
        public enum Side
        {
            Left,
            Right
        }
        /// <summary>
        /// The getter looks only at the right selector: Gone reads as SingleOtf, while Visible or
        /// Invisible reads as DualOtf. The setter applies one visibility to all four views, so a
        /// mode that has been set reads back unchanged.
        /// </summary>
        public DisplayModes DisplayMode
        {
            get
            {
                return RightSwitchSelector.Visibility == ViewStates.Gone? 
                    DisplayModes.SingleOtf : DisplayModes.DualOtf;
            }
            set
            {
                var visibility = value == DisplayModes.SingleOtf ? ViewStates.Gone : ViewStates.Visible;
                RightSwitchSelector.Visibility = visibility;
                Heading.Visibility = visibility;
                _space1.Visibility = visibility;
                _space2.Visibility = visibility;
            }
        }
        /// <summary>
        /// _functionIndex and _function name the function instance that both selectors assign to;
        /// both stay at zero, the enum's zero value and index 0, until SetFunction is called.
        /// </summary>
        private uint _functionIndex;
        private OtfFunction _function;
        /// <summary>
        /// Taken once in the constructor from the model selected at that time; every availability
        /// check, assignment, clear and reset in this control goes to this table.
        /// </summary>
        private Shared.DataStructures.OtfMappingTable mapping;
        private Context _context;
        private Space _space1, _space2;
        private SwitchSelectorLightControl LeftSwitchSelector;
        private SwitchSelectorLightControl RightSwitchSelector;
        public TextView Heading;
        /// <summary>
        /// The getter reads the selector's current choice, which can differ from _switches while
        /// the dialog is open. The setter updates both the record and the selector but never
        /// touches the mapping table, so it only reflects an assignment made elsewhere.
        /// </summary>
        public DEVID LeftOTF
        {
            get { return LeftSwitchSelector.SelectedSwitch; }
            set
            {
                _switches[Side.Left] = value;
                LeftSwitchSelector.SetSelectedSwitch(value, false);
            }
        }
        /// <summary>
        /// Passes straight through to the left selector's label; this control keeps no copy.
        /// </summary>
        public String LeftOtfLabel
        {
            get { return LeftSwitchSelector.SwitchLabel; }
            set
            {
                LeftSwitchSelector.SwitchLabel = value;
            }
        }
        /// <summary>
        /// Same contract as LeftOTF for the right side; the right selector may be hidden in
        /// SingleOtf mode but is still read and written.
        /// </summary>
        public DEVID RightOTF
        {
            get { return RightSwitchSelector.SelectedSwitch; }
            set
            {
                _switches[Side.Right] = value;
                RightSwitchSelector.SetSelectedSwitch(value, false);
            }
        }
        public String RightOtfLabel
        {
            get { return RightSwitchSelector.SwitchLabel; }
            set
            {
                RightSwitchSelector.SwitchLabel = value;
            }
        }
        /// <summary>
        /// Raised by DoSwitchAssignment for the matching side after _switches has changed,
        /// including when the side was set to none; the sender is this control and the arguments
        /// are empty.
        /// </summary>
        public EventHandler LeftOtfChanged;
        public EventHandler RightOtfChanged;

        /// <summary>
        /// Both sides start as DEVID_NONE. The layout is inflated into this view here, but its
        /// children are looked up only in OnFinishInflate.
        /// </summary>
        public OtfSelectorControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _switches = new Dictionary<Side, DEVID>()
            {
                { Side.Left, DEVID.DEVID_NONE },
                { Side.Right, DEVID.DEVID_NONE }
            };
            _context = context;
            _functionIndex = 0;
            _function = 0;
            mapping = Globals.GlobalModelCache.getSelectedModel().OtfMapping;
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.OtfSelectorControl, this);
        }
        /// <summary>
        /// Calls UnsubscribeSwitchEvent on both selectors, so it needs them to exist and is only
        /// valid after inflation.
        /// </summary>
        public void Unsubscribe()
        {
            LeftSwitchSelector.UnsubscribeSwitchEvent();
            RightSwitchSelector.UnsubscribeSwitchEvent();
        }
        /// <summary>
        /// Caches the child views, then sets both sides to none before attaching SwitchAssigned.
        /// Because of that order, this initial reset goes through the property setters only and
        /// never reaches mapping.Clear or raises the changed events.
        /// </summary>
        private void FindControls()
        {
            Heading = FindViewById<TextView>(Resource.Id.otfHeadingText);
            _space1 = FindViewById<Space>(Resource.Id.otfSpace1);
            _space2 = FindViewById<Space>(Resource.Id.otfSpace2);
            LeftSwitchSelector = FindViewById<SwitchSelectorLightControl>(Resource.Id.leftOtfSelector);
            RightSwitchSelector = FindViewById<SwitchSelectorLightControl>(Resource.Id.rightOtfSelector);
            LeftOTF = DEVID.DEVID_NONE;
            RightOTF = DEVID.DEVID_NONE;
            LeftSwitchSelector.SelectedSwitchChanged += SwitchAssigned;
            RightSwitchSelector.SelectedSwitchChanged += SwitchAssigned;
        }
        /// <summary>
        /// Runs once the inflated children are attached. FindControls must run here so that the
        /// selectors exist before any property or handler uses them.
        /// </summary>
        protected override void OnFinishInflate()
        {
            FindControls();
        }
        /// <summary>
        /// Only stores the target function and index. It does not re-read the current selections or
        /// change the mapping, so trimmers already shown keep whatever they were assigned to
        /// before.
        /// </summary>
        public void SetFunction(OtfFunction function, uint index = 0)
        {
            _function = function;
            _functionIndex = index;
        }
        /// <summary>
        /// Handles a change from either selector. The sender is compared with LeftSwitchSelector,
        /// and any other sender counts as the right side. Example: picking a trimmer that
        /// mapping.IsAvailable reports free for the current function and index commits it at once,
        /// while picking one held elsewhere opens the dialog and leaves _switches unchanged until
        /// the user answers.
        /// </summary>
        private void SwitchAssigned(object sender, EventArgs e)
        {
            var sels = sender as SwitchSelectorLightControl;
            Side side = (sels.Equals(LeftSwitchSelector))? Side.Left : Side.Right;
            // Choosing none clears the previously confirmed device, not the new selection, from
            // slot 0 for left or 1 for right. Trim clicks for that device are reset only when
            // Clear returns true; the side is then committed as none.
            if(sels.SelectedSwitch == DEVID.DEVID_NONE)
            {
                var trimmer = side == Side.Left ? 0u : 1u;
                var reset = mapping.Clear(_switches[side], trimmer);
                if (reset)
                    Globals.GetGenericModel().ResetTrimClicks(_switches[side]);
                DoSwitchAssignment(side);
                return;
            }
            // The check uses the current function and index as well as the trimmer, not the
            // trimmer alone.
            var unassigned = mapping.IsAvailable(sels.SelectedSwitch, this._function, _functionIndex);
            if(unassigned)
            {
                DoSwitchAssignment(side);
                return;
            }
            // The trimmer belongs to something else, so nothing is committed here; the outcome
            // depends on the user's answer in the dialog.
            ShowDialog(side, sels.SelectedSwitch);
        }

        /// <summary>
        /// Builds a confirmation dialog for a trimmer that already belongs to another function.
        /// Each handler captures this call's side and selectedSwitch. No and cancel leave the
        /// mapping untouched and put the selector back on _switches[side]; yes commits the new
        /// trimmer.
        /// </summary>
        private void ShowDialog(Side side, DEVID selectedSwitch)
        {
            Dialog CurrentDialog = new BaseClass.AirWareDialog(_context);
            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            View rootView = LayoutInflater.From(_context).Inflate(Resource.Layout.OtfAlreadyAssignedDialog, null);
            CurrentDialog.SetContentView(rootView);
            Util.Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);
            TextView message = CurrentDialog.FindViewById<TextView>(Resource.Id.DialogMessage);
            Button btn_no = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonNo);
            Button btn_yes = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonYes);
            message.Text = MakeDialogMessage(side, selectedSwitch);
            // Declining restores the selector to the last confirmed device, so the selector and
            // _switches agree again and the mapping stays as it was.
            btn_no.Click += delegate {
                CurrentDialog.Dismiss();
                var selector = side == Side.Left ? LeftSwitchSelector : RightSwitchSelector;
                var s = side == Side.Left ? Side.Left : Side.Right;
                selector.SetSelectedSwitch(_switches[s], false);
            };
            // Yes reacts only to a long press, so a short tap on it does nothing. The trimmer is
            // stripped from its current function, with its mapping entry and trim clicks reset,
            // before DoSwitchAssignment assigns the selector's current value to this control's
            // function; the assignment therefore starts from a cleared entry.
            btn_yes.LongClick += delegate {
                CurrentDialog.Dismiss();
                DoSwitchUnassignment(side, selectedSwitch);
                DoSwitchAssignment(side);
            };
            // Touching outside the dialog does not dismiss it, but the back key does. When back is
            // used, the selector is put back to the last confirmed lever, as with the no button.
            CurrentDialog.CancelEvent += delegate {
                var selector = side == Side.Left ? LeftSwitchSelector : RightSwitchSelector;
                selector.SetSelectedSwitch(_switches[side], false);
            };
            CurrentDialog.SetCanceledOnTouchOutside(false);
            CurrentDialog.SetCancelable(true);
            CurrentDialog.Show();
        }

        /// <summary>
        /// Fills the OTF_Template string: [otf] becomes the trimmer's name and [function] the name
        /// of the function that currently holds selectedSwitch, as given by GetAssignment rather
        /// than _function. Both dictionary lookups throw KeyNotFoundException when the trimmer or
        /// function has no entry.
        /// </summary>
        private string MakeDialogMessage(Side side, DEVID selectedSwitch)
        {
            var function = mapping.GetAssignment(selectedSwitch);
            string message = this.Resources.GetString(Resource.String.OTF_Template);
            string funcStr = this.Resources.GetString(functionStrings[function]);
            string trimStr = this.Resources.GetString(trimmerStrings[selectedSwitch]);

            message = message.Replace("[otf]", trimStr);
            message = message.Replace("[function]", funcStr);
            // PMix and Gyro have numbered instances, so any # in the template becomes the
            // one-based index: GetIndex returning 2 gives "3". For every other function no #
            // replacement is made.
            if (function == OtfFunction.PMix || function == OtfFunction.Gyro)
            {
                var num = mapping.GetIndex(selectedSwitch) + 1;
                message = message.Replace("#", num.ToString());
            }
            return message;
        }

        /// <summary>
        /// Sets to DEVID_NONE whichever of the mix's OtfY0 and OtfY2 conditions points at the
        /// trimmer and leaves the other as it was. The caller writes the mix back to the cache
        /// afterwards.
        /// </summary>
        private void UnassignMix(DEVID trimmer, ref IPMix mix)
        {
            mix.OtfY0.ConditionId = mix.OtfY0.ConditionId == trimmer ? DEVID.DEVID_NONE : mix.OtfY0.ConditionId;
            mix.OtfY2.ConditionId = mix.OtfY2.ConditionId == trimmer ? DEVID.DEVID_NONE : mix.OtfY2.ConditionId;
        }

        /// <summary>
        /// Commits the selector's current value for one side, using slot 0 for left and 1 for right
        /// when calling mapping.Assign with the current function and index. A value of none skips
        /// Assign and only updates _switches and raises the event, because the clearing already
        /// happened in SwitchAssigned.
        /// </summary>
        private void DoSwitchAssignment(Side side)
        {
            DEVID newDevId;
            EventHandler eventHandler;
            uint assignTo = 0;
            if (side == Side.Left)
            {
                eventHandler = LeftOtfChanged;
                newDevId = LeftSwitchSelector.SelectedSwitch;
                assignTo = 0;
            }
            else
            {
                eventHandler = RightOtfChanged;
                newDevId = RightSwitchSelector.SelectedSwitch;
                assignTo = 1;
            }

            if (newDevId != DEVID.DEVID_NONE)
                mapping.Assign(_function, assignTo, _functionIndex, newDevId);
            _switches[side] = newDevId;
            eventHandler?.Invoke(this, new EventArgs());
            // ReloadTrimReportCache is called on the static dashboard instance after every commit,
            // including commits of none.
            Views.DashboardActivity._dashboardActivity.ReloadTrimReportCache();
        }
        /// <summary>
        /// Takes a trimmer away from the function that holds it according to the mapping. Each case
        /// reads that function's settings from Globals.CPCache, sets to DEVID_NONE every OTF
        /// ConditionId in them that equals the trimmer, and writes the settings back. Afterwards
        /// the trimmer's mapping entry and trim clicks are reset. DEVID_NONE returns at once with
        /// nothing changed.
        /// </summary>
        private void DoSwitchUnassignment(Side side, DEVID selectedSwitch)
        {
            var devId = selectedSwitch;
            if (devId == DEVID.DEVID_NONE)
                return;
            var function = mapping.GetAssignment(devId);
            var index = mapping.GetIndex(devId);
            // Cases guarded by an aircraft type break out when the type differs and still reach
            // the reset at the end. Cases that return instead, such as a helicopter under
            // RaeAileron or an unlisted type, leave the mapping and trim clicks untouched.
            switch (function)
            {
                case OtfFunction.PMix:
                    // PMix instances are addressed by DEVID 196 plus the mapping index, so index 0
                    // gives 196 and index 3 gives 199; the same id is used to write the mix back.
                    var pmixID = (DEVID)(196U + index);
                    var pmix = Globals.CPCache.GetPMix(pmixID);
                    UnassignMix(devId, ref pmix);
                    Globals.CPCache.SetPMix(pmix, pmixID);
                    break;
                case OtfFunction.EleFlp:
                    // EleFlp and AilRud settings are cleared only on acro models and CrowMix only
                    // on sailplanes. On any other type these settings stay as they are, but the
                    // mapping is still reset below.
                    if (Globals.CPCache.AircraftType == ModelType.AcroPlane)
                    {
                        var eflp = Globals.CPCache.Acro.GetEleFlpMix();
                        UnassignMix(devId, ref eflp);
                        Globals.CPCache.Acro.SetEleFlpMix(eflp);
                    }
                    break;
                case OtfFunction.AilRud:
                    if (Globals.CPCache.AircraftType == ModelType.AcroPlane)
                    {
                        var arud = Globals.CPCache.Acro.GetAilRudMix();
                        UnassignMix(devId, ref arud);
                        Globals.CPCache.Acro.SetAilRudMix(arud);
                    }
                    break;
                case OtfFunction.CrowMix:
                    if (Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var crow = Globals.CPCache.Sailplane.GetCrowMix();
                        UnassignMix(devId, ref crow);
                        Globals.CPCache.Sailplane.SetCrowMix(crow);
                    }
                    break;
                case OtfFunction.DualRate:
                    // Dual rate and expo share one settings object per index at DEVID 176 plus
                    // index. This case clears only the two rate conditions, and the Expo case only
                    // the two expo conditions of the same object.
                    var ratesID = (DEVID)(176U + index);
                    var drates = Globals.CPCache.GetDrExpo(ratesID);
                    drates.OtfRatesLow.ConditionId = drates.OtfRatesLow.ConditionId == devId ? DEVID.DEVID_NONE : drates.OtfRatesLow.ConditionId;
                    drates.OtfRatesHigh.ConditionId = drates.OtfRatesHigh.ConditionId == devId ? DEVID.DEVID_NONE : drates.OtfRatesHigh.ConditionId;
                    Globals.CPCache.SetDrExpo(drates, ratesID);
                    break;
                case OtfFunction.Expo:
                    var expoID = (DEVID)(176U + index);
                    var expo = Globals.CPCache.GetDrExpo(expoID);
                    expo.OtfExpoLow.ConditionId = expo.OtfExpoLow.ConditionId == devId ? DEVID.DEVID_NONE : expo.OtfExpoLow.ConditionId;
                    expo.OtfExpoHigh.ConditionId = expo.OtfExpoHigh.ConditionId == devId ? DEVID.DEVID_NONE : expo.OtfExpoHigh.ConditionId;
                    Globals.CPCache.SetDrExpo(expo, expoID);
                    break;
                // Settings are fetched and written back through matching aircraft-type switches;
                // the acro, sailplane and multirotor objects share the IRaeMix shape. Here
                // OtfAileron and OtfAileronRight are cleared.
                case OtfFunction.RaeAileron:
                    IRaeMix newrae;
                    switch (Globals.CPCache.AircraftType)
                    {
                        case ModelType.AcroPlane:
                            newrae = Globals.CPCache.Acro.GetRaeMix();
                            break;
                        case ModelType.Helicopter:
                            return;
                        case ModelType.Sailplane:
                            newrae = Globals.CPCache.Sailplane.GetRaeMix();
                            break;
                        case ModelType.Multirotor:
                            newrae = Globals.CPCache.Multirotor.GetRaeMix();
                            break;
                        default:
                            return;
                    }
                    newrae.OtfAileron.ConditionId = newrae.OtfAileron.ConditionId == devId ? DEVID.DEVID_NONE : newrae.OtfAileron.ConditionId;
                    newrae.OtfAileronRight.ConditionId = newrae.OtfAileronRight.ConditionId == devId ? DEVID.DEVID_NONE : newrae.OtfAileronRight.ConditionId;
                    switch (Globals.CPCache.AircraftType)
                    {
                        case ModelType.AcroPlane:
                            Globals.CPCache.Acro.SetRaeMix(newrae);
                            break;
                        case ModelType.Sailplane:
                            Globals.CPCache.Sailplane.SetRaeMix(newrae);
                            break;
                        case ModelType.Multirotor:
                            Globals.CPCache.Multirotor.SetRaeMix(newrae);
                            break;
                    }
                    break;
                // RaeAileronLeft clears the elevator conditions OtfElevator and OtfElevatorRight,
                // reusing the newrae variable declared in the previous case.
                case OtfFunction.RaeAileronLeft:
                    switch (Globals.CPCache.AircraftType)
                    {
                        case ModelType.AcroPlane:
                            newrae = Globals.CPCache.Acro.GetRaeMix();
                            break;
                        case ModelType.Helicopter:
                            return;
                        case ModelType.Sailplane:
                            newrae = Globals.CPCache.Sailplane.GetRaeMix();
                            break;
                        case ModelType.Multirotor:
                            newrae = Globals.CPCache.Multirotor.GetRaeMix();
                            break;
                        default:
                            return;
                    }
                    newrae.OtfElevator.ConditionId = newrae.OtfElevator.ConditionId == devId ? DEVID.DEVID_NONE : newrae.OtfElevator.ConditionId;
                    newrae.OtfElevatorRight.ConditionId = newrae.OtfElevatorRight.ConditionId == devId ? DEVID.DEVID_NONE : newrae.OtfElevatorRight.ConditionId;
                    switch (Globals.CPCache.AircraftType)
                    {
                        case ModelType.AcroPlane:
                            Globals.CPCache.Acro.SetRaeMix(newrae);
                            break;
                        case ModelType.Sailplane:
                            Globals.CPCache.Sailplane.SetRaeMix(newrae);
                            break;
                        case ModelType.Multirotor:
                            Globals.CPCache.Multirotor.SetRaeMix(newrae);
                            break;
                    }
                    break;
                // The three flap system cases differ only in the field they clear: OtfFlap here,
                // then OtfElev and OtfAileron in the next two.
                case OtfFunction.FlpSysFlap:
                    IFlapSystem flpsysflp;
                    switch (Globals.CPCache.AircraftType)
                    {
                        case ModelType.AcroPlane:
                            flpsysflp = Globals.CPCache.Acro.GetFlapSys();
                            break;
                        case ModelType.Helicopter:
                            return;
                        case ModelType.Sailplane:
                            flpsysflp = Globals.CPCache.Sailplane.GetFlapSys();
                            break;
                        case ModelType.Multirotor:
                            flpsysflp = Globals.CPCache.Multirotor.GetFlapSys();
                            break;
                        default:
                            return;
                    }
                    flpsysflp.OtfFlap.ConditionId = flpsysflp.OtfFlap.ConditionId == devId ? DEVID.DEVID_NONE : flpsysflp.OtfFlap.ConditionId;
                    switch (Globals.CPCache.AircraftType)
                    {
                        case ModelType.AcroPlane:
                            Globals.CPCache.Acro.SetFlapSys(flpsysflp);
                            break;
                        case ModelType.Sailplane:
                            Globals.CPCache.Sailplane.SetFlapSys(flpsysflp);
                            break;
                        case ModelType.Multirotor:
                            Globals.CPCache.Multirotor.SetFlapSys(flpsysflp);
                            break;
                    }
                    break;
                case OtfFunction.FlpSysElev:
                    IFlapSystem flpsyselev;
                    switch (Globals.CPCache.AircraftType)
                    {
                        case ModelType.AcroPlane:
                            flpsyselev = Globals.CPCache.Acro.GetFlapSys();
                            break;
                        case ModelType.Helicopter:
                            return;
                        case ModelType.Sailplane:
                            flpsyselev = Globals.CPCache.Sailplane.GetFlapSys();
                            break;
                        case ModelType.Multirotor:
                            flpsyselev = Globals.CPCache.Multirotor.GetFlapSys();
                            break;
                        default:
                            return;
                    }
                    flpsyselev.OtfElev.ConditionId = flpsyselev.OtfElev.ConditionId == devId ? DEVID.DEVID_NONE : flpsyselev.OtfElev.ConditionId;
                    switch (Globals.CPCache.AircraftType)
                    {
                        case ModelType.AcroPlane:
                            Globals.CPCache.Acro.SetFlapSys(flpsyselev);
                            break;
                        case ModelType.Sailplane:
                            Globals.CPCache.Sailplane.SetFlapSys(flpsyselev);
                            break;
                        case ModelType.Multirotor:
                            Globals.CPCache.Multirotor.SetFlapSys(flpsyselev);
                            break;
                    }
                    break;
                case OtfFunction.FlpSysAil:
                    IFlapSystem flpsysail;
                    switch (Globals.CPCache.AircraftType)
                    {
                        case ModelType.AcroPlane:
                            flpsysail = Globals.CPCache.Acro.GetFlapSys();
                            break;
                        case ModelType.Helicopter:
                            return;
                        case ModelType.Sailplane:
                            flpsysail = Globals.CPCache.Sailplane.GetFlapSys();
                            break;
                        case ModelType.Multirotor:
                            flpsysail = Globals.CPCache.Multirotor.GetFlapSys();
                            break;
                        default:
                            return;
                    }
                    flpsysail.OtfAileron.ConditionId = flpsysail.OtfAileron.ConditionId == devId ? DEVID.DEVID_NONE : flpsysail.OtfAileron.ConditionId;
                    switch (Globals.CPCache.AircraftType)
                    {
                        case ModelType.AcroPlane:
                            Globals.CPCache.Acro.SetFlapSys(flpsysail);
                            break;
                        case ModelType.Sailplane:
                            Globals.CPCache.Sailplane.SetFlapSys(flpsysail);
                            break;
                        case ModelType.Multirotor:
                            Globals.CPCache.Multirotor.SetFlapSys(flpsysail);
                            break;
                    }
                    break;
                // There is no aircraft type check here; the acro differential is read and written
                // whatever the model type.
                case OtfFunction.AcroDiff:
                    var acroDiff = Globals.CPCache.Acro.GetDifferential();
                    acroDiff.Otf.ConditionId = acroDiff.Otf.ConditionId == devId ? DEVID.DEVID_NONE : acroDiff.Otf.ConditionId;
                    Globals.CPCache.Acro.SetDifferential(acroDiff);
                    break;
                // Rudder covers acro, sailplane and multirotor; every other type, helicopter
                // included, returns before the reset.
                case OtfFunction.Rudder:
                    IDifferential rudDiff;
                    switch(Globals.CPCache.AircraftType)
                    {
                        case ModelType.AcroPlane:
                            rudDiff = Globals.CPCache.Acro.GetRudderDiff();
                            break;
                        case ModelType.Sailplane:
                            rudDiff = Globals.CPCache.Sailplane.GetRudderDiff();
                            break;
                        case ModelType.Multirotor:
                            rudDiff = Globals.CPCache.Multirotor.GetRudderDiff();
                            break;
                        default:
                            return;
                    }
                    rudDiff.Otf.ConditionId = rudDiff.Otf.ConditionId == devId ? DEVID.DEVID_NONE : rudDiff.Otf.ConditionId;
                    switch (Globals.CPCache.AircraftType)
                    {
                        case ModelType.AcroPlane:
                            Globals.CPCache.Acro.SetRudderDiff(rudDiff);
                            break;
                        case ModelType.Sailplane:
                            Globals.CPCache.Sailplane.SetRudderDiff(rudDiff);
                            break;
                        case ModelType.Multirotor:
                            Globals.CPCache.Multirotor.SetRudderDiff(rudDiff);
                            break   ;
                    }
                    break;
                // AsRudder writes the same sailplane rudder differential as Rudder, but only when
                // the model is a sailplane.
                case OtfFunction.AsRudder:
                    if(Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var asRudDiff = Globals.CPCache.Sailplane.GetRudderDiff();
                        asRudDiff.Otf.ConditionId = asRudDiff.Otf.ConditionId == devId ? DEVID.DEVID_NONE : asRudDiff.Otf.ConditionId;
                        Globals.CPCache.Sailplane.SetRudderDiff(asRudDiff);
                    }
                    break;
                case OtfFunction.AsAil:
                    if (Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var asAilDiff = Globals.CPCache.Sailplane.GetAilDiff();
                        asAilDiff.Otf.ConditionId = asAilDiff.Otf.ConditionId == devId ? DEVID.DEVID_NONE : asAilDiff.Otf.ConditionId;
                        Globals.CPCache.Sailplane.SetAilDiff(asAilDiff);
                    }
                    break;
                case OtfFunction.AsFlp:
                    if (Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var asFlpDiff = Globals.CPCache.Sailplane.GetFlapDiff();
                        asFlpDiff.Otf.ConditionId = asFlpDiff.Otf.ConditionId == devId ? DEVID.DEVID_NONE : asFlpDiff.Otf.ConditionId;
                        Globals.CPCache.Sailplane.SetFlapDiff(asFlpDiff);
                    }
                    break;
                case OtfFunction.AsTip:
                    if (Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var asTipDiff = Globals.CPCache.Sailplane.GetTipDiff();
                        asTipDiff.Otf.ConditionId = asTipDiff.Otf.ConditionId == devId ? DEVID.DEVID_NONE : asTipDiff.Otf.ConditionId;
                        Globals.CPCache.Sailplane.SetTipDiff(asTipDiff);
                    }
                    break;
                // Gyro settings are per index; the mapping's index picks the instance to read and
                // to write back. Types other than acro and multirotor return before the reset.
                case OtfFunction.Gyro:
                    IGyroAcro gyro;
                    if (Globals.CPCache.AircraftType == ModelType.AcroPlane)
                        gyro = Globals.CPCache.Acro.GetGyro(index);
                    else if (Globals.CPCache.AircraftType == ModelType.Multirotor)
                        gyro = Globals.CPCache.Multirotor.GetGyro(index);
                    else
                        return;
                    gyro.Otf.ConditionId = gyro.Otf.ConditionId == devId ? DEVID.DEVID_NONE : gyro.Otf.ConditionId;
                    if (Globals.CPCache.AircraftType == ModelType.AcroPlane)
                        Globals.CPCache.Acro.SetGyro(gyro, index);
                    else
                        Globals.CPCache.Multirotor.SetGyro(gyro, index);
                    break;
                // The helicopter gyro and governor each have a single instance and are only
                // touched on helicopter models.
                case OtfFunction.HeliGyro:
                    if(Globals.CPCache.AircraftType == ModelType.Helicopter)
                    {
                        var heliGyro = Globals.CPCache.Helicopter.GetGyro();
                        heliGyro.Otf.ConditionId = heliGyro.Otf.ConditionId == devId ? DEVID.DEVID_NONE : heliGyro.Otf.ConditionId;
                        Globals.CPCache.Helicopter.SetGyro(heliGyro);
                    }
                    break;
                case OtfFunction.HeliGov:
                    if(Globals.CPCache.AircraftType == ModelType.Helicopter)
                    {
                        var heliGov = Globals.CPCache.Helicopter.GetGovernor();
                        heliGov.Otf.ConditionId = heliGov.Otf.ConditionId == devId ? DEVID.DEVID_NONE : heliGov.Otf.ConditionId;
                        Globals.CPCache.Helicopter.SetGovernor(heliGov);
                    }
                    break;
                // The four camber preset cases each clear one field of the sailplane camber
                // preset. The next three do the same for the camber mix, and the three after them
                // for the sailplane EleFlp mix.
                case OtfFunction.CamberFlap:
                    if(Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var sailPreset = Globals.CPCache.Sailplane.GetCamberPreset();
                        sailPreset.OtfFlap.ConditionId = sailPreset.OtfFlap.ConditionId == devId ? DEVID.DEVID_NONE : sailPreset.OtfFlap.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberPreset(sailPreset);
                    }
                    break;
                case OtfFunction.CamberFlaperon:
                    if(Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var sailPreset = Globals.CPCache.Sailplane.GetCamberPreset();
                        sailPreset.OtfFlaperon.ConditionId = sailPreset.OtfFlaperon.ConditionId == devId ? DEVID.DEVID_NONE : sailPreset.OtfFlaperon.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberPreset(sailPreset);
                    }
                    break;
                case OtfFunction.CamberTiperon:
                    if(Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var sailPreset = Globals.CPCache.Sailplane.GetCamberPreset();
                        sailPreset.OtfTiperon.ConditionId = sailPreset.OtfTiperon.ConditionId == devId ? DEVID.DEVID_NONE : sailPreset.OtfTiperon.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberPreset(sailPreset);
                    }
                    break;
                case OtfFunction.CamberElevator:
                    if(Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var sailPreset = Globals.CPCache.Sailplane.GetCamberPreset();
                        sailPreset.OtfElevator.ConditionId = sailPreset.OtfElevator.ConditionId == devId ? DEVID.DEVID_NONE : sailPreset.OtfElevator.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberPreset(sailPreset);
                    }
                    break;
                case OtfFunction.CamberSysFlap:
                    if(Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var sailMix = Globals.CPCache.Sailplane.GetCamberMix();
                        sailMix.OtfFlap.ConditionId = sailMix.OtfFlap.ConditionId == devId ? DEVID.DEVID_NONE : sailMix.OtfFlap.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberMix(sailMix);
                    }
                    break;
                case OtfFunction.CamberSysFlaperon:
                    if(Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var sailMix = Globals.CPCache.Sailplane.GetCamberMix();
                        sailMix.OtfFlaperon.ConditionId = sailMix.OtfFlaperon.ConditionId == devId ? DEVID.DEVID_NONE : sailMix.OtfFlaperon.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberMix(sailMix);
                    }
                    break;
                case OtfFunction.CamberSysTiperon:
                    if(Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var sailMix = Globals.CPCache.Sailplane.GetCamberMix();
                        sailMix.OtfTiperon.ConditionId = sailMix.OtfTiperon.ConditionId == devId ? DEVID.DEVID_NONE : sailMix.OtfTiperon.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberMix(sailMix);
                    }
                    break;
                case OtfFunction.EleFlpFlap:
                    if(Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var sailMix = Globals.CPCache.Sailplane.GetEleFlpMix();
                        sailMix.OtfFlap.ConditionId = sailMix.OtfFlap.ConditionId == devId ? DEVID.DEVID_NONE : sailMix.OtfFlap.ConditionId;
                        Globals.CPCache.Sailplane.SetEleFlpMix(sailMix);
                    }
                    break;
                case OtfFunction.EleFlpFlaperon:
                    if (Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var sailMix = Globals.CPCache.Sailplane.GetEleFlpMix();
                        sailMix.OtfFlaperon.ConditionId = sailMix.OtfFlaperon.ConditionId == devId ? DEVID.DEVID_NONE : sailMix.OtfFlaperon.ConditionId;
                        Globals.CPCache.Sailplane.SetEleFlpMix(sailMix);
                    }
                    break;
                case OtfFunction.EleFlpTiperon:
                    if (Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var sailMix = Globals.CPCache.Sailplane.GetEleFlpMix();
                        sailMix.OtfTiperon.ConditionId = sailMix.OtfTiperon.ConditionId == devId ? DEVID.DEVID_NONE : sailMix.OtfTiperon.ConditionId;
                        Globals.CPCache.Sailplane.SetEleFlpMix(sailMix);
                    }
                    break;
                // SailAr and SailAf each clear only the OtfLR condition of their own sailplane
                // mix.
                case OtfFunction.SailAr:
                    if (Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var arMix = Globals.CPCache.Sailplane.GetArMix();
                        arMix.OtfLR.ConditionId = arMix.OtfLR.ConditionId == devId ? DEVID.DEVID_NONE : arMix.OtfLR.ConditionId;
                        Globals.CPCache.Sailplane.SetArMix(arMix);
                    }
                    break;
                case OtfFunction.SailAf:
                    if(Globals.CPCache.AircraftType == ModelType.Sailplane)
                    {
                        var afMix = Globals.CPCache.Sailplane.GetAfMix();
                        afMix.OtfLR.ConditionId = afMix.OtfLR.ConditionId == devId ? DEVID.DEVID_NONE : afMix.OtfLR.ConditionId;
                        Globals.CPCache.Sailplane.SetAfMix(afMix);
                    }
                    break;
            }
            // Reached by every case that does not return early, and by functions that have no case
            // at all. The mapping entry and trim clicks are reset for the trimmer whatever its
            // function was.
            mapping.Reset(devId);
            Globals.GetGenericModel().ResetTrimClicks(devId);
        }
    }
}

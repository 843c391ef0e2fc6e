/*
 * Builds a read-only screen that lists each digital switch the radio offers and the model features
 * set to use it. OnCreate calls Scan. Scan fills _switchList with one empty mapping per available
 * digital switch input. It then runs the checks shared by all aircraft types, followed by those
 * for the current type. Each check reads condition and source ids from Globals.CPCache or the
 * selected model and passes them to CheckAndAdd, which attaches a feature record to the matching
 * switch. Sort then copies the mappings into an array, and Display inflates one row per switch,
 * labelling each assigned feature through GetFeatureTitle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using IXInterface.Constants;
using IXInterface.Model;
using Shared.DataStructures;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    class DigitalSwitchAssignActivity : AirWareActivity
    {
        TextView _setupTab;
        TextView _statusTab;

        /// <summary>
        /// Keyed by digital switch id. It holds only inputs from AvailableInputs that fall inside
        /// the digital switch range, so CheckAndAdd drops ids for any other input. Scan rebuilds it
        /// from scratch.
        /// </summary>
        Dictionary<DEVID, DigitalSwitchMapping> _switchList;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When the splash has not run, this returns before the layout is set, so no controls,
            // handlers or switch list exist for this instance.
            if (!Globals.IsSplashStarted) { return; }
            SetContentView(Resource.Layout.DigitalSwitchAssignActivity);

            FindControls();
            RegisterEventHandlers();

            // Order matters: Scan must fill _switchList before Sort reads it, and Display needs
            // the layout set above.
            Scan();
            var output = Sort();
            Display(output);
        }

        void FindControls()
        {
            _setupTab = FindViewById<TextView>(Resource.Id.SwitchSetupText);
            _statusTab = FindViewById<TextView>(Resource.Id.SwitchStatusText);
        }

        void RegisterEventHandlers()
        {
            // Each tab starts its sibling screen and finishes this one, so moving between the
            // switch screens replaces the activity instead of leaving this one underneath.
            _setupTab.Click += (sender, args) =>
                {
                    StartActivity(typeof(DigitalSwitchSetupActivity));
                    Finish();
                };

            _statusTab.Click += (sender, args) =>
                {
                    StartActivity(typeof(DigitalSwitchStatusActivity));
                    Finish();
                };
        }

        /// <summary>
        /// Must run before any CheckAndAdd call, because CheckAndAdd looks switches up in the
        /// dictionary created here. Each available switch starts with an empty mapping, so switches
        /// no feature uses still get a row.
        /// </summary>
        void Scan()
        {
            // Initialize the switch list
            _switchList = new Dictionary<DEVID, DigitalSwitchMapping>();
            // The test keeps ids from DIG_SW_SA up to but not including DIG_SW_LAST, which relies
            // on the digital switch ids being contiguous in the enum. Dictionary.Add throws
            // ArgumentException if the same id appears twice in AvailableInputs.
            for (int i = 0; i < Globals.Features.AvailableInputs.Length; i++)
            {
                DEVID current = Globals.Features.AvailableInputs[i];
                if ((current >= DEVID.DIG_SW_SA && current <= DEVID.DIG_SW_LAST) &&
                    current != DEVID.DIG_SW_LAST)
                {
                    _switchList.Add(current, new DigitalSwitchMapping(current));
                }
            }


            // Run type-independent checks
            DoTypeIndependentChecks();

            // Only these four types add type-specific checks. Any other AircraftType value gets
            // only the type-independent ones.
            switch (Globals.CPCache.AircraftType)
            {
                case ModelType.Acro: DoAcroChecks(); break;
                case ModelType.Helicopter: DoHeliChecks(); break;
                case ModelType.Sailplane: DoSailChecks(); break;
                case ModelType.Multirotor: DoMultiChecks(); break;
            }

        }

        /// <summary>
        /// Each getter's main condition id, plus any combo, curve or augment condition ids, is
        /// offered to CheckAndAdd under the feature shown on screen. The gyros carry their loop
        /// index so their titles can differ.
        /// </summary>
        void DoAcroChecks()
        {
            IAcro acro = Globals.CPCache.Acro;
            // Data/Control tab checks
            ProcessPitCurve(SwitchAssignableFeatures.PitCurve, acro.GetPitCurve());
            ProcessMix(SwitchAssignableFeatures.AilRudMix, acro.GetAilRudMix());
            ProcessMix(SwitchAssignableFeatures.EleFlpMix, acro.GetEleFlpMix());
            ProcessFlapSys(SwitchAssignableFeatures.FlapSystem, acro.GetFlapSys());
            // Only the RAE mix's main condition is checked here; no combo or curve ids are read
            // for it.
            CheckAndAdd(SwitchAssignableFeatures.RaeMix, acro.GetRaeMix().ConditionId);

            // Stability tab checks
            ProcessDifferential(SwitchAssignableFeatures.DifferentialThrow, acro.GetDifferential());
            ProcessDifferential(SwitchAssignableFeatures.RudderDifferential, acro.GetRudderDiff());
            // Gyro index i becomes the record index, which GetFeatureTitle maps to separate gyro
            // titles for 0, 1 and 2.
            for (int i = 0; i < acro.NumGyros; i++)
            {
                ProcessAcroGyro(SwitchAssignableFeatures.Gyro, acro.GetGyro((uint)i), i);
            }
        }

        /// <summary>
        /// Only the main condition ids of the gyro, governor, cyclic and swash mix are checked. The
        /// two curves also offer their per-point augment conditions through ProcessPitCurve.
        /// </summary>
        void DoHeliChecks()
        {
            IHelicopter heli = Globals.CPCache.Helicopter;
            ProcessPitCurve(SwitchAssignableFeatures.PitCurve, heli.GetPitCurve());
            ProcessPitCurve(SwitchAssignableFeatures.TailCurve, heli.GetTailCurve());
            CheckAndAdd(SwitchAssignableFeatures.Gyro, heli.GetGyro().ConditionId);
            CheckAndAdd(SwitchAssignableFeatures.Governor, heli.GetGovernor().ConditionId);
            CheckAndAdd(SwitchAssignableFeatures.CyclicZero, heli.GetCyclic().ConditionId);
            CheckAndAdd(SwitchAssignableFeatures.Swashmix, heli.GetSwashmix().ConditionId);
        }

         /// <summary>
         /// Follows the same steps as DoAcroChecks, except that no flap system is checked.
         /// </summary>
         void DoMultiChecks()
        {
            IMultirotor multi = Globals.CPCache.Multirotor;
            // Data/Control
            ProcessPitCurve(SwitchAssignableFeatures.PitCurve, multi.GetPitCurve());

            ProcessMix(SwitchAssignableFeatures.AilRudMix, multi.GetAilRudMix());
            ProcessMix(SwitchAssignableFeatures.EleFlpMix, multi.GetEleFlpMix());
            CheckAndAdd(SwitchAssignableFeatures.RaeMix, multi.GetRaeMix().ConditionId);

            // Stability
            ProcessDifferential(SwitchAssignableFeatures.DifferentialThrow, multi.GetDifferential());
            ProcessDifferential(SwitchAssignableFeatures.RudderDifferential, multi.GetRudderDiff());
            for (int i = 0; i < multi.NumGyros; i++)
            {
                ProcessAcroGyro(SwitchAssignableFeatures.Gyro, multi.GetGyro((uint)i), i);
            }
        }

        void DoSailChecks()
        {
            ISailplane sail = Globals.CPCache.Sailplane;
            // The flap-to-elevator mix is passed as an IThrottlePitchCurve so the curve walker can
            // be reused; its records still carry the FlapEleMix feature.
            ProcessPitCurve(SwitchAssignableFeatures.FlapEleMix, sail.GetFlpEleMix());
            ProcessDifferential(SwitchAssignableFeatures.AileronDifferential, sail.GetAilDiff());
            ProcessDifferential(SwitchAssignableFeatures.FlapDifferential, sail.GetFlapDiff());
            ProcessDifferential(SwitchAssignableFeatures.TipDifferential, sail.GetTipDiff());
            ProcessDifferential(SwitchAssignableFeatures.RudderDifferential, sail.GetRudderDiff());
            ProcessCamberMix(SwitchAssignableFeatures.CamberMix, sail.GetCamberMix());

            ProcessEfMix(SwitchAssignableFeatures.EleFlpMix, sail.GetEleFlpMix());
            ProcessArAf(SwitchAssignableFeatures.AilFlapMix, sail.GetAfMix());

            // SubTypeC is cast directly to a DEVID. CheckAndAdd records it under HeliGyro only
            // when the value falls in the digital switch range and names an available switch.
            CheckAndAdd(SwitchAssignableFeatures.HeliGyro, (DEVID)Globals.CPCache.SubTypeC);
        }

        /// <summary>
        /// Scans the settings that exist for every aircraft type: throttle curve, crackroll,
        /// throttle cut, programmable mixes, dual rates, servos, sequencers, audio reports and
        /// timers. Records carry the item's index where GetFeatureTitle needs it to tell items
        /// apart.
        /// </summary>
        void DoTypeIndependentChecks()
        {
            ProcessPitCurve(SwitchAssignableFeatures.ThrottleCurve, Globals.CPCache.GetThrCurve());
            CheckAndAdd(SwitchAssignableFeatures.Crackroll, Globals.CPCache.GetCrackroll().ConditionId);

            IThrottleCut cut = Globals.CPCache.GetThrCut();
            CheckAndAdd(SwitchAssignableFeatures.ThrottleCut, cut.CutSwitchId);

            // Programmable mixes
            for (int i = 0; i < Globals.CPCache.NumPMixes; i++)
            {
                // Mix ids are derived as offsets from PMIX_A, which assumes contiguous ids. The
                // loop index is stored so GetFeatureTitle can rebuild the same id and show mix
                // number i+1.
                DEVID pmixID = DEVID.PMIX_A + i;
                ProcessProgrammableMix(SwitchAssignableFeatures.ProgrammableMix, Globals.CPCache.GetPMix(pmixID), i);
            }

            // Dual/Expo
            for (int i = 0; i < Globals.CPCache.NumDrExpos; i++)
            {
                // Dual rate ids are offsets from COND_DREXPO_AIL. GetFeatureTitle uses the AIL,
                // ELE and RUD dual rate strings for index 0, 1 and 2, and an empty title for any
                // higher index.
                DEVID id = DEVID.COND_DREXPO_AIL + i;
                IDualRateExpo drexpo = Globals.CPCache.GetDrExpo(id);

                CheckAndAdd(SwitchAssignableFeatures.DualRate, drexpo.ConditionId, i);
                CheckAndAdd(SwitchAssignableFeatures.DualRate, drexpo.ConditionId1, i);
                CheckAndAdd(SwitchAssignableFeatures.DualRate, drexpo.ConditionId2, i);
                // A NotImplementedException from Augment or one of its elements ends the augment
                // scan for this entry only. The three condition ids above are already recorded.
                try
                {
                    for (int j = 0; j < drexpo.Augment.Length; j++)
                    {
                        CheckAndAdd(SwitchAssignableFeatures.DualRate, drexpo.Augment[j].ConditionId, i);
                    }
                }
                catch (NotImplementedException)
                {
                    // don't do anything
                }
            }

            // Servo range
            for (int i = 0; i < Globals.CPCache.NumServos; i++)
            {
                IServo servo = Globals.CPCache.GetServo((uint)i);
                // Null servos are skipped. Each non-null servo offers its enable condition, its
                // input source and its balance augment condition, all under the servo's index.
                if (servo != null)
                {
                    // Enable switch
                    DEVID switchId = servo.ConditionId;
                    CheckAndAdd(SwitchAssignableFeatures.ServoRange, switchId, i);

                    // Input source
                    CheckAndAdd(SwitchAssignableFeatures.ServoRange, servo.SourceId, i);

                    // Balance
                    try
                    {
                        // Balance augment access may throw NotImplementedException; catching it
                        // skips only this one id.
                        CheckAndAdd(SwitchAssignableFeatures.ServoRange, servo.Balance.Augment.ConditionId, i);
                    }
                    catch (NotImplementedException)
                    {
                        // ignore; not assignable
                    }
                }
            }

            // Sequencers
            for (int i = 0; i < Globals.CPCache.NumSequencers; i++)
            {
                // Sequencer i keeps index i, so its title reads as sequencer i+1.
                DEVID id = Globals.CPCache.GetSequencer((uint)i).ConditionId;
                CheckAndAdd(SwitchAssignableFeatures.Sequencer, id, i);
            }

            // AudioEvent
            ModelLib.GenericModel.Model model = Globals.GlobalModelCache.getSelectedModel();
            // Audio event ids are cast directly to DEVID, so events that are not digital switches
            // are filtered out by CheckAndAdd's range test.
            foreach (var report in model.AudioEvent.SwitchReports)
            {
                CheckAndAdd(SwitchAssignableFeatures.AudioReport, (DEVID)report.AssociatedSwitch.EventId);
            }
            foreach (var report in model.AudioEvent.SteppingReports)
            {
                CheckAndAdd(SwitchAssignableFeatures.AudioSteppingReport, (DEVID)report.AssociatedSteppingSwitch.EventId);
            }
            foreach (var report in model.AudioEvent.CustomReports)
            {
                DEVID id = (DEVID)report.AssociatedCustomSwitch.EventId;
                // A combination switch offers its first condition, and its second only when
                // Relation is nonzero, which is the same rule ProcessComboSwitch applies.
                if (id == DEVID.CB_COMB)
                {
                    CheckAndAdd(SwitchAssignableFeatures.AudioCustomReport, report.AssociatedCustomSwitch.ComboSwitch.ConditionId1, 0);
                    if (report.AssociatedCustomSwitch.ComboSwitch.Relation != 0)
                    {
                        CheckAndAdd(SwitchAssignableFeatures.AudioCustomReport, report.AssociatedCustomSwitch.ComboSwitch.ConditionId2, 0);
                    }
                }
                else
                {
                    CheckAndAdd(SwitchAssignableFeatures.AudioCustomReport, id);
                }
            }

            // Timers
            CheckAndAdd(SwitchAssignableFeatures.AudioTimer, model.timerFirstViewModel.SwitchSource, 1);
            // Timer indexes start at 1 here. GetFeatureTitle shows Timer_One for index 1 and
            // Timer_Two for anything else, so the first timer above uses 1 and this one uses 2.
            CheckAndAdd(SwitchAssignableFeatures.AudioTimer, model.timerSecondViewModel.SwitchSource, 2);
        }

        /// <summary>
        /// Attaches feature to the switch named by id. Ids outside DIG_SW_SA up to but not
        /// including DIG_SW_LAST, or missing from _switchList, are ignored. This is how non-switch
        /// conditions and sources from all the checks are filtered. Contains receives only the
        /// feature, not index, and the record is added only when Contains reports the feature
        /// absent. The index defaults to 0 for features with no per-item title.
        /// </summary>
        void CheckAndAdd(SwitchAssignableFeatures feature, DEVID id, int index = 0)
        {
            if ((id >= DEVID.DIG_SW_SA && id <= DEVID.DIG_SW_LAST) &&
                    id != DEVID.DIG_SW_LAST)
            {
                if (_switchList.ContainsKey(id))
                {
                    if (!_switchList[id].Contains(feature))
                    {
                        _switchList[id].Assignments.Add(
                            new DigitalSwitchMappingRecord(feature, index));
                    }
                }
            }

        }

        /// <summary>
        /// Maps the six knob and five switch VSourceId values onto digital switch ids. The pairs do
        /// not follow letter order (KNOB_B gives DIG_SW_SE, KNOB_C gives DIG_SW_SB), and any other
        /// value returns 0.
        /// </summary>
        DEVID VsourceToDEVID(VSourceId id)
        {
            switch (id)
            {
                case VSourceId.KNOB_A: return DEVID.DIG_SW_SA;
                case VSourceId.KNOB_B: return DEVID.DIG_SW_SE;
                case VSourceId.KNOB_C: return DEVID.DIG_SW_SB;
                case VSourceId.KNOB_D: return DEVID.DIG_SW_SF;
                case VSourceId.KNOB_E: return DEVID.DIG_SW_SC;
                case VSourceId.KNOB_F: return DEVID.DIG_SW_SG;
                case VSourceId.SWITCH_A: return DEVID.DIG_SW_SA2;
                case VSourceId.SWITCH_B: return DEVID.DIG_SW_SB2;
                case VSourceId.SWITCH_C: return DEVID.DIG_SW_SA1;
                case VSourceId.SWITCH_D: return DEVID.DIG_SW_SB1;
                case VSourceId.SWITCH_E: return DEVID.DIG_SW_SG2;
                default: return 0; // aka NO_DIG_SW
            }

        }

        /// <summary>
        /// Records the gyro's own condition, then each authority entry's augment condition, all
        /// under the same gyro index. A NotImplementedException stops the authority scan but keeps
        /// the ids already recorded.
        /// </summary>
        void ProcessAcroGyro(SwitchAssignableFeatures feature, IGyroAcro gyro, int index)
        {
            CheckAndAdd(feature, gyro.ConditionId, index);
            try
            {
                for (int i = 0; i < gyro.Authority.Length; i++)
                {
                    CheckAndAdd(feature, gyro.Authority[i].Augment.ConditionId, index);
                }
            }
            catch (NotImplementedException)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Offers the mix's condition, then each augment's condition, with index 0. A
        /// NotImplementedException ends the augment loop early.
        /// </summary>
        void ProcessArAf(SwitchAssignableFeatures feature, ISailArAf araf)
        {
            CheckAndAdd(feature, araf.ConditionId);
            try
            {
                for (int i = 0; i < araf.Augment.Length; i++)
                {
                    CheckAndAdd(feature, araf.Augment[i].ConditionId);
                }
            }
            catch (NotImplementedException)
            {
                // do nothing
            }
        }

        /// <summary>
        /// The second condition only counts when the two conditions are related. A Relation of 0
        /// leaves ConditionId2 unchecked.
        /// </summary>
        void ProcessComboSwitch(SwitchAssignableFeatures feature, IComboSwitch combo, int index = 0)
        {
            CheckAndAdd(feature, combo.ConditionId1, index);
            if (combo.Relation != 0x00)
            {
                CheckAndAdd(feature, combo.ConditionId2, index);
            }
        }

        /// <summary>
        /// Differential records always use index 0. The main condition is recorded even if the
        /// augment array throws.
        /// </summary>
        void ProcessDifferential(SwitchAssignableFeatures feature, IDifferential diff)
        {
            CheckAndAdd(feature, diff.ConditionId);
            try
            {
                for (int i = 0; i < diff.Augment.Length; i++)
                {
                    CheckAndAdd(feature, diff.Augment[i].ConditionId);
                }
            }
            catch (NotImplementedException)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Elevator-to-flap sailplane mix: main condition, then its single augment condition, which
        /// may throw NotImplementedException.
        /// </summary>
        void ProcessEfMix(SwitchAssignableFeatures feature, ISailEfMix mix)
        {
            CheckAndAdd(feature, mix.ConditionId);
            try
            {
                CheckAndAdd(feature, mix.Augment.ConditionId);
            }
            catch (NotImplementedException)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Same pattern as ProcessEfMix: main condition first, then the single augment, which is
        /// skipped if it throws.
        /// </summary>
        void ProcessCamberMix(SwitchAssignableFeatures feature, ISailCamberMix mix)
        {
            CheckAndAdd(feature, mix.ConditionId);
            try
            {
                CheckAndAdd(feature, mix.Augment.ConditionId);
            }
            catch (NotImplementedException)
            {
                // do nothing
            }
        }

        /// <summary>
        /// The three curve augments are read in order inside one try, so a NotImplementedException
        /// from Curve also stops the aileron and flap curves from being checked.
        /// </summary>
        void ProcessFlapSys(SwitchAssignableFeatures feature, IFlapSystem flapsys)
        {
            CheckAndAdd(feature, flapsys.ConditionId);
            try
            {
                CheckAndAdd(feature, flapsys.Curve.Augment.ConditionId);
                CheckAndAdd(feature, flapsys.CurveAileron.Augment.ConditionId);
                CheckAndAdd(feature, flapsys.CurveFlap.Augment.ConditionId);
            }
            catch (NotImplementedException)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Used for the fixed mixes: main condition, the combo switch, then each curve point's
        /// augment condition, all with index 0.
        /// </summary>
        void ProcessMix(SwitchAssignableFeatures feature, IPMix mix)
        {
            CheckAndAdd(feature, mix.ConditionId);
            ProcessComboSwitch(feature, mix.Combo);
            try
            {
                for (int i = 0; i < mix.Curve.Length; i++)
                {
                    CheckAndAdd(feature, mix.Curve[i].Augment.ConditionId);
                }
            }
            catch (NotImplementedException)
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Differs from ProcessMix by also offering the mix's AnalogId input and by passing the mix
        /// index through, including to the combo switch. This lets each programmable mix keep its
        /// own title.
        /// </summary>
        void ProcessProgrammableMix(SwitchAssignableFeatures feature, IPMix mix, int index)
        {
            CheckAndAdd(feature, mix.AnalogId, index);
            CheckAndAdd(feature, mix.ConditionId, index);
            ProcessComboSwitch(feature, mix.Combo, index);
            try
            {
                for (int i = 0; i < mix.Curve.Length; i++)
                {
                    CheckAndAdd(feature, mix.Curve[i].Augment.ConditionId, index);
                }
            }
            catch (NotImplementedException)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Here the try also wraps ConditionId, so a throw there skips every curve point as well.
        /// Records are always added with index 0.
        /// </summary>
        void ProcessPitCurve(SwitchAssignableFeatures feature, IThrottlePitchCurve curve, int index = 0)
        {
            try
            {
                CheckAndAdd(feature, curve.ConditionId);
                for (int i = 0; i < curve.Curve.Length; i++)
                {
                    CheckAndAdd(feature, curve.Curve[i].Augment.ConditionId);
                }
            }
            catch (NotImplementedException)
            {
                // do nothing
            }
        }



        /// <summary>
        /// Copies each mapping into an array in the order the dictionary enumerates its keys. No
        /// comparison is applied, so rows appear in that order.
        /// </summary>
        private DigitalSwitchMapping[] Sort()
        {
            DEVID[] keys = _switchList.Keys.ToArray();
            DigitalSwitchMapping[] output = new DigitalSwitchMapping[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                output[i] = _switchList[keys[i]];
            }
            return output;
        }

        /// <summary>
        /// Builds the label for one assignment record from string resources. The aircraft type and
        /// the record's index decide which string is used when one feature covers several items.
        /// Unhandled features, and dual rate indexes other than 0 to 2, fall through to the empty
        /// string at the end.
        /// </summary>
        private string GetFeatureTitle(DigitalSwitchMappingRecord item)
        {
            var ret = new System.Text.StringBuilder();
            switch (item.Feature)
            {
                // Sailplane and multirotor use the motor wording and every other type uses the
                // throttle wording. ThrottleCut below makes the same split.
                case SwitchAssignableFeatures.ThrottleCurve:
                    if (Globals.CPCache.AircraftType == ModelType.Sailplane || Globals.CPCache.AircraftType == ModelType.Multirotor)
                    {
                        return Resources.GetString(Resource.String.Motor_Crve);
                    }
                    else
                    {
                        return Resources.GetString(Resource.String.Throttle_Curve);
                    }
                case SwitchAssignableFeatures.ThrottleCut:
                    if (Globals.CPCache.AircraftType == ModelType.Sailplane || Globals.CPCache.AircraftType == ModelType.Multirotor)
                    {
                        return Resources.GetString(Resource.String.Motor_Cut);
                    }
                    else
                    {
                        return Resources.GetString(Resource.String.Throttle_Cut);
                    }
                case SwitchAssignableFeatures.ProgrammableMix:
                    // Rebuilds the mix id from the stored index the same way
                    // DoTypeIndependentChecks derived it, then reads the mix's input and output
                    // channel.
                    IPMix mix = Globals.CPCache.GetPMix((DEVID)(DEVID.PMIX_A + item.Index));

                    // Both ends start as the NONAME short name. They keep it when the input has no
                    // GuiMixTable entry, or when the output is NO_OUT or outside the name table.
                    string input = ChannelNameUtils.GetDefaultShortName(Resources, ChName.NONAME);
                    string output = ChannelNameUtils.GetDefaultShortName(Resources, ChName.NONAME);

                    GuiMixTable.TableEntry inEntry = GuiMixTable.GetEntryForInputId(mix.AnalogId);
                    if (inEntry != null)
                    {
                        input = ChannelNameUtils.GetDefaultShortName(Resources, inEntry.Name);
                    }

                    if (mix.OutChan != OutId.NO_OUT)
                    {
                        ChName[] names = ChannelNameUtils.GetDefaultChannelNames();
                        // The offset from CH_1 indexes the default channel names. For example,
                        // CH_3 gives offset 2 and so the third name.
                        byte outInt = (byte)((int)mix.OutChan - (int)OutId.CH_1);
                        if (outInt >= 0 && outInt < names.Count())
                        {
                            ChName name = names[outInt];
                            output = ChannelNameUtils.GetDefaultShortName(Resources, name);
                        }
                    }

                    // Result format: the Programmable_Mix string, the mix number, a comma, then
                    // "input > output". For index 0 with input A and output B, the string ends in
                    // " 1, A > B".
                    ret.Append(Resources.GetString(Resource.String.Programmable_Mix));
                    ret.Append(" ");
                    ret.Append((item.Index + 1).ToString());
                    ret.Append(", ");
                    ret.Append(input);
                    ret.Append(" > ");
                    ret.Append(output);
                    return ret.ToString();
                case SwitchAssignableFeatures.DualRate:
                    switch (item.Index)
                    {
                        case 0: return Resources.GetString(Resource.String.AIL_Dual_Rate);
                        case 1: return Resources.GetString(Resource.String.ELE_Dual_Rate);
                        case 2: return Resources.GetString(Resource.String.RUD_Dual_Rate);
                    }
                    break;
                case SwitchAssignableFeatures.ServoRange:
                    // Servo title: the resource string, the servo number i+1, a comma, then the
                    // channel's full name from ChannelNameUtils.
                    IServo servo = Globals.CPCache.GetServo((uint)item.Index);
                    ret.Append(Resources.GetString(Resource.String.AirWare_30550_78990));
                    ret.Append(" ");
                    ret.Append((item.Index + 1).ToString());
                    ret.Append(", ");
                    ret.Append(ChannelNameUtils.GetFullName(Resources, servo));
                    return ret.ToString();
                case SwitchAssignableFeatures.Sequencer:
                    ret.Append(Resources.GetString(Resource.String.Sequencer));
                    ret.Append(" ");
                    ret.Append((item.Index + 1).ToString());
                    return ret.ToString();
                case SwitchAssignableFeatures.Crackroll:
                    return Resources.GetString(Resource.String.AirWare_20028_24383);
                case SwitchAssignableFeatures.PitCurve:
                    return Resources.GetString(Resource.String.Pitch_curve);
                case SwitchAssignableFeatures.TailCurve:
                    return Resources.GetString(Resource.String.Tail_Curve);
                case SwitchAssignableFeatures.AilRudMix:
                    return Resources.GetString(Resource.String.AIL_RUD_Mix);
                case SwitchAssignableFeatures.AilFlapMix:
                    return Resources.GetString(Resource.String.AIL_FLP_Mix);
                case SwitchAssignableFeatures.EleFlpMix:
                    return Resources.GetString(Resource.String.ELE_FLP_Mix);
                case SwitchAssignableFeatures.FlapEleMix:
                    return Resources.GetString(Resource.String.FLP_ELE_Mix);
                case SwitchAssignableFeatures.RaeMix:
                    return Resources.GetString(Resource.String.AirWare_30587_79545);
                case SwitchAssignableFeatures.CrowMix:
                    return Resources.GetString(Resource.String.Crow_Mix);
                case SwitchAssignableFeatures.Swashmix:
                    return Resources.GetString(Resource.String.AirWare_9581_11350);
                case SwitchAssignableFeatures.FlapSystem:
                    return Resources.GetString(Resource.String.AirWare_3707_12136);
                case SwitchAssignableFeatures.DifferentialThrow:
                    return Resources.GetString(Resource.String.AirWare_3735_12135);
                case SwitchAssignableFeatures.RudderDifferential:
                    return Resources.GetString(Resource.String.V_Tail_Diffrential);
                case SwitchAssignableFeatures.AileronDifferential:
                    return Resources.GetString(Resource.String.AirWare_30328_75660);
                case SwitchAssignableFeatures.TipDifferential:
                    return Resources.GetString(Resource.String.AirWare_30329_75675);
                case SwitchAssignableFeatures.FlapDifferential:
                    return Resources.GetString(Resource.String.AirWare_30327_75645);
                case SwitchAssignableFeatures.Gyro:
                    // Acro and multirotor gyros 0 to 2 get their own title. Any other type or
                    // index falls through to the shared gyro string below.
                    if (Globals.CPCache.AircraftType == ModelType.Acro || Globals.CPCache.AircraftType == ModelType.Multirotor)
                    {
                        switch (item.Index)
                        {
                            case 0: return Resources.GetString(Resource.String.AirWare_18516_19483);
                            case 1: return Resources.GetString(Resource.String.AirWare_18517_19488);
                            case 2: return Resources.GetString(Resource.String.AirWare_18518_19493);
                        }
                    }
                    return Resources.GetString(Resource.String.AirWare_32281_99199);
                case SwitchAssignableFeatures.Governor:
                    return Resources.GetString(Resource.String.AirWare_7212_10312);
                case SwitchAssignableFeatures.CyclicZero:
                    return Resources.GetString(Resource.String.AirWare_9563_11356);
                case SwitchAssignableFeatures.CamberMix:
                    return Resources.GetString(Resource.String.AirWare_17181_14537);
                case SwitchAssignableFeatures.CambMixOnly:
                    return Resources.GetString(Resource.String.AirWare_17217_14622);
                case SwitchAssignableFeatures.HeliGyro:
                    return Resources.GetString(Resource.String.AirWare_7215_10315);
                case SwitchAssignableFeatures.AudioReport:
                    return Resources.GetString(Resource.String.Audio_Events) + " - " +
                        Resources.GetString(Resource.String.AirWare_24441_45641);
                case SwitchAssignableFeatures.AudioCustomReport:
                    return Resources.GetString(Resource.String.Audio_Events) + " - " +
                        Resources.GetString(Resource.String.Custom_Reports);
                case SwitchAssignableFeatures.AudioSteppingReport:
                    return Resources.GetString(Resource.String.Audio_Events) + " - " +
                        Resources.GetString(Resource.String.Stepping_Reports);
                case SwitchAssignableFeatures.AudioTimer:
                    if (item.Index == 1)
                    {
                        return Resources.GetString(Resource.String.Timer_One);
                    }
                    else
                    {
                        return Resources.GetString(Resource.String.Timer_Two);
                    }
            }
            return "";
        }

        /// <summary>
        /// Adds one inflated row per mapping to the screen's containing layout and sets the
        /// switch's full name as the row title. A switch with no assignments still gets one control
        /// holding a fixed resource string, so every available switch is listed.
        /// </summary>
        void Display(DigitalSwitchMapping[] list)
        {
            LinearLayout view = FindViewById<LinearLayout>(Resource.Id.containingLayout);

            for (int i = 0; i < list.Length; i++)
            {
                // Inflated with no parent; each row and each control is attached explicitly with
                // AddView.
                View row = LayoutInflater.Inflate(Resource.Layout.DigitalSwitchAssignSwitchView, null);
                TextView switchText = row.FindViewById<TextView>(Resource.Id.switchText);
                LinearLayout rowLayout = row.FindViewById<LinearLayout>(Resource.Id.containingLayout);

                switchText.Text = SwitchNameUtils.GetFullName(Resources, list[i].Id);

                if (list[i].Assignments.Count == 0)
                {
                    View control = LayoutInflater.Inflate(Resource.Layout.DigitalSwitchAssignmentControl, null);
                    TextView controlText = control.FindViewById<TextView>(Resource.Id.assignmentText);
                    controlText.Text = Resources.GetString(Resource.String.AirWare_22734_30581);
                    rowLayout.AddView(control);
                }
                else
                {
                    for (int j = 0; j < list[i].Assignments.Count; j++)
                    {
                        View control = LayoutInflater.Inflate(Resource.Layout.DigitalSwitchAssignmentControl, null);
                        TextView controlText = control.FindViewById<TextView>(Resource.Id.assignmentText);
                        // One control per assignment, in the order CheckAndAdd appended them
                        // during Scan.
                        controlText.Text = GetFeatureTitle(list[i].Assignments[j]);
                        rowLayout.AddView(control);
                    }
                }

                view.AddView(row);
            }

        }
    }
}

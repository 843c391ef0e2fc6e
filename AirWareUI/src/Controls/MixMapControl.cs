/*
 * Lets the user pick a mix source input and a target output from two spinners. OnFinishInflate
 * reads the frame rate, builds each spinner's name-to-id options, and records the initial
 * selections. Later spinner selections update SelectedSourceSwitch or SelectedTargetSwitch before
 * raising the matching changed event. Option keys are short channel names and values are DEVID
 * numbers, so a name appears once and the first id stored under it wins. The Set methods map an id
 * back to its name to select it.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using IXInterface.Constants;

using AirWare.UI.Util;

using System;
using System.Collections.Generic;
using Obderex.Toolbox.Extensions;
using System.Linq;

namespace AirWare.UI.Controls
{
    internal class MixMapControl : LinearLayout
    {
        private AirWareSpinner _sourceSpinner;
        private AirWareSpinner _targetSpinner;

        /// <summary>
        /// Set when the frame rate's low four bits equal 8; it admits Servo0 to Servo9 as sources
        /// and lifts the ten-channel cap on targets.
        /// </summary>
        private bool _force22MsRate;

        /// <summary>
        /// The same instance is passed to the target spinner and returned by
        /// GetTargetSpinnerOptions.
        /// </summary>
        private Dictionary<string, int> targetSpinnerOptions;

        public event EventHandler SourceSwitchChanged;
        public event EventHandler TargetSwitchChanged;

        /// <summary>
        /// Refilled from the cache each time the source options are built; SetSelectedSourceSwitch
        /// reads it to rename Sw7 in the same way.
        /// </summary>
        public ModelType AircraftType;

        #region Public Properties



        /// <summary>
        /// Get the currently selected mix input id
        /// </summary>
        public DEVID SelectedSourceSwitch { get; private set; }

        /// <summary>
        /// Get the currently selected mix output id
        /// </summary>
        public DEVID SelectedTargetSwitch { get; private set; }
        #endregion

        public MixMapControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            LayoutInflater vi = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            vi.Inflate(Resource.Layout.MixMapControl, this);
        }

        protected override void OnFinishInflate()
        {
            byte speed = (byte)Globals.CPCache.FrameRate;
            // For example, a frame rate of 0x18 has low nibble 8 and sets the flag, while 0x12
            // does not. The flag must be set before either option list is built.
            _force22MsRate = (speed & 0x0F) == 8;

            _sourceSpinner = FindViewById<AirWareSpinner>(Resource.Id.MixSourceSpinner);
            _sourceSpinner.SetOptions(GetOptionsForSourceSpinner(), true);
            _sourceSpinner.ItemSelected += (sender, args) =>
            {
                HandleSourceSwitchSelected();
            };

            // The initial selections are read directly, without raising the changed events.
            SelectedSourceSwitch = (DEVID)_sourceSpinner.SelectedItem.Value;

            _targetSpinner = FindViewById<AirWareSpinner>(Resource.Id.MixTargetSpinner);
            targetSpinnerOptions = GetOptionsForTargetSpinner();
            _targetSpinner.SetOptions(targetSpinnerOptions, true);
            _targetSpinner.ItemSelected += (sender, args) =>
            {
                HandleTargetSwitchSelected();
            };

            SelectedTargetSwitch = (DEVID)_targetSpinner.SelectedItem.Value;
        }

        /// <summary>
        /// Returns the stored dictionary itself, not a copy; it is null until OnFinishInflate has
        /// run.
        /// </summary>
        public Dictionary<string, int> GetTargetSpinnerOptions()
        {
            return targetSpinnerOptions;
        }

        private Dictionary<string, int> GetOptionsForSourceSpinner()
        {
            var result = new Dictionary<string, int>();
            var validIds = Globals.Features.AvailableInputs;
            AircraftType = Globals.CPCache.AircraftType;
            byte enableXplus = Globals.GlobalModelCache.getSelectedModel().EnableXPlusAccess;
            // X-Plus needs both feature support and the selected model's EnableXPlusAccess equal
            // to 1.
            bool Xplus = (Globals.Features.XPlusSupported && enableXplus == 1);
            foreach (var entry in GuiMixTable.MixTable)
            {
                bool isExtractable = ((int)entry.InputId >= (int)DEVID.ExtractableSwitchA) && ((int)entry.InputId <= (int)DEVID.ExtractableSwitchH);
                bool isSeqAState = ((int)entry.InputId >= (int)DEVID.SequencerAState0) && ((int)entry.InputId <= (int)DEVID.SequencerAState7);
                bool isSeqBState = ((int)entry.InputId >= (int)DEVID.SequencerBState0) && ((int)entry.InputId <= (int)DEVID.SequencerBState7);
                bool isServoOrSRBServo = ((int)entry.InputId >= (int)DEVID.Servo0) && ((int)entry.InputId <= (int)DEVID.Servo9)
                        || ((int)entry.InputId >= (int)DEVID.SRB_Servo0) && ((int)entry.InputId <= (int)DEVID.SRB_Servo3);
                bool isSRServo = ((int)entry.InputId >= (int)DEVID.SR_Servo0) && ((int)entry.InputId <= (int)DEVID.SR_Servo3);
                bool isServo = ((int)entry.InputId >= (int)DEVID.Servo0) && ((int)entry.InputId <= (int)DEVID.Servo9);
                // Servo, SRB servo and SR servo inputs are kept only when listed in
                // AvailableInputs; other inputs skip that check.
                if (!(isServoOrSRBServo || isSRServo) || validIds.Contains(entry.InputId))
                {
                    // Servo0 to Servo9 need _force22MsRate, and extractable switches A to H need
                    // X-Plus.
                    if ((_force22MsRate || !isServo) && (Xplus || !isExtractable))
                    {
                        // Sequencer states count from 0. With NumSequencersDisplayed of 4, states
                        // 0 to 3 of each sequencer stay and states 4 to 7 are dropped.
                        if (!isSeqAState || ((int)entry.InputId - (int)DEVID.SequencerAState0) < Globals.Features.NumSequencersDisplayed)
                        {
                            if (!isSeqBState || ((int)entry.InputId - (int)DEVID.SequencerBState0) < Globals.Features.NumSequencersDisplayed)
                            {
                                ChName entryName = entry.Name;
                                // On helicopters, Sw7 is listed under the IdleDown name instead of
                                // its table name.
                                if (AircraftType == ModelType.Helicopter && entry.InputId == DEVID.Sw7)
                                    entryName = ChName.IdleDown; // Idle down

                                var key = ChannelNameUtils.GetDefaultShortName(Resources, entryName);
                                // Empty names are skipped, and a name already present keeps its
                                // first id.
                                if (!key.IsEmpty() && !result.ContainsKey(key))
                                {
                                    result.Add(key, (int)entry.InputId);
                                }
                                
                                if (AircraftType != ModelType.Helicopter && entry.InputId == DEVID.Sw12)
                                {
                                    // For non-helicopters, the Sw12 name is removed again,
                                    // together with any earlier input stored under that same name.
                                    result.Remove(key);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        private void HandleSourceSwitchSelected()
        {
            SelectedSourceSwitch = (DEVID)_sourceSpinner.SelectedItem.Value;
            SourceSwitchChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds a fresh target option set and inverts it into id-to-name; it does not read
        /// targetSpinnerOptions.
        /// </summary>
        public Dictionary<int, string> GetValuesForTargetSpinner()
        {
            var result = new Dictionary<int, string>();
            var dict = GetOptionsForTargetSpinner();
            foreach (var entry in dict)
            {
                if (!result.ContainsKey(entry.Value))
                {
                    result.Add(entry.Value, entry.Key);
                }
            }
            return result;
        }

        void AddNameToDictionary(Dictionary<string, int> dict, DEVID servoId, ChName name)
        {
            var key = ChannelNameUtils.GetDefaultShortName(Resources, name);
            // A name already in the dictionary keeps its first id, so later channels sharing that
            // name are dropped.
            if (!dict.ContainsKey(key))
            {
                dict.Add(key, (int)servoId);
            }
        }

        private Dictionary<string, int> GetOptionsForTargetSpinner()
        {
            var result = new Dictionary<string, int>();
            var names = ChannelNameUtils.GetChannelNamesAvailable();

            // None option
            AddNameToDictionary(result, DEVID.DevNone, ChName.None);

            for (int i = 0; i < names.Length; i++)
            {
                // Without _force22MsRate, only the first ten names become targets; with 12 names,
                // Srv0 to Srv9 are offered and the last two are skipped.
                if (!_force22MsRate && i >= 10)// RT
                    break;

                DEVID servoId = DEVID.Srv0 + i;
                AddNameToDictionary(result, servoId, names[i]);
            }
            //Add 13-20 if we have access to them.
            bool enableXplus = Globals.Features.XPlusSupported && Globals.GlobalModelCache.getSelectedModel().EnableXPlusAccess == 1;
            // With X-Plus, the eight names RqsXPlus0 to RqsXPlus7 map to ST1 onward by the same
            // offset. Otherwise only ST1 and ST2 are added, and only when more than 12 channels
            // are displayed.
            if (enableXplus)
            {
                for (ChName i = ChName.RqsXPlus0; i <= ChName.RqsXPlus7; ++i)
                {
                    DEVID servoId = DEVID.ST1 + (i - ChName.RqsXPlus0);
                    AddNameToDictionary(result, servoId , i);
                }
            }
            else if(Utils.MaxChannelsDisplayed > 12)
            {
                AddNameToDictionary(result, DEVID.ST1, ChName.RqsXPlus0);
                AddNameToDictionary(result, DEVID.ST2, ChName.RqsXPlus1);
            }

            return result;
        }

        private void HandleTargetSwitchSelected()
        {
            SelectedTargetSwitch = (DEVID)_targetSpinner.SelectedItem.Value;
            TargetSwitchChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetSelectedSourceSwitch(DEVID id)
        {
            // An id with no table entry leaves the selection unchanged.
            GuiMixTable.TableEntry entry = GuiMixTable.GetEntryForInputId(id);
            if (entry != null)
            {
                ChName entryName = entry.Name;
                if (AircraftType == ModelType.Helicopter && id == DEVID.Sw7)
                    entryName = ChName.IdleDown; // Idle down
                // The key is built as in GetOptionsForSourceSpinner, so it matches the spinner's
                // option for this id.
                _sourceSpinner.SetSelectedItem(
                    new KeyValuePair<string, int>(ChannelNameUtils.GetDefaultShortName(Resources, entryName), (int)id),
                    true
                );
            }
        }

        public void SetSelectedTargetSwitch(DEVID id)
        {
            // DevNone is selected by name directly, since it always has the None entry.
            if (id == DEVID.DevNone)
            {
                var name = ChannelNameUtils.GetDefaultShortName(Resources, ChName.None);
                _targetSpinner.SetSelectedItem(new KeyValuePair<string, int>(name, (int)id), true);
                return;
            }
            var dict = GetValuesForTargetSpinner();
            // Ids not offered as targets leave the selection unchanged.
            if (dict.ContainsKey((int)id))
            {
                _targetSpinner.SetSelectedItem(new KeyValuePair<string, int>(dict[(int)id], (int)id), true);
            }
        }

        public void RemoveOptionsForSourceSpinner(List<ChName> listDeviceChannelNameID)
        {
            // Starts from the full source list on each call, so names removed by an earlier call
            // come back unless they are listed again.
            var dict = GetOptionsForSourceSpinner();
            foreach (var chName in listDeviceChannelNameID)
            {
                var key = ChannelNameUtils.GetDefaultShortName(Resources, chName);
                dict.Remove(key);
            }

            _sourceSpinner.SetOptions(dict, true);
            // The selection is read again after the options change, without raising
            // SourceSwitchChanged.
            SelectedSourceSwitch = (DEVID)_sourceSpinner.SelectedItem.Value;
        }
    }
}

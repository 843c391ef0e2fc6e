/*
 * Edits the helicopter cyclic-to-throttle mix held in Globals.CPCache, using three two-value seek
 * bars and a switch selector. OnCreate finds the controls and sets their ranges, loads the stored
 * mix into them, then attaches handlers. Every OK, reset, switch change or position change runs
 * SetDifferentialData, which writes all six rates, the switch and the positions back through
 * SetCyclic. The stored rates are analog values, but the bars hold half-percent indices.
 * GetValueForIndex and GetValueForCP convert between the two, and the low rates are negated on
 * both load and save.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.BaseClass;
using AirWare.ChannelProcessor.Utilities;
using AirWare.UI.Util;
using AirWare.UI.Controls;
using IXInterface;
using IXInterface.Constants;
using IXInterface.Model;
using Shared;
using Shared.DataStructures;
using Shared.ViewModelConversionHelpers;
using Android.Widget;
using Shared.BaseClasses;
using Shared.ViewModels;
using static Shared.BaseClasses.IAppCache;

namespace AirWare.UI
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "CyclicMixing")]
    public class CyclicMixing : AirWareActivity
    {
        private ExpandableSettingRowSeekBar _mixingSeekBarAil_thr;
        private ExpandableSettingRowSeekBar _mixingSeekBarEle_thr;
        private ExpandableSettingRowSeekBar _mixingSeekBarRud_Thr;
        private SwitchSelectorControl _switchSelectorControl;
        /// <summary>
        /// The one cyclic mix object loaded at start. SetDifferentialData overwrites every field it
        /// touches and hands the same object back to the cache, so it must be loaded before any
        /// handler can run.
        /// </summary>
        private IMixCyclic _currentSettings;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the splash has not started, the method returns before any control is found,
            // which is why OnDestroy uses a null-conditional call.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.CyclicMixing);

            // Order matters: the bars need their ValueDictionary and ranges before values are
            // assigned, and handlers are attached only after loading, so the initial assignments
            // reach no handler.
            FindControls();
            InitializeFromModelCache();
            RegisterEventHandlers();
            UpdateSwitchSelectorText();
        }

        /// <summary>
        /// Update the switch reporting text if the model is a heli model
        /// </summary>
        private void UpdateSwitchSelectorText()
        {
            // The heli label text is applied only for DEV_F5C; for any other switch the labels are
            // left as they are.
            if (_switchSelectorControl.SelectedSwitch == DEVID.DEV_F5C)
            {
                _switchSelectorControl.UpdateLableTextForHeli();
            }
        }

        /// <summary>
        /// Loads the user selected settings from the ModelCache
        /// for populating the UI Controls
        /// </summary>
        private void InitializeFromModelCache()
        {
            _currentSettings = GetMixingCyclicModel();

            // Aileron and rudder put the high rate on the first bar and the negated low rate on
            // the second, while elevator does the reverse. For example, a stored RateLowAilThr of
            // -20 becomes 20 before it is converted to an index.
            _mixingSeekBarAil_thr.FirstValue = GetValueForIndex(_currentSettings.RateHighAilThr);
            _mixingSeekBarAil_thr.SecondValue = GetValueForIndex(-_currentSettings.RateLowAilThr);
            _mixingSeekBarEle_thr.FirstValue = GetValueForIndex(-_currentSettings.RateLowEleThr);
            _mixingSeekBarEle_thr.SecondValue = GetValueForIndex(_currentSettings.RateHighEleThr);
            _mixingSeekBarRud_Thr.FirstValue = GetValueForIndex(_currentSettings.RateHighRudThr);
            _mixingSeekBarRud_Thr.SecondValue = GetValueForIndex(-_currentSettings.RateLowRudThr);

            // SetSelectedSwitch may return a different ID than the stored one. In that case the
            // returned ID is saved at once, and SetDifferentialData also writes back the bar
            // values just loaded.
            var newId = _switchSelectorControl.SetSelectedSwitch(_currentSettings.ConditionId);
            if (newId != _currentSettings.ConditionId)
            {
                // selected switch has change during startup
                //  update data base with new switch id
                _currentSettings.ConditionId = newId;
                SetDifferentialData();
            }
            // Only the low 16 bits of the stored flags are passed to the converter, because of the
            // cast to ushort.
            _switchSelectorControl.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)_currentSettings.ActivePositions);
        }

        /// <summary>
        /// Register the eventhandlers for populating
        /// the ModelCache upon changes to UI controls
        /// </summary>
        private void RegisterEventHandlers()
        {
            // A bar's edits are saved only on OK. Reset moves both values to the index for analog
            // 0 and saves immediately.
            _mixingSeekBarAil_thr.OkClicked += (sender, args) => { SetDifferentialData(); };

            _mixingSeekBarAil_thr.ResetClicked += (sender, args) =>
            {
                _mixingSeekBarAil_thr.FirstValue = GetValueForIndex(0);
                _mixingSeekBarAil_thr.SecondValue = GetValueForIndex(0);

                SetDifferentialData();
            };

            _mixingSeekBarEle_thr.OkClicked += (sender, args) => { SetDifferentialData(); };

            _mixingSeekBarEle_thr.ResetClicked += (sender, args) =>
            {
                _mixingSeekBarEle_thr.FirstValue = GetValueForIndex(0);
                _mixingSeekBarEle_thr.SecondValue = GetValueForIndex(0);

                SetDifferentialData();
            };

            _mixingSeekBarRud_Thr.OkClicked += (sender, args) => { SetDifferentialData(); };

            _mixingSeekBarRud_Thr.ResetClicked += (sender, args) =>
            {
                _mixingSeekBarRud_Thr.FirstValue = GetValueForIndex(0);
                _mixingSeekBarRud_Thr.SecondValue = GetValueForIndex(0);

                SetDifferentialData();
            };

            // This one array is shared by both handlers below. With DEV_OFF selected, the
            // positions are forced to {1} before saving, whether the switch was changed or the
            // positions were edited.
            var onActivePositions = new int[] { 1 }; // force always on 

            _switchSelectorControl.SelectedSwitchChanged += (sender, args) =>
            {
                UpdateSwitchSelectorText();

                if (_switchSelectorControl.SelectedSwitch == DEVID.DEV_OFF)
                {
                    _switchSelectorControl.ActivePositions = onActivePositions;
                }

                SetDifferentialData();
            };

            _switchSelectorControl.ActivePositionsChanged += (sender, args) =>
            {
                if (_switchSelectorControl.SelectedSwitch == DEVID.DEV_OFF)
                {
                    _switchSelectorControl.ActivePositions = onActivePositions;
                }

                SetDifferentialData();
            };
        }

        /// <summary>
        /// Finds the controls defined in the view XML and initializes them
        /// </summary>
        private void FindControls()
        {
            _mixingSeekBarAil_thr = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.mixingSeekBarAil_thr);
            _mixingSeekBarEle_thr = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.mixingSeekBarEle_thr);
            _mixingSeekBarRud_Thr = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.mixingSeekBarRud_Thr);

            // Initialize the seekbar array:
            _mixingSeekBarAil_thr.ValueDictionary = HalfPercentUtils.GetValueDictionary();

            // The range 0..Count-1 keeps every bar position a valid index into ValueDictionary.
            _mixingSeekBarAil_thr.SetFirstRange(0, _mixingSeekBarAil_thr.ValueDictionary.Count - 1);
            _mixingSeekBarAil_thr.SetSecondRange(0, _mixingSeekBarAil_thr.ValueDictionary.Count - 1);

            _mixingSeekBarEle_thr.ValueDictionary = HalfPercentUtils.GetValueDictionary();

            _mixingSeekBarEle_thr.SetFirstRange(0, _mixingSeekBarEle_thr.ValueDictionary.Count - 1);
            _mixingSeekBarEle_thr.SetSecondRange(0, _mixingSeekBarEle_thr.ValueDictionary.Count - 1);

            _mixingSeekBarRud_Thr.ValueDictionary = HalfPercentUtils.GetValueDictionary();

            _mixingSeekBarRud_Thr.SetFirstRange(0, _mixingSeekBarRud_Thr.ValueDictionary.Count - 1);
            _mixingSeekBarRud_Thr.SetSecondRange(0, _mixingSeekBarRud_Thr.ValueDictionary.Count - 1);

            _switchSelectorControl = this.FindViewById<SwitchSelectorControl>(Resource.Id.mixingSwitchSelector);

            _mixingSeekBarAil_thr.MakeSurroundingTextsVisible();
            _mixingSeekBarEle_thr.MakeSurroundingTextsVisible();
            _mixingSeekBarRud_Thr.MakeSurroundingTextsVisible();
        }

        /// <summary>
        /// Rebuilds the whole mix from the current control state, converting each index back to an
        /// analog value and negating the low rates, then stores it with SetCyclic.
        /// </summary>
        private void SetDifferentialData()
        {
            _currentSettings.RateLowAilThr = -GetValueForCP(_mixingSeekBarAil_thr.SecondValue);
            _currentSettings.RateHighAilThr = GetValueForCP(_mixingSeekBarAil_thr.FirstValue);
            _currentSettings.RateLowEleThr = -GetValueForCP(_mixingSeekBarEle_thr.FirstValue);
            // Elevator reads its negated low rate from the first bar and its high rate from the
            // second, opposite to aileron and rudder, matching the initial load.
            _currentSettings.RateHighEleThr = GetValueForCP(_mixingSeekBarEle_thr.SecondValue);
            _currentSettings.RateLowRudThr = -GetValueForCP(_mixingSeekBarRud_Thr.SecondValue);
            _currentSettings.RateHighRudThr = GetValueForCP(_mixingSeekBarRud_Thr.FirstValue);
            _currentSettings.ConditionId = _switchSelectorControl.SelectedSwitch;
            // Packs the selector's positions back into bit flags, the inverse of the conversion
            // done on load.
            _currentSettings.ActivePositions = (uint)ActivePositionConverter.ConvertStringArrayToBitFlags(_switchSelectorControl.ActivePositions);
            Globals.CPCache.Helicopter.SetCyclic( _currentSettings);
        }

        private IMixCyclic GetMixingCyclicModel()
        {
            var mixCyclicModel = Globals.CPCache.Helicopter.GetCyclic();
            return mixCyclicModel;
        }

        private short GetValueForCP(int value)
        {
            var half = HalfPercentUtils.GetAnalogForIndex(value);
            return half;
        }

        private short GetValueForIndex(int value)
        {
            var half = (short)HalfPercentUtils.GetIndexForAnalog(value);
            return half;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The null-conditional call covers the early return in OnCreate, where the control was
            // never looked up.
            _switchSelectorControl?.UnsubscribeSwitchEvent();
        }
    }
}

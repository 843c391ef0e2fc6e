/*
 * Android screen for editing the helicopter cyclic-to-throttle mix, with one two-value seek bar
 * each for aileron, elevator and rudder and a switch selector for the condition. On create it
 * loads the IMixCyclic from Globals.CPCache.Helicopter into _currentSettings and turns each stored
 * analog rate into a seek-bar index. Every OK, reset, switch change or position change goes
 * through SetDifferentialData. That method turns the indexes back into analog values and writes
 * the whole settings object with SetCyclic. Low rates are stored negative but shown as positive
 * magnitudes.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using Shared.DataStructures;
using IXInterface.Constants;
using Shared;
using Shared.ViewModelConversionHelpers;
using IXInterface.Model;
using System;
using Android.Text;
using Android.Graphics.Drawables;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false, Label = "CyclicMixing")]
    public class CyclicMixing : AirWareActivity
    {
        private ExpandableSettingRowSeekBar _mixingSeekBarAil_thr;
        private ExpandableSettingRowSeekBar _mixingSeekBarEle_thr;
        private ExpandableSettingRowSeekBar _mixingSeekBarRud_Thr;
        private SwitchSelectorControl _switchSelectorControl;
        private IMixCyclic _currentSettings;

        /// <summary>
        /// Controls, handlers and settings are set up only after the splash has started. Otherwise
        /// the fields stay null, which is why OnDestroy uses a null-conditional call.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Globals.IsSplashStarted)
            {
                SetContentView(Resource.Layout.CyclicMixing);
                FindControls();
                InitializeFromModelCache();
                RegisterEventHandlers();
                UpdateSwitchSelectorText();
            }
        }

        /// <summary>
        /// When the gear switch is chosen, the selector relabels itself for a helicopter. This runs
        /// at start and after each switch change.
        /// </summary>
        private void UpdateSwitchSelectorText()
        {
            if(_switchSelectorControl.SelectedSwitch == DEVID.DEVID_GEAR)
            {
                _switchSelectorControl.UpdateLableTextForHeli();
            }
        }

        private void InitializeFromModelCache()
        {
            _currentSettings = GetMixingCyclicModel();
            _mixingSeekBarAil_thr.FirstValue = GetValueForIndex(_currentSettings.RateHighAilThr);
            // Low rates are stored negative, so they are negated here to show a positive value,
            // and SetDifferentialData negates them back. For example, a stored RateLowAilThr of
            // -20 appears on the bar as the index for 20.
            _mixingSeekBarAil_thr.SecondValue = GetValueForIndex(_currentSettings.RateLowAilThr*(-1));
            // For the elevator the low rate goes to FirstValue and the high rate to SecondValue,
            // the reverse of aileron and rudder. SetDifferentialData uses the same pairing, so the
            // two places must change together.
            _mixingSeekBarEle_thr.FirstValue = GetValueForIndex(_currentSettings.RateLowEleThr * (-1));
            _mixingSeekBarEle_thr.SecondValue = GetValueForIndex(_currentSettings.RateHighEleThr);
            _mixingSeekBarRud_Thr.FirstValue = GetValueForIndex(_currentSettings.RateHighRudThr);
            _mixingSeekBarRud_Thr.SecondValue = GetValueForIndex(_currentSettings.RateLowRudThr * (-1));
            //Note: selected switch should be set before setting the active positions
            DEVID selectedSwitch = _switchSelectorControl.SetSelectedSwitch(_currentSettings.ConditionId);
            // If the selector gives back a different switch than the stored ConditionId, the
            // settings take the selector's value and are written back at once.
            if (selectedSwitch != _currentSettings.ConditionId)
            {
                _currentSettings.ConditionId = selectedSwitch;
                SetDifferentialData();
            }
            // Active positions are stored as ushort bit flags and shown by the selector as an
            // array of positions. SetDifferentialData converts them back with
            // ConvertStringArrayToBitFlags.
            _switchSelectorControl.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)_currentSettings.ActivePositions);
        }

        private void RegisterEventHandlers()
        {
            _mixingSeekBarAil_thr.OkClicked += (object sender, EventArgs args) =>
            {
                SetDifferentialData();
            };
            _mixingSeekBarAil_thr.ResetClicked += (object sender, EventArgs args) =>
            {
                // Reset puts both ends of the bar at the index for analog 0 and saves straight
                // away.
                _mixingSeekBarAil_thr.FirstValue = GetValueForIndex(0);
                _mixingSeekBarAil_thr.SecondValue = GetValueForIndex(0);
                SetDifferentialData();
            };
            _mixingSeekBarEle_thr.OkClicked += (object sender, EventArgs args) =>
            {
                SetDifferentialData();
            };
            _mixingSeekBarEle_thr.ResetClicked += (object sender, EventArgs args) =>
            {
                _mixingSeekBarEle_thr.FirstValue = GetValueForIndex(0);
                _mixingSeekBarEle_thr.SecondValue = GetValueForIndex(0);
                SetDifferentialData();
            };
            _mixingSeekBarRud_Thr.OkClicked += (object sender, EventArgs args) =>
            {
                SetDifferentialData();
            };
            _mixingSeekBarRud_Thr.ResetClicked += (object sender, EventArgs args) =>
            {
                _mixingSeekBarRud_Thr.FirstValue = GetValueForIndex(0);
                _mixingSeekBarRud_Thr.SecondValue = GetValueForIndex(0);
                SetDifferentialData();
            };
            // Both selector handlers share this one-position array. While DEVID_ON is the switch,
            // the positions are forced back to this single position on every switch or position
            // change, before saving.
            int[] onactiveposition = new int[] { 1 };
            _switchSelectorControl.SelectedSwitchChanged += ( object sender, EventArgs args) =>
            {
                UpdateSwitchSelectorText();
                if (_switchSelectorControl.SelectedSwitch == DEVID.DEVID_ON)
                {
                    _switchSelectorControl.ActivePositions = onactiveposition;
                }
                SetDifferentialData();
            };
            _switchSelectorControl.ActivePositionsChanged += (object sender, EventArgs args) =>
            {
                if (_switchSelectorControl.SelectedSwitch == DEVID.DEVID_ON)
                {
                    _switchSelectorControl.ActivePositions = onactiveposition;
                }
                SetDifferentialData();
            };

        }

        /// <summary>
        /// All three bars use the HalfPercentUtils value dictionary, and their ranges run from 0 to
        /// Count - 1. FirstValue and SecondValue are therefore indexes into that dictionary, not
        /// analog values.
        /// </summary>
        private void FindControls()
        {
            _mixingSeekBarAil_thr = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.mixingSeekBarAil_thr);
            _mixingSeekBarEle_thr = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.mixingSeekBarEle_thr);
            _mixingSeekBarRud_Thr = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.mixingSeekBarRud_Thr);
            _mixingSeekBarAil_thr.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            _mixingSeekBarAil_thr.SetFirstRange(0, _mixingSeekBarAil_thr.ValueDictionary.Count - 1);
            _mixingSeekBarAil_thr.SetSecondRange(0, _mixingSeekBarAil_thr.ValueDictionary.Count - 1);
            _mixingSeekBarAil_thr.SetDragInterval(HalfPercentUtils.IntegerInterval());
            _mixingSeekBarEle_thr.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            _mixingSeekBarEle_thr.SetFirstRange(0, _mixingSeekBarEle_thr.ValueDictionary.Count - 1);
            _mixingSeekBarEle_thr.SetSecondRange(0, _mixingSeekBarEle_thr.ValueDictionary.Count - 1);
            _mixingSeekBarEle_thr.SetDragInterval(HalfPercentUtils.IntegerInterval());
            _mixingSeekBarRud_Thr.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            _mixingSeekBarRud_Thr.SetFirstRange(0, _mixingSeekBarRud_Thr.ValueDictionary.Count - 1);
            _mixingSeekBarRud_Thr.SetSecondRange(0, _mixingSeekBarRud_Thr.ValueDictionary.Count - 1);
            _mixingSeekBarRud_Thr.SetDragInterval(HalfPercentUtils.IntegerInterval());
            _switchSelectorControl = FindViewById<SwitchSelectorControl>(Resource.Id.mixingSwitchSelector);
            _mixingSeekBarAil_thr.MakeSurroundingTextsVisible();
            _mixingSeekBarEle_thr.MakeSurroundingTextsVisible();
            _mixingSeekBarRud_Thr.MakeSurroundingTextsVisible();
        }

        /// <summary>
        /// All six bars and the selector are read on every call, so one changed control rewrites
        /// every field before the whole object is passed to SetCyclic.
        /// </summary>
        private void SetDifferentialData()
        {
            // Ail and Rud take the low rate from SecondValue and the high rate from FirstValue,
            // negating the low rate. Ele is the other way round, matching
            // InitializeFromModelCache.
            _currentSettings.RateLowAilThr = (-1)*GetValueForCP(_mixingSeekBarAil_thr.SecondValue);
            _currentSettings.RateHighAilThr = GetValueForCP(_mixingSeekBarAil_thr.FirstValue);
            _currentSettings.RateHighEleThr = GetValueForCP(_mixingSeekBarEle_thr.SecondValue);
            _currentSettings.RateLowEleThr = (-1) * GetValueForCP(_mixingSeekBarEle_thr.FirstValue);
            _currentSettings.RateLowRudThr = (-1) * GetValueForCP(_mixingSeekBarRud_Thr.SecondValue);
            _currentSettings.RateHighRudThr = GetValueForCP(_mixingSeekBarRud_Thr.FirstValue);
            _currentSettings.ConditionId = _switchSelectorControl.SelectedSwitch;
            _currentSettings.ActivePositions =  ActivePositionConverter.ConvertStringArrayToBitFlags(_switchSelectorControl.ActivePositions);
            Globals.CPCache.Helicopter.SetCyclic(_currentSettings);
        }

        private IMixCyclic GetMixingCyclicModel()
        {
            IMixCyclic mixCyclic = Globals.CPCache.Helicopter.GetCyclic();
            return mixCyclic;
        }

        /// <summary>
        /// Turns a seek-bar index into the analog value stored in the control-parameter cache.
        /// </summary>
        private short GetValueForCP(int value)
        {
            return HalfPercentUtils.GetAnalogForIndex(value);
        }
        /// <summary>
        /// Turns a stored analog value into a seek-bar index, cast down to short.
        /// </summary>
        private short GetValueForIndex(int value)
        {
            return (short)HalfPercentUtils.GetIndexForAnalog(value);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The selector exists only if OnCreate took the splash branch, hence the
            // null-conditional unsubscribe.
            _switchSelectorControl?.UnsubscribeSwitchEvent();
        }
    }
}

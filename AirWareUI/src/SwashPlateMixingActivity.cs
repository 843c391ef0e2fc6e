/*
 * Lets the user edit the helicopter swashplate mix through two dual-value seek bars for the AilEle
 * and EleAil rates and a switch selector with its active positions. Settings are read with
 * Globals.CPCache.Helicopter.GetSwashmix and copied into the controls. After any control change,
 * the whole object is rebuilt from the controls and written back with SetSwashmix. Seek bar values
 * are indexes into the HalfPercentUtils table; they are converted to channel-processor values on
 * the way out and back to indexes on the way in.
 */
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using Android.App;
using Android.OS;
using IXInterface.Model;
using Shared.DataStructures;
using System;
using System.Reactive.Linq;
using IXInterface.Constants;
using Shared.ViewModelConversionHelpers;

namespace AirWare.UI
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Label = "SwashPlateMixingActivity")]
    public class SwashPlateMixingActivity : AirWareActivity
    {
        /// <summary>
        /// Passed to the seek bars' throttled observables, so slider movement reaches
        /// HandleControlDataChange through those streams rather than on every raw step.
        /// </summary>
        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

        IMixSwashPlate _currentSettings;

        ExpandableSettingRowSeekBar _ailSeekBar,
                                    _eleSeekBar;

        SwitchSelectorControl _switchSelector;

        /// <summary>
        /// Re-entrancy guard, set while HandleControlDataChange copies controls into the settings,
        /// so change events raised during that copy do not start a nested write.
        /// </summary>
        bool _isInUiUpdate;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without a started splash, the activity stops after base.OnCreate with no layout and
            // no controls, which is why OnDestroy uses a null-conditional on _switchSelector.
            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.SwashPlateMixingActivity);
            FindControls();

            _currentSettings = GetMixingSwashPlateViewModel();

            InitializeSettingsFromCp();
            RegisterEventHandlers();
            UpdateSwitchSelectorText(); 
        }

        void UpdateSwitchSelectorText()
        {
            if (_switchSelector.SelectedSwitch == DEVID.HAILEVNEXPO)
                _switchSelector.UpdateLableTextForHeli();
        }
        void FindControls()
        {
            _ailSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.AilSeekBar);                        
            _eleSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.EleSeekBar);

            _ailSeekBar.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            // Both thumbs may range over every index of the table, from 0 to Count - 1.
            _ailSeekBar.SetFirstRange(0, _ailSeekBar.ValueDictionary.Count - 1);
            _ailSeekBar.SetSecondRange(0, _ailSeekBar.ValueDictionary.Count - 1);
            _ailSeekBar.SetDragInterval(HalfPercentUtils.IntegerInterval());

            _eleSeekBar.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            _eleSeekBar.SetFirstRange(0, _eleSeekBar.ValueDictionary.Count - 1);
            _eleSeekBar.SetSecondRange(0, _eleSeekBar.ValueDictionary.Count - 1);
            _eleSeekBar.SetDragInterval(HalfPercentUtils.IntegerInterval());

            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.mixingSwitchSelector);

            _ailSeekBar.MakeSurroundingTextsVisible();
            _eleSeekBar.MakeSurroundingTextsVisible();            
        }

        void InitializeSettingsFromCp()
        {
            _currentSettings = GetMixingSwashPlateViewModel();

            // Thumb order differs per bar. For _ailSeekBar the first thumb is the high rate and
            // the second the low; for _eleSeekBar the first is low and the second high.
            // HandleControlDataChange uses the same pairing, so any change must keep both methods
            // in step.
            _ailSeekBar.FirstValue = GetValueForIndex(_currentSettings.RateHighAilEle);
            _ailSeekBar.SecondValue = GetValueForIndex(_currentSettings.RateLowAilEle);            
            _eleSeekBar.FirstValue = GetValueForIndex(_currentSettings.RateLowEleAil);
            _eleSeekBar.SecondValue = GetValueForIndex(_currentSettings.RateHighEleAil);

            // The selector may refuse the stored switch and return a different one. In that case
            // the corrected id is written back to the channel processor at once, so the stored and
            // shown settings agree.
            DEVID safeId = _switchSelector.SetSelectedSwitch(_currentSettings.ConditionId);
            if (safeId != _currentSettings.ConditionId)
            {
                _currentSettings.ConditionId = safeId;
                Globals.CPCache.Helicopter.SetSwashmix(_currentSettings);
            }

            _switchSelector.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)_currentSettings.ActivePositions);
        }

        void RegisterEventHandlers()
        {
            // One shared array: when the HI switch is chosen, both handlers force its active
            // positions to position 1 only before saving.
            int[] onactiveposition = { 1 };
            _switchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                UpdateSwitchSelectorText();
                if (_switchSelector.SelectedSwitch == DEVID.HI) //high
                {
                    _switchSelector.ActivePositions = onactiveposition;
                }
                HandleControlDataChange();
            };

            _switchSelector.ActivePositionsChanged += (sender, args) =>
            {
                if (_switchSelector.SelectedSwitch == DEVID.HI) //high
                {
                    _switchSelector.ActivePositions = onactiveposition;
                }
                HandleControlDataChange();
            };

            _ailSeekBar.OkClicked += (sender, args) => HandleControlDataChange();
            _ailSeekBar.ResetClicked += (sender, args) =>
            {
                // Reset moves both thumbs to the index for analog 0 and saves at once.
                _ailSeekBar.FirstValue = GetValueForIndex(0);
                _ailSeekBar.SecondValue = GetValueForIndex(0);
                HandleControlDataChange();
            };
            
            _ailSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleControlDataChange());
            _ailSeekBar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleControlDataChange());

            _eleSeekBar.OkClicked += (sender, args) => HandleControlDataChange();
            _eleSeekBar.ResetClicked += (sender, args) =>
            {
                _eleSeekBar.FirstValue = GetValueForIndex(0);
                _eleSeekBar.SecondValue = GetValueForIndex(0);
                HandleControlDataChange();
            };
            _eleSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleControlDataChange());
            _eleSeekBar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleControlDataChange());
        }

        /// <summary>
        /// Builds the saved state purely from the controls. The switch, the active-position bit
        /// flags and all four rates are copied into _currentSettings, then the whole object is sent
        /// with SetSwashmix.
        /// </summary>
        void HandleControlDataChange()
        {
            if (_isInUiUpdate)
                return;

            _isInUiUpdate = true;

            _currentSettings.ConditionId = _switchSelector.SelectedSwitch;
            _currentSettings.ActivePositions = ActivePositionConverter.ConvertStringArrayToBitFlags(_switchSelector.ActivePositions);
            _currentSettings.RateLowAilEle = GetValueForCP(_ailSeekBar.SecondValue);
            _currentSettings.RateHighAilEle = GetValueForCP(_ailSeekBar.FirstValue);
            _currentSettings.RateLowEleAil = GetValueForCP(_eleSeekBar.FirstValue);
            _currentSettings.RateHighEleAil = GetValueForCP(_eleSeekBar.SecondValue);

            Globals.CPCache.Helicopter.SetSwashmix(_currentSettings);

            _isInUiUpdate = false;
        }

        IMixSwashPlate GetMixingSwashPlateViewModel()
        {
            return Globals.CPCache.Helicopter.GetSwashmix();
        }
        
        short GetValueForCP(int value)
        {
            return HalfPercentUtils.GetAnalogForIndex(value);
        }

        /// <summary>
        /// Inverse of GetValueForCP: maps a channel-processor value to its table index, narrowed to
        /// short before being returned as int.
        /// </summary>
        int GetValueForIndex(int value)
        {
            return (short)HalfPercentUtils.GetIndexForAnalog(value);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the selector's switch event subscription; skipped when OnCreate returned
            // early.
            _switchSelector?.UnsubscribeSwitchEvent();            
        }
    }
}

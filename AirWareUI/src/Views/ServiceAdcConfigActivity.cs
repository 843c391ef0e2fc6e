/*
 * Shows sixteen switches, one per bit of a 16-bit ADC direction word that is read from and written
 * to the CP field held in _fieldIdForAdcDir. On create, the word is read once into adcDir, and
 * each switch is set from its bit while _updateInProgress holds off ProcessSwitch. After that,
 * each switch click sets or clears its bit in adcDir and writes the whole word back. adcDir is the
 * only copy the screen keeps, and it is not reread before a write.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using IXInterface.CPComms;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class ServiceAdcConfigActivity : AirWareActivity
    {
        /// <summary>
        /// RegisterEvents binds each switch to the bit index of the constant with the same stem,
        /// and GetSettingsFromCP sets it from that bit.
        /// </summary>
        private Switch _ADC_I_SENSE_Sw;
        private Switch _ADC_EXT_ID_Sw;
        private Switch _ADC_BATT_V_Sw;
        private Switch _ADC_L_KNOB_Sw;
        private Switch _ADC_L_SLIDE_2_Sw;
        private Switch _ADC_R_KNOB_Sw;
        private Switch _ADC_R_SLIDE_Sw;
        private Switch _ADC_L_SLIDE_Sw;
        private Switch _ADC_R_V_Sw;
        private Switch _ADC_R_H_Sw;
        private Switch _ADC_L_V_Sw;
        private Switch _ADC_L_H_Sw;
        private Switch _ADC_R_SLIDE_2_Sw;
        private Switch _ADC_FUTURE_13_Sw;
        private Switch _ADC_FUTURE_14_Sw;
        private Switch _ADC_NOT_ANALOG_Sw;

        /// <summary>
        /// Bit positions within adcDir, 0 to 15; ProcessSwitch shifts 1 left by these, so ADC_R_V
        /// (8) becomes mask 0x0100.
        /// </summary>
        private const int ADC_I_SENSE = 0x00;       // ADC_IN 0 - ADC_I_SENSE
        private const int ADC_EXT_ID = 0x01;        // ADC_IN 1 - ADC_EXT_ID
        private const int ADC_BATT_V = 0x02;        // ADC_IN 2 - ADC_BATT_V
        private const int ADC_L_KNOB = 0x03;        // ADC_IN 3 - ADC_L_KNOB
        private const int ADC_L_SLIDE_2 = 0x04;     // ADC_IN 4 - ADC_L_SLIDE_2
        private const int ADC_R_KNOB = 0x05;        // ADC_IN 5 - ADC_R_KNOB
        private const int ADC_R_SLIDE = 0x06;       // ADC_IN 6 - ADC_R_SLIDE
        private const int ADC_L_SLIDE = 0x07;       // ADC_IN 7 - ADC_L_SLIDE
        private const int ADC_R_V = 0x08;           // ADC_IN 8 - ADC_R_V
        private const int ADC_R_H = 0x09;           // ADC_IN 9 - ADC_R_H
        private const int ADC_L_V = 0x0A;           // ADC_IN 10 - ADC_L_V
        private const int ADC_L_H = 0x0B;           // ADC_IN 11 - ADC_L_H
        private const int ADC_R_SLIDE_2 = 0x0C;     // ADC_IN 12 - ADC_R_SLIDE_2
        private const int ADC_FUTURE_13 = 0x0D;     // ADC_IN 13 - ADC_FUTURE_13
        private const int ADC_FUTURE_14 = 0x0E;     // ADC_IN 14 - ADC_FUTURE_14
        private const int ADC_NOT_ANALOG = 0x0F;    // ADC_IN 15 - ADC_NOT_ANALOG
        /// <summary>
        /// Count of inputs, 16; as a mask it is 0x10, which is bit 4, and GetSettingsFromCP reads
        /// that bit for ADC_L_SLIDE_2.
        /// </summary>
        private const int ADC_MAX_INPUTS = 0x10;

        /// <summary>
        /// True only while GetSettingsFromCP assigns the switches, so ProcessSwitch makes no write
        /// for those assignments.
        /// </summary>
        private bool _updateInProgress = false;
        /// <summary>
        /// Local copy of the ADC direction word. Every click edits it and writes it whole, so the
        /// other fifteen bits go back as they were last read or edited here.
        /// </summary>
        private ushort adcDir;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // If the splash has not started, the activity returns before any layout or CP read,
            // which leaves all switch fields null.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.ServiceAdcConfigActivity);

            // The switch fields must be found before GetSettingsFromCP sets them, and handlers are
            // attached only after the loaded state is shown.
            FindControls();

            GetSettingsFromCP();
            RegisterEvents();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        private void FindControls()
        {
            _ADC_I_SENSE_Sw = FindViewById<Switch>(Resource.Id.ADC_I_SENSE_Sw);
            _ADC_EXT_ID_Sw = FindViewById<Switch>(Resource.Id.ADC_EXT_ID_Sw);
            _ADC_BATT_V_Sw = FindViewById<Switch>(Resource.Id.ADC_BATT_V_Sw);
            _ADC_L_KNOB_Sw = FindViewById<Switch>(Resource.Id.ADC_L_KNOB_Sw);
            _ADC_L_SLIDE_2_Sw = FindViewById<Switch>(Resource.Id.ADC_L_SLIDE_2_Sw);
            _ADC_R_KNOB_Sw = FindViewById<Switch>(Resource.Id.ADC_R_KNOB_Sw);
            _ADC_R_SLIDE_Sw = FindViewById<Switch>(Resource.Id.ADC_R_SLIDE_Sw);
            _ADC_L_SLIDE_Sw = FindViewById<Switch>(Resource.Id.ADC_L_SLIDE_Sw);
            _ADC_R_V_Sw = FindViewById<Switch>(Resource.Id.ADC_R_V_Sw);
            _ADC_R_H_Sw = FindViewById<Switch>(Resource.Id.ADC_R_H_Sw);
            _ADC_L_V_Sw = FindViewById<Switch>(Resource.Id.ADC_L_V_Sw);
            _ADC_L_H_Sw = FindViewById<Switch>(Resource.Id.ADC_L_H_Sw);
            _ADC_R_SLIDE_2_Sw = FindViewById<Switch>(Resource.Id.ADC_R_SLIDE_2_Sw);
            _ADC_FUTURE_13_Sw = FindViewById<Switch>(Resource.Id.ADC_FUTURE_13_Sw);
            _ADC_FUTURE_14_Sw = FindViewById<Switch>(Resource.Id.ADC_FUTURE_14_Sw);
            _ADC_NOT_ANALOG_Sw = FindViewById<Switch>(Resource.Id.ADC_NOT_ANALOG_Sw);
        }

        private void RegisterEvents()
        {
            // Each handler reads the switch's Checked state after the click and passes it with
            // that switch's bit index.
            _ADC_I_SENSE_Sw.Click += (sender, args) => ProcessSwitch(ADC_I_SENSE, ((Switch)sender).Checked);
            _ADC_EXT_ID_Sw.Click += (sender, args) => ProcessSwitch(ADC_EXT_ID, ((Switch)sender).Checked);
            _ADC_BATT_V_Sw.Click += (sender, args) => ProcessSwitch(ADC_BATT_V, ((Switch)sender).Checked);
            _ADC_L_KNOB_Sw.Click += (sender, args) => ProcessSwitch(ADC_L_KNOB, ((Switch)sender).Checked);
            _ADC_L_SLIDE_2_Sw.Click += (sender, args) => ProcessSwitch(ADC_L_SLIDE_2, ((Switch)sender).Checked);
            _ADC_R_KNOB_Sw.Click += (sender, args) => ProcessSwitch(ADC_R_KNOB, ((Switch)sender).Checked);
            _ADC_R_SLIDE_Sw.Click += (sender, args) => ProcessSwitch(ADC_R_SLIDE, ((Switch)sender).Checked);
            _ADC_L_SLIDE_Sw.Click += (sender, args) => ProcessSwitch(ADC_L_SLIDE, ((Switch)sender).Checked);
            _ADC_R_V_Sw.Click += (sender, args) => ProcessSwitch(ADC_R_V, ((Switch)sender).Checked);
            _ADC_R_H_Sw.Click += (sender, args) => ProcessSwitch(ADC_R_H, ((Switch)sender).Checked);
            _ADC_L_V_Sw.Click += (sender, args) => ProcessSwitch(ADC_L_V, ((Switch)sender).Checked);
            _ADC_L_H_Sw.Click += (sender, args) => ProcessSwitch(ADC_L_H, ((Switch)sender).Checked);
            _ADC_R_SLIDE_2_Sw.Click += (sender, args) => ProcessSwitch(ADC_R_SLIDE_2, ((Switch)sender).Checked);
            _ADC_FUTURE_13_Sw.Click += (sender, args) => ProcessSwitch(ADC_FUTURE_13, ((Switch)sender).Checked);
            _ADC_FUTURE_14_Sw.Click += (sender, args) => ProcessSwitch(ADC_FUTURE_14, ((Switch)sender).Checked);
            _ADC_NOT_ANALOG_Sw.Click += (sender, args) => ProcessSwitch(ADC_NOT_ANALOG, ((Switch)sender).Checked);
        }

        private void ProcessSwitch(int index, bool isChecked)
        {
            if (_updateInProgress)
            {
                return;
            }
            // Builds a single-bit mask; for example, index 5 gives 0x0020. Checked ORs it in, and
            // unchecked ANDs with its complement 0xFFDF to clear only that bit.
            ushort mask = (ushort)(0x0001 << index);
            if (isChecked)
            {
                adcDir |= mask;
            }
            else
            {
                adcDir &= (ushort)~mask;
            }

            // Each click writes the full 16-bit word, not just the changed bit.
            SetAdcDir(adcDir);
        }

        private void GetSettingsFromCP()
        {
            // Reads the word once; the fixed masks below equal 1 << index for each input, from
            // 0x0001 through 0x8000.
            adcDir = GetAdcDir();

            // Held true across the assignments, so any ProcessSwitch call they cause returns
            // early.
            _updateInProgress = true;
            _ADC_I_SENSE_Sw.Checked = (adcDir & 0x0001) != 0;
            _ADC_EXT_ID_Sw.Checked = (adcDir & 0x002) != 0;
            _ADC_BATT_V_Sw.Checked = (adcDir & 0x004) != 0;
            _ADC_L_KNOB_Sw.Checked = (adcDir & 0x008) != 0;
            _ADC_L_SLIDE_2_Sw.Checked = (adcDir & ADC_MAX_INPUTS) != 0;
            _ADC_R_KNOB_Sw.Checked = (adcDir & 0x020) != 0;
            _ADC_R_SLIDE_Sw.Checked = (adcDir & 0x040) != 0;
            _ADC_L_SLIDE_Sw.Checked = (adcDir & 0x080) != 0;
            _ADC_R_V_Sw.Checked = (adcDir & 0x100) != 0;
            _ADC_R_H_Sw.Checked = (adcDir & 0x200) != 0;
            _ADC_L_V_Sw.Checked = (adcDir & 0x400) != 0;
            _ADC_L_H_Sw.Checked = (adcDir & 0x800) != 0;
            _ADC_R_SLIDE_2_Sw.Checked = (adcDir & 0x1000) != 0;
            _ADC_FUTURE_13_Sw.Checked = (adcDir & 0x2000) != 0;
            _ADC_FUTURE_14_Sw.Checked = (adcDir & 0x4000) != 0;
            _ADC_NOT_ANALOG_Sw.Checked = (adcDir & 0x8000) != 0;
            _updateInProgress = false;
        }

        /// <summary>
        /// Identifies the CP field for the ADC direction word; GetAdcDir and SetAdcDir both use
        /// this one instance.
        /// </summary>
        private IFieldData _fieldIdForAdcDir
            = new FieldDataX { GroupId = 0xAA, SubGroupId = 0x0A };  //ADC_DIR

        /// <summary>
        /// Reads the field as an unsigned 16-bit value through the CP interface held in Globals.
        /// </summary>
        public ushort GetAdcDir()
        {
            return Globals.ixCp.GetCPField<ushort>(_fieldIdForAdcDir);
        }

        public void SetAdcDir(ushort newValue)
        {
            Globals.ixCp.SetField(_fieldIdForAdcDir, newValue);
        }
    }
}

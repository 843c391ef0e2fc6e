/*
 * Builds a landscape screen whose four spinners and two buttons each write a single byte to one
 * field of the device's compliance parameter group through Globals.ixCp. OnCreate loads the
 * layout, fills each spinner with display text mapped to enum values, writes the defaults, and
 * only then attaches the selection handlers. After that it switches compliance RF mode on. Each
 * later spinner change goes straight to the matching field. Quit finishes this screen and returns
 * to the splash screen. Reset RF sends a fixed timeout code.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.CPComms;

namespace IX20App
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape)]
    public class IX20ComplianceActivity : AirWareActivity
    {
        private Button _resetRfButton;
        private Button _quitButton;
        private AirWareSpinner _regionSpinner;
        private AirWareSpinner _modeSpinner;
        private AirWareSpinner _antennaSpinner;
        private AirWareSpinner _protocolSpinner;
        private LinearLayout _regionLayout;
        private LinearLayout _modeLayout;
        private LinearLayout _antennaLayout;
        private LinearLayout _protocolLayout;
        /// <summary>
        /// Each field id pairs the ComplianceParameters group with one subgroup, so SetField with
        /// that id writes exactly one compliance setting; they are built once and reused for every
        /// write.
        /// </summary>
        private IFieldData _modeFieldId = new FieldDataX {GroupId = (byte) GroupID.ComplianceParameters, SubGroupId = Compliance.ComplianceMode};
        private IFieldData _regionFieldId = new FieldDataX {GroupId = (byte) GroupID.ComplianceParameters, SubGroupId = Compliance.ComplianceRegion};
        private IFieldData _commandFieldId = new FieldDataX {GroupId = (byte) GroupID.ComplianceParameters, SubGroupId = Compliance.ComplianceCommand};
        private IFieldData _antennaFieldId = new FieldDataX {GroupId = (byte) GroupID.ComplianceParameters, SubGroupId = Compliance.ComplianceAntenna};
        private IFieldData _protocolFieldId = new FieldDataX {GroupId = (byte) GroupID.ComplianceParameters, SubGroupId = Compliance.ComplianceProtocol};
        private IFieldData _resetRfFieldId = new FieldDataX {GroupId = (byte) GroupID.ComplianceParameters, SubGroupId = Compliance.ComplianceResetRF};

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the splash screen has not started, every later step is skipped: no layout is
            // set, no controls exist and nothing is written to the device.
            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.IX20ComplianceActivity);
            FindControls();
            SetDefaults();
            RegisterEventHandlers();
            // This runs after SetDefaults, so the region, command, antenna and protocol fields
            // already hold their defaults when compliance mode is turned on.
            EnableComplianceRFMode(true);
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
            _quitButton = FindViewById<Button>(Resource.Id.quitButton);
            _resetRfButton = FindViewById<Button>(Resource.Id.resetRfButton);
            _regionSpinner = FindViewById<AirWareSpinner>(Resource.Id.regionSpinner);
            _modeSpinner = FindViewById<AirWareSpinner>(Resource.Id.modeSpinner);
            _antennaSpinner = FindViewById<AirWareSpinner>(Resource.Id.antennaSpinner);
            _protocolSpinner = FindViewById<AirWareSpinner>(Resource.Id.protocolSpinner);
            _regionLayout = FindViewById<LinearLayout>(Resource.Id.RegionLayout);
            _modeLayout = FindViewById<LinearLayout>(Resource.Id.ModeLayout);
            _antennaLayout = FindViewById<LinearLayout>(Resource.Id.AntennaLayout);
            // The antenna and protocol rows are hidden, but their spinners are still filled and
            // SetDefaults still writes their defaults, so the device always gets Both and OnAir.
            _antennaLayout.Visibility = ViewStates.Gone;
            _protocolLayout = FindViewById<LinearLayout>(Resource.Id.ProtocolLayout);
            _protocolLayout.Visibility = ViewStates.Gone;

            // Each entry maps the text shown in the spinner to the enum value that is later cast
            // to a byte and sent, so the labels can change without changing what reaches the
            // device.
            var regionDic = new System.Collections.Generic.Dictionary<string, int>
            {
                {"US-247", (int) RegionSpecs.USA247},
                {"EU-328", (int) RegionSpecs.EU328}
            };
            _regionSpinner.SetOptions(regionDic, true);

            // The sent value is the Mode member's position, starting at zero; for example,
            // choosing "Mid Ch DSMX/22" sends 8, and "RF OFF" sends 0.
            var modeDic = new System.Collections.Generic.Dictionary<string, int>
            {
                {"RF OFF", (int) Mode.RfOff},
                {"Low Ch DSM2/22", (int) Mode.LowChDSM2_22},
                {"Mid Ch DSM2/22", (int) Mode.MidChDSM2_22},
                {"High Ch DSM2/22", (int) Mode.HighChDSM2_22},
                {"Low Ch DSM2/11", (int) Mode.LowChDSM2_11},
                {"Mid Ch DSM2/11", (int) Mode.MidChDSM2_11},
                {"High Ch DSM2/11", (int) Mode.HighChDSM2_11},
                {"Low Ch DSMX/22", (int) Mode.LowChDSMX_22},
                {"Mid Ch DSMX/22", (int) Mode.MidChDSMX_22},
                {"High Ch DSMX/22", (int) Mode.HighChDSMX_22},
                {"Low Ch DSMX/11", (int) Mode.LowChDSMX_11},
                {"Mid Ch DSMX/11", (int) Mode.MidChDSMX_11},
                {"High Ch DSMX/11", (int) Mode.HighChDSMX_11},
                {"Hopping DSMX/22", (int) Mode.HoppingDSMX_22},
                {"Hopping DSMX/11", (int) Mode.HoppingDSMX_11},
                {"MAC DSM2/22", (int) Mode.MacDSM2_22},
                {"MAC DSM2/11", (int) Mode.MacDSM2_11},
                {"Low Ch Rx", (int) Mode.LowChRx},
                {"Mid Ch Rx", (int) Mode.MidChRx},
                {"High Ch Rx", (int) Mode.HighChRx}
            };
            _modeSpinner.SetOptions(modeDic, true);

            var antennaDic = new System.Collections.Generic.Dictionary<string, int>
            {
                {"Both Antennas", (int) Antenna.Both},
                {"A Only", (int) Antenna.Twin},
                {"B Only", (int) Antenna.Ant6}
            };
            _antennaSpinner.SetOptions(antennaDic, true);

            var protocolDic = new System.Collections.Generic.Dictionary<string, int>
            {
                {"Air", (int) Protocol.OnAir},
                {"Surface", (int) Protocol.OnSurface}
            };
            _protocolSpinner.SetOptions(protocolDic, true);
        }

        /// <summary>
        /// These handlers are attached only after SetDefaults has run, so any selection events
        /// raised while the defaults are applied are not seen here.
        /// </summary>
        private void RegisterEventHandlers()
        {
            _regionSpinner.ItemSelected += (sender, args) =>
            {
                // The spinner stores ints, and only the low byte goes to the device; every value
                // in these dictionaries comes from a small enum, so it fits.
                byte value = (byte)_regionSpinner.SelectedItem.Value;
                SetRegion(value);
            };

            _modeSpinner.ItemSelected += (sender, args) =>
            {
                byte value = (byte)_modeSpinner.SelectedItem.Value;
                SetCommand(value);
            };

            _antennaSpinner.ItemSelected += (sender, args) =>
            {
                byte value = (byte)_antennaSpinner.SelectedItem.Value;
                SetAntenna(value);
            };

            _protocolSpinner.ItemSelected += (sender, args) =>
            {
                byte value = (byte)_protocolSpinner.SelectedItem.Value;
                SetProtocol(value);
            };

            _quitButton.Click += (sender, args) =>
            {
                Finish(); 
                var intent = new Intent(ApplicationContext, typeof(AirWare.UI.Views.SplashActivity));
                intent.SetFlags(ActivityFlags.ClearTask);
                intent.SetFlags(ActivityFlags.ClearTop);
                // This flag is set before StartActivity, so it is already true when the splash
                // activity starts.
                Globals.SplashShouldExit = true; 
                StartActivity(intent);
            };

            _resetRfButton.Click += (sender, args) =>
            {
                // Min_5 is the first and only member of RestRFTimeout, so the byte sent is 0.
                const byte numSeconds = (byte) RestRFTimeout.Min_5;
                ResetRf(numSeconds);
            };
        }

        /// <summary>
        /// Each default is selected in the spinner and also written to the device directly. The
        /// direct write is needed because the handlers do not exist yet, so the device would not
        /// otherwise receive these values.
        /// </summary>
        private void SetDefaults()
        {
            const byte defaultRegion = (byte) RegionSpecs.USA247;
            const byte defaultMode = (byte) Mode.RfOff;           
            const byte defaultAntenna = (byte) Antenna.Both;
            const byte defaultProtocol = (byte) Protocol.OnAir;

            _regionSpinner.SetSelectedItem(defaultRegion, true);
            SetRegion(defaultRegion);

            _modeSpinner.SetSelectedItem(defaultMode, true);
            SetCommand(defaultMode);

            _antennaSpinner.SetSelectedItem(defaultAntenna, true);
            SetAntenna(defaultAntenna);

            _protocolSpinner.SetSelectedItem(defaultProtocol, true);
            SetProtocol(defaultProtocol);
        }

        private void EnableComplianceRFMode(bool enable)
        {
            // This sets the compliance mode field, which is separate from the command field that
            // the mode spinner writes; true sends 1 and false sends 0.
            byte cmd = enable ? (byte)1 : (byte)0;
            Globals.ixCp.SetField(_modeFieldId, cmd);
        }

        private void SetRegion(byte region)
        {
            Globals.ixCp.SetField(_regionFieldId, region);
        }

        /// <summary>
        /// The mode spinner's value, such as 0 for RF OFF, lands in the command field, not in the
        /// compliance mode field.
        /// </summary>
        private void SetCommand(byte cmd)
        {
            Globals.ixCp.SetField(_commandFieldId, cmd);
        }

        private void SetAntenna(byte value)
        {
            Globals.ixCp.SetField(_antennaFieldId, value);
        }

        private void SetProtocol(byte value)
        {
            Globals.ixCp.SetField(_protocolFieldId, value);
        }

        private void ResetRf(byte numSeconds)
        {
            Globals.ixCp.SetField(_resetRfFieldId, numSeconds);
        }

        /// <summary>
        /// The test modes the command field takes, in the order the mode spinner lists them.
        /// </summary>
        private enum Mode : byte
        {
            RfOff,
            LowChDSM2_22,
            MidChDSM2_22,
            HighChDSM2_22,
            LowChDSM2_11,
            MidChDSM2_11,
            HighChDSM2_11,
            LowChDSMX_22,
            MidChDSMX_22,
            HighChDSMX_22,
            LowChDSMX_11,
            MidChDSMX_11,
            HighChDSMX_11,
            HoppingDSMX_22,
            HoppingDSMX_11,
            MacDSM2_22,
            MacDSM2_11,
            LowChRx,
            MidChRx,
            HighChRx
        }

        /// <summary>
        /// OnAir is 0 and OnSurface is 1; these are the bytes the protocol field receives.
        /// </summary>
        private enum Protocol : byte
        {
            OnAir,
            OnSurface
        }

        /// <summary>
        /// Codes of the RF reset timeout.
        /// </summary>
        private enum RestRFTimeout : byte
        {
            Min_5
        }

    }
}

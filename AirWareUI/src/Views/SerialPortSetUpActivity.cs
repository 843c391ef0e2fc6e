/*
 * Edits the serial port setting, which is one byte held in the cache: the low four bits hold the
 * protocol, and separate bits mark external power enable and the SPM inhibit. Controls are loaded
 * from the cache with their handlers muted by _updateInProgress. Each user change edits a working
 * copy through the mask helpers and then writes it back to the cache.
 */
using Android.App;
using Android.Content.PM;
using AirWare.UI.BaseClass;
using IXInterface.Constants;
using AirWare.UI.Controls;
using Android.OS;

namespace AirWare.UI.Views
{
    [Activity(Label = "SerialPortSetUpActivity", Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class SerialPortSetUpActivity : AirWareActivity
    {
        public const byte MASK_PROTOCOL = 0x0F;
        public const byte MASK_EXT_PWR_EN = 0x20;
        public const byte MASK_INV = 0x40;
        public const byte MASK_SPMINH = 0x80;

        public const byte PROT_INHIBIT = 0x00;
        public const byte PROT_SRXL2 = 0x01;
        public const byte PROT_CROSSFIRE = 0x02;
        public const byte PROT_CROSSFIRE_2 = 0x03;

        private AirWareSpinner _airWareSpinnerSerialPort;
        private global::Android.Widget.Switch _switchEring;
        private global::Android.Widget.Switch _switchExtPwr;

        private bool _updateInProgress;
        private uint _serialProtocol;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.SerialPortSetUp);
            FindControls();
            RegisterEventHandlers();
            InitializeFromModelCache();
        }

        private void FindControls()
        {
            _airWareSpinnerSerialPort = FindViewById<AirWareSpinner>(Resource.Id.serialPort);
            _switchEring = FindViewById<global::Android.Widget.Switch>(Resource.Id.SwitchEring);
            _switchExtPwr = FindViewById<global::Android.Widget.Switch>(Resource.Id.SwitchExtPwr);
            // Spinner labels map to protocol codes; the SRXL2 entry is added only when that
            // feature is supported.
            var serialPortDictionary = new System.Collections.Generic.Dictionary<string, int>() { { this.Resources.GetString(Resource.String.Inhibit), PROT_INHIBIT }, { this.Resources.GetString(Resource.String.CrossFire), PROT_CROSSFIRE }, { this.Resources.GetString(Resource.String.CrossFire2), PROT_CROSSFIRE_2 } };
            if (Globals.Features.SRXL2ThroughModufaceSupported)
            {
                serialPortDictionary.Add(this.Resources.GetString(Resource.String.AirWare_32858_104284), PROT_SRXL2);
            }
            _airWareSpinnerSerialPort.SetOptions(serialPortDictionary, true);
        }

        private void RegisterEventHandlers()
        {
            _switchEring.CheckedChange += (sender, args) =>
            {
                if (_updateInProgress)
                    return;

                // The E-ring switch shows the inverse of the SPM inhibit bit, so turning it on
                // clears the bit.
                bool eringStatus = !GetFlag(MASK_SPMINH);
                if (eringStatus != args.IsChecked)
                {
                    SetFlag(MASK_SPMINH, !args.IsChecked);
                    UpdateSerialProtocol();
                }
            };

            _switchExtPwr.CheckedChange += (sender, args) =>
            {
                if (_updateInProgress)
                    return;

                bool eringStatus = GetFlag(MASK_EXT_PWR_EN);
                if (eringStatus != args.IsChecked)
                {
                    SetFlag(MASK_EXT_PWR_EN, args.IsChecked);
                    UpdateSerialProtocol();
                }
            };

            _airWareSpinnerSerialPort.ItemSelected += (sender, args) =>
            {
                if (_updateInProgress)
                    return;

                SetProtocol((byte) args.Value);

                // Muting the handlers while the E-ring switch is set in code keeps its handler
                // from writing a second change. The flag is cleared before UpdateSerialProtocol,
                // which would otherwise return early.
                _updateInProgress = true;
                // Inhibit forces the E-ring on and locks the switch; any other protocol sets the
                // inhibit bit, turns the E-ring off and unlocks the switch.
                if (GetProtocol() == PROT_INHIBIT)
                {
                    SetFlag(MASK_SPMINH, false);
                    _switchEring.Checked = true;
                    _switchEring.Enabled = false;
                }
                else
                {
                    SetFlag(MASK_SPMINH, true);
                    _switchEring.Checked = false;
                    _switchEring.Enabled = true;
                }
                _updateInProgress = false;
                UpdateSerialProtocol();
            };
        }

        protected bool GetFlag(byte mask)
        {
            var serialProtocolCopy = _serialProtocol;
            // True only when every bit of the mask is set.
            return (serialProtocolCopy & mask) == mask;
        }

        protected void SetFlag(byte mask, bool enable)
        {
            var serialProtocolCopy = _serialProtocol;
            if (enable)
            {
                serialProtocolCopy |= mask;
            }
            else
            {
                // Example: clearing 0x80 from 0xA2 leaves 0x22.
                serialProtocolCopy &= (byte) ~mask;
            }
            _serialProtocol = serialProtocolCopy;
        }

        protected byte GetProtocol()
        {
            byte serialProtocolCopy = (byte) _serialProtocol;
            return (byte) (serialProtocolCopy & MASK_PROTOCOL);
        }

        protected void SetProtocol(byte newProt)
        {
            var serialProtocolCopy = _serialProtocol;
            // Keeps the flag bits and replaces only the low four bits; for example, 0xA1 with new
            // protocol 0x02 becomes 0xA2.
            byte remainingBits = (byte) (serialProtocolCopy & ~MASK_PROTOCOL);
            serialProtocolCopy = (byte) (newProt & MASK_PROTOCOL);
            serialProtocolCopy |= remainingBits;
            _serialProtocol = serialProtocolCopy;
        }

        private void InitializeFromModelCache()
        {
            // Muted while the controls are set in code, so their change handlers do not write back
            // to the cache.
            _updateInProgress = true;
            _serialProtocol = Globals.CPCache.SerialProtocol;
            _switchEring.Checked = !GetFlag(MASK_SPMINH);
            _switchExtPwr.Checked = GetFlag(MASK_EXT_PWR_EN);
            byte prot = GetProtocol();
            _airWareSpinnerSerialPort.SetSelectedItem(prot, true);
            if (prot == PROT_INHIBIT)
            {
                _switchEring.Enabled = false;
            }
            _updateInProgress = false;
        }

        private void UpdateSerialProtocol()
        {
            if (_updateInProgress)
                return;

            _updateInProgress = true;
            // Enforces the rule that the inhibit protocol never carries the inhibit bit, and keeps
            // the switch in step before the value is saved.
            if (GetProtocol() == PROT_INHIBIT && GetFlag(MASK_SPMINH))
            {
                SetFlag(MASK_SPMINH, false);
                _switchEring.Checked = true;
            }
            Globals.CPCache.SerialProtocol = _serialProtocol;
            _updateInProgress = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears this global flag when the screen is closed.
            Globals.IsRFStateSelectionDisabled = false;
        }
    }
}

/*
 * Shows the transmitter's identity details (serial number, app version, firmware version, radio id
 * and region) and lets the user register the transmitter or open the app's store listing. OnCreate
 * binds the views, reads the package version name and reads a region byte from a control-processor
 * field. OnResume refills the identity text from Globals.CmContainer each time the screen returns.
 * It then picks between the register button and the registered label. A stored
 * SystemConfigurationRequest flag is checked first; only when that is false and Wi-Fi is on does
 * CheckRegistration ask the server, and a positive answer is saved so later resumes skip the
 * request.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System.Xml;
using System.Net.Http;
using Xamarin.Android.Net;
using System.Threading.Tasks;
using Shared;
using Shared.DataStructures;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Not exported, so other apps cannot launch this activity; it is fixed to landscape.
    /// </summary>
    [Activity(Exported =false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class SerialNumberActivity : BaseClass.AirWareActivity
    {
        private TextView _serial;

        private TextView _appVersion;

        private TextView _firmwareVersion;

        private TextView _region;

        private TextView _rfPID;

        private Button _registerTransmitter;

        private ImageView _viewInPlayStoreBtn;

        /// <summary>
        /// Version name from the package info, shown with a "v" prefix in OnResume.
        /// </summary>
        private string _name;

        private int _code;

        private TextView _transmitterRegisteredLabel;

        /// <summary>
        /// Endpoint that CheckRegistration posts to, read from a string resource in OnCreate.
        /// </summary>
        private string _productionURL;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returns before the layout is set, which leaves every view field null.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.SerialNumberActivity);

            Android.Content.Res.Resources res = Resources;

            // Must be read here, before OnResume can run the registration request.
            _productionURL = res.GetString(Resource.String.production_url);

            // Instantiate UI elements
            Typeface AndaleMono = Typeface.CreateFromAsset(Application.Context.Assets, "fonts/AndaleMono.ttf");
            _serial = FindViewById<TextView>(Resource.Id.SerialNumber);
            _serial.SetTypeface(AndaleMono, TypefaceStyle.Normal);
            _appVersion = FindViewById<TextView>(Resource.Id.AppVersion);
            _firmwareVersion = FindViewById<TextView>(Resource.Id.FirmwareVersion);
            _registerTransmitter = FindViewById<Button>(Resource.Id.RegisterTransmitter);

            _viewInPlayStoreBtn = FindViewById<ImageView>(Resource.Id.OpenInPlayStoreBtn);
            _transmitterRegisteredLabel = FindViewById<TextView>(Resource.Id.TransmitterRegisteredLabel);

            _region = FindViewById<TextView>(Resource.Id.Region);
            _rfPID = FindViewById<TextView>(Resource.Id.RfPID);
            Android.Content.Context context = this.ApplicationContext;
            // The package info is fetched twice, once for the name and once for the code; only
            // _name feeds the UI.
            _name = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            _code = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode;

            // Addresses one control-processor field by group and subgroup ids; the byte stored
            // there decides the region label.
            IXInterface.CPComms.FieldDataX frbCustArea = new IXInterface.CPComms.FieldDataX()
            {
                GroupId = 208,
                GroupIndex = 0,
                SubGroupId = 8,
                SubGroupIndex = 0
            };

            // Only a stored value of 1 counts; 0 or any other value gives "US".
            bool isDsmRegion = Globals.ixCp.GetCPField<byte>(frbCustArea) == 1;

            _region.Text = isDsmRegion ? "EU" : "US";

            _registerTransmitter.Click += _registerTransmitter_Click;
            _viewInPlayStoreBtn.Click += _viewInPlayStoreBtn_Click;
           

            // The detailed-help header is wired only when a product URL is configured.
            if (!string.IsNullOrEmpty(Globals.Features.ProductURL))
            {
                SetupDetailedHelp(Resource.Id.headerControl, Globals.Features.ProductURL);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

        }

        /// <summary>
        /// Sends the displayed serial, already stripped of trailing NULs in OnResume, to Login as
        /// the "serial" extra.
        /// </summary>
        void _registerTransmitter_Click(object sender, EventArgs e)
        {
            Intent login = new Intent(this, typeof(Login));
            login.PutExtra("serial", _serial.Text);
            StartActivity(login);
        }

        /// <summary>
        /// Tries the store app's market: URI first; if no app handles it, ActivityNotFoundException
        /// is thrown and the same listing opens as a web page instead.
        /// </summary>
        void _viewInPlayStoreBtn_Click(object sender, EventArgs e)
        {
            try
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + PackageName)));
            }
            catch (ActivityNotFoundException)
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + PackageName)));
            }
        }

        /// <summary>
        /// Runs on every resume, not just the first, so the fields and the registration state are
        /// refreshed each time the user returns.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            // Looks up the entity with Id "XYZ". When none is stored, a new instance stands in so
            // the checks below never see null; it is saved only if the server confirms
            // registration.
            ModelLib.Audio_Events.SystemConfigurationRequest systemConfiguration =
                Globals.Storage.GetEntity<ModelLib.Audio_Events.SystemConfigurationRequest>(
                    c => c.Id == "XYZ")
                ?? new ModelLib.Audio_Events.SystemConfigurationRequest();


            SyvaniaVersionInfo lSyvaniaVersionInfo = new SyvaniaVersionInfo() {
                SerialNumber = Globals.CmContainer.GetSerialNumber(),
                FirmwareVersion = Globals.CmContainer.GetFirmwareVersion()
            };

            // The serial can carry NUL padding; e.g. "ABC\0\0" becomes "ABC". This trimmed text is
            // what gets displayed, posted to the server and passed to Login.
            _serial.Text = lSyvaniaVersionInfo.SerialNumber.TrimEnd('\0');
            _appVersion.Text = string.Concat("v", _name);
            _firmwareVersion.Text = lSyvaniaVersionInfo.FirmwareVersion.Text;
            _rfPID.Text = Globals.CmContainer.GetRfPID() + " " + Globals.CmContainer.GetRfModTypeStr();

            // Resets to the unregistered layout first, so a state left over from an earlier resume
            // does not persist.
            _registerTransmitter.Visibility = ViewStates.Visible;
            _transmitterRegisteredLabel.Visibility = ViewStates.Gone;


            if (systemConfiguration.RadioIsRegistered)
            {
                _registerTransmitter.Visibility = ViewStates.Gone;
                _transmitterRegisteredLabel.Visibility = ViewStates.Visible;
            }
            else if (Util.Utils.IsWifiEnabled() && await CheckRegistration(_serial.Text))
            {
                // This branch runs only when Wi-Fi is on, because && skips the network call
                // otherwise. Saving the flag makes later resumes take the first branch without
                // contacting the server.
                systemConfiguration.RadioIsRegistered = true;
                Globals.Storage.AddOrUpdate(systemConfiguration);

                _registerTransmitter.Visibility = ViewStates.Gone;
                _transmitterRegisteredLabel.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Posts an XML request carrying the serial and parses the XML reply. It returns true only
        /// when the first ResponseStatusCode element reads "1" and the first Status element
        /// contains "In Database and Registered". Any exception from the request or the parsing,
        /// including a missing element, is logged and the result stays false.
        /// </summary>
        private async Task<bool> CheckRegistration(string serial)
        {
            bool isRegistered = false;
            string response = "";
            try
            {
                // The serial is wrapped in CDATA so characters such as < or & in it are not read
                // as markup.
                string toPost = "<Request xmlns='http://services.example/Services/Schemas/SmartClientService_XPCIDocument_1_0_1.xsd'><TransactionReference><AccessRequest><AccessLicenseNumber>YOUR_ACCESS_LICENSE_NUMBER</AccessLicenseNumber><UserId>YOUR_USER_ID</UserId><Password>YOUR_PASSWORD</Password></AccessRequest><XpciVersion>1.0.1</XpciVersion></TransactionReference><CheckSerialNumberRequest><DeviceSerialNumber><![CDATA[" + serial + "]]></DeviceSerialNumber></CheckSerialNumberRequest></Request>";
                using (var httpClient = new HttpClient(new AndroidClientHandler()))
                {
                    var request = new HttpRequestMessage(new HttpMethod("POST"), _productionURL);
                    request.Content = new StringContent(toPost, System.Text.Encoding.UTF8, "application/xml");
                    HttpResponseMessage response2 = await httpClient.SendAsync(request);
                    var result = await response2.Content.ReadAsStringAsync();
                    response = result;
                }
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs or entities referenced by the reply are not
                // fetched.
                doc.XmlResolver = null;
                doc.LoadXml(response);
                var node = doc.GetElementsByTagName("ResponseStatusCode");
                // If the reply has no ResponseStatusCode element, Item(0) is null and this access
                // throws; the catch then returns false.
                if (node.Item(0).InnerXml == "1")
                {
                    var node2 = doc.GetElementsByTagName("Status");
                    string status = node2.Item(0).InnerXml;
                    if (status.Contains("In Database and Registered"))
                    {
                        isRegistered = true;
                    }
                }
                else
                {
                    isRegistered = false;
                }
            }
            catch (Exception e)
            {
                // Only the message is logged; the method still returns the false it started with.
                SollazaLogger.WriteLine("ERROR: " + e.Message);
            }
            return isRegistered;
        }
    }
}

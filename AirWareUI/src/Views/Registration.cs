/*
 * Collects sign-up details from a landscape form, checks them, and registers the account by
 * posting an XML document to a URL read from string resources, returning to the login screen on
 * success. OnCreate inflates the layout, looks up the controls through FindControls and wires the
 * register and back buttons. The click handler uses RegisterConditionMet to choose a branch and
 * awaits RegisterService only when every check passes. RegisterService builds the request, reads
 * ResponseStatusCode from the reply and returns a bool, showing server error toasts along the way.
 * The busy indicator is shared state: the click handler shows it, and whichever branch or method
 * ends the work dismisses it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System.Net.Http;
using System.Security;
using System.Text;
using Android.Content;
using System.Xml;
using Android.Net;
using System.Threading.Tasks;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using Xamarin.Android.Net;
using AirWare.UI.Util;
using Microsoft.AppCenter.Analytics;
using IXInterface.Constants;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Account sign-up form that posts an XML RegisterUserRequest to the production_url service.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class Registration : AirWareActivity
    {
        EditText _userName;
        EditText _password;
        EditText _repeatPassword;
        EditText _email;
        EditText _firstName;
        EditText _lastName;
        EditText _phone;
        EditText _street;
        EditText _city;
        EditText _state;
        EditText _zipcode;
        EditText _country;
        Button _registerButton;
        HeaderBarControl headerBar;
        /// <summary>
        /// Set only in OnCreate from the production_url resource and read by RegisterService as the
        /// POST target.
        /// </summary>
        string url; 
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

          // When the splash has not run, this returns before the layout is inflated, so every
          // control field stays null and no click handlers are attached.
          if (!Globals.IsSplashStarted)
            return;

          SetContentView(Resource.Layout.RegistrationActivity);
            FindControls();
            var res = Resources;

            url = res.GetString(Resource.String. production_url);
            // Handlers are attached here, after FindControls, because they need the button and
            // header bar that it looks up.
            _registerButton.Click += _registerButton_Click;
            headerBar.backButtonClick += HeaderBar_backButtonClick;
        }

        private void HeaderBar_backButtonClick(object sender, System.EventArgs e)
        {
            // Opens Login without calling Finish, so this screen stays on the back stack, unlike
            // the success path.
            var intent = new Intent(this, typeof(Login));
            this.StartActivity(intent);
        }

        /// <summary>
        /// Runs on the UI thread from the button's Click event, so the toasts and activity starts
        /// in this method run there.
        /// </summary>
        async void _registerButton_Click(object sender, System.EventArgs e)
        {
            // The busy indicator is shown before validation, so every branch below must dismiss
            // it. The success path relies on RegisterService doing so.
            this.RunOnUiThread(() => AirWare.UI.Util.BusyIndicator.showBusyIndicator(this, Android.App.Application.Context.Resources.GetString(Resource.String.wait_msg)));

            // RegisterConditionMet is run again for each branch. It returns 1 when all checks
            // pass, -1 for an empty field, -2 for mismatched passwords and -3 for a bad email.
            if (RegisterConditionMet() == 1)
            {
                // RegisterService catches every exception itself, so network or parse failures
                // come back here as false rather than being thrown.
                bool result = await RegisterService();
                if (result)
                {
                    // On success this toast is followed by Login, and Finish removes this form
                    // from the back stack so Back does not return to it.
                    Toast.MakeText(this, GetString(Resource.String.Toast_ResgistrationComplete), ToastLength.Long).Show();
                    var intent = new Intent(this, typeof(Login));
                    StartActivity(intent);
                    Finish();
                }
                else if (!result)
                    Toast.MakeText(this, GetString(Resource.String.Toast_UnRegistered), ToastLength.Short).Show();

            }
            else if (RegisterConditionMet() == -1)
            {
                RunOnUiThread(() => AirWare.UI.Util.BusyIndicator.DismissBusyIndicator());
                Toast.MakeText(this, GetString(Resource.String.Toast_FillAllFields), ToastLength.Short).Show();
            }
            else if (RegisterConditionMet() == -2)
            {
                RunOnUiThread(() => AirWare.UI.Util.BusyIndicator.DismissBusyIndicator());
                Toast.MakeText(this, GetString(Resource.String.Toast_FieldsDontMatch), ToastLength.Short).Show();
            }
            else if (RegisterConditionMet() == -3)
            {
                RunOnUiThread(() => AirWare.UI.Util.BusyIndicator.DismissBusyIndicator());
                Toast.MakeText(this, GetString(Resource.String.Toast_InValidEmail), ToastLength.Short).Show();
            }
            else
            {
                RunOnUiThread(() => AirWare.UI.Util.BusyIndicator.DismissBusyIndicator());
                Toast.MakeText(this, GetString(Resource.String.Toast_FillAllFields), ToastLength.Short).Show();
            }

        }

        /// <summary>
        /// The checks run in a fixed order: empty fields, then password match, then email format.
        /// The first failure decides the code, so a form with passwords "abc" and "abd" and a bad
        /// email returns -2.
        /// </summary>
        int RegisterConditionMet()
        {
            // Last name is not required here, yet it is still sent in the request.
            if (string.IsNullOrEmpty(_userName.Text) || string.IsNullOrEmpty(_password.Text) || string.IsNullOrEmpty(_repeatPassword.Text) || string.IsNullOrEmpty(_email.Text) || string.IsNullOrEmpty(_firstName.Text) || string.IsNullOrEmpty(_phone.Text) ||
            string.IsNullOrEmpty(_phone.Text) || string.IsNullOrEmpty(_street.Text) || string.IsNullOrEmpty(_city.Text) || string.IsNullOrEmpty(_state.Text) || string.IsNullOrEmpty(_zipcode.Text) ||
            string.IsNullOrEmpty(_country.Text))
                return -1;
            // Both texts are known to be non-empty here. Equals is an ordinal, case-sensitive
            // comparison, so "Secret" against "secret" returns -2.
            if (!(_password.Text.Equals(_repeatPassword.Text)))
                return -2;
            if(!IsValidEmail(_email.Text))
                return -3;
            else
                return 1;
        }

        /// <summary>
        /// Public, but within this class it is called only from RegisterConditionMet.
        /// </summary>
        public bool IsValidEmail(string target)
        {
            if (target == null)
            {
                return false;
            }
            else
            {
                // Uses the platform email pattern; null input returns false before the pattern
                // runs.
                return Android.Util.Patterns.EmailAddress.Matcher(target).Matches();
            }
        }

        async Task<bool> RegisterService()
        {
            // Starts false, so any path that reaches the catch block returns false.
            bool hasRegistered = false;
            string stringResponse = "";
            try
            {
                // Every user value goes through SecurityElement.Escape so that characters such as
                // < and & cannot break the XML body.
                string s = "<Request xmlns = 'http://services.example/Services/Schemas/SmartClientService_XPCIDocument_1_0_1.xsd'>" +
                "<TransactionReference> <AccessRequest><AccessLicenseNumber>ACCESS_LICENSE_NUMBER_PLACEHOLDER</AccessLicenseNumber>" +
                "<UserId>service-user@services.example</UserId><Password>SERVICE_PASSWORD_PLACEHOLDER</Password></AccessRequest><XpciVersion>1.0.1</XpciVersion></TransactionReference>" +
                "<RegisterUserRequest><CultureInfoName>en</CultureInfoName><UserID>" + SecurityElement.Escape(_userName.Text) + "</UserID><Password>" + SecurityElement.Escape(_password.Text) + "</Password>" +
                "<FirstName>" + SecurityElement.Escape(_firstName.Text) + " </FirstName><LastName>" + SecurityElement.Escape(_lastName.Text) + "</LastName><Email>" + SecurityElement.Escape(_email.Text) + "</Email>" +
                "<AddressLine1>" + SecurityElement.Escape(_street.Text) + "</AddressLine1><City>" + SecurityElement.Escape(_city.Text) + "</City><StateAbbr>" + SecurityElement.Escape(_state.Text) + "</StateAbbr>" +
                "<PostalCode>" + SecurityElement.Escape(_zipcode.Text) + "</PostalCode><CountryCode>" + SecurityElement.Escape(_country.Text) + "</CountryCode><EmailNotify>true</EmailNotify></RegisterUserRequest></Request>";
                // A new client is created for each call, and it is disposed with its handler when
                // the block ends.
                using (var httpClient = new HttpClient(new AndroidClientHandler()))
                {
                    var request = new HttpRequestMessage(HttpMethod.Post, url);
                    request.Content = new StringContent(s, Encoding.UTF8, "application/xml");
                    // SendAsync does not throw on an HTTP error status, so the body is read
                    // anyway. A body that is not the expected XML makes LoadXml throw, and the
                    // catch block handles it.
                    var response = await httpClient.SendAsync(request);
                    stringResponse = await response.Content.ReadAsStringAsync();
                }
          
                XmlDocument responseDoc = new XmlDocument();
                // A null resolver stops the response document from loading external entities or
                // DTDs.
                responseDoc.XmlResolver = null;
                responseDoc.LoadXml(stringResponse);
                // Searches the whole document, and only the first match is read below.
                XmlNodeList statusList = responseDoc.GetElementsByTagName("ResponseStatusCode");
                // Status "0" means the request failed; the first ErrorCode picks a message, and
                // codes not listed show nothing more. A missing status or error element makes
                // Item(0) null, and the exception is caught below.
                if (statusList.Item(0).InnerXml == "0")
                {
                    XmlNodeList errorList = responseDoc.GetElementsByTagName("ErrorCode");
                    // Example: ErrorCode 8003 shows "Duplicate UserName", then the caller adds its
                    // Toast_UnRegistered message. A code not listed here, such as 8002, shows only
                    // the caller's message.
                    if (errorList.Item(0).InnerXml == "8001")
                        Toast.MakeText(this, "Duplicate Email", ToastLength.Short).Show();
                    if (errorList.Item(0).InnerXml == "8003")
                        Toast.MakeText(this, "Duplicate UserName", ToastLength.Short).Show();
                    if (errorList.Item(0).InnerXml == "8006")
                        Toast.MakeText(this, "Invalid Password", ToastLength.Short).Show();
                    if (errorList.Item(0).InnerXml == "8009")
                        Toast.MakeText(this, "Invalid UserName", ToastLength.Short).Show();
                }
                // Only status "1" counts as registered; any other value returns false.
                if (statusList.Item(0).InnerXml == "1")
                    hasRegistered = true;
                else
                    hasRegistered = false;
              // Runs after the await, so this and the toasts rely on the continuation returning to
              // the UI context.
              this.RunOnUiThread(() => AirWare.UI.Util.BusyIndicator.DismissBusyIndicator());
            }
            catch(System.Exception)
            {
              // Network, parsing and missing-node failures all end here. The method returns false,
              // so the click handler also shows its unregistered toast.
              Toast.MakeText(this, "unable to Contact Server", ToastLength.Short).Show();
              this.RunOnUiThread(() => AirWare.UI.Util.BusyIndicator.DismissBusyIndicator());

            }
            // Only a status of "1" with no exception gives true.
            return hasRegistered;
        }

       
        /// <summary>
        /// Must run after SetContentView, since FindViewById searches the inflated layout.
        /// </summary>
        void FindControls()
        {
            _registerButton = FindViewById<Button>(Resource.Id.registerButton);
            _userName = FindViewById<EditText>(Resource.Id.user_name);
            _password = FindViewById<EditText>(Resource.Id.passWord);
            _repeatPassword = FindViewById<EditText>(Resource.Id.repeat_password);
            _firstName = FindViewById<EditText>(Resource.Id.first_name);
            _lastName = FindViewById<EditText>(Resource.Id.last_name);
            _email = FindViewById<EditText>(Resource.Id.email);
            _phone = FindViewById<EditText>(Resource.Id.phone);
            _street = FindViewById<EditText>(Resource.Id.street);
            _city = FindViewById<EditText>(Resource.Id.city);
            _state = FindViewById<EditText>(Resource.Id.state);
            _zipcode = FindViewById<EditText>(Resource.Id.zipcode);
            _country = FindViewById<EditText>(Resource.Id.country_edt);
            headerBar = FindViewById<HeaderBarControl>(Resource.Id.regHeaderBar);
            
        }
    }

}

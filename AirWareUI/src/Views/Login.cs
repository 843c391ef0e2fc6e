/*
 * Runs a landscape sign-in screen that posts the entered user ID and password as an XML request to
 * the production URL, then registers the device with the same endpoint. The login click handler
 * validates the fields, shows a busy indicator and awaits LoginService. LoginService reads the
 * response status and, on success, awaits RegisterDevice with the returned UserGUID.
 * RegisterDevice sends the device serial taken from the starting intent. The registration result
 * is shared through the isDeviceRegistered field, and on success a stored configuration entity is
 * marked as radio-registered.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.Views.InputMethods;
using Android.Widget;

using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views;
using Java.Util;
using System.Net.Http;
using System.Xml;
using Xamarin.Android;
using Xamarin.Android.Net;
using ModelLib.Audio_Events;
using Obderex.Toolbox.StorageInterfaces;
using System.Linq.Expressions;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Not exported, so only this app can start the activity; orientation is fixed to landscape.
    /// </summary>
    [Activity( Exported=false, ScreenOrientation = ScreenOrientation.Landscape )]
    public class Login : AirWareActivity
    {
        private Button _login;
        private Button _signUp;
        private EditText _userId;
        private EditText _password;
        private LinearLayout _mainLayout;
        private String serial;
        private string url;
        /// <summary>
        /// Written by LoginService only after a successful login; after a failed login it keeps its
        /// previous value.
        /// </summary>
        private bool isDeviceRegistered;

        protected override void OnCreate( Bundle savedInstanceState )
        {
            base.OnCreate( savedInstanceState );

            // When the splash flag is not set, the method returns before the layout is inflated,
            // so no controls are found and no click handlers are attached.
            if ( !Globals.IsSplashStarted )
            {
                return;
            }

            SetContentView( Resource.Layout.LoginActivity );

            // A missing extra becomes an empty string so Replace cannot throw; NUL is not a legal
            // XML 1.0 character, and the serial is later placed in the registration request XML.
            serial = Intent.GetStringExtra( "serial" ) ?? "";
            // Remove null chars in serial
            serial = serial.Replace( "\0", "" );
            // Read once here; both the login and the registration requests post to this URL and
            // are told apart only by their body element.
            url = Resources.GetString( Resource.String.production_url );

            // Must run before the handlers are attached, because the fields are null until
            // FindControls assigns them.
            FindControls();

            _login.Click += _login_Click;
            _signUp.Click += _signUp_Click;
        }

        private void _signUp_Click( object sender, EventArgs e )
        {
            Intent intent = new Intent( this, typeof( Registration ) );
            StartActivity( intent );
            // Finishing removes the login screen from the back stack, so Back from Registration
            // does not return here.
            Finish();
        }

        /// <summary>
        /// Async void because it is an event handler; the UI thread is released while LoginService
        /// awaits the network.
        /// </summary>
        async void _login_Click( object sender, EventArgs e )
        {
            HideKeyboard();
            // Both fields must be non-empty. When both are empty, the user-ID toast wins because
            // that check comes first.
            if ( !string.IsNullOrEmpty( _userId.Text ) && !string.IsNullOrEmpty( _password.Text ) )
            {
                this.RunOnUiThread( () =>
                {
                    BusyIndicator.showBusyIndicator( this, Android.App.Application.Context.Resources.GetString( Resource.String.login_formCntr_loginView_progressDialog_message ));
                } );

                var loginStatus = await LoginService( _userId.Text, _password.Text );

                // On any successful login the fields are cleared, whether or not registration
                // succeeded; on failure they are kept so the user can correct them.
                if ( loginStatus && isDeviceRegistered )
                {
                    _userId.Text = string.Empty;
                    _password.Text = string.Empty;
                }
                else if ( loginStatus && !isDeviceRegistered )
                {
                    _userId.Text = string.Empty;
                    _password.Text = string.Empty;
                }
            }
            else if ( string.IsNullOrEmpty( _userId.Text ) )
            {
                Toast.MakeText( this, GetString( Resource.String.Toast_UserIdNull ), ToastLength.Short ).Show();
            }
            else
            {
                Toast.MakeText( this, GetString( Resource.String.Toast_PasswordIsNull ), ToastLength.Short ).Show();
            }
        }

        private void HideKeyboard()
        {
            var inputManager = (InputMethodManager)GetSystemService( InputMethodService );
            // Uses the main layout's window token, so the keyboard is hidden whichever field has
            // focus.
            inputManager.HideSoftInputFromWindow( _mainLayout.WindowToken, HideSoftInputFlags.None );
        }

        private void FindControls()
        {
            _login = FindViewById<Button>( Resource.Id.Login );
            _signUp = FindViewById<Button>( Resource.Id.SignUp );
            _userId = FindViewById<EditText>( Resource.Id.userId );
            _password = FindViewById<EditText>( Resource.Id.passWord );
            _mainLayout = FindViewById<LinearLayout>( Resource.Id.mainLayout );
        }

        /// <summary>
        /// Returns true only when the first ResponseStatusCode element is "1". Any exception, such
        /// as a network failure, a non-XML body or a missing element, makes it return false and
        /// show the server-disconnected toast.
        /// </summary>
        async Task<bool> LoginService( String _userId, String _password )
        {
            Boolean hasLogged = false;
            String input = "";

            try
            {
                // The access-request block is fixed text; only the user ID and password come from
                // the caller. They are escaped, so for example a password "a&b" is sent as
                // "a&amp;b" and cannot break the markup.
                input = "<Request xmlns = 'http://www.service.example/Services/Schemas/SmartClientService_XPCIDocument_1_0_1.xsd'>" +
                        "<TransactionReference>" +
                        "<AccessRequest>" +
                        "<AccessLicenseNumber>ACCESS_LICENSE_NUMBER_PLACEHOLDER</AccessLicenseNumber>" +
                        "<UserId>service-account@service.example</UserId>" +
                        "<Password>SERVICE_PASSWORD_PLACEHOLDER</Password>" +
                        "</AccessRequest>" +
                        "<XpciVersion>1.0.1</XpciVersion>" +
                        "</TransactionReference>" +
                        "<LoginUserRequest>" +
                        "<UserID>" + System.Security.SecurityElement.Escape( _userId ) + "</UserID>" +
                        "<Password>" + System.Security.SecurityElement.Escape( _password ) + "</Password>" +
                        "</LoginUserRequest></Request>";

                //Call Login XSML Service to retreive data
                string response;

                // A new client over the Android native HTTP handler is created for each call and
                // disposed once the body is read.
                using ( var httpClient = new HttpClient( new AndroidClientHandler() ) )
                {
                    var request = new HttpRequestMessage( HttpMethod.Post, url );
                    request.Content = new StringContent( input, System.Text.Encoding.UTF8, "application/xml" );
                    var httpResponseMessage = await httpClient.SendAsync( request );
                    // The body is read whatever the HTTP status; a non-XML error page makes
                    // LoadXml throw into the catch below.
                    response = await httpResponseMessage.Content.ReadAsStringAsync();
                }

                //Validate Response
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml( response );

                // Matches the tag anywhere in the response and uses the first match; if none
                // exists, Item(0) is null and the InnerXml access throws into the outer catch.
                XmlNodeList StatusCode = xmlDoc.GetElementsByTagName( "ResponseStatusCode" );
                string ResponseStatusCode = StatusCode.Item( 0 ).InnerXml;
                if ( StatusCode.Item( 0 ).InnerXml == "1" )
                {

                    // Set before registration, so a failed registration still reports a successful
                    // login.
                    hasLogged = true;
                    Android.Widget.Toast.MakeText( this, Resource.String.Toast_LoggedIn, Android.Widget.ToastLength.Long ).Show();

                    XmlNodeList UserGUIDNode = xmlDoc.GetElementsByTagName( "UserGUID" );
                    String UserGUID = UserGUIDNode.Item( 0 ).InnerXml;
                    // RegisterDevice dismisses the busy indicator on its success, error and
                    // exception paths, so this branch does not dismiss it itself.
                    isDeviceRegistered = await RegisterDevice( UserGUID );

                    if ( isDeviceRegistered )
                    {
                        try
                        {
                            // Looks up the configuration entity with Id "XYZ"; if none is found,
                            // setting the flag throws and the empty catch swallows it, so storage
                            // problems never change the login result.
                            var scr = Globals.Storage.GetEntity<SystemConfigurationRequest>( c => c.Id == "XYZ" );
                            scr.RadioIsRegistered = true;
                            Globals.Storage.AddOrUpdate( scr );
                        }
                        catch ( Exception ) { }
                    }
                }
                else
                {
                    //Validate Error Code
                    XmlNodeList ErrorCode = xmlDoc.GetElementsByTagName( "ErrorCode" );
                    string ErrorCodeValues = StatusCode.Item( 0 ).InnerXml;

                    // The three codes map to specific messages; any other code gets only the
                    // generic failure toast below.
                    if ( ErrorCode.Item( 0 ).InnerXml == "7003" )
                    {
                        Android.Widget.Toast.MakeText( this, "Invalid userid or password", Android.Widget.ToastLength.Short ).Show();
                    }
                    else if ( ErrorCode.Item( 0 ).InnerXml == "7001" )
                    {
                        Android.Widget.Toast.MakeText( this, "Userid cannot be empty", Android.Widget.ToastLength.Short ).Show();
                    }
                    else if ( ErrorCode.Item( 0 ).InnerXml == "7002" )
                    {
                        Android.Widget.Toast.MakeText( this, "Password cannot be empty", Android.Widget.ToastLength.Short ).Show();
                    }

                    hasLogged = false;
                    // Shown for every non-success status, after any specific message.
                    Android.Widget.Toast.MakeText( this, GetString( Resource.String.Toast_LoggedInFail ), ToastLength.Short ).Show();
                    this.RunOnUiThread( () =>
                    {
                        BusyIndicator.DismissBusyIndicator();
                    } );
                }
            }
            catch ( Exception ex )
            {
                // The exception is not logged or rethrown; the user only sees the toast.
                ex.ToString();
                this.RunOnUiThread( () =>
                {
                    BusyIndicator.DismissBusyIndicator();
                } );
                Toast.MakeText( this, GetString( Resource.String.Toast_ServerDisconnected ), Android.Widget.ToastLength.Short ).Show();
            }
            return hasLogged;
        }

        /// <summary>
        /// Returns true only when the registration response status is "1"; an "already registered"
        /// answer also yields false, so the stored flag is not set in that case.
        /// </summary>
        async Task<Boolean> RegisterDevice( String UserGUID )
        {
            Boolean hasRegistered = false;
            String input = "";

            try
            {
                // UserGUID is inserted as it came from the login response; the serial is
                // deliberately left out here and added through the DOM below.
                input = "<Request xmlns = 'http://www.service.example/Services/Schemas/SmartClientService_XPCIDocument_1_0_1.xsd'>" +
                        "<TransactionReference> " +
                        "<AccessRequest>" +
                        "<AccessLicenseNumber>ACCESS_LICENSE_NUMBER_PLACEHOLDER</AccessLicenseNumber>" +
                        "<UserId>service-account@service.example</UserId>" +
                        "<Password>SERVICE_PASSWORD_PLACEHOLDER</Password>" +
                        "</AccessRequest>" +
                        "<XpciVersion>1.0.1</XpciVersion>" +
                        "</TransactionReference>" +
                        "<RegisterDeviceRequest>" +
                        "<UserGUID>" + UserGUID + "</UserGUID>";

                input += "<DeviceSerialNumber></DeviceSerialNumber><NotifyUpdatesAndNewReleases>true</NotifyUpdatesAndNewReleases>" +
                         "</RegisterDeviceRequest></Request>";

                // The request is parsed again so the serial can be added as a CDATA section. A
                // serial such as "A<B" is then sent as <![CDATA[A<B]]> rather than being read as
                // markup.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml( input );
                XmlCDataSection cData = doc.CreateCDataSection( serial );
                // The request's default namespace puts DeviceSerialNumber in that namespace, so
                // the XPath needs a prefix bound to the same URI; an unprefixed path would match
                // nothing and node would be null.
                var mgr = new XmlNamespaceManager( doc.NameTable );
                    mgr.AddNamespace( "request", "http://www.service.example/Services/Schemas/SmartClientService_XPCIDocument_1_0_1.xsd" );
                var node = doc.SelectSingleNode( "//request:DeviceSerialNumber", mgr );
                    node.AppendChild( cData );
                    // Writes the finished request XML to standard output.
                    doc.Save( System.Console.Out );
                // The serialized document, now containing the CDATA serial, replaces the original
                // string as the request body.
                input = doc.InnerXml;

                //Call Login XSML Service to retreive data
                String response;

                using ( var httpClient2 = new HttpClient( new AndroidClientHandler() ) )
                {
                    var request = new HttpRequestMessage( HttpMethod.Post, url );
                    request.Content = new StringContent( input, System.Text.Encoding.UTF8, "application/xml" );
                    var httpResponseMessage = await httpClient2.SendAsync( request );
                    response = await httpResponseMessage.Content.ReadAsStringAsync();
                }

                //Validate Response
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml( response );

                XmlNodeList StatusCode = xmlDoc.GetElementsByTagName( "ResponseStatusCode" );
                string ResponseStatusCode = StatusCode.Item( 0 ).InnerXml;
                // Same status check as the login response: the first ResponseStatusCode element
                // must contain exactly "1".
                if ( StatusCode.Item( 0 ).InnerXml == "1" )
                {
                    //Server Register successful
                    hasRegistered = true;
                    Android.Widget.Toast.MakeText( this, GetString( Resource.String.Toast_DeviceRegistered ), Android.Widget.ToastLength.Short ).Show();
                    this.RunOnUiThread( () =>
                    {
                        BusyIndicator.DismissBusyIndicator();
                    } );
                }
                else
                {
                    //Validate if Device is already registered
                    XmlNodeList ErrorCode = xmlDoc.GetElementsByTagName( "ErrorCode" );
                    // Assumes an ErrorCode element exists; if it is missing, the null access
                    // throws into the catch and the server-disconnected toast is shown.
                    string ErrorCodeValue = ErrorCode.Item( 0 ).InnerXml;
                    if ( ErrorCodeValue.Equals( "3007" ) )
                    {
                        //Registration Unsuccessful
                        Android.Widget.Toast.MakeText( this, GetString( Resource.String.Toast_DeviceAlreadyRegistered ), Android.Widget.ToastLength.Short ).Show();
                    }
                    else
                    {
                        Android.Widget.Toast.MakeText( this, GetString( Resource.String.Toast_DeviceUNRegistered ), Android.Widget.ToastLength.Short ).Show();
                    }
                    hasRegistered = false;
                    this.RunOnUiThread( () =>
                    {
                        BusyIndicator.DismissBusyIndicator();
                    } );

                }
            }
            catch ( Exception ex )
            {
                // As in LoginService, the exception is discarded; the indicator is dismissed and
                // false is returned.
                ex.ToString();
                this.RunOnUiThread( () =>
                {
                    BusyIndicator.DismissBusyIndicator();
                } );
                Toast.MakeText( this, GetString( Resource.String.Toast_ServerDisconnected ), Android.Widget.ToastLength.Short ).Show();
            }
            return hasRegistered;
        }
    }
}

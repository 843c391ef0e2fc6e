/*
 * Integer message codes for telemetry registration, data and sending, 100 apart starting at 10000,
 * plus the string key for a telemetry response.
 */
using Shared;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.LocalBroadcastManager.Content;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using Application = Android.App.Application;

namespace AirWare.Ui.Services
{
    public static class TelemConstants
    {
        public const int REGISTER_FOR_TELEMETRY = 10000;
        public const int TELEMETRY_DATA = 10100;
        public const int SEND_TELEMENTRY_DATA = 10200;

        public const string TELEMETRY_RESPONSE_KEY = "telem_message";
    }
}

/*
 * Inflates the zoom gauge layout and calls ExitZoomAction when the text view is clicked.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.BaseClass;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    class SmartZoomGaugeFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Must be assigned by the owner before any click, since the handler invokes it without a
        /// null check.
        /// </summary>
        public Action ExitZoomAction;

        public SmartZoomGaugeFragment()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.SmartZoomGaugeFragment, container, false);

            var testbutton = view.FindViewById<TextView>(Resource.Id.TestTextView);

            // The handler is attached to each newly inflated view, so every view that is created
            // gets its own exit wiring.
            testbutton.Click += (object sender, EventArgs args) =>
            {
                ExitZoomAction();
            };

            return view;
        }
    }
}

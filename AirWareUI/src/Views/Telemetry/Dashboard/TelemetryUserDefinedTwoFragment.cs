/*
 * Shows the raw fields of a user-defined telemetry packet on a dashboard page: sField1–2,
 * uField1–3, u32Field, device address and device type. The handler is attached to
 * TelemetryHandler's UserDefined2PropertyChanged in OnCreate and attached again by
 * SetMenuVisibility(true) and by OnResume when the page is visible. It is detached when the page
 * is hidden or paused. Updates are posted through the UI thread's SynchronizationContext, and
 * isInEvent drops events while one posted update is still waiting.
 */
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using AirWare.ChannelProcessor.Telemetry;
using System.Threading;
using Application = Android.App.Application;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    partial class TelemetryUserDefinedTwoFragment : TelemetryBaseFragment
    {
        private TextView _sFieldOneLabel;
        private TextView _sFieldTwoLabel;
        private TextView _uFieldOneLabel;
        private TextView _uFieldTwoLabel;
        private TextView _uFieldThreeLabel;
        private TextView _uField32Label;
        private TextView _id;
        private TextView _sId;

        /// <summary>
        /// Set when an event is accepted and cleared at the start of the posted update, so at most
        /// one update is pending at a time.
        /// </summary>
        private bool isInEvent;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Subscribes as soon as the fragment is created, before it is known whether the page
            // is visible; SetMenuVisibility(false) or OnPause removes the subscription again.
            TelemetryHandler.GetInstance().UserDefined2PropertyChanged += new PropertyChangedEventHandler(TelemetryUserDefinedTwoFragment_UserDefined2PropertyChanged);

        }

        /// <summary>
        /// Removing and then adding keeps a single subscription however often the page becomes
        /// visible.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            if(!menuVisible)
            {
                TelemetryHandler.GetInstance().UserDefined2PropertyChanged -= new PropertyChangedEventHandler(TelemetryUserDefinedTwoFragment_UserDefined2PropertyChanged);
            }
            else
            {
                TelemetryHandler.GetInstance().UserDefined2PropertyChanged -= new PropertyChangedEventHandler(TelemetryUserDefinedTwoFragment_UserDefined2PropertyChanged);
                TelemetryHandler.GetInstance().UserDefined2PropertyChanged += new PropertyChangedEventHandler(TelemetryUserDefinedTwoFragment_UserDefined2PropertyChanged);
            }
        }


        /// <summary>
        /// Restores the subscription dropped in OnPause, but only for the page that is shown.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Stops updates while paused; OnResume subscribes again while the page is visible.
            TelemetryHandler.GetInstance().UserDefined2PropertyChanged -= new PropertyChangedEventHandler(TelemetryUserDefinedTwoFragment_UserDefined2PropertyChanged);

        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryUserDefinedTwoFragment, null);
            FindControls(view);
            UpdateShading(view);
            UpdateBkgColorForTheme(view, Resource.Id.User2RootLayout);
            return view;
        }
        
        /// <summary>
        /// The Activity check stops updates once the host is closing; the sender must be a
        /// UserDefined2Packet, or the cast throws.
        /// </summary>
        private void TelemetryUserDefinedTwoFragment_UserDefined2PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Activity.IsFinishing) return;
            if (isInEvent)
                return;
            isInEvent = true;
            UpdateUI((UserDefined2Packet)sender);
        }

        /// <summary>
        /// Every field is written on each update with no validity check; string.Format renders a
        /// null value as an empty string.
        /// </summary>
        private void UpdateUI(UserDefined2Packet pkt)
        {
            Application.SynchronizationContext.Post(_ =>
            {
                isInEvent = false;

                _sFieldOneLabel.Text = string.Format("{0}", pkt.sField1);
                _sFieldTwoLabel.Text = string.Format("{0}", pkt.sField2);
                _uFieldOneLabel.Text = string.Format("{0}", pkt.uField1);
                _uFieldTwoLabel.Text = string.Format("{0}", pkt.uField2);
                _uFieldThreeLabel.Text = string.Format("{0}", pkt.uField3);
                _uField32Label.Text = string.Format("{0}", pkt.u32Field);
                _id.Text = string.Format("{0}", pkt.DeviceAddress);
                _sId.Text = string.Format("{0}", pkt.DeviceType);
            }, null);
        }
        
        /// <summary>
        /// No placeholders are set here, so the layout's own text shows until the first update; a
        /// missing id leaves its field null, and UpdateUI then throws.
        /// </summary>
        private void FindControls(View view)
        {
            _sFieldOneLabel = view.FindViewById<TextView>(Resource.Id.SFieldOne);
            _sFieldTwoLabel = view.FindViewById<TextView>(Resource.Id.SFieldTwo);
            _uFieldOneLabel = view.FindViewById<TextView>(Resource.Id.UFieldOne);
            _uFieldTwoLabel = view.FindViewById<TextView>(Resource.Id.UFieldTwo);
            _uFieldThreeLabel = view.FindViewById<TextView>(Resource.Id.UFieldThree);
            _uField32Label = view.FindViewById<TextView>(Resource.Id.UFieldThirtyTwo);
            _id = view.FindViewById<TextView>(Resource.Id.ID);
            _sId = view.FindViewById<TextView>(Resource.Id.SID);
        }
    }
}

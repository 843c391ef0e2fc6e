/*
 * Shows a landscape screen with three buttons that send shutdown, sleep and wake commands to the
 * control processor through the global forward-programming manager. OnCreateView inflates the
 * layout, copies the manager once into a field, and wires each button's Click event to its
 * handler. The handlers read only that field, so a manager set in Globals after the view is built
 * is not used until the view is created again.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using AirWare.UI.Views.FwdPgm;
using Shared;


namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    class TestFwdPgmFragment : AirWareFragment
    {
        public TestFwdPgmFragment() { }

        FwdPgmManager _fwdPgmManager;

        private Button _ShutdownButton;
        private Button _SleepButton;
        private Button _WakeButton;

        public override View OnCreateView(
            LayoutInflater inflater, 
            ViewGroup container, 
            Bundle savedInstanceState)
        {
            // The layout is inflated with a null root, so layout parameters on its root element
            // are not resolved against the container.
            View view = inflater.Inflate(Resource.Layout.TestFwdPgmFragment, null);

            // May be null. Each button handler checks for this before sending.
            _fwdPgmManager = Globals.FwdPgmMgr;

            // FindViewById returns null if the layout lacks this id, and the Click subscription
            // would then throw.
            _ShutdownButton = view.FindViewById<Button>(Resource.Id.ShutdownBtn);
            _ShutdownButton.Click += OnShutdownButtonClicked;

            _SleepButton = view.FindViewById<Button>(Resource.Id.SleepBtn);
            _SleepButton.Click += OnSleepButtonClicked;

            _WakeButton = view.FindViewById<Button>(Resource.Id.WakeBtn);
            _WakeButton.Click += OnWakeButtonClicked;

            return view;
        }

        /// <summary>
        /// The shutdown, sleep and wake commands are each sent without a session to the control
        /// processor. Each does nothing if no manager was available when the view was created.
        /// </summary>
        void OnShutdownButtonClicked(object sender, EventArgs args)
        {
            if (_fwdPgmManager != null)
            {
                // Only the command differs between the three handlers; the destination and the two
                // zero arguments are the same for each.
                _fwdPgmManager.FwdSimpleNoSession(FPgm.Shutdown, (int)DestTypeKeys.CP, 0x0, 0x0);
            }
        }
        void OnSleepButtonClicked(object sender, EventArgs args)
        {
            if (_fwdPgmManager != null)
            {
                _fwdPgmManager.FwdSimpleNoSession(FPgm.Sleep, (int)DestTypeKeys.CP, 0x0, 0x0);
            }
        }
        void OnWakeButtonClicked(object sender, EventArgs args)
        {
            if (_fwdPgmManager != null)
            {
                _fwdPgmManager.FwdSimpleNoSession(FPgm.Wakeup, (int)DestTypeKeys.CP, 0x0, 0x0);
            }
        }

    }
}

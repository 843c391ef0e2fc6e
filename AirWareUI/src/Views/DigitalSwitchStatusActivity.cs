/*
 * Shows a live status control for each supported digital switch present on the radio. OnCreate
 * builds the controls in DetectPhysicalSwitches, finds the tabs and container, wires the tabs to
 * the setup and assign screens, then adds the controls to the container. Dispose unsubscribes each
 * control.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface.Constants;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    class DigitalSwitchStatusActivity : AirWareActivity
    {
        TextView _setupTab;
        TextView _assignTab;
        LinearLayout _containingView;

        /// <summary>
        /// Filled by DetectPhysicalSwitches. It stays null when OnCreate returns early, which
        /// Dispose checks for.
        /// </summary>
        List<DigitalSwitchStatusControl> _statusControlList;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) { return; }
            SetContentView(Resource.Layout.DigitalSwitchStatusActivity);

            // The controls are created before the views are found, but Display only adds them
            // after FindControls has set _containingView.
            DetectPhysicalSwitches();

            FindControls();
            RegisterEventHandlers();

            Display();
        }

        void FindControls()
        {
            _setupTab = FindViewById<TextView>(Resource.Id.SwitchSetupText);
            _assignTab = FindViewById<TextView>(Resource.Id.SwitchAssignmentText);
            _containingView = FindViewById<LinearLayout>(Resource.Id.containingLayout);
        }

        void RegisterEventHandlers()
        {
            _setupTab.Click += (sender, args) =>
            {
                StartActivity(typeof(DigitalSwitchSetupActivity));
                Finish();
            };

            // As on the assign screen, each tab replaces this activity with its sibling.
            _assignTab.Click += (sender, args) =>
            {
                StartActivity(typeof(DigitalSwitchAssignActivity));
                Finish();
            };
        }

        /// <summary>
        /// Runs the base disposal, then unsubscribes every status control. A null list means
        /// OnCreate never built them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_statusControlList == null) { return; }
            foreach (DigitalSwitchStatusControl control in _statusControlList)
            {
                control.Unsubscribe();
            }
        }

        /// <summary>
        /// The fixed array sets the display order. An id is kept only if AvailableInputs contains
        /// it, so missing switches get no control.
        /// </summary>
        void DetectPhysicalSwitches()
        {
            // Create list of switches we support
            DEVID[] inputs = new DEVID[]
            {
                DEVID.DIG_SW_SA,
                DEVID.DIG_SW_SE,
                DEVID.DIG_SW_SB,
                DEVID.DIG_SW_SF,
                DEVID.DIG_SW_SB1,
                DEVID.DIG_SW_SG2,
                DEVID.DIG_SW_SC,
                DEVID.DIG_SW_SG,
                DEVID.DIG_SW_SA2,
                DEVID.DIG_SW_SB2,
                DEVID.DIG_SW_SA1
            };

            _statusControlList = new List<DigitalSwitchStatusControl>();
            // See if each exists
            for (int i = 0; i < inputs.Length; i++)
            {
                if (Globals.Features.AvailableInputs.Contains(inputs[i]))
                {
                    // Each control takes this activity as its context and is told which switch to
                    // follow through SwitchID.
                    DigitalSwitchStatusControl control = new DigitalSwitchStatusControl(this);
                    control.SwitchID = inputs[i];
                    _statusControlList.Add(control);
                }
            }
        }

        void Display()
        {
            for (int i = 0; i < _statusControlList.Count; i++)
            {
                _containingView.AddView(_statusControlList[i]);
            }
        }
    }
}

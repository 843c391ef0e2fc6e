/*
 * A single button toggles student mode by writing to the TrainerDir field through Globals.ixCp,
 * and its label follows the state. The start and stop calls differ only in passing 1 or 0.
 * ApplyViewModelForTrainer reads the field back so the button matches the current value.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using IXInterface;
using Constants = IXInterface.Constants;

namespace AirWare.UI.Views
{
    class TrainerSlaveFragment : AirWareFragment
    {
        Button         _StartButton;

        TrainerActivity      activity;

        bool _studentModeIsActive;
        /// <summary>
        /// The setter also changes the button's text, so it must not be set before OnCreateView has
        /// found _StartButton.
        /// </summary>
        bool StudentModeIsActive
        {
            get { return _studentModeIsActive; }
            set
            {
                _studentModeIsActive = value;

                if (_studentModeIsActive) {
                    _StartButton.Text = Resources.GetString (Resource.String.StopSlaveMode);
                } else {
                    _StartButton.Text = Resources.GetString (Resource.String.StartSlaveMode);
                }
            }
        }

        public override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            activity = (TrainerActivity) Activity;
        }

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate (Resource.Layout.TrainerSlaveFragment, null);

            FindControls (view);
            RegisterEventHandlers ();

            return view;
        }

        void FindControls (View view)
        {
            _StartButton         = view.FindViewById<Button>            (Resource.Id.StartButton);
        }

        void RegisterEventHandlers ()
        {
            // Decides between start and stop from the cached flag, not from a fresh read of the
            // field.
            _StartButton.Click += (sender, args) => {
                if (StudentModeIsActive) {
                    StopStudentMode();
                } else {
                    StartStudentMode();
                }
            };
        }

        void StartStudentMode ()
        {
            Globals.ixCp.SetField<byte> (Constants.TrainerDir.FieldData (), 1, 0);
            StudentModeIsActive = true;
        }

        void StopStudentMode ()
        {
            Globals.ixCp.SetField<byte> (Constants.TrainerDir.FieldData (), 0, 0);
            StudentModeIsActive = false;
        }

        public void ApplyViewModelForTrainer ()
        {
            var trainerState = Globals.ixCp.GetCPField<byte> (Constants.TrainerDir.FieldData ());

            // Only a stored value of 1 counts as active. Any other byte shows the start label.
            StudentModeIsActive = (int) trainerState == 1;
        }
    }
}

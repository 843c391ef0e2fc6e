/*
 * Builds eight servo input rows, for channels 12 to 19, four in the left column and four in the
 * right. Each ChannelInputControl receives its label, its channel and one shared mask from
 * ChannelNameUtils. Two navigation labels open the other input-configuration screens and finish
 * this one. OnDestroy unbinds every created control and clears Globals.IsRFStateSelectionDisabled.
 */
using System;
using AirWare.UI.Controls;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using IXInterface.Constants;
using AirWare.UI.Util;
using AirWare.UI.BaseClass;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Unspecified)]
    class XPlusInputConfig : AirWareActivity
    {

        private List<ChannelInputControl> _controls;
        private VSourceId[] _cpChanMask;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.XPlusInputConfig);

            InitilizeControls();
            InitializeNavBar();
        }

        //Get a row of each servo for this channel box
        private LinearLayout CreateControl(string label, int channel)
        {
            // The HalfMargin dimension is converted to short and used as the right and bottom
            // margins of each row.
            short pad = Convert.ToInt16(Resources.GetDimension(Resource.Dimension.HalfMargin));
            var drawable = Resources.GetDrawable(Resource.Drawable.border_box_grey_unfilled);

            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent);
            layoutParams.RightMargin = pad;
            layoutParams.BottomMargin = pad;

            LinearLayout rowLayout = new LinearLayout(this)
            {
                Orientation = Android.Widget.Orientation.Horizontal,
                LayoutParameters = layoutParams,
                Background = drawable
            };

            LinearLayout.LayoutParams channelControlParams = new LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent);
            // Every control is added to _controls, so the list must exist before the first
            // CreateControl call, and OnDestroy unbinds through it.
            ChannelInputControl channelControl = new ChannelInputControl(this, label, channel, _cpChanMask)
            {
                LayoutParameters = channelControlParams
            };
            _controls.Add(channelControl);
            rowLayout.AddView(channelControl);

            return rowLayout;
        }

        private void InitilizeControls()
        {
            LinearLayout leftLayout = FindViewById<LinearLayout>(Resource.Id.leftXPlusLayout);
            LinearLayout rightLayout = FindViewById<LinearLayout>(Resource.Id.rightXPlusLayout);

            _controls = new List<ChannelInputControl>();

            // Fetched once and passed to all eight controls, so it must be set before any
            // CreateControl call.
            _cpChanMask = GetCpControlledChannels();

            //servo 1
            leftLayout.AddView(CreateControl(Resources.GetString(Resource.String.AirWare_20309_24849), 12));

            //servo 2
            leftLayout.AddView(CreateControl(Resources.GetString(Resource.String.AirWare_20310_24854), 13));

            //servo 3
            leftLayout.AddView(CreateControl(Resources.GetString(Resource.String.AirWare_20311_24859), 14));

            //servo 4
            leftLayout.AddView(CreateControl(Resources.GetString(Resource.String.AirWare_20312_24864), 15));

            //servo 5
            rightLayout.AddView(CreateControl(Resources.GetString(Resource.String.AirWare_20313_24869), 16));

            //servo 6
            rightLayout.AddView(CreateControl(Resources.GetString(Resource.String.AirWare_20314_24874), 17));

            //servo 7
            rightLayout.AddView(CreateControl(Resources.GetString(Resource.String.AirWare_20315_24879), 18));

            //servo 8
            rightLayout.AddView(CreateControl(Resources.GetString(Resource.String.AirWare_20316_24884), 19));
        }

        public VSourceId[] GetCpControlledChannels()
        {
            return ChannelNameUtils.GetCpControlledChannelsForWingAndTailType();
        }

        private void InitializeNavBar()
        {
            TextView InputConfigTextView = FindViewById<TextView>(Resource.Id.InputConfigText);
            TextView PortAssignTextView = FindViewById<TextView>(Resource.Id.PortAssignText);

            InputConfigTextView.Click += (s, e) =>
            {
                // Finish is called so that switching tabs replaces this screen instead of stacking
                // it.
                StartActivity(typeof(ChannelInputConfig));
                Finish();
            };
            PortAssignTextView.Click += (s, e) =>
            {
                StartActivity(typeof(ChannelAssignActivity));
                Finish();
            };
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Cleared on destroy whatever its current value.
            Globals.IsRFStateSelectionDisabled = false;
            // Null if OnCreate returned before the controls were built.
            if (_controls != null)
            {
                foreach (ChannelInputControl c in _controls)
                {
                    c?.UnBind();
                }
            }
        }

    }
}

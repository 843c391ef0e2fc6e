/*
 * Builds one ChannelInputControl per monitored channel of the selected model, capped by the number
 * of input labels. The controls go alternately into a left and a right column, each inside a
 * bordered horizontal row. Every control gets the same array of wing- and tail-controlled
 * channels, fetched once before any control is created. The nav bar opens channel assignment and,
 * only when X-Plus is supported and enabled on the model, the X-Plus input screen, finishing this
 * activity either way. OnDestroy unbinds each created control and clears
 * Globals.IsRFStateSelectionDisabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Runtime;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Lang;
using IXInterface.Constants;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using ModelLib.GenericModel;
using AirWare.UI.Util;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public class ChannelInputConfig : AirWareActivity
    {
        private List<ChannelInputControl> _controls;
        private VSourceId[] _cpChanMask;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            //This activity finishes itself when the splash screen hasn't been opened yet. Just return and quit out of this function
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.ChannelInputConfig);

            InitilizeControls();
            InitializeNavBar();
        }

        /// <summary>
        /// Wraps a new control in a bordered row with half-margin spacing on the right and bottom.
        /// It relies on _cpChanMask already being set, and it adds the control to _controls so that
        /// OnDestroy can unbind it.
        /// </summary>
        private LinearLayout CreateControl(string label, int channel)
        {
            Int16 marginSize = System.Convert.ToInt16(Resources.GetDimension(Resource.Dimension.HalfMargin));
            var drawable = Resources.GetDrawable(Resource.Drawable.border_box_grey_unfilled);

            var linParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            linParams.RightMargin = (int)marginSize;
            linParams.BottomMargin = (int)marginSize;
            var linLayout = new LinearLayout(this) {
                Orientation = Android.Widget.Orientation.Horizontal,
                LayoutParameters = linParams,
                Background = drawable
            };

            var controlLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            var control = new ChannelInputControl(this, label, channel, _cpChanMask);
            control.LayoutParameters = controlLayoutParams;
            _controls.Add(control);
            linLayout.AddView(control);

            return linLayout;
        }

        private void InitilizeControls()
        {
            var leftLayout = FindViewById<LinearLayout>(Resource.Id.leftInputLayout);
            var rightLayout = FindViewById<LinearLayout>(Resource.Id.rightInputLayout);
            LinearLayout[] layouts = { leftLayout, rightLayout };

            Model model = Globals.GlobalModelCache.getSelectedModel();
            Int16 numOutputChannels = System.Convert.ToInt16(model.MonitorChannelCount);
            // Twelve labels by default. Two more are added when Utils.MaxChannelsDisplayed exceeds
            // 12, for at most fourteen.
            List<string> channelNames = new List<string> {
                Resources.GetString(Resource.String.AirWare_31825_94723),
                Resources.GetString(Resource.String.AirWare_31827_94753),
                Resources.GetString(Resource.String.AirWare_31829_94783),
                Resources.GetString(Resource.String.AirWare_31831_94813),
                Resources.GetString(Resource.String.AirWare_20290_24814),
                Resources.GetString(Resource.String.AirWare_20291_24819),
                Resources.GetString(Resource.String.AirWare_20292_24824),
                Resources.GetString(Resource.String.AirWare_20293_24829),
                Resources.GetString(Resource.String.AirWare_20294_24834),
                Resources.GetString(Resource.String.AirWare_20295_24839),
                Resources.GetString(Resource.String.AirWare_20296_69245),
                Resources.GetString(Resource.String.AirWare_20297_69260),
            };

            if (Utils.MaxChannelsDisplayed > 12)
            {
                channelNames.Add(Resources.GetString(Resource.String.InputLabel_Aux13));
                channelNames.Add(Resources.GetString(Resource.String.InputLabel_Aux14));
            }

            _controls = new List<ChannelInputControl>();
            _cpChanMask = GetCpControlledChannels();
            // The count is the smaller of the model's channel count and the label count. A
            // 10-channel model gets 10 controls, five per column; a 16-channel model with 14
            // labels gets 14. Even indices go to the left column and odd indices to the right.
            for (int i = 0; i < System.Math.Min(numOutputChannels, channelNames.Count); i++)
            {
                LinearLayout layout = layouts[i % 2];
                layout.AddView(CreateControl(channelNames[i], i));
            }

            
        }

        public VSourceId[] GetCpControlledChannels()
        {
            return ChannelNameUtils.GetCpControlledChannelsForWingAndTailType();
        }

        private void InitializeNavBar()
        {
            var model = Globals.GlobalModelCache.getSelectedModel();

            var portAssignTextView = FindViewById<TextView>(Resource.Id.PortAssignText);
            var xPlusInputConfigTextView = FindViewById<TextView>(Resource.Id.XplusInputConfigText);

            // Opening another input screen finishes this one, so switching between them does not
            // stack activities.
            portAssignTextView.Click += (s, e) =>
            {
                StartActivity(typeof(ChannelAssignActivity));
                Finish();
            };

            if (Globals.Features.XPlusSupported && model.EnableXPlusAccess == 1)
            {
                xPlusInputConfigTextView.Click += (s, e) =>
                {
                    StartActivity(typeof(XPlusInputConfig));
                    Finish();
                };
            }
            else
            {
                // Uses Gone rather than Invisible, so the hidden link takes no space in the bar.
                xPlusInputConfigTextView.Visibility = ViewStates.Gone;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The flag is cleared even when OnCreate returned early.
            Globals.IsRFStateSelectionDisabled = false;
            // _controls is still null if OnCreate returned before building the controls.
            if (_controls != null)
            {
                foreach (var control in _controls)
                {
                    control?.UnBind();
                }
            }
        }
    }
}

/*
 * Fills two layout columns with port assignment controls, one per monitor channel of the selected
 * model, and wires navigation links to the input configuration screens. Channel indices alternate
 * between the left and right columns, and the count is capped by the number of available labels.
 * Each navigation link starts its target activity and then finishes this one, so they replace
 * rather than stack. On destroy it clears the global RF state selection lock.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using ModelLib.GenericModel;
using System;
using System.Collections.Generic;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using Android.Graphics;
using AirWare.UI.Controls;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class ChannelAssignActivity : AirWareActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returning here skips the layout and control setup, leaving an empty activity.
            if (!Globals.IsSplashStarted) return;
            SetContentView(Resource.Layout.ChannelAssignActivity);

            InitilizeControls();
            InitializeNavBar();
        }

        /// <summary>
        /// Wraps one PortAssignControl for the given channel index in a bordered horizontal row
        /// that fills the column width, with half-margin spacing on the right and bottom.
        /// </summary>
        private LinearLayout CreateControl(String label, int channel)
        {
            // The dimension comes back as a pixel float and is rounded to a whole pixel count by
            // the Int16 conversion.
            Int16 marginSpacing = Convert.ToInt16(Resources.GetDimension(Resource.Dimension.HalfMargin));
            var border = Resources.GetDrawable(Resource.Drawable.border_box_grey_unfilled);

            LinearLayout.LayoutParams parentLayout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            parentLayout.RightMargin = marginSpacing;
            parentLayout.BottomMargin = marginSpacing;

            LinearLayout control = new LinearLayout(this)
            {
                Orientation = Android.Widget.Orientation.Horizontal,
                LayoutParameters = parentLayout,
                Background = border
            };

            LinearLayout.LayoutParams controlLabelLayout =
                new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);


            PortAssignControl controlLabel = new PortAssignControl(this, label, channel);
            controlLabel.LayoutParameters = controlLabelLayout;

            control.AddView(controlLabel);

            return control;
        }

        void InitilizeControls()
        {
            LinearLayout leftPortLayout = FindViewById<LinearLayout>(Resource.Id.leftPortLayout);
            LinearLayout rightPortLayout = FindViewById<LinearLayout>(Resource.Id.rightPortLayout);

            LinearLayout[] ports = { leftPortLayout, rightPortLayout };

            Model model = Globals.GlobalModelCache.getSelectedModel();
            // Convert.ToInt16 throws OverflowException if the channel count falls outside the
            // Int16 range.
            Int16 chCount = Convert.ToInt16(model.MonitorChannelCount);
            // Twelve base labels are listed in channel order, so a label's position in this list
            // is the channel index passed to its control.
            List<String> labelNames = new List<string> { Resources.GetString(Resource.String.AirWare_17057_13999), Resources.GetString(Resource.String.AirWare_17058_14004),
                Resources.GetString(Resource.String.AirWare_17059_14009), Resources.GetString(Resource.String.AirWare_17060_14014),
                Resources.GetString(Resource.String.AirWare_17061_14019), Resources.GetString(Resource.String.AirWare_17062_14024),
                Resources.GetString(Resource.String.AirWare_17063_14029), Resources.GetString(Resource.String.AirWare_17064_14034),
                Resources.GetString(Resource.String.AirWare_17065_14039), Resources.GetString(Resource.String.AirWare_17066_14044),
                Resources.GetString(Resource.String.AirWare_17067_69215), Resources.GetString(Resource.String.AirWare_17068_69230)
            };
            // Two more labels are appended only when more than twelve channels can be shown,
            // raising the label cap to fourteen.
            if (Util.Utils.MaxChannelsDisplayed > 12)
            {
                labelNames.Add(Resources.GetString(Resource.String.AssignLabel_AUX13));
                labelNames.Add(Resources.GetString(Resource.String.AssignLabel_AUX14));
            }
            // The loop stops at the smaller of channel count and label count; for example, 16
            // channels with 12 labels yields 12 controls, and 8 channels yields 8.
            for (int index = 0; index < Math.Min(chCount, labelNames.Count); index++)
            {
                // Even indices go to the left column and odd ones to the right, so channels 0, 2,
                // 4 stack on the left and 1, 3, 5 on the right.
                LinearLayout parent = ports[index % 2];
                var ctrl = CreateControl(labelNames[index], index);
                parent.AddView(ctrl);
            }
        }
        void InitializeNavBar()
        {
            var model = Globals.GlobalModelCache.getSelectedModel();
            TextView btnInput = FindViewById<TextView>(Resource.Id.InputConfigText);
            TextView btnXPlusInput = FindViewById<TextView>(Resource.Id.XplusInputConfigText);

            btnInput.Click += (s, e) =>
            {
                StartActivity(typeof(ChannelInputConfig));
                // Finishing after the start call closes this screen, so going back from the input
                // screen skips this one.
                Finish();
            };
            // Both conditions must hold for the link to be wired; otherwise it is removed from the
            // layout entirely rather than just left inactive.
            if (Globals.Features.XPlusSupported && model.EnableXPlusAccess == 1)
            {
                btnXPlusInput.Click += (s, e) =>
                {
                    StartActivity(typeof(XPlusInputConfig));
                    Finish();
                };
            }
            else
            {
                btnXPlusInput.Visibility = ViewStates.Gone;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // This reset runs every time the activity is destroyed, including when a navigation
            // link finishes it.
            Globals.IsRFStateSelectionDisabled = false;
        }
    }
}

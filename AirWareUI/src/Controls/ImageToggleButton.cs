/*
 * Image button that keeps its own checked state and reports it as the Android checked drawable
 * state, so a state-list drawable can switch images. Toggle and PerformClick both flip Checked and
 * raise CheckToggled.
 */
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;

using Android.Util;



namespace AirWare.UI.Controls
{

    class ImageToggleButton : ImageButton, ICheckable
    {
        private static readonly int[] CheckedStateSet = { Android.Resource.Attribute.StateChecked };

        public bool Checked { get; set; }

        public ImageToggleButton(Context context) : base(context)
        {
        }
        public ImageToggleButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
        public ImageToggleButton(IntPtr handle, Android.Runtime.JniHandleOwnership owner) : base(handle, owner)
        {
        }

        /// <summary>
        /// Asks the base for one extra slot so the checked state fits when merged into the returned
        /// array.
        /// </summary>
        public override int[] OnCreateDrawableState(int extraSpace)
        {
            int[] drawableState = base.OnCreateDrawableState(extraSpace + 1);

            if (Checked)
            {
                View.MergeDrawableStates(drawableState, CheckedStateSet);
            }

            return (drawableState);

        }


        public event EventHandler CheckToggled;

        public void Toggle()
        {
            Checked = !Checked;

            CheckToggled?.Invoke(this, EventArgs.Empty);
            this.RefreshDrawableState();
        }

        /// <summary>
        /// Flips the state before base.PerformClick runs, so click handlers see the new value.
        /// Unlike Toggle, this does not call RefreshDrawableState.
        /// </summary>
        public override bool PerformClick()
        {
            Checked = !Checked;

            CheckToggled?.Invoke(this, EventArgs.Empty);

            return base.PerformClick();
        }

    }
}

/*
 * Base class for the app's fragments. It keeps a visibility flag that calls an overridable hook
 * only when the value changes. It also posts work to the UI thread through the host activity and
 * sets a layout's background from the current theme.
 */
using Android.App;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Core.Content;

namespace AirWare.UI.Views
{
    abstract class AirWareFragment : AndroidX.Fragment.App.Fragment
    {
        private bool _isVisible;

        // control has changed visibility
        protected virtual void OnVisibleChanged()
        {
        }

        protected void RunOnUiThread(System.Action action)
        {
            // Activity is null once the fragment is detached, and then the action is dropped
            // instead of run.
            Activity activity = (Activity)this.Activity;
            if (activity != null)
            {
                activity.RunOnUiThread(action);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        protected void UpdateBkgColorForTheme (Android.Views.View view, int resId)
        {
            var color = Globals.Theme == AppTheme.Light ? Resource.Color.BackgroundGrey : Resource.Color.themeDark;  //create temp color variable
            LinearLayout layout = view.FindViewById<LinearLayout>(resId);   //find the UI component
            // A view with no LinearLayout at resId is left unchanged.
            if (layout != null)
                layout.SetBackgroundResource(color); //set the component background color                           
        }

        // Set to true if this view is visible
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Setting the same value twice calls OnVisibleChanged only once.
                if (value != _isVisible)
                {
                    _isVisible = value;
                    OnVisibleChanged();
                }
            }
        }
    }
}

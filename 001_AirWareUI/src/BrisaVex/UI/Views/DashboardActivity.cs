using Android.App;
using Android.Media;
using ModelLib.Audio_Events;
using BrisaVex.UI.Controls;

namespace BrisaVex.UI.Views
{
    public partial class DashboardActivity : TimerContentActivity, Application.IActivityLifecycleCallbacks, MediaPlayer.IOnPreparedListener
    {
        void DisplayFragmentsSinceTabIsChanging()
        {
            int tempCurrentTabSelected = _viewPager.CurrentItem;
            UpdateFragmentPager();
            _viewPager.Invalidate();
            // Reapplies the index read before the rebuild, so the pager stays on the same tab
            // instead of whatever position the rebuild leaves it on.
            _viewPager.CurrentItem = tempCurrentTabSelected;
            // Read back from the pager, so the field holds the index the pager actually shows.
            CurTabSelected = _viewPager.CurrentItem;
        }

        internal class TrimStateContent
        {
            public int trimState { get; set; }
            public IContent iContent { get; set; } = new IContent(); 
        }
    }
}

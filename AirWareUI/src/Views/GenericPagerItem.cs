using AndroidX.Fragment.App;

namespace AirWare.UI.Views
{
    /// <summary>
    /// One dashboard page: its fragment and its tab title.
    /// </summary>
    public class GenericPagerItem
    {
        public GenericPagerItem(Fragment fragment, string title)
        {
            Fragment = fragment;
            Title = title;
        }

        public Fragment Fragment { get; }

        public string Title { get; }
    }
}

using System.Collections.Generic;
using AndroidX.Fragment.App;
using Java.Lang;

namespace AirWare.UI.Views
{
    /// <summary>
    /// The dashboard's pages. The dashboard rebuilds the list whenever the model or the received
    /// telemetry changes: it removes the pages, adds the fixed ones, then shows or hides each
    /// optional page, and tells the pager. Every rebuild makes new fragments, so a page is always
    /// asked for again.
    /// </summary>
    public class DashboardFragmentPagerAdapter : FragmentPagerAdapter
    {
        private readonly FragmentManager _fragmentManager;

        /// <summary>
        /// The pages in the order of their tabs.
        /// </summary>
        public List<GenericPagerItem> _pagerItemList = new List<GenericPagerItem>();

        /// <summary>
        /// Pages kept in front of the rebuilt ones; the dashboard keeps none, so a rebuild starts at
        /// the first page.
        /// </summary>
        public List<GenericPagerItem> _cachedPagerItemList = new List<GenericPagerItem>();

        /// <summary>
        /// The optional pages shown since the dashboard last cleared this list; it checks here
        /// that a page shared by several sensors is shown once.
        /// </summary>
        public List<GenericPagerItem> _telemetryConfigPagerItemList = new List<GenericPagerItem>();

        public DashboardFragmentPagerAdapter(FragmentManager fm) : base(fm)
        {
            _fragmentManager = fm;
        }

        public override int Count => _pagerItemList.Count;

        public override Fragment GetItem(int position)
        {
            return _pagerItemList[position].Fragment;
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(_pagerItemList[position].Title);
        }

        public override int GetItemPosition(Java.Lang.Object @object)
        {
            return PositionNone;
        }

        public GenericPagerItem GetGenericPagerItem(int position)
        {
            return _pagerItemList[position];
        }

        public void AddItem(GenericPagerItem item)
        {
            _pagerItemList.Add(item);
        }

        /// <summary>
        /// Shows the page at the end, or hides the shown page of the same fragment type.
        /// </summary>
        public void AddorRemoveItem(GenericPagerItem item, bool show)
        {
            if (show)
            {
                _pagerItemList.Add(item);
                _telemetryConfigPagerItemList.Add(item);
                return;
            }

            int index = _pagerItemList.FindIndex(p => p.Fragment.GetType() == item.Fragment.GetType());
            if (index >= 0)
            {
                _telemetryConfigPagerItemList.Remove(_pagerItemList[index]);
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes the pages from this position to the end, with their fragments.
        /// </summary>
        public void RemoveFragment(int position)
        {
            while (_pagerItemList.Count > position && position >= 0)
            {
                RemoveAt(_pagerItemList.Count - 1);
            }
        }

        private void RemoveAt(int index)
        {
            var fragment = _pagerItemList[index].Fragment;
            _pagerItemList.RemoveAt(index);
            if (fragment.IsAdded)
            {
                _fragmentManager.BeginTransaction().Remove(fragment).CommitNow();
            }
        }
    }
}

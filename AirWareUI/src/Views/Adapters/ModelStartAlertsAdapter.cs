/*
 * Pager adapter for tabbed alert pages. Fragments and their tab titles are added in pairs through
 * AddFragment, so one index selects both a page and its title.
 */
using System.Collections.Generic;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

namespace AirWare.UI.Views.Adapters
{
    internal class ModelStartAlertsAdapter : FragmentPagerAdapter
    {
        private readonly List<AndroidX.Fragment.App.Fragment> _fragmentList;
        private readonly List<string> _tabTitleList;

        public ModelStartAlertsAdapter(FragmentManager fm) : base(fm)
        {
            _fragmentList = new List<AndroidX.Fragment.App.Fragment>();
            _tabTitleList = new List<string>();
        }
        public override int Count => _fragmentList.Count;
        public override AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            return _fragmentList[position];
        }

        /// <summary>
        /// Pages added after the pager has read Count appear only once NotifyDataSetChanged is
        /// called.
        /// </summary>
        public void AddFragment(AndroidX.Fragment.App.Fragment frag, string tabTitle)
        {
            _fragmentList.Add(frag);
            _tabTitleList.Add(tabTitle);
        }

        /// <summary>
        /// The title comes from the list kept parallel to the fragments.
        /// </summary>
        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(_tabTitleList[position]);
        }
    }
}

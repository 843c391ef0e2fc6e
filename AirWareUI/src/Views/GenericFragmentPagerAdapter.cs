/*
 * Pager adapter backed by two parallel lists, fragments and tab titles. AddFragment keeps the
 * lists aligned so a position indexes both.
 */
using AndroidX.Fragment.App;
using Java.Lang;
using System.Collections.Generic;

namespace AirWare.UI.Views
{
    public class GenericFragmentPagerAdapter : FragmentPagerAdapter
    {
        public List<Fragment> _fragmentList;
        public List<string> _tabTitleList;

        public GenericFragmentPagerAdapter(FragmentManager fm) : base(fm)
        {
            _fragmentList = new List<Fragment>();
            _tabTitleList = new List<string>();
        }

        public override int Count
        {
            get
            {
                return _fragmentList.Count;
            }
        }

        public override Fragment GetItem(int position)
        {
            return _fragmentList[position];
        }

        public void AddFragment(Fragment frag, string tabTitle)
        {
            _fragmentList.Add(frag);
            _tabTitleList.Add(tabTitle);
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            return new String(_tabTitleList[position]);
        }

        public override int GetItemPosition(Java.Lang.Object objectValue)
        {
            // Returning PositionNone makes the pager treat every page as removed on
            // NotifyDataSetChanged, so pages are rebuilt from the current lists.
            return PositionNone;
        }

        public void ClearItems()
        {
            // Fresh lists are assigned instead of clearing the old ones. Count then reports zero
            // until fragments are added again.
            _fragmentList = new List<Fragment>();
            _tabTitleList = new List<string>();
        }
    }
}

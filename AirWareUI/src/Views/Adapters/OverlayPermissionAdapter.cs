/*
 * Pager adapter that shows fragments in the order they were added through AddFragment, with no tab
 * titles.
 */
using AndroidX.Fragment.App;
using System.Collections.Generic;
using AndroidX.ViewPager.Widget;
using Android.Views;

namespace AirWare.UI.Views.Adapters
{
    internal class OverlayPermissionAdapter : FragmentPagerAdapter
    {
        private readonly List<AndroidX.Fragment.App.Fragment> _fragmentList;
        public OverlayPermissionAdapter(FragmentManager fm) : base(fm)
        {
            _fragmentList = new List<AndroidX.Fragment.App.Fragment>();
        }

        public override int Count => _fragmentList.Count;
        public override AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            return _fragmentList[position];
        }

        /// <summary>
        /// Appends to the end of the page list; the pager only sees additions after it next reads
        /// Count.
        /// </summary>
        public void AddFragment(AndroidX.Fragment.App.Fragment frag)
        {
            _fragmentList.Add(frag);
        }
    }
}

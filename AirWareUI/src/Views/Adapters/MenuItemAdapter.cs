/*
 * Shows a fixed array of MenuItem objects; each item names its own cell layout and fills the
 * inflated view itself through SetupView.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;

namespace AirWare.UI.Views.Adapters
{
    public class MenuItemAdapter : BaseAdapter<MenuItem>
    {
        private MenuItem[] _menuItems;
        private Activity _context;

        public MenuItem[] MenuItems
        {
            get { return _menuItems; }
        }

        public override int Count
        {
            get { return _menuItems.Length; }
        }

        public MenuItemAdapter(Activity context, IEnumerable<MenuItem> menuItems)
        {
            _context = context;
            // The sequence is copied into an array once, so later changes to the source are not
            // reflected.
            _menuItems = menuItems.ToArray();
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public MenuItem GetMenuItemAt(int index)
        {
            return _menuItems[index];
        }

        public override MenuItem this[int position] => _menuItems[position];

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var menuItem = _menuItems[position];
            // A new view is inflated on each call with no parent, and convertView is not reused,
            // so each row always gets the layout its item names.
            var view = _context.LayoutInflater.Inflate(menuItem.CellLayoutResource, null);
            menuItem.SetupView(view);
            return view;
        }
    }
}

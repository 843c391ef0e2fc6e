/*
 * Shows a fixed set of menu items as checkboxes and keeps a caller-owned list of chosen items in
 * step with the ticks. Each row's holder is reused with its view and told its current position on
 * every bind. The holder gets one CheckedChange handler, which reads that position when it fires.
 * The checked list is the caller's own List instance, so the caller sees every add and remove made
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;
using Shared.ViewModels;


namespace AirWare.UI.Views.Adapters
{
    public class MyListConfigurationAdapter : BaseAdapter<MyListItems>
    {
        private MyListItems[] _menuItems;
        private List<MyListItems> _checkedListItems;
        private Activity _context;

        public MyListItems[] MenuItems => _menuItems;

        public MyListConfigurationAdapter(
            Activity context,
            IEnumerable<MyListItems> menuItems,
            List<MyListItems> _checkedItems)
        {
            _context = context;
            _menuItems = menuItems.ToArray();
            _checkedListItems = _checkedItems;
        }

        public override MyListItems this[int position] => _menuItems[position];
        public override int Count => _menuItems.Length;
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MyListViewHolder holder = null;
            var view = convertView;

            if (view == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.ConfigureListCellItem, null);
                holder = new MyListViewHolder();
                holder.Chk = view.FindViewById<CheckBox>(Resource.Id.checkbox);
                view.Tag = holder;

            }
            else
            {
                holder = (MyListViewHolder)view.Tag;
            }
            // Set on every bind because the handler reads it when the box toggles, not when the
            // handler was attached.
            holder.position = position;

            holder.Chk.Text = _menuItems[holder.position].Title;
            if (!holder.HasCheckedListner)
            {
                holder.HasCheckedListner = true;
                // Items match by Id, first match only. Checking an Id already in the checked list
                // just sets that entry's IsChecked and returns; otherwise the menu item is marked
                // and added. Unchecking clears the menu item's flag and removes its entry, if any.
                holder.Chk.CheckedChange += (sender, e) =>
                {
                    var obj = _checkedListItems.Find(t => t.Id == _menuItems[holder.position].Id);
                    if (e.IsChecked)
                    {
                        if (obj != null)
                        {
                            var index = _checkedListItems.FindIndex(t => t.Id == _menuItems[holder.position].Id);                            
                            _checkedListItems[index].IsChecked = true;
                            return;
                        }
                       
                        _menuItems[holder.position].IsChecked = true;                        
                        _checkedListItems.Add(_menuItems[holder.position]);
                    }
                    else
                    {
                        _menuItems[holder.position].IsChecked = false;
                        if (obj != null)
                        {
                            _checkedListItems.Remove(obj);
                        }                        
                    }
                };
            }
            // Checked is set after the handler exists, and a change of state fires it. Binding an
            // item with IsChecked true onto an unticked recycled box adds that item to the checked
            // list when its Id is missing.
            holder.Chk.Checked = _menuItems[holder.position].IsChecked;
            return view;
        }

        public class MyListViewHolder : Object
        {
            public CheckBox Chk;
            public int position;
            public System.Type TargetActivity;
            public bool HasCheckedListner;
        }
    }
}

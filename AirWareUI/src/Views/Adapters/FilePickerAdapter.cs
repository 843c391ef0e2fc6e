/*
 * Presents file picker view models sorted by Filename, each backed by a FilePickerItem that
 * supplies the row view. The constructor copies and sorts the caller's list and builds one item
 * per sorted index. Positions, the indexer and GetFilePickerItem therefore all refer to the sorted
 * order, and later changes to the caller's list are not seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using Shared;
using Shared.ViewModels;

namespace AirWare.UI.Views.Adapters
{
  class FilePickerAdapter : BaseAdapter<FilePickerViewModel>
    {
        private readonly Activity _context;
        private List<FilePickerViewModel> _list;
        /// <summary>
        /// Keyed by sorted position, from 0 to Count - 1.
        /// </summary>
        private Dictionary<int, FilePickerItem> _items;

        public FilePickerAdapter(Activity context, List<FilePickerViewModel> list)
        {
            _context = context;
            _items = new Dictionary<int, FilePickerItem>();
            
            _list = new List<FilePickerViewModel>();
            _list.AddRange(list.OrderBy(e => e.Filename));

            for (var i = 0; i < _list.Count; i++)
            {
                var t = new FilePickerItem(_context, _list[i]);
                _items.Add(i, t);
            }
        }

        public override int Count => _list.Count;

        public FilePickerItem[] Items 
        {get{
                List<FilePickerItem> items = new List<FilePickerItem>();
                foreach(int key in _items.Keys)
                {
                    items.Add(_items[key]);
                }
                return items.ToArray();
            }
        }

        public override FilePickerViewModel this[int index] => _list[index];

        /// <summary>
        /// Returns null for a position that has no item, instead of throwing.
        /// </summary>
        public FilePickerItem GetFilePickerItem(int position)
        {

            if (_items.ContainsKey(position))
                return _items[position];
            return null;

        }

        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Each row's view comes from its FilePickerItem; convertView is not used.
            return _items[position].GetView();
        }
    }
}

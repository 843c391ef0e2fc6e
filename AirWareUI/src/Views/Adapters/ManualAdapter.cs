/*
 * Lists lines of manual text in rows inflated from ListRow_manual. A ManualViewHolder in each
 * row's Tag lets recycled rows reuse the TextView found when the row was first inflated.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Views.Adapters
{
    class ManualAdapter : BaseAdapter
    {
        Context context;
        List<String> _manualList;

        public ManualAdapter(Context _context, List<String> _manualList) : base()
        {
            context = _context;
            this._manualList = _manualList;
        }

        public override int Count { get => _manualList.Count; }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // The id is the position; GetItem returns null, so callers read the text from their
            // own list.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            
            ManualViewHolder holder = null;
            var row = convertView;

            if (row == null)
            {
                row = LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.ListRow_manual, parent, false);

                holder = new ManualViewHolder();
                holder.ManualTextView = row.FindViewById<TextView>(Resource.Id.manualText);
                row.Tag = holder;
            }
            else
            {
                holder = (ManualViewHolder)row.Tag;
            }

            // A position beyond the list leaves the row's previous text in place instead of
            // throwing.
            if (position < _manualList.Count)
            {
                holder.ManualTextView.Text = _manualList[position];
            }
            return row;
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so that it can be stored in View.Tag.
    /// </summary>
    public class ManualViewHolder : Java.Lang.Object
    {
        public TextView ManualTextView { get; set; }
        public ManualViewHolder() { }
    }
}

/*
 * Shows warning records as rows, setting only each row's warning text. Row views are inflated once
 * and then reused through a ViewHolder stored in the view's Tag. The holder also caches the status
 * text and checkbox.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;
using Shared.Records;
using System;

namespace AirWare.UI.Views.Adapters
{
    class WarningsAdapter : BaseAdapter
    {
        Context context;
        List<Warnings> _WarningList;
        public WarningsAdapter(Context _context, List<Warnings> _WarningList)
        {
            context = _context;
            this._WarningList = _WarningList;
        }

        public override int Count => _WarningList.Count;

        /// <summary>
        /// Returns null for every position, while GetItemId is just the position.
        /// </summary>
        public override Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder = null;
            var view = convertView;

            if (view == null)
            {
                // Inflated against the parent without attaching, so the layout's row parameters
                // are resolved for this list.
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.WarningRowItem, parent, false);
                holder = new ViewHolder();
                holder.WarningText = view.FindViewById<TextView>(Resource.Id.warningText);
                
                holder.WarningStatus = view.FindViewById<TextView>(Resource.Id.warningStatus);
                
                holder.Chk = view.FindViewById<CheckBox>(Resource.Id.Chk);
                view.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)view.Tag;
            }
            // Guards against a position past the list end; such a row is returned with whatever
            // text it already had.
            if (position < _WarningList.Count)
            {
                holder.WarningText.Text = _WarningList[position].WarningText;
            }
            return view;
        }
    }

    /// <summary>
    /// Holds the views found at inflation so recycled rows skip FindViewById.
    /// </summary>
    public class ViewHolder : Object
    {
        public TextView WarningText { get; set; }
        public TextView WarningStatus { get; set; }
        public CheckBox Chk { get; set; }
    }
}

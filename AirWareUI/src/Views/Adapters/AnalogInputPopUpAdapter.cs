/*
 * Feeds a list of pop-up options to an Android list view, with one row per option showing its
 * OptionName. The caller's list object is stored rather than copied, so Count and the rows follow
 * later changes made to that list.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace AirWare.UI.Views.Adapters
{
    public class AnalogInputPopUpAdapter : BaseAdapter
    {
        Activity context;
        List<AnalogInputPopUpOptions> _items;

        public AnalogInputPopUpAdapter(Activity _context, List<AnalogInputPopUpOptions> items)
		{
            context = _context;
            _items = items;
		}

        public override int Count
        {
            get
            {
                return _items.Count;
            }
        }

        /// <summary>
        /// Returns the index itself as the item rather than the option object, so callers read the
        /// option from the list by position.
        /// </summary>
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
            View row = convertView;

            // A new row is inflated on every call instead of reusing convertView, so each row is
            // rebuilt from _items[position].
            row = LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Drawable.row_analoginput_popup, parent, false);

            TextView textCommand = row.FindViewById<TextView>(Resource.Id.popUpTextBox);

            textCommand.Text = _items[position].OptionName;

            return row;
        }

    }
}

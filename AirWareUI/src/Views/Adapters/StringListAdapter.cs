/*
 * Shows a fixed list of strings as rows built from the StringListItem layout, with at most one row
 * highlighted in burnt orange. It follows the same flow as SpinnerListAdapter. Rows are recycled
 * through a StringViewHolder kept in the row's Tag. SetSelection stores the chosen index and asks
 * for a redraw. GetView then applies either the highlight colours or the light or dark colours
 * picked from Globals.Theme.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Views.Adapters
{
    public class StringListAdapter : BaseAdapter
    {
        Context _context;
        String[] _stringList;
        /// <summary>
        /// The index of the highlighted row; -1 means no row is highlighted.
        /// </summary>
        private int _selectedItem = -1;

        /// <summary>
        /// The strings are copied into an array, so later changes to the caller's list are not
        /// shown.
        /// </summary>
        public StringListAdapter(Context _context, List<string> list) : base()
        {
            this._context = _context;
            _stringList = list.ToArray();
        }

        /// <summary>
        /// Redraws all rows so the earlier highlight is cleared.
        /// </summary>
        public void SetSelection(int position)
        {
            // An index outside the list, such as -1, removes the highlight from every row without
            // raising an error.
            _selectedItem = position;
            NotifyDataSetChanged();
        }

        public override int Count
        {
            get
            {
                return _stringList.Length;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // No item object is returned, so the strings can only be reached through the text
            // shown in the rows.
            return null;
        }

        public override long GetItemId(int position)
        {
            // The position serves as the id, which stays valid because the array is never replaced
            // after construction.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            StringViewHolder holder = null;
            View row = convertView;

            // A new row is inflated only when there is no recycled row. The views it needs are
            // found once and cached on its Tag.
            if (row == null)
            {
                row = LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.StringListItem, parent, false);

                holder = new StringViewHolder();
                holder.StringTextView = row.FindViewById<TextView>(Resource.Id.itemText);
                holder.StringLayout = row.FindViewById<LinearLayout>(Resource.Id.itemLayout);
                row.Tag = holder;
            }
            else
            {
                // A recycled row reuses the holder made when that row was first inflated.
                holder = (StringViewHolder)row.Tag;
            }

            // For a position past the end, a recycled row keeps its old text, while the colours
            // below are still set.
            if (position < _stringList.Length)
            {
                holder.StringTextView.Text = _stringList[position];
            }

            // Colours are reset on both branches because recycled rows can keep the selected
            // styling.
            if(position == _selectedItem)
            {
                // The selection uses BurntOrange here, where SpinnerListAdapter uses
                // PumpkinOrange.
                holder.StringLayout.SetBackgroundResource(Resource.Color.BurntOrange);
                holder.StringTextView.SetTextColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(row.Context, Resource.Color.White)));
            }
            else
            {
                int background = Globals.Theme == AppTheme.Light ? Resource.Color.BackgroundGrey : Resource.Color.themeDark;
                int textColor = Globals.Theme == AppTheme.Light ? Resource.Color.TextDarkGrey : Resource.Color.White;
                holder.StringLayout.SetBackgroundResource(background);
                holder.StringTextView.SetTextColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(row.Context, textColor)));
            }

            return row;
        }
    }

    /// <summary>
    /// The holder is declared at namespace level rather than nested in the adapter. It derives from
    /// Java.Lang.Object so that it can be stored in a row's Tag.
    /// </summary>
    public class StringViewHolder : Java.Lang.Object
    {
        public TextView StringTextView { get; set; }
        public LinearLayout StringLayout { get; set; }

        public StringViewHolder() { }
    }
}

/*
 * Shows a fixed list of strings as padded rows and highlights at most one of them in orange. The
 * strings are copied into an array when the adapter is built. GetView reuses recycled rows through
 * a ListViewHolder kept in each row's Tag, sets the row's text and then applies either the
 * selected colours or the theme colours from Globals.Theme. SetSelection only stores the index and
 * asks for a redraw, and GetView then applies the highlight.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Views.Adapters
{
    public class SpinnerListAdapter : BaseAdapter
    {
        Context _context;
        String[] _stringList;
        /// <summary>
        /// -1 means nothing is selected, so no row is highlighted.
        /// </summary>
        private int _selectedItem = -1;

        public SpinnerListAdapter(Context _context, List<string> list) : base()
        {
            this._context = _context;
            // The list is copied into an array, so later changes to the caller's list don't appear
            // in the rows unless a new adapter is built.
            _stringList = list.ToArray();
        }

        /// <summary>
        /// Redraws all rows so the previously highlighted row loses its colours.
        /// </summary>
        public void SetSelection(int position)
        {
            // Any int is accepted here; an index outside 0..Count-1, such as -1, matches no row,
            // so every row is drawn with the theme colours.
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
            return null;
        }

        public override long GetItemId(int position)
        {
            // The id is the row's position, which stays valid because the array is only set in the
            // constructor.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ListViewHolder holder = null;
            View row = convertView;

            // A null convertView means there is no recycled row to reuse, so a new row is
            // inflated. Its two child views are looked up once and cached in a holder on the Tag.
            // Passing false for attachToRoot lets the parent supply layout params without the row
            // being added to it.
            if (row == null)
            {
                row = LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.SimpleListItemWithPadding, parent, false);

                holder = new ListViewHolder();
                holder.StringTextView = row.FindViewById<TextView>(Resource.Id.itemText);
                holder.StringLayout = row.FindViewById<LinearLayout>(Resource.Id.itemLayout);
                row.Tag = holder;
            }
            else
            {
                // A recycled row already carries the holder it was given when it was inflated, so
                // the lookups are skipped.
                holder = (ListViewHolder)row.Tag;
            }

            // Guards the text lookup, but the highlight below is still applied.
            if (position < _stringList.Length)
            {
                holder.StringTextView.Text = _stringList[position];
            }

            // Both branches set background and text colour, since a recycled row may carry the
            // highlight from another position.
            if(position == _selectedItem)
            {
                holder.StringLayout.SetBackgroundResource(Resource.Color.PumpkinOrange);
                // ContextCompat.GetColor turns the colour resource into an ARGB int, which is
                // wrapped in a Color for SetTextColor.
                holder.StringTextView.SetTextColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(row.Context, Resource.Color.White)));
            }
            else
            {
                // Unselected rows follow the current light or dark theme.
                int background = Globals.Theme == AppTheme.Light ? Resource.Color.BackgroundGrey : Resource.Color.themeDark;
                int textColor = Globals.Theme == AppTheme.Light ? Resource.Color.TextDarkGrey : Resource.Color.White;
                holder.StringLayout.SetBackgroundResource(background);
                holder.StringTextView.SetTextColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(row.Context, textColor)));
            }

            return row;
        }

        /// <summary>
        /// Holds one row's text and layout views. It derives from Java.Lang.Object so that it can
        /// be stored in View.Tag.
        /// </summary>
        public class ListViewHolder : Java.Lang.Object
        {
            public TextView StringTextView { get; set; }
            public LinearLayout StringLayout { get; set; }

            public ListViewHolder() { }
        }
    }
}

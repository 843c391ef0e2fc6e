/*
 * Builds a non-clickable orange button for each list entry. The button shows only the part of the
 * entry before the first colon, while the full entry is kept in the button's Tag. A new button is
 * created on every GetView call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;



namespace AirWare.UI.Views.Adapters
{
    public class GridViewSubOptionAdapter : BaseAdapter
    {
        Context _context;
        List<string> _buttons;


        public GridViewSubOptionAdapter(Context _context, List<string> buttons) : base()
        {
            this._context = _context;
            _buttons = buttons;
        }


        public override int Count
        {
            get
            {
                return (_buttons.Count);
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // For example, "Speed:3" shows "Speed" and keeps "Speed:3" in the Tag; an entry with
            // no colon is shown whole.
            var subName = _buttons.ElementAt(position).Split(':');
            Button _button = new Button(_context);
            _button.LayoutParameters = new Android.Widget.AbsListView.LayoutParams(140, 70);
            _button.SetPadding(8, 8, 8, 8);
            _button.Text = subName[0];
            _button.Gravity = GravityFlags.Center;
            _button.TextSize = 10;

            _button.Tag = _buttons.ElementAt(position);
            _button.SetTextColor(Color.White);
            _button.SetBackgroundResource(Resource.Drawable.rounded_corner_with_orange_background);
            // Focus and clicks are turned off so that the grid, not the button, receives the item
            // click.
            _button.Focusable = false;
            _button.FocusableInTouchMode = false;
            _button.Clickable = false;

            return _button;
        }

    }

}

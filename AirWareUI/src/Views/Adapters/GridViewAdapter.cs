/*
 * Builds each grid cell in code as a LinearLayout holding an orange rounded button labelled with
 * the string at that position. A new cell is created on every GetView call. The label string is
 * stored in the layout's Tag, so code handling grid clicks can read which cell was chosen.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Views.Adapters
{
    class GridViewAdapter : BaseAdapter
    {
        Context _context;
        List<string> _list;


        public GridViewAdapter(Context _context, List<string> _listButton, Dictionary<string,
            Dictionary<string,string>> _dictionary) : base()
        {
            this._context = _context;
            _list = _listButton;
            

        }


        public override int Count
        {
            get
            {
                return _list.Count; 
            }
        }

        /// <summary>
        /// GetItem and GetItemId carry no data; callers read the label from the Tag or from their
        /// own list.
        /// </summary>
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
            
            LinearLayout LLayout = new LinearLayout(_context);
            // Sizes are in pixels: 140 by 60, with an 8-pixel top margin.
            LinearLayout.LayoutParams LLlayoutparams = new LinearLayout.LayoutParams(140, 60);
            LLlayoutparams.SetMargins(0, 8, 0, 0);

            Button _button = new Button(_context);
            _button.LayoutParameters = new Android.Widget.AbsListView.LayoutParams(140, 60);
            _button.SetPadding(3, 3, 5, 3);
            _button.Text = _list.ElementAt(position);
            _button.Gravity = GravityFlags.Center;
            _button.TextSize = 11;

            LLayout.Tag = _list.ElementAt(position);

            int drawableInt = Resource.Drawable.rounded_corner_with_orange_background;
           
            _button.SetTextColor(Color.White); 
            _button.SetBackgroundResource(drawableInt);
            // The button takes no focus or clicks, so touches fall through to the grid's own item
            // click handling.
            _button.Focusable = false;
            _button.FocusableInTouchMode = false;
            _button.Clickable = false;         
             
            LLayout.Tag = _list.ElementAt(position);
            
            LLayout.AddView(_button, LLlayoutparams);
            return LLayout;

        }
    }
}

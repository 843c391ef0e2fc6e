/*
 * Shows a list of warning strings in pop-up rows, reusing row views through a holder kept in each
 * view's Tag. A caller can set TxtResId to a color resource id to recolor the text. The default of
 * -1 keeps the layout's own color.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Java.Lang;
using Object = Java.Lang.Object;

namespace AirWare.UI.Views.Adapters
{
    class WarningPopUpsAdapter : BaseAdapter
    {
        Context context;
        List<string> _WarningList;
        public int TxtResId { get; set; } = -1;
        public WarningPopUpsAdapter(Context _context, List<string> _WarningList)
        {
            context = _context;
            this._WarningList = _WarningList;
        }

        public override int Count => _WarningList.Count;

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
            ViewHolderPopUp holder = null;
            var view = convertView;

            if (view == null)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.WarningPopUpRowItem, parent, false);
                holder = new ViewHolderPopUp();
                holder.WarningText = view.FindViewById<TextView>(Resource.Id.warningText);
                view.Tag = holder;
            }
            else
            {
                holder = (ViewHolderPopUp)view.Tag;
            }
            // A position outside the list gets no new text, so a recycled view keeps what it last
            // showed.
            if (position < _WarningList.Count)
            {
                holder.WarningText.Text = _WarningList[position].ToString();
                if (TxtResId != -1)
		        {
                    // GetColor resolves the resource against the context into an ARGB int, which
                    // is wrapped as a Color.
                    Android.Graphics.Color color = new Android.Graphics.Color(ContextCompat.GetColor(context, TxtResId)); 
                    holder.WarningText.SetTextColor(color);
		        }
            }
            return view;
        }
    }

    /// <summary>
    /// Caches the row's text view so binding skips FindViewById.
    /// </summary>
    public class ViewHolderPopUp : Object
    {
        public TextView WarningText { get; set; }
    }
}

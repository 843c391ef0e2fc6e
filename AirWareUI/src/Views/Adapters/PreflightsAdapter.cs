/*
 * Lists preflight checks as checkboxes that can be ticked once. Each checkbox carries its current
 * position in its Tag. The click handler, attached only when the row is first inflated, uses that
 * Tag to update the matching Preflights item. On a tick it also raises the static event with that
 * position and locks the box.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Java.Lang;
using ModelLib.Audio_Events;
using Object = Java.Lang.Object;

namespace AirWare.UI.Views.Adapters
{
    class PreflightsAdapter : BaseAdapter
    {
        Activity context;
        List<Preflights> _PreflightsList;
        /// <summary>
        /// Static, so one subscriber list serves every instance of this adapter.
        /// </summary>
        public static event PreFlightDelegate _preFlightDelegate;
        public delegate void PreFlightDelegate(int listCount);

        public PreflightsAdapter(Activity _context, List<Preflights> _PreflightsList)
        {
            context = _context;
            this._PreflightsList = _PreflightsList;
        }

        public override int Count => _PreflightsList.Count;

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
            PreflightsViewHolder holder = null;
            var view = convertView;
            if (view == null)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.PreflightRowItem, parent, false);
                holder = new PreflightsViewHolder();
                holder.Chk = view.FindViewById<CheckBox>(Resource.Id.Chk);
                holder.clickedPosition = position;
                view.Tag = holder;
                holder.Chk.Click += (sender, e) =>
                {
                    var button = (CheckBox)sender;
                    // Click arrives after the toggle, so Checked already holds the new state.
                    _PreflightsList[(int)holder.Chk.Tag].IsChecked = button.Checked;
                    if (button.Checked)
                    {
                        _preFlightDelegate?.Invoke((int)holder.Chk.Tag);
                        holder.Chk.Enabled = false;
                    }
                };
            }
            else
            {
                holder = (PreflightsViewHolder)view.Tag;
            }
            // Refreshed on every bind so the handler created with a recycled row acts on the item
            // the row now shows.
            holder.Chk.Tag = position;
            var info = _PreflightsList[position];
            holder.Chk.Text = info.PreflightsText;
            holder.Chk.Checked = info.IsChecked;
            // A ticked item stays disabled, so it cannot be unticked from the list. Unticked items
            // are enabled again because a recycled row may arrive disabled.
            if (holder.Chk.Checked)
            {
                holder.Chk.Enabled = false;
            }
            else
            {
                holder.Chk.Enabled = true;
            }
            return view;
        }
    }

    public class PreflightsViewHolder : Object
    {
        public CheckBox Chk;
        public int clickedPosition;
    }
}

/*
 * Fills three-column rows (heat, lap, lap time) from a list of BestLap records. A row is inflated
 * only when no recycled view is supplied, and the TextViews found at that point are kept in a
 * BestLapAdapterViewHolder in the view's Tag. Later calls just cast the Tag and overwrite the
 * text. The list is held by reference, so callers that change it must call NotifyDataSetChanged
 * for the rows to follow.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Shared.Records;

namespace AirWare.UI.Views.Adapters
{
    public class BestLapAdapter : BaseAdapter
    {
        Context context;
        List<BestLap> _BestLapList;

        public BestLapAdapter(Context context, List<BestLap> _BestLapList) : base()
        {
            this.context = context;
            this._BestLapList = _BestLapList;
        }

        /// <summary>
        /// Returns the boxed position, not the record.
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
            var bestLapAdapterView = convertView;
            BestLapAdapterViewHolder bestLapAdapterViewHolder = null;
            // The holder is created and tagged together, so any view that reaches the else branch
            // already carries a holder.
            if (bestLapAdapterView == null)
            {
                bestLapAdapterView = LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.BestLapListLayout, parent, false);
                bestLapAdapterViewHolder = new BestLapAdapterViewHolder();
                bestLapAdapterViewHolder.Heat = bestLapAdapterView.FindViewById<TextView>(Resource.Id.textViewHeat);
                bestLapAdapterViewHolder.Lap = bestLapAdapterView.FindViewById<TextView>(Resource.Id.textViewLap);
                bestLapAdapterViewHolder.LapTimer = bestLapAdapterView.FindViewById<TextView>(Resource.Id.textViewLapTimer);
                
                bestLapAdapterView.Tag = bestLapAdapterViewHolder;
            }                       
            else
            {
                bestLapAdapterViewHolder = (BestLapAdapterViewHolder)bestLapAdapterView.Tag;
            }

            
            // Text is set on every call, including for recycled rows, so no stale values survive
            // reuse.
            BestLap record = _BestLapList[position];
            bestLapAdapterViewHolder.Heat.Text = record.Heat;
            bestLapAdapterViewHolder.Lap.Text = record.Lap;
            bestLapAdapterViewHolder.LapTimer.Text = record.LapTimer;

            return bestLapAdapterView;
        }

        public override int Count
        {
            get
            {
                return _BestLapList.Count;
            }
        }
    }

    /// <summary>
    /// Holder for the three TextViews. It is a Java.Lang.Object so that View.Tag can keep it.
    /// </summary>
    class BestLapAdapterViewHolder : Java.Lang.Object
    {
        public TextView Heat;
        public TextView Lap;
        public TextView LapTimer;
    }
}

/*
 * Lists sensor configurations by DisplayName, one text row each, and recycles rows through a
 * ViewHolderTelemetry kept in the view's Tag. Tapping a row's text raises ItemClick with that
 * row's position. GetItem returns null, so consumers look up the entry in their own list by
 * position.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.Telemetry;
using Shared.ViewModels;

namespace AirWare.UI
{
    public class TelemetryGaugeAdapter : BaseAdapter
    {
        public event EventHandler<int> ItemClick;
        Context context;
        List<SensorConfigurationModel> _gaugeList;

        /// <summary>
        /// Count and GetView read the caller's list directly, because it is kept by reference.
        /// </summary>
        public TelemetryGaugeAdapter(Context _context, List<SensorConfigurationModel> gaugeList) 
        {           
            context = _context;
            _gaugeList = gaugeList;
        }

        public override int Count
        {
            get { return _gaugeList.Count; }
        }
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderTelemetry viewHolder = null;
            View view = convertView;

            if (view == null)
            {
                view = LayoutInflater.From(parent.Context).
              Inflate(Resource.Layout.GaugeRowLayout, parent, false);

                viewHolder = new ViewHolderTelemetry();
                viewHolder.GaugeTextView = view.FindViewById<TextView>(Resource.Id.warningText);

                // Attached once per inflated row, this handler reads viewHolder.Position at click
                // time. Position is refreshed on every bind, so a recycled row reports its current
                // index.
                viewHolder.GaugeTextView.Click += (object sender, EventArgs e) =>
                {
                    ItemClick?.Invoke(this, viewHolder.Position);
                };

                view.Tag = viewHolder;
            }
            else
                viewHolder = (ViewHolderTelemetry)view.Tag;

            viewHolder.GaugeTextView.Text = _gaugeList[position].DisplayName;
            viewHolder.Position = position;

            return view;
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object because View.Tag only accepts Java objects.
    /// </summary>
    public class ViewHolderTelemetry : Java.Lang.Object
    {
        public TextView GaugeTextView { get; set; }
        public int Position { get; set; }
    }
}

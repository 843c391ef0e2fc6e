/*
 * Binds a telemetry panel group's panel list to a list view, one row per panel showing its name.
 * Count and the indexer read the group's list on every call, so the adapter follows the list as it
 * stands at that moment.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Adapters
{
    /// <summary>
    /// Lists the panels of a telemetry panel group by name, one row each; panels added to the group
    /// show after NotifyDataSetChanged.
    /// </summary>
    public class TelemetryPanelAdapter<T> : BaseAdapter<TelemetryPanel<T>> where T : ICloneable
    {
        private readonly Activity _context;
        private readonly TelemetryPanelGroup<T> _panelGroup;

        public TelemetryPanelAdapter(Activity context, TelemetryPanelGroup<T> panelGroup)
        {
            _context = context;
            _panelGroup = panelGroup;
        }

        public override TelemetryPanel<T> this[int position] => _panelGroup.Panels[position];

        public override int Count => _panelGroup.Panels.Count;

        public override long GetItemId(int position)
        {
            // The row position doubles as the id, so ids shift when panels are inserted or
            // removed.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reuses the recycled row when one is offered and inflates the generic list item only
            // otherwise; only the name label is set.
            var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.GenericListItemLayout, parent, false);
            view.FindViewById<TextView>(Resource.Id.lblReport).Text = this[position].Name;
            return view;
        }
    }
}

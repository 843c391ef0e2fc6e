/*
 * Shows the display name of each available sensor configuration in a list row. A view holder
 * stored in the row's Tag lets recycled rows skip the FindViewById lookup. GetItem returns null,
 * so callers read the chosen sensor from their own list by position.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Shared.ViewModels;

namespace AirWare.UI.Views.Adapters
{
    class AvailableSensorTypesAdapter : BaseAdapter
    {
        Activity context;
        List<SensorConfigurationModel> _availableSensor;

        public AvailableSensorTypesAdapter(Activity _context, List<SensorConfigurationModel> _availableSensor) : base()
        {
            context = _context;
            this._availableSensor = _availableSensor;
        }

        public override int Count { get => _availableSensor.Count; }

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
            var bestLapAdapterView = convertView;
            SensorTypesViewHolder sensorTypeAdapterView;
            // A row is inflated and given a holder only when the list has no recycled view to
            // offer; otherwise the existing holder is reused.
            if (bestLapAdapterView == null)
            {
                bestLapAdapterView = LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.AvaialableSensorTypeRow, parent, false);
                var sensorNameText = bestLapAdapterView.FindViewById<TextView>(Resource.Id.SensorNameText);
                
                bestLapAdapterView.Tag = new SensorTypesViewHolder()
                {
                    SensorNameText = sensorNameText
                };
            }

            sensorTypeAdapterView = (SensorTypesViewHolder)bestLapAdapterView.Tag;
            // Runs for both new and recycled rows, so a reused row always shows the name for its
            // current position.
            sensorTypeAdapterView.SensorNameText.Text = _availableSensor[position].DisplayName;
            
            return bestLapAdapterView;
        }
    }

    /// <summary>
    /// Holds the row's TextView. It derives from Java.Lang.Object so that it can be stored in
    /// View.Tag.
    /// </summary>
    public class SensorTypesViewHolder : Java.Lang.Object
    {
        public TextView SensorNameText { get; set; }
        public SensorTypesViewHolder() { }
    }

}

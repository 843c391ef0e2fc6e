/*
 * Binds a list of touch-report view models to rows that each hold a label, an enable switch, an
 * arrow that opens AudioEventSelectedTouchActivity, and a delete icon. Each row index must match
 * the same index in the selected model's AudioEvent.TouchReports, because switch changes and
 * deletions write through to that model by position. Every GetView call inflates a fresh row and
 * attaches new handlers that capture that row's position and item. After a deletion,
 * NotifyDataSetChanged rebuilds the rows with the shifted positions.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.Views.Audio_Events;
using Shared.ViewModels;

namespace AirWare.UI.Views.Adapters
{
    public class AudioEventTouchAdapter : BaseAdapter<AudioEventsSwitchChangedViewModel>
    {
        Activity context;
        /// <summary>
        /// The caller's list is held by reference, so the delete handler's RemoveAt also changes it
        /// for the caller.
        /// </summary>
        List<AudioEventsSwitchChangedViewModel> list;
        public AudioEventTouchAdapter(Activity context,List<AudioEventsSwitchChangedViewModel> _list)
        {
            this.context = context;
            this.list = _list;
        }

        public override int Count
        {
            get
            {
                return list.Count;
            }
        }

        public override AudioEventsSwitchChangedViewModel this[int index]
        { 
            get{
                return list[index];
            }
        }

        /// <summary>
        /// Returns the position boxed as a Java object, not the view model; use the indexer to get
        /// the item.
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
            View row = convertView;
            var item = list[position];

            // convertView is not reused: a new row is inflated on each call, so handlers never
            // pile up on a recycled view.
            row = context.LayoutInflater.Inflate(Resource.Layout.AudioEventSwitchChangeListLayout, parent, false);
          
            TextView lblDrift = row.FindViewById<TextView>(Resource.Id.lblReport);
            ImageView ImgSetSwitch = row.FindViewById<ImageView>(Resource.Id.imgviewArrow);
            ImageView DeleteRow = row.FindViewById<ImageView>(Resource.Id.imgviewDelete);
            Switch DisplayEnabledSwitch = row.FindViewById<Switch>(Resource.Id.DisplayEnabledSwitch);
            RelativeLayout rLayoutToggleSwitch = row.FindViewById<RelativeLayout>(Resource.Id.relativeLayout);

            lblDrift.Text = item.ReportText;
            // The initial Checked value is set before the CheckedChange handler is attached, so
            // drawing a row does not write back to the model.
            DisplayEnabledSwitch.Checked = item.ToggleSwitch;
            ImgSetSwitch.Enabled = DisplayEnabledSwitch.Checked;
            // The arrow and delete icons are enabled only while the report's switch is on.
            DeleteRow.Enabled = DisplayEnabledSwitch.Checked;

            DisplayEnabledSwitch.CheckedChange += (object senderSwitch, CompoundButton.CheckedChangeEventArgs switchArgs) => {
                ImgSetSwitch.Enabled = switchArgs.IsChecked;
                DeleteRow.Enabled = switchArgs.IsChecked;
                item.ToggleSwitch = switchArgs.IsChecked;
                // Writes the new state to the report at the same index in the selected model,
                // which relies on the two lists staying aligned.
                Globals.GlobalModelCache.getSelectedModel().AudioEvent.TouchReports[position].Enable = switchArgs.IsChecked;
            };

            ImgSetSwitch.Click += (sender, args) => {
                    Intent selectedAudioEventSwitch = new Intent(context,typeof(AudioEventSelectedTouchActivity));
                    selectedAudioEventSwitch.PutExtra("RptPos", position);
                    context.StartActivity(selectedAudioEventSwitch);
            };

            rLayoutToggleSwitch.Click += (sender, args) =>
            {
                // Tapping the row opens the detail screen only for enabled reports. The arrow,
                // being enabled only in that case, does the same. Both pass the row index as
                // RptPos.
                if(item.ToggleSwitch)
                {
                    Intent selectedAudioEventSwitch = new Intent(context, typeof(AudioEventSelectedTouchActivity));
                    selectedAudioEventSwitch.PutExtra("RptPos", position);
                    context.StartActivity(selectedAudioEventSwitch);
                }
               
            };

            DeleteRow.Click += (sender, args) =>
            {
                // The adapter list and TouchReports are shrunk at the same index to keep them
                // aligned. The report is marked inactive before it is dropped from the model.
                list.RemoveAt(position);
                var audioEvts = Globals.GlobalModelCache.getSelectedModel().AudioEvent;
                audioEvts.TouchReports[position].SessionActive = false;
                audioEvts.TouchReports.RemoveAt(position);
                NotifyDataSetChanged();
            };

            // The light theme gets the normal delete icon; any other theme gets the dark variant.
            var nightModeSwitch = Globals.Theme == AppTheme.Light ? Resource.Drawable.delete : Resource.Drawable.delete_dark;
            DeleteRow.SetImageResource(nightModeSwitch);

            return row;
        }
    }
}

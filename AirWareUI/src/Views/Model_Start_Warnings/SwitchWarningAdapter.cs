/*
 * Lists the selected model's switch start warnings, one row per entry, with a delete icon and a
 * tappable row that opens the SwitchWarnings screen for that entry. A delete touches three places
 * in turn. First the model's SwitchList, then the generic model's fixed-size switch warning array,
 * which ReconcileWarnings compacts and mirrors into its warnings cache, and finally this adapter's
 * own list. The model is looked up through the global model cache on every click, so indexes come
 * from the model list rather than from the row position whenever the entry is found there.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using AirWare.UI.Views.Audio_Events;
using IXInterface.SupportStructs;
using IXInterface.CPComms;
using Android.App;

namespace AirWare.UI.Views.Model_Start_Warnings
{
    public class SwitchWarningAdapter : BaseAdapter<ModelLib.Audio_Events.ModelStartSwitch>
    {
        private Activity mContext;
        private Intent intent;
        /// <summary>
        /// Public and shared with the caller; a delete removes entries from this list directly.
        /// </summary>
        public List<ModelLib.Audio_Events.ModelStartSwitch> _lstSwitch;
        public SwitchWarningAdapter(Activity context, List<ModelLib.Audio_Events.ModelStartSwitch> lstSwitch)
        {
            mContext = context;
            _lstSwitch = lstSwitch;
        }
        public override ModelLib.Audio_Events.ModelStartSwitch this[int position]
        {
            get
            {
                return _lstSwitch[position];
            }
        }
        public override int Count
        {
            get
            {
                return _lstSwitch.Count;
            }
        }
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
            convertView = Android.Views.LayoutInflater.FromContext(mContext).Inflate(Resource.Layout.ListRow_SwitchWarning, parent, false);

            ImageView delete = convertView.FindViewById<ImageView>(Resource.Id.imgDeleteSwitchWarning);
            TextView selectedswitchpositions = convertView.FindViewById<TextView>(Resource.Id.txtSelectedSwitchPositions);
            TextView switchlabel = convertView.FindViewById<TextView>(Resource.Id.txtSwitchWarningLabel);
            LinearLayout FirstRow = convertView.FindViewById<LinearLayout>(Resource.Id.textSectionSwitchWarning);
            LinearLayout SecondRow = convertView.FindViewById<LinearLayout>(Resource.Id.FirstRowControlsContainerSwitchWarning);
            ImageView arrowImage = convertView.FindViewById<ImageView>(Resource.Id.imgviewArrow);

            // A Theme value of 0 picks the delete drawable, and any other value picks delete_dark.
            int imageSource = (int)AirWare.UI.Globals.Theme == 0 ? Resource.Drawable.delete : Resource.Drawable.delete_dark;
            delete.SetImageResource(imageSource);

            switchlabel.Text = _lstSwitch[position].SwitchName;

            // Appends one "Warning," per switch position to the newly inflated label, and the
            // trailing comma is then trimmed, so three positions read "Warning,Warning,Warning".
            for (int i = 0; i < _lstSwitch[position].SwitchPositions.Count(); i++)
            {
                selectedswitchpositions.Text += "Warning" + ",";
            }

            var temp = selectedswitchpositions.Text.TrimEnd(',');
            selectedswitchpositions.Text = temp;

            // The order matters. The model's list entry is removed and the device array compacted
            // using that entry's old position in the model list, and only then is the row dropped
            // from the adapter list and the view refreshed.
            delete.Click += (object sender, EventArgs e) =>
            {
                var currentModel = AirWare.UI.Globals.GlobalModelCache.getSelectedModel();
                int devicePos = currentModel.AudioEvent.ModelStartWarningList.SwitchList.IndexOf(_lstSwitch[position]);
                currentModel.AudioEvent.ModelStartWarningList.SwitchList.Remove(_lstSwitch[position]);
                // If the entry is not in the model list, IndexOf gives -1 and the row position is
                // used for the array compaction instead.
                int ReconcileWarningPos = ReconcileWarnings(devicePos < 0 ? position : devicePos);
                _lstSwitch.Remove(_lstSwitch[position]);
                NotifyDataSetChanged();
            };
            SecondRow.Click += (object sender, EventArgs args) =>
            {
                var evenId = _lstSwitch[position].ModelStartSwitchEvent.EventId;
                CommonProperty.SelectedSwitchName = string.Empty;
                // The entry's position in the model list and its event id are passed as the "pos"
                // and "val" extras.
                intent = new Intent(mContext, typeof(SwitchWarnings));
                intent.PutExtra("pos", AirWare.UI.Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList.SwitchList.IndexOf(_lstSwitch[position]));
                intent.PutExtra("val", evenId);
                mContext.StartActivity(intent);
            };

            return convertView;
        }

        /// <summary>
        /// Closes the gap at Pos in the generic model's switch warning array by shifting later
        /// entries down one slot, stopping at the first slot whose conditionID is the default
        /// DEVID, then clears the last slot reached. For example, with A,B,C,empty and Pos 0, B and
        /// C move to slots 0 and 1, the loop breaks at 2 and slot 2 is cleared, giving B,C,empty;
        /// the returned index is that cleared slot.
        /// </summary>
        private int ReconcileWarnings(int Pos)
        {
            int arraySize = AirWare.UI.Globals.GetGenericModel().GetAllSwitchWarnings(false).Items.Length;
            SwitchWarningArray _arr = AirWare.UI.Globals.GetGenericModel().GetAllSwitchWarnings(false);
            int reconcileWarningPos = 0;
            // arraySize comes from a separate call, so it is clamped to the length of the array
            // actually being edited before it bounds the loop.
            if (arraySize > _arr.Items.Length)   // should not exceed already allocated array dimension.
                arraySize = _arr.Items.Length;
            
            // The loop stops one short of the end because it reads Items[i + 1]; with a full array
            // it shifts through to the last slot, which is then cleared.
            for (reconcileWarningPos = Pos; reconcileWarningPos < arraySize - 1; reconcileWarningPos++)
            {
                if (_arr.Items[reconcileWarningPos + 1].conditionID == default(IXInterface.Constants.DEVID))
                    break;
                _arr.Items[reconcileWarningPos].conditionID = _arr.Items[reconcileWarningPos + 1].conditionID;
                _arr.Items[reconcileWarningPos].positionMask =  _arr.Items[reconcileWarningPos + 1].positionMask;
                _arr.Items[reconcileWarningPos].spare = _arr.Items[reconcileWarningPos + 1].spare;
            }
            // The shifted items are copied into the generic model's warnings cache before the
            // single slot write below.
            Array.Copy(_arr.Items, AirWare.UI.Globals.GetGenericModel()._warningsCache.switches.Items, _arr.Items.Length);        //Copying to the generic model's warnings cache

            AirWare.UI.Globals.GetGenericModel().SetSwitchWarning(new STRU_SWITCH_WARNING() { conditionID = default(IXInterface.Constants.DEVID), positionMask = 0 }, (uint)reconcileWarningPos);
            return reconcileWarningPos;
        }
    }
}

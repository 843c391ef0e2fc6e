/*
 * Lists templates with a delete icon per row and deletes a template once the user confirms in a
 * dialog. A tap on the icon disables it and opens DeleteDialog with the position read from the
 * icon's Tag. Confirming starts DeleteTemplateInBackground, which shows a busy indicator and
 * removes the template from the global model cache on a worker thread. The worker posts the list
 * removal to the UI thread. Then AfterBackground, back on the awaiting thread, dismisses the
 * indicator and re-enables the confirm button.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using ModelLib.GenericModel;
using Object = Java.Lang.Object;

namespace AirWare.UI.Views.Adapters
{
    class TemplateAdapter : BaseAdapter
    {
        Activity context;
        List<TemplateDesc> _modelList;
        /// <summary>
        /// Holds the confirm button of the most recently opened dialog; AfterBackground re-enables
        /// it once a deletion finishes.
        /// </summary>
        Button DialogButtonRight;

        public TemplateAdapter(Activity _context, List<TemplateDesc> modelList)
        {
            context = _context;
            _modelList = modelList;
        }

        public override int Count => _modelList.Count;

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
            View row = convertView;
            TemplateViewHolder holder = null;
            if (row == null)
            {
                row = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.TemplateListRowMenu, parent, false);
                holder = new TemplateViewHolder();

                holder.titleView = row.FindViewById<TextView>(Resource.Id.CellTitle);
                holder.subtitleTextView = row.FindViewById<TextView>(Resource.Id.CellSubTitle);
                holder.CellLeftDrawable = row.FindViewById<ImageView>(Resource.Id.CellLeftDrawable);
                holder.CellDeleteIcon = row.FindViewById<ImageView>(Resource.Id.CellDeleteIcon);
                holder.CellRightDrawable = row.FindViewById<ImageView>(Resource.Id.CellRightDrawable);
                ApplySelectedStylingToView(row, holder.CellLeftDrawable);

                holder.CellDeleteIcon.Click += (sender, e) =>
                {
                    // Disabled first so a second tap cannot open another dialog until one of the
                    // dialog paths enables it again.
                    holder.CellDeleteIcon.Enabled = false;
                    ImageView clicked_view = (ImageView)sender;
                    var pos = (int)clicked_view.Tag;
                    DeleteDialog(pos, holder);
                };
                row.Tag = holder;
            }
            else
            {
                holder = (TemplateViewHolder)row.Tag;
            }
            holder.titleView.Text = _modelList[position].Name;
            holder.subtitleTextView.Visibility = GetSubTitleVisibility(string.Empty);
            Utils.LoadImage(context, holder.CellLeftDrawable, _modelList[position].Image, IXInterface.Constants.ModelType._NotSet);
            ApplySelectedStylingToView(row, holder.CellLeftDrawable);
            // Refreshed on every bind so the handler attached when the row was inflated deletes
            // the item the row now shows.
            holder.CellDeleteIcon.Tag = position;
            // Default templates hide the icon with Invisible, which keeps its space in the row, so
            // they cannot be deleted from here.
            holder.CellDeleteIcon.Visibility = (_modelList[position].IsDefault)? ViewStates.Invisible : ViewStates.Visible;
            return row;
        }


        public void DeleteDialog(int position, TemplateViewHolder holder)
        {

            Android.App.Dialog CurrentDialog = new AirWareDialog(context);
            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

            View view = LayoutInflater.From(context).Inflate(Resource.Layout.DeleteTemplateDailog, null);
            CurrentDialog.SetContentView(view);
            Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);

            Button DialogButtonLeft = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonLeft);
            DialogButtonRight = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonRight);

            DialogButtonLeft.Click += (a, b) =>
            {
                CurrentDialog.Dismiss();
                holder.CellDeleteIcon.Enabled = true;
            };
            DialogButtonRight.Click += (a, b) =>
            {
                // Cancel also raises the dialog's cancel event, which enables the icon too; the
                // confirm button stays disabled until AfterBackground.
                CurrentDialog.Cancel();
                holder.CellDeleteIcon.Enabled = true;
                DialogButtonRight.Enabled = false;
                DeleteTemplateInBackground(position);
            };

            CurrentDialog.SetCanceledOnTouchOutside(false);
            // Back still dismisses the dialog, but outside taps do not. Dismissing this way skips
            // both button handlers, so the cancel listener enables the delete icon again.
            CurrentDialog.CancelEvent += (a, b) => holder.CellDeleteIcon.Enabled = true;
            CurrentDialog.SetCancelable(true);
            CurrentDialog.Show();

        }

        /// <summary>
        /// The caller does not wait for the deletion. After the await, the method continues on the
        /// captured UI synchronization context, where AfterBackground can touch views.
        /// </summary>
        async void DeleteTemplateInBackground(int position)
        {
            BusyIndicator.showBusyIndicator(context, Application.Context.Resources.GetString(Resource.String.AirWare_30776_82323));
            await Task.Run(() =>
            {
                BackgroundOperationForDeleteTemplate(position);
            });
            AfterBackground();
        }

        /// <summary>
        /// This runs on a worker thread for the cache delete. The list removal and its notify are
        /// posted to the UI thread.
        /// </summary>
        void BackgroundOperationForDeleteTemplate(int position)
        {
            // The template is looked up by the position captured when the dialog opened, on the
            // worker thread, before the cache delete.
            var template = _modelList.ElementAt(position);
            Globals.GlobalModelCache.DeleteTemplate(template.Token);
            context.RunOnUiThread(() =>
            {
                _modelList.RemoveAt(position);
                NotifyDataSetChanged();
            });
        }

        void AfterBackground()
        {
            NotifyDataSetChanged();
            BusyIndicator.DismissBusyIndicator();
            DialogButtonRight.Enabled = true;
        }

        /// <summary>
        /// isSelected is fixed at false, so every row gets the grey unfilled border and the left
        /// image a grey background.
        /// </summary>
        private void ApplySelectedStylingToView(View view, ImageView CellLeftPadding)
        {
            var isSelected = false;
            var id = isSelected ? Resource.Drawable.border_box_orange_unfilled : Resource.Drawable.border_box_grey_unfilled;
            var borderColor = isSelected ? Resource.Color.BurntOrange : Resource.Color.BorderGrey;

            view.SetBackgroundResource(id);
            CellLeftPadding.SetBackgroundResource(borderColor);
        }


        /// <summary>
        /// Rows pass an empty string, so the subtitle is Gone.
        /// </summary>
        private ViewStates GetSubTitleVisibility(string subTitle)
        {
            if (string.IsNullOrEmpty(subTitle))
            {
                return ViewStates.Gone;
            }
            return ViewStates.Visible;
        }
    }

    /// <summary>
    /// Row views found at inflation, stored in the row's Tag so a recycled row skips the
    /// FindViewById lookups.
    /// </summary>
    public class TemplateViewHolder : Object
    {
        public TextView titleView { get; set; }
        public TextView subtitleTextView { get; set; }
        public ImageView CellLeftDrawable { get; set; }
        public ImageView CellRightDrawable { get; set; }
        public ImageView CellDeleteIcon { get; set; }
    }
}

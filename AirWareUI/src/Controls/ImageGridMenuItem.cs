/*
 * Grid cell item that binds an image, a name and a selection state onto the AircraftTypeSelectRow
 * layout. SetupView looks up the cell's views on every call, so the item can be bound to whatever
 * view it is given. A blank Name shows only the image.
 */
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Controls
{
    public class ImageGridMenuItem : MenuItem
    {
        private ImageView _cellCheckbox;
        private TextView _cellTitle;
        private ImageView _cellImage;
        private View _cellFlag;
        private View _cellKid;

        public int ImageResourceId { get; set; }
        public string Name { get; set; }

        public bool IsSelected { get; set; }
        public int Value { get; set; }

        public override int CellLayoutResource
        {
            get { return Resource.Layout.AircraftTypeSelectRow; }
        }

        /// <summary>
        /// Title and image are set before the blank-name check, so an image-only cell still gets
        /// its image.
        /// </summary>
        public override void SetupView(View view)
        {
            _cellCheckbox = view.FindViewById<ImageView>(Resource.Id.CellCheckBox);
            _cellTitle = view.FindViewById<TextView>(Resource.Id.CellTitle);
            _cellImage = view.FindViewById<ImageView>(Resource.Id.CellImage);
            _cellFlag = view.FindViewById<View>(Resource.Id.CellFlag);
            _cellKid = view.FindViewById<View>(Resource.Id.Kids);

            _cellTitle.Text = Name;
            _cellImage.SetImageResource(ImageResourceId);

            // Null, empty or whitespace names hide every part but the image and return before the
            // styling below. In that case the view's background is not set.
            if (string.IsNullOrWhiteSpace(Name))
            {
                _cellTitle.Visibility = ViewStates.Gone;
                _cellCheckbox.Visibility = ViewStates.Gone;
                _cellFlag.Visibility = ViewStates.Gone;
                _cellKid.Visibility = ViewStates.Gone;
                return;
            }

            var backgroundResource = Globals.Theme == AppTheme.Light ? Resource.Color.BackgroundGrey : Resource.Color.themeDark;

            _cellKid.Visibility = ViewStates.Visible;
            _cellFlag.Visibility = ViewStates.Visible;
            _cellTitle.Visibility = ViewStates.Visible;
            // Selected cells get an orange flag, an orange border and a visible checkbox.
            // Unselected cells use the theme's background colour for the flag, a grey border and a
            // hidden checkbox.
            _cellFlag.SetBackgroundResource(IsSelected ? Resource.Color.BurntOrange : backgroundResource);
            view.SetBackgroundResource(IsSelected ? Resource.Drawable.border_box_orange_unfilled : Resource.Drawable.border_box_grey_unfilled);
            _cellCheckbox.Visibility = IsSelected ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}

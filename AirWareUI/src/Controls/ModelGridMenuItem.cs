/*
 * Describes a menu cell. Its properties hold the title, subtitle, images, target and selection
 * state, and SetupView binds them to an inflated cell view and applies the selection styling.
 * CellLayoutResource follows IsDoubleColumn, choosing the normal or the large cell layout. After
 * SetupView, the Title and TitleTextSize setters update the bound title view directly, while other
 * properties take effect only on the next SetupView. ApplySelectedStylingToView is virtual, so
 * subclasses can restyle selected cells.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Widget;

using AirWare.UI.Util;


using IXInterface.Constants;

using Shared.ViewModels;

namespace AirWare.UI.Controls
{
    public class ModelGridMenuItem : MenuItem
    {
        /// <summary>
        /// Title size in dip, used by SetupView and the TitleTextSize setter.
        /// </summary>
        private int _titleTextSize = 17;
        private int _cellLayoutResource = Resource.Layout.ListCellMenuItem;
        public override int CellLayoutResource { get { return _cellLayoutResource; } }

        private TextView _titleView;
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                // PostInvalidate queues a redraw, so the setter can be called from a non-UI
                // thread.
                if (_titleView != null) { _titleView.Text = value; _titleView.PostInvalidate(); }
            }
        }

        public int TitleTextSize
        {
            get { return _titleTextSize; }
            set
            {
                // Equal values are ignored, so no extra redraw is requested.
                if (_titleTextSize != value)
                {
                    _titleTextSize = value;
                    if (_titleView != null) { _titleView.SetTextSize(Android.Util.ComplexUnitType.Dip, _titleTextSize); _titleView.PostInvalidate(); }
                }
            }
        }

        /// <summary>
        /// SetupView uses this to load Image into the left image view, so it must be set before
        /// SetupView runs.
        /// </summary>
        public Context context { get; set; }
        public string SubTitle { get; set; }
        /// <summary>
        /// Decides whether the left image view is shown, not its content: values above zero or
        /// exactly -1 show it, and any other value hides it.
        /// </summary>
        public int LeftDrawable { get; set; }
        public int RightDrawable { get; set; }
        public Type TargetActivity { get; set; }
        public Action TargetFunction { get; set; }
        public int Id { get; set; }
        public bool IsSelected { get; set; }
        public string Image { get; set; } = string.Empty;
        ImageView img;
        private bool _isDoubleColumn = true;
        public bool IsDoubleColumn
        {
            get { return _isDoubleColumn; }
            set
            {
                _isDoubleColumn = value;
                // True, the default, uses ListCellMenuItem; false switches to
                // ListCellMenuLargeItem.
                if (_isDoubleColumn)
                {
                    _cellLayoutResource = Resource.Layout.ListCellMenuItem;
                }
                else
                {
                    _cellLayoutResource = Resource.Layout.ListCellMenuLargeItem;
                }
            }
        }

        public bool isDialog { get; set; }

        public MenuActivityID MenuId { get; set; }
        public override void SetupView(View view)
        {
            _titleView = view.FindViewById<TextView>(Resource.Id.CellTitle);
            _titleView.Text = Title;
            _titleView.SetTextSize(Android.Util.ComplexUnitType.Dip, _titleTextSize);

            var subtitleView = view.FindViewById<TextView>(Resource.Id.CellSubTitle);
            subtitleView.Text = SubTitle;
            // A null or empty subtitle hides its view entirely.
            subtitleView.Visibility = GetSubTitleVisibility(SubTitle);

            img = view.FindViewById<ImageView>(Resource.Id.CellLeftDrawable);
            // The image is always loaded with ModelType.Aircraft.
            Utils.LoadImage(context, img, Image, ModelType.Aircraft, false);

            ImageView rightImg = view.FindViewById<ImageView>(Resource.Id.CellRightDrawable);
            rightImg.SetImageResource(RightDrawable);

            // Runs last, after img is assigned, because the styling changes img's padding and
            // visibility.
            ApplySelectedStylingToView(view);
        }

        protected virtual void ApplySelectedStylingToView(View view)
        {
            var background = IsSelected ? Resource.Drawable.border_box_orange_unfilled : Resource.Drawable.border_box_grey_unfilled;
            var color = IsSelected ? Resource.Color.BurntOrange : Resource.Color.BorderGrey;
            view.SetBackgroundResource(background);
            var view2 = view.FindViewById<View>(Resource.Id.CellLeftPadding);
            view2.Visibility = IsSelected ? ViewStates.Visible : ViewStates.Gone;
            view2.SetBackgroundResource(color);

            // Selected cells show the orange strip and drop the image's left padding to 0.
            // Unselected cells hide the strip and pad by 2, a value SetPadding counts in pixels.
            var leftPaddingDp = IsSelected ? 0 : 2;
            SetLeftPaddingForLeftDrawable(view, leftPaddingDp);
        }

        private void SetLeftPaddingForLeftDrawable(View view, int leftPaddingDp)
        {
            img.SetPadding(leftPaddingDp, img.PaddingTop, img.PaddingRight, img.PaddingBottom);
            var visibility = LeftDrawable > 0 || LeftDrawable == -1 ? ViewStates.Visible : ViewStates.Gone;
            img.Visibility = visibility;
        }

        private ViewStates GetSubTitleVisibility(string subTitle)

        {
            if (!string.IsNullOrEmpty(subTitle))
                return ViewStates.Visible;
            else
                return ViewStates.Gone;
        }
    }
}

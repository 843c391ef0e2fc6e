/*
 * Describes one menu row and binds it to a ListCellMenuItem cell: a title, an optional subtitle, a
 * left image loaded by name and a right image resource. SetupView fills the cell and then applies
 * selected or unselected styling. That styling swaps the border, shows or hides a colored left
 * strip, and adjusts the left image's padding. The Title setter also updates the bound cell's
 * text; every other property is read only during SetupView.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Shared;
using Shared.ViewModels;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// MenuItem with Titles and Images of Enumeration ConstantIDs.
    /// </summary>
    public class MenuItemWithTitlesAndDrawables : MenuItem
    {
        /// <summary>
        /// Name passed to Utils.LoadImage for the left image; empty by default.
        /// </summary>
        public string Image { get; set; } = string.Empty;

        public override int CellLayoutResource => Resource.Layout.ListCellMenuItem;

        private TextView _titleView;
        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;

                // Before SetupView has run there is no view, so only the field changes.
                if (_titleView != null)
                {
                    _titleView.Text = value;
                    _titleView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Needed by Utils.LoadImage in SetupView.
        /// </summary>
        public Context context { get; set; }
        public string SubTitle { get; set; }
        public int LeftDrawable { get; set; }
        public int RightDrawable { get; set; }
        public Type TargetActivity { get; set; }
        public Action TargetFunction { get; set; }
        public int Id { get; set; }
        public bool IsSelected { get; set; }
        public bool isDialog { get; set; }

        //To get access to targetFunction based on the menu selection ID
        public MenuActivityID MenuId { get; set; }

        /// <summary>
        /// Set in SetupView; the styling methods use it, so they must run after it.
        /// </summary>
        private ImageView img;

        public override void SetupView(View view)
        {
            _titleView = view.FindViewById<TextView>(Resource.Id.CellTitle);
            // Reads the current Title, so a title set before binding still shows.
            _titleView.Text = Title;

            var subTitleView = view.FindViewById<TextView>(Resource.Id.CellSubTitle);
            subTitleView.Text = SubTitle;
            subTitleView.Visibility = GetSubTitleVisibility(SubTitle);

            img = view.FindViewById<ImageView>(Resource.Id.CellLeftDrawable);
            Utils.LoadImage(context, img, Image, IXInterface.Constants.ModelType._NotSet, false);

            var rightImageView = view.FindViewById<ImageView>(Resource.Id.CellRightDrawable);
            rightImageView.SetImageResource(RightDrawable);

            ApplySelectedStylingToView(view);
        }

        protected virtual void ApplySelectedStylingToView(View view)
        {
            var drawableResource =
                IsSelected ? Resource.Drawable.border_box_orange_unfilled : Resource.Drawable.border_box_grey_unfilled;
            var leftDrawableColor =
                IsSelected ? Resource.Color.BurntOrange : Resource.Color.BorderGrey;

            view.SetBackgroundResource(drawableResource);
            var leftPaddingDrawable = view.FindViewById<View>(Resource.Id.CellLeftPadding);
            leftPaddingDrawable.Visibility = IsSelected ? ViewStates.Visible : ViewStates.Gone;
            leftPaddingDrawable.SetBackgroundResource(leftDrawableColor);

            // Selected rows get no left padding and unselected rows get 2; SetPadding takes
            // pixels.
            int padding = IsSelected ? 0 : 2;
            SetLeftPaddingForLeftDrawable(view, padding);
        }

        private void SetLeftPaddingForLeftDrawable(View view, int leftPaddingDp)
        {
            img.SetPadding(leftPaddingDp, img.PaddingTop, img.PaddingRight, img.PaddingBottom);
            // LeftDrawable only controls visibility: positive ids and -1 show the image, while 0
            // and other negatives hide it. The picture itself comes from Image.
            ViewStates viewState = (LeftDrawable > 0 || LeftDrawable == -1) ?
                ViewStates.Visible : ViewStates.Gone;

            img.Visibility = viewState;
        }

        private ViewStates GetSubTitleVisibility(string subTitle)
        {
            // A null or empty subtitle is set to Gone, so it takes no space in the row.
            return string.IsNullOrEmpty(subTitle) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}

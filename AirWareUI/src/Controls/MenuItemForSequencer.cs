/*
 * Sequencer list cell that writes a number, switch text, name and right-side image into the
 * ListCellSequencerMenuItem layout. It draws an orange border when selected and a grey one
 * otherwise. Both texts fade to half opacity when SwitchText is "Inhibit".
 */
using Android.Views;
using Android.Widget;
using System;

namespace AirWare.UI.Controls
{
    public class MenuItemForSequencer : MenuItem
    {
     
        private TextView _switchText;
        private TextView _nameText;

        public override int CellLayoutResource
        {
            get { return Resource.Layout.ListCellSequencerMenuItem; }
        }

        public int Number { get; set; }
        public string SwitchText { get; set; }
        public string NameText { get; set; }
        public int RightDrawable { get; set; }
        public Type TargetActivity { get; set; }
        public int Id { get; set; }
        public bool IsSelected { get; set; }

        /// <summary>
        /// The border is applied first. The two text views are kept in fields because
        /// GreyOutValuesIfDisabled reads them after they are filled.
        /// </summary>
        public override void SetupView(View view)
        {
            ApplyColorsIfBoxIsSelected(view);

            view.FindViewById<TextView>(Resource.Id.numOneText).Text = Number.ToString();
            _switchText = view.FindViewById<TextView>(Resource.Id.switchText);
            _switchText.Text = SwitchText;
            _nameText = view.FindViewById<TextView>(Resource.Id.nameText);
            _nameText.Text = NameText;
            view.FindViewById<ImageView>(Resource.Id.CellRightDrawable).SetImageResource(RightDrawable);

            GreyOutValuesIfDisabled();
        }

        private void ApplyColorsIfBoxIsSelected(View view)
        {
            view.SetBackgroundResource(IsSelected ? Resource.Drawable.border_box_orange_unfilled : Resource.Drawable.border_box_grey_unfilled);
        }

        /// <summary>
        /// The comparison is exact, so only the string "Inhibit" with that casing dims the texts.
        /// Any other value, null included, gives full opacity.
        /// </summary>
        private void GreyOutValuesIfDisabled()
        {
           _switchText.Alpha = SwitchText == "Inhibit" ? 0.5f : 1;
           _nameText.Alpha = SwitchText == "Inhibit" ? 0.5f : 1;
        }
    }
}

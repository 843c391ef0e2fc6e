/*
 * Menu item whose selection styling fills the whole cell with a colour instead of drawing a
 * border, leaving the base padding strip and left image untouched.
 */
using AndroidX.Core.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Controls
{
    internal class ModelSwitchMenuItem : ModelGridMenuItem
    {
        protected override void ApplySelectedStylingToView(View view)
        {
            // Theme 0 uses white with dark grey text, and any other theme uses the dark colour
            // with orange text. Selected cells are burnt orange with white text.
            int bgId = Globals.Theme == 0 ? Resource.Color.White : Resource.Color.themeDark;
            int txtId = Globals.Theme == 0 ? Resource.Color.TextDarkGrey : Resource.Color.PumpkinOrange;

            int colorId = IsSelected ? Resource.Color.BurntOrange : bgId;
            view.SetBackgroundResource(colorId);

            int textColorId = IsSelected ? Resource.Color.White : txtId;
            Color textColor = new Color(ContextCompat.GetColor(view.Context, textColorId));
            view.FindViewById<TextView>(Resource.Id.CellTitle).SetTextColor(textColor);
            view.FindViewById<TextView>(Resource.Id.CellSubTitle).SetTextColor(textColor);
        }
    }
}

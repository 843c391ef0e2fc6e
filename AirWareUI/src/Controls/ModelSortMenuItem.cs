/*
 * A ModelGridMenuItem whose selected styling fills the whole cell: peacock blue with white title
 * and subtitle when selected, otherwise a theme-dependent background and text colour.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;

namespace AirWare.UI.Controls
{
    class ModelSortMenuItem : ModelGridMenuItem
    {
        protected override void ApplySelectedStylingToView(View view)
        {
            var lightlBackround = Globals.Theme == AppTheme.Light ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
            var lightTextColor = Globals.Theme == AppTheme.Light ? Resource.Color.TextDarkGrey : Resource.Color.PumpkinOrange;

            var backgroundResource = IsSelected ? Resource.Color.PeacockBlue : lightlBackround;
            view.SetBackgroundResource(backgroundResource);

            var textResource = IsSelected ? Resource.Color.White : lightTextColor;
            // ContextCompat resolves the colour resource to an ARGB int, which Color wraps for
            // SetTextColor.
            var textColor = new Color(ContextCompat.GetColor(view.Context, textResource));

            view.FindViewById<TextView>(Resource.Id.CellTitle).SetTextColor(textColor);
            view.FindViewById<TextView>(Resource.Id.CellSubTitle).SetTextColor(textColor);
        }
    }
}

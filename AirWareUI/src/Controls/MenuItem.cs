/*
 * Base for list cells: each item names the layout resource for its cell and fills an inflated view
 * of that layout.
 */
using Android.Views;

namespace AirWare.UI.Controls
{
    public abstract class MenuItem
    {
        public abstract int CellLayoutResource { get; }

        public abstract void SetupView(View view);
    }
}

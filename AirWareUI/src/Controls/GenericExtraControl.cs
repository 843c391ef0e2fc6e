/*
 * Wraps a layout resource in a ConstraintLayout by inflating it into itself when constructed, so
 * the resource's views become this control's children.
 */
using Android.Content;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;

namespace AirWare.UI.Controls
{
    internal class GenericExtraControl : ConstraintLayout
    {
        public GenericExtraControl(Context context, int screenResId) : base(context)
        {
            var inflater =(LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(screenResId, this);
        }
    }
}

/*
 * LinearLayout that inflates the FwdPgmLineControl layout into itself in its XML constructor and
 * adds no behaviour of its own.
 */
namespace AirWare.UI.Controls
{
    using Android.Content;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    public class FwdPgmLineControl : LinearLayout
    {
        public FwdPgmLineControl(Context context, IAttributeSet attrs)
          : base(context, attrs)
        {
            InflateViews(context);
        }

        private void InflateViews(Context context)
        {
            LayoutInflater vi = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            vi.Inflate(Resource.Layout.FwdPgmLineControl, this);
        }



    }
}

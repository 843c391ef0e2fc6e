using Android.Content;

namespace AirWare.UI.BaseClass
{
    /// <summary>
    /// Dialog for the busy and progress indicators and the short notices shown while a screen
    /// works; callers make it modal with SetCancelable(false).
    /// </summary>
    public class BusyDialog : AirWareDialog
    {
        public BusyDialog(Context context) : base(context)
        {
        }
    }
}

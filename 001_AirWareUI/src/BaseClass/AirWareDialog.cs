using Android.App;
using Android.Content;

namespace AirWare.UI.BaseClass
{
    /// <summary>
    /// Base of the app's pop-up dialogs: the help and QR code popups, the notices and the warning
    /// list. Callers set its layout, size and buttons themselves.
    /// </summary>
    public class AirWareDialog : Dialog
    {
        public AirWareDialog(Context context) : base(context)
        {
        }
    }
}

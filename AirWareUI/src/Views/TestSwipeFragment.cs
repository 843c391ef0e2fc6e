/*
 * Supplies a landscape fragment whose view is only the TestSwipeFragment layout, inflated with a
 * null root.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using Shared;


namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    class TestSwipeFragment : AirWareFragment
    {
        public TestSwipeFragment() { }

        public override View OnCreateView(
            LayoutInflater inflater, 
            ViewGroup container, 
            Bundle savedInstanceState)
        {
            // This screen has no behaviour beyond inflating its layout.
            View view = inflater.Inflate(Resource.Layout.TestSwipeFragment, null);

            // The view is returned without being attached; the hosting fragment manager adds it to
            // the container.
            return view;
        }
    }
}

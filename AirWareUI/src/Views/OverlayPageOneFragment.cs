/*
 * Provides the first page of the overlay permission pager: it inflates the OverlayPageOneFragment
 * layout without a parent and runs FindControls on the view before returning it.
 */
using Android.OS;
using Android.Views;
using AirWare.UI.BaseClass;

namespace AirWare.UI.Views
{
    class OverlayPageOneFragment : AirWareFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.OverlayPageOneFragment, null);

            FindControls(view);

            return view;
        }

        public void FindControls(View view)
        {
        }
    }
}

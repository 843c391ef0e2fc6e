using Android.App;
using Android.Content.PM;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Authority curves of one airplane gyro. The gyro fragment passes its 1-based gyro number
    /// and reloads the gyro when it resumes.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class GyroCurveActivity : CurveActivityBase
    {
        private IGyroAcro _viewModel;
        private uint _gyroIndex;

        protected override string GetTitle()
        {
            return Resources.GetString(Resource.String.GyroText);
        }

        protected override ICurve[] LoadViewModel()
        {
            _gyroIndex = (uint)(Intent.GetIntExtra(GyroFragment.ITEM_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL, 1) - 1);
            _viewModel = Globals.CPCache.Acro.GetGyro(_gyroIndex);
            return _viewModel.Authority;
        }

        protected override void WriteViewModel()
        {
            Globals.CPCache.Acro.SetGyro(_viewModel, _gyroIndex);
        }
    }
}

/*
 * Pushes the four VtxModel selections to Globals.ixCp as fields of group 0x97, subgroups 0x01 to
 * 0x04, each sent one below the selected value.
 */
using Android.Views;
using Android.Widget;
using IXInterface.CPComms;
using ModelLib.GenericModel;

namespace AirWare.UI.Util
{
    public class VtxUtils
    {

        public static void SetVtxParameters(VtxModel vtxModel)
        {
            var fieldData = new FieldDataX()
            {
                GroupId = 0x97,
                GroupIndex = 0,
                SubGroupIndex = 0,
            };

            fieldData.SubGroupId = 0x01;
            // The cast binds to SelectedPower before the subtraction, so the result is an int. For
            // example, a SelectedPower of 3 is sent as 2.
            Globals.ixCp.SetField<int>(fieldData, (byte)vtxModel.SelectedPower - 1 );

            fieldData.SubGroupId = 0x02;
            Globals.ixCp.SetField<int>(fieldData, (byte)vtxModel.SelectedBand - 1);

            fieldData.SubGroupId = 0x03;
            Globals.ixCp.SetField<int>(fieldData, (byte)vtxModel.SelectedChannel - 1);

            fieldData.SubGroupId = 0x04;
            Globals.ixCp.SetField<int>(fieldData, (byte)vtxModel.SelectedMode - 1);

        }
    }
}

/*
 * Supplies the selector's spinner options as numbered curves plus an Inhibit entry. The aircraft
 * type is read from Globals.CPCache each time options are requested and kept in AircraftType.
 */
using Android.Content;
using Android.Util;
using IXInterface.Constants;
using System.Collections.Generic;
using System.Linq;

namespace AirWare.UI.Controls
{
    class CurveSelectorControl : SelectorControl
    {
        public ModelType AircraftType;
        public CurveSelectorControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override Dictionary<string, int> GetSpinnerOptions()
        {
            AircraftType = Globals.CPCache.AircraftType;
            // Foil models get keys "0" to "4" with values 0 to 4 and Inhibit as 5; other types get
            // "0" to "3" with Inhibit as 4.
            if (AircraftType == ModelType.Foil)
            {
                Dictionary<string, int> options = Enumerable.Range(0, 5).ToDictionary(value => value.ToString(), value => value);
                options.Add("Inhibit", 5);
                return options;
            }
            else
            {
                Dictionary<string, int> options = Enumerable.Range(0, 4).ToDictionary(value => value.ToString(), value => value);
                options.Add("Inhibit", 4);
                return options;
            }
        }
    }
}

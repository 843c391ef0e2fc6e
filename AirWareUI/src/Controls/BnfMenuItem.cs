/*
 * Adds a string ISPMPath property to the inherited model grid menu item.
 */
using ModelLib;

namespace AirWare.UI.Controls
{
    public class BnfMenuItem : ModelGridMenuItem
    {
        public string ISPMPath { get; set; }
    }
}

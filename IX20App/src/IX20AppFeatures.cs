/*
 * Supplies IX20's fixed answers to the shared UI's feature questions through IAppFeatures. It also
 * offers a lookup from menu screens to manual pages.
 */
using ModelLib;
using System.Collections.Generic;
using System.Linq;
using IXInterface.Constants;
using AirWare.UI;
using Shared;
using Shared.ViewModels;

namespace IX20App
{
	/// <summary>
	/// Feature flags read by the shared UI. Those not set here stay false, 0 or null until
	/// assigned.
	/// </summary>
	public class IX20AppFeatures : IAppFeatures
	{
		public byte ProductCode { get; set; }
		public string ProductURL { get; set; }
		/// <summary>
		/// The channels the app gives the business rules, and the sequencers and programmable mixes
		/// of its channel processor (IX20ChanProc).
		/// </summary>
		public int MaxChannelsSupported { get; set; } = 12;
		/// <summary>
		/// Matches MaxChannelsSupported, so all 12 channels can be shown.
		/// </summary>
		public int MaxChannelsDisplayed { get; set; } = 12;
		public int NumSequencersDisplayed { get; set; } = 8;
		public int NumPMixesDisplayed { get; set; } = 24;
		/// <summary>
		/// Left at 0, so no programmable mix counts as curvable unless a caller assigns a number.
		/// </summary>
		public int NumCurvablePMixes { get; set; }
		public bool XPlusSupported { get; set; } = true;
		public bool PMixCurvePerSwitchSupported { get; set; } = true;
		public bool OtfSupported { get; set; } = true;
		public bool MultiEngineSupported { get; set; } = true;
		public bool HorizontalTrimsSupported { get; set; } = true;
		public bool MyListSupported { get; set; } = true;
		public bool MenuAutoPopulateSupported { get; set; }

		/// <summary>
		/// Of these three import and export options, only NSPM import is on.
		/// </summary>
		public bool LegacySOLLAZAExportSupported { get; set; }
		public bool iSOLLAZA_v1_ImportSupported { get; set; }
		public bool NSPM_ImportSupported { get; set; } = true;

		/// <summary>
		/// Camera, telemetry gauges, telemetry service and smart gauges stay off unless assigned;
		/// Generator stays null.
		/// </summary>
		public bool CameraSupported { get; set; }
		public string Generator { get; set; }
		public bool TelemetryGaugesSupported { get; set; }
		public bool HasTouchEvents { get; set; } = true;
		public bool TelemetryServiceSupported { get; set; }
		public bool ConfigurablePowerButtonSupported { get; set; } = true;
		public bool AdvancedModelRecoverySupported { get; set; } = true;
		public bool CanardTailTypeSupported { get; set; }
		public bool GaugeLayoutSecondRowSupported { get; set; }
		public bool SmartGaugeSupported { get; set; }
		public bool SmartDashboardSupported { get; set; }
		/// <summary>
		/// Extended flight modes, extended assigned curves, dark mode and the flap-screen options
		/// are on by default.
		/// </summary>
		public bool ExtendedFlightModesSupported { get; set; } = true;
		public bool ExtendedAssignedCurvesSupported { get; set; } = true;
		public bool DarkModeSupported { get; set; } = true;
		public bool SRXL2ThroughModufaceSupported { get; set; } = true;
		public bool ServoMode14at22Supported { get; set; } = true;
		public bool AileronSupportedOnFlapScreen { get; set; } = true;
		public bool MultiSpeedFlapsSupported { get; set; } = true;
		public bool OriginMixSupported { get; set; }
		public bool AsyncLayoutSupported { get; set; }
		public bool SmartDashboardCurvedGraphs { get; set; }
		public bool UseSAFForImportExport { get; set; }
		public bool SmartRxBatterySupported { get; set; } = true;
		public bool HelpFeatureSupported { get; set; }
		public bool CustomCategoriesSupported { get; set; } = true;
		public bool ColorQoSSupported { get; set; }
		public bool ShowWifiOnQuickSleep { get; set; }
		public bool ToggleFullScreenSupported { get; set; } = true;
		public bool BluetoothTelemetrySupported { get; set; } = true;
		public bool ComboSwitchesSupported { get; set; } = true;
		public bool BatteryAlarmUsesTimers { get; set; }
		public bool LogicalSwitchesSupported { get; set; } = true;
		public bool PreferUIBatteryPercentage { get; set; }


		/// <summary>
		/// The inputs the screens may offer: every device id (each screen lists its own).
		/// </summary>
		public DEVID[] AvailableInputs { get; set; } = System.Enum.GetValues<DEVID>().Distinct().ToArray();

        /// <summary>
        /// Starts empty, so a menu id is found only after an entry is added for it.
        /// </summary>
        private Dictionary<MenuActivityID, int> _pageNumMap = new Dictionary<MenuActivityID, int>();
        
        /// <summary>
        /// Returns the page mapped to menuId, or -1 when the map has no entry for it; for example,
        /// an id that was never added yields -1.
        /// </summary>
        public int ManualPageForFeature(MenuActivityID menuId)
        {
            int id = -1;
            if(_pageNumMap.ContainsKey(menuId))
            {
                id = _pageNumMap[menuId];
            }
            return id;
        }
	}
}

/*
 * Shows a landscape list of mixing menus for the current model and routes each tap to the matching
 * editor. RebuildMenuList reads the aircraft type and wing and tail subtypes from Globals.CPCache.
 * It adds fixed rows according to that type, then adds one row per programmable mix, each labelled
 * with its input, output and switch. A tap on a fixed row opens that row's activity. A tap on an
 * inhibited mix first opens a type chooser, and OnActivityResult resets the mix curves, writes the
 * mix back to the cache and opens the chosen editor. The list is rebuilt in OnCreate and on every
 * resume, so edits made in the editors show up when the user returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using IXInterface.Constants;
using IXInterface.Model;
using IXInterface.SupportStructs;
using AirWare.UI.Views.Adapters;

namespace AirWare.UI.Views
{
	[Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
	public class MixingListView : AirWareActivity
	{
		/// <summary>
		/// Intent extra key that the type chooser returns. Its value is compared only with
		/// NormalMix, so any other value, including a missing extra read as -1, takes the curve
		/// branch.
		/// </summary>
		public static readonly string MIX_TYPE = "MIX_TYPE";
		public static readonly int NormalMix = 0;
		public static readonly int CurveMix = 1;

		public bool DidSucceed { get; set; }

		public Exception Error { get; set; }
		/// <summary>
		/// Filled by RebuildMenuList from the cache; the Is* helpers read these properties, so they
		/// hold current values only after a rebuild.
		/// </summary>
		public Shared.WingType WingType { get; set; }
		public Shared.TailType TailType { get; set; }
		public ModelType AircraftType { get; set; }

        /// <summary>
        /// Holds the same numeric subtype values as WingType and TailType, recast to the sailplane
        /// enums; they are only consulted together with IsSail.
        /// </summary>
        public Shared.SailPlaneWingType SailWingType { get; set; }
        public Shared.SailPlaneTailType SailTailType { get; set; }

        private ListView _menuList;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Skips all layout and list setup when the splash has not been started.
			if (!Globals.IsSplashStarted) return;

			SetContentView(Resource.Layout.MixingListView);
			_menuList = FindViewById<ListView>(Resource.Id.MixingListView);

			// Rows are looked up in whichever adapter RebuildMenuList installed last, since each
			// rebuild replaces the adapter.
			_menuList.ItemClick += (sender, args) =>
				{
					var viewModel = Globals.CPCache;
					var adapter = (MenuItemAdapter)_menuList.Adapter;
					var item = (MenuItemWithTitlesAndDrawables)adapter.GetMenuItemAt(args.Position);
					// Fixed rows carry a TargetActivity, while mix rows leave it null and carry
					// the mix loop index as Id.
					if (item.TargetActivity != null)
					{
						var intent = new Intent(this, item.TargetActivity);
						StartActivity(intent);
					}
					else if (item.Id >= 0 && item.Id < viewModel.NumPMixes)
					{ // Item is Simple or Curved mix
						var index = item.Id;
						// Mix device IDs are consecutive from MIX1, so Id 2 maps to MIX1 + 2.
						var deviceId = (DEVID)(index + DEVID.MIX1);
						var viewModelSelected = viewModel.GetPMix(deviceId);

						// An inhibited input makes the user choose normal or curve first; the mix
						// index is passed as the request code so OnActivityResult can recover
						// which mix it was.
						if (viewModelSelected.AnalogId == AnalogInput.INH)
						{
							StartActivityForResult(typeof(PMixTypeSelectActivity), index);
						}
						else
						{
							// Only the first curve's ShowCurved flag decides which editor opens.
							if (viewModelSelected.Curve[0].ShowCurved)
							{
								StartCurvedActivity(deviceId);
							}
							else
							{
								StartNormalActivity(deviceId);
							}
						}
					}
				};
			RebuildMenuList();
		}

		private void StartNormalActivity(DEVID mixId)
		{
			var intent = new Intent(this, typeof(NormalMixingActivity));
			intent.PutExtra(NormalMixingActivity.MIX_ID, (int)mixId);
			StartActivity(intent);
		}

		private void StartCurvedActivity(DEVID mixId)
		{
			var intent = new Intent(this, typeof(CurveMixingActivity));
			intent.PutExtra(CurveMixingActivity.MIX_ID, (int)mixId);
			StartActivity(intent);
		}

		protected override void OnResume()
		{
			// The rebuild runs before base.OnResume so the list reflects values saved by the
			// editors.
			RebuildMenuList();
			base.OnResume();
		}

		protected void RebuildMenuList()
		{
			AircraftType = Globals.CPCache.AircraftType;
			// The cache subtypes are cast through int, so the enums keep the raw numeric values
			// from the cache.
			WingType = (Shared.WingType)(int)Globals.CPCache.SubTypeA;
			TailType = (Shared.TailType)(int)Globals.CPCache.SubTypeB;

            SailWingType = (Shared.SailPlaneWingType)WingType;
            SailTailType = (Shared.SailPlaneTailType)TailType;

            List<MenuItem> items = new List<MenuItem>();

            // Fixed rows are added in display order ahead of all mix rows; ACRO gets two of them
            // here.
            if (IsAcro())
            {
                items.Add(new MenuItemWithTitlesAndDrawables { RightDrawable = Resource.Drawable.icon_chevron, Title = Resources.GetString(Resource.String.AirWare_30234_74250), TargetActivity = typeof(RaeMixingActivity) });
            }


            if (IsAcro())
            {
                 items.Add(new MenuItemWithTitlesAndDrawables { RightDrawable = Resource.Drawable.icon_chevron, Title = Resources.GetString(Resource.String.AirWare_30233_74235), TargetActivity = typeof(AilRudMixingActivity) });
            }

            if (IsSail())
            {
                items.Add(new MenuItemWithTitlesAndDrawables { RightDrawable = Resource.Drawable.icon_chevron, Title = Resources.GetString(Resource.String.AirWare_30233_74235), TargetActivity = typeof(SailAilRudMixingActivity) });
            }

            if (IsSail() && IsFlap())
            {
                items.Add(new MenuItemWithTitlesAndDrawables { RightDrawable = Resource.Drawable.icon_chevron, Title = Resources.GetString(Resource.String.AirWare_30235_74265), TargetActivity = typeof(SailAileronFlapMixingActivity) });
            }

            // IsSail and IsAcro exclude each other, so at most one elevator-flap row is added,
            // either the sail variant or the ACRO variant.
            if (IsSail() && IsTwoPlusAilron())
            {
                items.Add(new MenuItemWithTitlesAndDrawables { RightDrawable = Resource.Drawable.icon_chevron, Title = Resources.GetString(Resource.String.AirWare_30232_74220), TargetActivity = typeof(SailEleFlpMixingActivity) });
            }
            else if (IsAcro() && showFlapMix())
            {
                items.Add(new MenuItemWithTitlesAndDrawables { RightDrawable = Resource.Drawable.icon_chevron, Title = Resources.GetString(Resource.String.AirWare_30232_74220), TargetActivity = typeof(EleFlpMixingActivity) });
            }

            if (IsSail() && IsCamberSystemEnable())
            {
                items.Add(new MenuItemWithTitlesAndDrawables { RightDrawable = Resource.Drawable.icon_chevron, Title = Resources.GetString(Resource.String.AirWare_30236_74280), TargetActivity = typeof(FlpEleMixingActivity) });
            }

            // Helicopters get both a swash plate row and a cyclic row.
            if (IsHelicopter())
            {
                items.Add(new MenuItemWithTitlesAndDrawables { RightDrawable = Resource.Drawable.icon_chevron, Title = Resources.GetString(Resource.String.AirWare_30280_74940), TargetActivity = typeof(SwashPlateMixingActivity) });
                items.Add(new MenuItemWithTitlesAndDrawables { RightDrawable = Resource.Drawable.icon_chevron, Title = Resources.GetString(Resource.String.AirWare_30237_74295), TargetActivity = typeof(CyclicMixing) });
            }

			var activeSequencerChannels = ChannelNameUtils.GetActiveSequencerChannelNames();
			var viewModel = Globals.CPCache;

			var defaultNames = ChannelNameUtils.GetDefaultChannelNames();
			// The feature limit is capped by the cache's mix count; for example, a limit of 8 with
			// 6 mixes in the cache gives 6 rows.
			var numMixesToDisplay = Globals.Features.NumPMixesDisplayed;

			if (numMixesToDisplay > viewModel.NumPMixes)
				numMixesToDisplay = viewModel.NumPMixes;

			for (int i = 0; i < numMixesToDisplay; i++)
			{
				var deviceId = (DEVID)(i + DEVID.MIX1); 
				var mix = viewModel.GetPMix(deviceId);
				// A null mix adds no row, so row positions can diverge from mix indexes; the click
				// handler uses item.Id rather than the position for this reason.
				if (mix != null)
				{
					// Each name stays INH when no table entry matches.
					string inputName = "INH"; 
					string outputName = "INH";

					GuiMixTable.TableEntry entry = GuiMixTable.GetEntryForInputId(mix.AnalogId);
					if (entry != null)
					{
						inputName = ChannelNameUtils.GetDefaultShortName(Resources, entry.Name);
					}

					entry = GuiMixTable.GetEntryForOutputId(mix.OutChan);
					if (entry != null)
					{
						// An output equal to ChName.Input uses the table entry name; any other
						// output is treated as an offset from CH1 into the default channel names.
						if ((ChName)mix.OutChan == ChName.Input)
						{
							outputName = ChannelNameUtils.GetDefaultShortName(Resources, entry.Name);
						}
						else
						{
							// Past the tb of fixed outputs, this must refer to some channel name
							byte index = (byte)((ChName)mix.OutChan - ChName.CH1);
							// Only offsets inside the default name list produce a channel name;
							// any other offset leaves the output as INH.
							if (index >= 0 && index < defaultNames.Count())
							{
								var ch = defaultNames[index];
								outputName = ChannelNameUtils.GetDefaultShortName(Resources, ch);
								// An output channel that an active sequencer drives is shown as
								// INH.
								if (activeSequencerChannels.Contains(outputName))
									outputName = "INH";
							}
						}
					}

					var switchName = SwitchNameUtils.GetFullName(Resources, mix.ConditionId);
					var mixName = MixUtils.GetMixName(mix, deviceId);

					// Label format is "<mix>: <input> > <output> : <switch>".
					string fullName = mixName + ": " + inputName + " > " + outputName + " : " + switchName;
					items.Add(new MenuItemWithTitlesAndDrawables { RightDrawable = Resource.Drawable.icon_chevron, Title = fullName, Id = i });
				}
			}

			_menuList.Adapter = new MenuItemAdapter(this, items);
		}

        /// <summary>
        /// Uses the same four wing types as IsCamberSystemEnable; it selects the sailplane
        /// elevator-flap row.
        /// </summary>
        private bool IsTwoPlusAilron()
        {
            return SailWingType == Shared.SailPlaneWingType.TWO_PLUS_AILRON
                || SailWingType == Shared.SailPlaneWingType.FIVE_PLUS_AILRON
                || SailWingType == Shared.SailPlaneWingType.SIX_PLUS_AILRON
                || SailWingType == Shared.SailPlaneWingType.SEVEN_PLUS_AILRON;
        }

        /// <summary>
        /// Only the six- and seven-servo sail wings gain the aileron-flap row.
        /// </summary>
        private bool IsFlap()
        {
            return SailWingType == Shared.SailPlaneWingType.SIX_PLUS_AILRON
                || SailWingType == Shared.SailPlaneWingType.SEVEN_PLUS_AILRON;
        }

        /// <summary>
        /// The ACRO wing types that include flaps; these show the ACRO elevator-flap row.
        /// </summary>
        private bool showFlapMix()
        {
            return WingType == Shared.WingType.WING_A1_2FLAP
                || WingType == Shared.WingType.WING_A1_2AIL_2FLAP
                || WingType == Shared.WingType.WING_A1_4AIL_2FLAP
                || WingType == Shared.WingType.WING_A1_2AIL_4FLAP
                || WingType == Shared.WingType.WING_A1_4AIL_4FLAP
                || WingType == Shared.WingType.WING_A1_2AIL_4FLAP_CH8
                || WingType == Shared.WingType.WING_A1_2AIL_4FLAP_CH9
                || WingType == Shared.WingType.WING_A1_EXT_2AIL_4FLAP
                || WingType == Shared.WingType.WING_A1_EXT_4AIL_4FLAP;
        }

        private bool IsHelicopter()
        {
            return AircraftType == ModelType.HELI;
        }
        private bool IsSail()
        {
            return AircraftType == ModelType.SAIL;
        }
        private bool IsAcro()
        {
            return AircraftType == ModelType.ACRO;
        }

        private bool IsCamberSystemEnable()
        {
            return SailWingType == Shared.SailPlaneWingType.TWO_PLUS_AILRON
                || SailWingType == Shared.SailPlaneWingType.FIVE_PLUS_AILRON
                || SailWingType == Shared.SailPlaneWingType.SIX_PLUS_AILRON
                || SailWingType == Shared.SailPlaneWingType.SEVEN_PLUS_AILRON;
        }

        /// <summary>
        /// The only activity started for a result here is the type chooser, so a result of Ok with
        /// data always refers to the mix whose index is the request code.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			if (resultCode == Result.Ok && data != null)
			{
				var index = requestCode;  // Coming from the type chooser so request code is the row index
				var mixId = (DEVID)(index + DEVID.MIX1);

				var type = data.GetIntExtra(MIX_TYPE, -1);
				var viewModel = GetViewModelForChannel(mixId);
				var curve = MixUtils.DefaultMixCurve();

				// When curves are kept per switch, every switch's curve is reset to the default;
				// otherwise only the first curve is reset.
				if (Globals.Features.PMixCurvePerSwitchSupported)
                {
					for(int i = 0; i < viewModel.Curve.Length; i++)
                    {
						viewModel.Curve[i].FromSupportCurve(curve);
					}
                }
                else
                {
					viewModel.Curve[0].FromSupportCurve(curve);
				}

				// The normal branch writes the reset curves and leaves every ShowCurved flag as it
				// is.
				if (type == NormalMix)
				{
					WriteViewModel(viewModel, mixId);
					StartNormalActivity(mixId);
				}
				else
				{
					// Marks every per-switch curve as curved, or only the first when per-switch
					// curves are not supported, so the next tap on this row opens the curve
					// editor.
					if (Globals.Features.PMixCurvePerSwitchSupported)
					{
						int numSwitches = viewModel.Curve.Count();

						for(int i = 0; i < numSwitches; i++)
                        {
							if (!viewModel.Curve[i].ShowCurved)
                            {
								viewModel.Curve[i].ShowCurved = true;
							}
                        }
                    }
                    else
                    {
                        viewModel.Curve[0].ShowCurved = true;
                    }
					
					// The mix is written before the editor starts so the cache already holds the
					// reset curves.
					WriteViewModel(viewModel, mixId);
					StartCurvedActivity(mixId);
				}
			}
		}

		/// <summary>
		/// Thin wrapper around the cache read; the mix is edited in place and then stored again
		/// through WriteViewModel.
		/// </summary>
		private IPMix GetViewModelForChannel(DEVID mixId)
		{
			return Globals.CPCache.GetPMix(mixId);
		}

		private void WriteViewModel(IPMix viewModel, DEVID mixId)
		{
			Globals.CPCache.SetPMix(viewModel, mixId);
		}
	}
}

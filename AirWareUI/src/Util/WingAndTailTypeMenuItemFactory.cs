/*
 * Builds the picker entries for wing and tail layouts. Each ImageGridMenuItem pairs a localized
 * label from the given Resources with a drawable, and carries the chosen layout as a byte-cast
 * enum in Value. Plain wings and tails use WingType and TailType, while sailplanes use
 * SailPlaneWingType and SailPlaneTailType. GetTailTypes swaps two tail images when the wing is an
 * elevon type. Every call builds new objects, so callers may modify the result.
 */
using System.Collections.Generic;

using AirWare.UI.Controls;

using Shared;

using static AirWare.UI.Resource.String;

namespace AirWare.UI.Util
{
	internal static class WingAndTailTypeMenuItemFactory
	{
		/// <summary>
		/// Returns eleven wing choices. Array position is only the display order; the layout to
		/// store is read from Value. Casting to byte keeps the low 8 bits of each enum value.
		/// </summary>
		public static ImageGridMenuItem[] GetWingTypes( Android.Content.Res.Resources resources )
		{
			return new ImageGridMenuItem[]
			{
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_18406_19113 ), ImageResourceId = Resource.Drawable.wing_normal,
					Value = (byte)WingType.Normal
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_3699_12255 ), ImageResourceId = Resource.Drawable.wing_dualaileron,
					Value = (byte)WingType.DualAileron
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_3700_12256 ), ImageResourceId = Resource.Drawable.wing_flaperon,
					Value = (byte)WingType.Flaperon
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_3701_12257 ), ImageResourceId = Resource.Drawable.wing_1_ail_1_flap,
					Value = (byte)WingType.OneAileronOneFlap
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_18939_21107 ), ImageResourceId = Resource.Drawable.wing_1_ail_2_flap,
					Value = (byte)WingType.OneAileronTwoFlaps
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_3703_12259 ), ImageResourceId = Resource.Drawable.wing_2_ail_1_flap,
					Value = (byte)WingType.TwoAileronOneFlap
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_17438_15479 ), ImageResourceId = Resource.Drawable.wing_2_ail_2_flap,
					Value = (byte)WingType.TwoAileronTwoFlaps
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_18056_17416 ), ImageResourceId = Resource.Drawable.wing_elevon,
					Value = (byte)WingType.Elevon
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_20278_24774 ), ImageResourceId = Resource.Drawable.wing_elevon_b,
					Value = (byte)WingType.ElevonB
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_21799_27939 ), ImageResourceId = Resource.Drawable.wing_4_aileron,
					Value = (byte)WingType.FourAileron
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_22834_30909 ), ImageResourceId = Resource.Drawable.wing_6_aileron,
					Value = (byte)WingType.SixAileronOneFlap
				},
			};
		}

		/// <summary>
		/// Values here are SailPlaneWingType, so a Value from this list must not be read as a WingType
		/// even where the label matches.
		/// </summary>
		public static ImageGridMenuItem[] GetSailWingTypes( Android.Content.Res.Resources resources )
		{
			// Returns five sailplane wings. Three labels reuse the strings used for DualAileron,
			// TwoAileronOneFlap and TwoAileronTwoFlaps in GetWingTypes, but pair them with
			// sailplane images.
			return new ImageGridMenuItem[]
			{
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_30550_78990 ), ImageResourceId = Resource.Drawable.wing_1_servo,
					Value = (byte)SailPlaneWingType.Servo
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_3699_12255 ), ImageResourceId = Resource.Drawable.sail_wing_2_aileron,
					Value = (byte)SailPlaneWingType.DualAil
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_3703_12259 ), ImageResourceId = Resource.Drawable.sail_wing_2_ail_1_flap,
					Value = (byte)SailPlaneWingType.TwoAilOneFlap
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_17438_15479 ), ImageResourceId = Resource.Drawable.sail_wing_2_ail_2_flap,
					Value = (byte)SailPlaneWingType.TwoAilTwoFlap
				},
				new ImageGridMenuItem()
				{
					Name = resources.GetString( AirWare_17439_15484 ), ImageResourceId = Resource.Drawable.sail_wing_4_ail_2_flap,
					Value = (byte)SailPlaneWingType.FourAilTwoFlap
				},
			};
		}

		/// <summary>
		/// Values are SailPlaneTailType, not TailType, although the labels for normal, both V-tails and
		/// dual elevator match GetTailTypes.
		/// </summary>
		public static ImageGridMenuItem[] GetSailTailTypes( Android.Content.Res.Resources Resources )
		{
			// Returns four sailplane tails. Unlike GetTailTypes, no image depends on the wing
			// type, and there is no canard or taileron entry.
			return new ImageGridMenuItem[]
			{
				new ImageGridMenuItem()
				{
					Name = Resources.GetString( AirWare_18406_19113 ), ImageResourceId = Resource.Drawable.sail_tail_normal,
					Value = (byte)SailPlaneTailType.Normal
				},
				new ImageGridMenuItem()
				{
					Name = Resources.GetString( AirWare_3705_12261 ), ImageResourceId = Resource.Drawable.sail_tail_vtail_a,
					Value = (byte)SailPlaneTailType.VTail
				},
				new ImageGridMenuItem()
				{
					Name = Resources.GetString( AirWare_20919_26534 ), ImageResourceId = Resource.Drawable.sail_tail_vtail_b,
					Value = (byte)SailPlaneTailType.VTailB
				},
				new ImageGridMenuItem()
				{
					Name = Resources.GetString( AirWare_3706_12262 ), ImageResourceId = Resource.Drawable.sail_tail_dualelevator,
					Value = (byte)SailPlaneTailType.DualEle
				},
			};
		}

		/// <summary>
		/// Returns twelve tail choices for a powered model, where wingType affects only images. For
		/// Elevon or ElevonB, the Normal and DualRudderOneElevator entries show elevon-specific
		/// drawables, while every label and Value stay the same. For example, passing
		/// WingType.Elevon gives a first entry with tail_elevon_normal but still Value
		/// (byte)TailType.Normal.
		/// </summary>
		public static ImageGridMenuItem[] GetTailTypes( Android.Content.Res.Resources Resources, WingType wingType )
		{
			// A list is filled step by step so an entry can be adjusted before it is added.
			var tails = new List<ImageGridMenuItem>();

			// tailItem is reassigned to a new object for each entry, so changing it after Add
			// never touches an entry already in the list.
			var tailItem = new ImageGridMenuItem()
			{
				Name = Resources.GetString( AirWare_18406_19113 ), ImageResourceId = Resource.Drawable.tail_normal,
				Value = (byte)TailType.Normal
			};

			// Only the image changes here; Name and Value remain those of a normal tail.
			if ( wingType == WingType.Elevon || wingType == WingType.ElevonB )
			{
				tailItem.ImageResourceId = Resource.Drawable.tail_elevon_normal;
			}

			tails.Add( tailItem );

			// VTailOne and VTailTwo use the tail_vtail_a and tail_vtail_b images respectively.
			tailItem = new ImageGridMenuItem()
			{
				Name = Resources.GetString( AirWare_3705_12261 ), ImageResourceId = Resource.Drawable.tail_vtail_a,
				Value = (byte)TailType.VTailOne
			};
			tails.Add( tailItem );

			tailItem = new ImageGridMenuItem()
			{
				Name = Resources.GetString( AirWare_20919_26534 ), ImageResourceId = Resource.Drawable.tail_vtail_b,
				Value = (byte)TailType.VTailTwo
			};
			tails.Add( tailItem );


			// Order here is display order only; DualElevatorDualRudder appears ahead of
			// DualElevator.
			tailItem = new ImageGridMenuItem()
			{
				Name = Resources.GetString( AirWare_7319_12264 ), ImageResourceId = Resource.Drawable.dual_ele_dual_rud,
				Value = (byte)TailType.DualElevatorDualRudder
			};
			tails.Add( tailItem );

			tailItem = new ImageGridMenuItem()
			{
				Name = Resources.GetString( AirWare_3706_12262 ), ImageResourceId = Resource.Drawable.tail_dualelevator,
				Value = (byte)TailType.DualElevator
			};
			tails.Add( tailItem );


			tailItem = new ImageGridMenuItem()
			{
				Name = Resources.GetString( AirWare_6798_12263 ), ImageResourceId = Resource.Drawable.tail_dual_rudder_one_elevator,
				Value = (byte)TailType.DualRudderOneElevator
			};
			// Same elevon check as for the normal tail. This entry and that one are the only ones
			// whose image depends on wingType.
			if ( wingType == WingType.Elevon || wingType == WingType.ElevonB )
			{
				tailItem.ImageResourceId = Resource.Drawable.tail_elevon_dual_rud;
			}
			tails.Add( tailItem );

			// Canard entries use fixed images regardless of wingType.
			tailItem = new ImageGridMenuItem()
			{
				Name = Resources.GetString( AirWare_22832_30899 ), ImageResourceId = Resource.Drawable.tail_canard_one_rudder,
				Value = (byte)TailType.CanardOneRudder
			};
			tails.Add( tailItem );

			tailItem = new ImageGridMenuItem()
			{
				Name = Resources.GetString( AirWare_22833_30904 ), ImageResourceId = Resource.Drawable.tail_canard_dual_rudder,
				Value = (byte)TailType.CanardDualRudder
			};
			tails.Add( tailItem );

			// The four taileron entries name their labels through Resource.String directly, rather
			// than the statically imported constants used above. Both refer to the same generated
			// resource class.
			tailItem = new ImageGridMenuItem()
			{
				Name = Resources.GetString( Resource.String.Taileron ),
				ImageResourceId = Resource.Drawable.tail_tailron_a,
				Value = (byte)TailType.TailerionOne
			};
			tails.Add( tailItem );


			tailItem = new ImageGridMenuItem()
			{
				Name = Resources.GetString( Resource.String.TaileronB ),
				ImageResourceId = Resource.Drawable.tail_tailron_b,
				Value = (byte)TailType.TailerionTwo
			};
			tails.Add( tailItem );

			tailItem = new ImageGridMenuItem()
			{
				Name = Resources.GetString( Resource.String.TaileronTwoRud ),
				ImageResourceId = Resource.Drawable.tail_tailron_a_dual_rudder,
				Value = (byte)TailType.TailerionOneDualRudder
			};
			tails.Add( tailItem );

			tailItem = new ImageGridMenuItem()
			{
				Name = Resources.GetString( Resource.String.TaileronBTwoRud ),
				ImageResourceId = Resource.Drawable.tail_tailron_b_dual_rudder,
				Value = (byte)TailType.TailerionTwoDualRudder
			};
			tails.Add( tailItem );

			// Copies the list into a fresh array on every call.
			return tails.ToArray();
		}
	}
}

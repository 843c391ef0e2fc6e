/*
 * Describes a versioned catalog of named groups, each holding items that pair an image name and a
 * display name with an ISPMPath. Copy and GroupItems hand out deep copies, so callers can edit
 * what they get without changing the stored catalog. InitStuff replaces the groups with a fixed
 * three-group sample.
 */
using System;


using System.Collections.Generic;
using Android.OS;
using System.IO.Compression;
using Java.IO;
using Newtonsoft.Json;


namespace AirWare.UI.Util.BNF
{
	public class BnfConfig
	{
		public const int CurrentVersion = 1;

		public int Version { get; set; }
		public Group[] Groups { get; set; }

		/// <summary>
		/// Json.NET builds instances through this constructor and then assigns properties, so JSON
		/// that lacks a Version field ends up with CurrentVersion, here 1.
		/// </summary>
		public BnfConfig()
		{
			Version = CurrentVersion;
		}
		/// <summary>
		/// Makes a deep copy: every Group, and through Group.Copy every Item, is duplicated. Groups
		/// must be non-null or the loop throws.
		/// </summary>
		public BnfConfig Copy()
		{		 
			BnfConfig newMe = new BnfConfig();
			newMe.Version = Version;

			List<Group> grps = new List<Group>();
			foreach( Group g in Groups )
				grps.Add( g.Copy() );

			newMe.Groups = grps.ToArray();
			return newMe;
		}

		/// <summary>
		/// Returns copies of the items of the first group whose Name equals grpName exactly,
		/// case-sensitive. An unmatched name gives an empty list, and later groups with the same
		/// name are never read.
		/// </summary>
		public IEnumerable<Item> GroupItems( string grpName )
		{
			List<Item> items = new List<Item>();

			foreach( Group g in Groups )
			{
				if( g.Name.Equals( grpName ) )
				{
					foreach( Item x in g.Items )
						items.Add( x.Copy() );

					break;
				}
			}
			return items;
		}

		/// <summary>
		/// Replaces Groups with three fixed groups of 3, 2 and 4 items. All items share the image
		/// model_1, and each path is formed as group/item.ispm.
		/// </summary>
		public void InitStuff()
		{
			this.Groups = new BnfConfig.Group[3];
			this.Groups[0] = new BnfConfig.Group();
			this.Groups[0].Name = "Blade";
			this.Groups[0].Items = new BnfConfig.Item[3];
			this.Groups[0].Items[0] = new BnfConfig.Item() { Image = "model_1", Name = "Item1", ISPMPath = "Blade/Item1.ispm" };
			this.Groups[0].Items[1] = new BnfConfig.Item() { Image = "model_1", Name = "Item2", ISPMPath = "Blade/Item2.ispm" };
			this.Groups[0].Items[2] = new BnfConfig.Item() { Image = "model_1", Name = "Item3", ISPMPath = "Blade/Item3.ispm" };
			this.Groups[1] = new BnfConfig.Group();
			this.Groups[1].Name = "Dratevia";
			this.Groups[1].Items = new BnfConfig.Item[2];
			this.Groups[1].Items[0] = new BnfConfig.Item() { Image = "model_1", Name = "Item1", ISPMPath = "Dratevia/Item1.ispm" };
			this.Groups[1].Items[1] = new BnfConfig.Item() { Image = "model_1", Name = "Item2", ISPMPath = "Dratevia/Item2.ispm" };
			this.Groups[2] = new BnfConfig.Group();
			this.Groups[2].Name = "Alvolio";
			this.Groups[2].Items = new BnfConfig.Item[4];
			this.Groups[2].Items[0] = new BnfConfig.Item() { Image = "model_1", Name = "Item1", ISPMPath = "Alvolio/Item1.ispm" };
			this.Groups[2].Items[1] = new BnfConfig.Item() { Image = "model_1", Name = "Item2", ISPMPath = "Alvolio/Item2.ispm" };
			this.Groups[2].Items[2] = new BnfConfig.Item() { Image = "model_1", Name = "Item3", ISPMPath = "Alvolio/Item3.ispm" };
			this.Groups[2].Items[3] = new BnfConfig.Item() { Image = "model_1", Name = "Item4", ISPMPath = "Alvolio/Item4.ispm" };
		}

		public class Group
		{
			public string Name { get; set; }
			public Item[] Items { get; set; }

			public Group Copy()
			{
				Group newMe = new Group();
				newMe.Name = this.Name;

				List<Item> itmList = new List<Item>();
				foreach( Item itm in Items )
					itmList.Add( itm.Copy() );

				newMe.Items = itmList.ToArray();
				return newMe;
			}
		}

		public class Item
		{
			public string Image { get; set; }
			public string Name { get; set; }
			public string ISPMPath { get; set; }

			public Item Copy()
            {
				return new Item() { Image = this.Image, Name = this.Name, ISPMPath = this.ISPMPath };
			}

		}
	}
}

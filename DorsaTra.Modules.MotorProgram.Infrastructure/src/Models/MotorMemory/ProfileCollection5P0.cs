/*
 * Holds six blower profiles plus shared settings: a select-field mode, a heat-pump run mode for
 * each run phase and a slew rate for each mode. It saves and loads them as an XML file whose
 * values pass through UserMemory.Encode and Decode. The constructor seeds every dictionary key, so
 * the keyed getters work right after construction, and a later load overwrites only what the file
 * contains. SaveData wraps GetXml in a motorProfileCollection root that also carries the product
 * type. The file overload of LoadData reverses this and hands the profiles node to the node
 * overload, which dispatches to the private loaders.
 */
using System;
using System.Xml;
using DorsaTra.Common;
using DorsaTra.Utilities.Miscellaneous.Helpers;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
	public class ProfileCollection5P0 : ProfileCollection
	{
		/// <summary>
		/// Stays Cool until a file or a caller sets it, and is saved as the selectFieldMode
		/// element.
		/// </summary>
		private FunctionMode _profileSelectFieldMode = FunctionMode.Cool;
		/// <summary>
		/// Holds one entry per run phase; the constructor adds the keys once, and after that the
		/// setter only replaces values.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<Profile.ProfileRun, Profile.ProfileHeatPumpRunMode> _hpRunModes = new System.Collections.Generic.Dictionary<Profile.ProfileRun, Profile.ProfileHeatPumpRunMode>();
		private readonly System.Collections.Generic.Dictionary<Profile.ProfileSlewRateMode, SlewRate> _slewRates = new System.Collections.Generic.Dictionary<Profile.ProfileSlewRateMode, SlewRate>();

		public ProfileCollection5P0()
		{
			InitializeProfiles();
			InitializeSlewRates();
			InitializeHpRunModes();
		}

		/// <summary>
		/// Virtual so a derived collection can lay out its own profiles; Clone and the loader
		/// address profiles by position, so the order of these calls fixes which profile each index
		/// means.
		/// </summary>
		protected virtual void InitializeProfiles()
		{
			Add(new Profile5P0("A", Profile.ProfileMode.CoolHeatPump));
			Add(new Profile5P0("B", Profile.ProfileMode.CoolHeatPump));
			Add(new Profile5P0("C", Profile.ProfileMode.CoolHeatPump));
			Add(new Profile5P0("D", Profile.ProfileMode.CoolHeatPump));
			Add(new Profile5P0("E", Profile.ProfileMode.Heat));
			Add(new Profile5P0("F", Profile.ProfileMode.Emergency));
		}

		/// <summary>
		/// Every slew-rate mode starts at S0; a key missing here would make SlewRates throw
		/// KeyNotFoundException and make Clone fail.
		/// </summary>
		protected void InitializeSlewRates()
		{
			_slewRates.Add(Profile.ProfileSlewRateMode.Cool, SlewRate.S0);
			_slewRates.Add(Profile.ProfileSlewRateMode.Emergency, SlewRate.S0);
			_slewRates.Add(Profile.ProfileSlewRateMode.Heat, SlewRate.S0);
			_slewRates.Add(Profile.ProfileSlewRateMode.HeatPump, SlewRate.S0);
			_slewRates.Add(Profile.ProfileSlewRateMode.Off, SlewRate.S0);
		}

		protected void InitializeHpRunModes()
		{
			// All three run phases start as SameAsCool.
			_hpRunModes.Add(Profile.ProfileRun.PreRun, Profile.ProfileHeatPumpRunMode.SameAsCool);
			_hpRunModes.Add(Profile.ProfileRun.ShortRun, Profile.ProfileHeatPumpRunMode.SameAsCool);
			_hpRunModes.Add(Profile.ProfileRun.OffDelay, Profile.ProfileHeatPumpRunMode.SameAsCool);
		}

		public override object Clone()
		{
			// The new collection already has its default profiles and keys from its constructor,
			// so the copy only overwrites values and never adds entries.
			var profileCollection = new ProfileCollection5P0();

			profileCollection.HeatPumpRunMode(Profile.ProfileRun.PreRun, HeatPumpRunMode(Profile.ProfileRun.PreRun));
			profileCollection.HeatPumpRunMode(Profile.ProfileRun.ShortRun, HeatPumpRunMode(Profile.ProfileRun.ShortRun));
			profileCollection.HeatPumpRunMode(Profile.ProfileRun.OffDelay, HeatPumpRunMode(Profile.ProfileRun.OffDelay));
			profileCollection.ProfileSelectFieldMode = ProfileSelectFieldMode;

			profileCollection.SlewRates(Profile.ProfileSlewRateMode.Cool, SlewRates(Profile.ProfileSlewRateMode.Cool));
			profileCollection.SlewRates(Profile.ProfileSlewRateMode.Emergency, SlewRates(Profile.ProfileSlewRateMode.Emergency));
			profileCollection.SlewRates(Profile.ProfileSlewRateMode.Heat, SlewRates(Profile.ProfileSlewRateMode.Heat));
			profileCollection.SlewRates(Profile.ProfileSlewRateMode.HeatPump, SlewRates(Profile.ProfileSlewRateMode.HeatPump));
			profileCollection.SlewRates(Profile.ProfileSlewRateMode.Off, SlewRates(Profile.ProfileSlewRateMode.Off));


			// Walks profile types from A while the numeric value is at most 5, copying each
			// profile's name, its mode, and the time and demand of its three runs, matched by
			// index.
			for (var i = Profile.ProfileType.A; (int)i <= 5; i++)
			{
				profileCollection[(int)i].Name = this[(int)i].Name;
				profileCollection[(int)i].Mode = this[(int)i].Mode;

				profileCollection[(int)i].Run(Profile.ProfileRun.PreRun).Time = this[(int)i].Run(Profile.ProfileRun.PreRun).Time;
				profileCollection[(int)i].Run(Profile.ProfileRun.PreRun).Demand = this[(int)i].Run(Profile.ProfileRun.PreRun).Demand;

				profileCollection[(int)i].Run(Profile.ProfileRun.ShortRun).Time = this[(int)i].Run(Profile.ProfileRun.ShortRun).Time;
				profileCollection[(int)i].Run(Profile.ProfileRun.ShortRun).Demand = this[(int)i].Run(Profile.ProfileRun.ShortRun).Demand;

				profileCollection[(int)i].Run(Profile.ProfileRun.OffDelay).Time = this[(int)i].Run(Profile.ProfileRun.OffDelay).Time;
				profileCollection[(int)i].Run(Profile.ProfileRun.OffDelay).Demand = this[(int)i].Run(Profile.ProfileRun.OffDelay).Demand;
			}

			return profileCollection;
		}

		public override string GetXml(short indentSpaces = 0)
		{
			var xmlBuilder = new XmlBuilder(string.Empty, indentSpaces);
			xmlBuilder.AppendXmlOpenElement("profiles");
			// Every value goes through UserMemory.Encode while element names stay plain, so the
			// loader can match them by name.
			xmlBuilder.AppendXmlElement("selectFieldMode", UserMemory.Encode(ProfileSelectFieldMode.ToString()));

			xmlBuilder.AppendXmlOpenElement("heatPumpRunMode");
			// Element names come from the run enum's names, such as PreRun, which LoadHpRunModes
			// matches after lowercasing.
			var hpRunModeEnumerator = _hpRunModes.GetEnumerator();
			while (hpRunModeEnumerator.MoveNext())
			{
				xmlBuilder.AppendXmlElement(hpRunModeEnumerator.Current.Key.ToString(), UserMemory.Encode(hpRunModeEnumerator.Current.Value.ToString()));
			}

			xmlBuilder.AppendXmlCloseElement("heatPumpRunMode");

			xmlBuilder.AppendXmlOpenElement("slewRates");
			xmlBuilder.AppendXmlElement(Profile.ProfileSlewRateMode.Cool.ToString(), UserMemory.Encode(SlewRates(Profile.ProfileSlewRateMode.Cool).ToString()));
			xmlBuilder.AppendXmlElement(Profile.ProfileSlewRateMode.Emergency.ToString(), UserMemory.Encode(SlewRates(Profile.ProfileSlewRateMode.Emergency).ToString()));
			xmlBuilder.AppendXmlElement(Profile.ProfileSlewRateMode.Heat.ToString(), UserMemory.Encode(SlewRates(Profile.ProfileSlewRateMode.Heat).ToString()));
			xmlBuilder.AppendXmlElement(Profile.ProfileSlewRateMode.HeatPump.ToString(), UserMemory.Encode(SlewRates(Profile.ProfileSlewRateMode.HeatPump).ToString()));
			xmlBuilder.AppendXmlElement(Profile.ProfileSlewRateMode.Off.ToString(), UserMemory.Encode(SlewRates(Profile.ProfileSlewRateMode.Off).ToString()));
			xmlBuilder.AppendXmlCloseElement("slewRates");

			// Each profile writes its own element at the builder's current indent, in collection
			// order, which is the order the loader reads them back in.
			foreach (Profile profile in this)
			{
				xmlBuilder.AppendPlainText(profile.GetXml(indentSpaces: xmlBuilder.Indent));
			}

			xmlBuilder.AppendXmlCloseElement("profiles");

			return xmlBuilder.XmlString;
		}

		public override bool LoadData(string pathAndFileName)
		{
			//Add anything missing ProfileFileType
			if (!pathAndFileName.EndsWith("." + Profile.ProfileFileType))
			{
				pathAndFileName = pathAndFileName + "." + Profile.ProfileFileType;
			}

			//Create XmlDocument just to get data
			var xRead = new XmlDocument();
			// The file must exist and be well-formed XML; XmlDocument.Load throws otherwise, and
			// nothing here catches the exception.
			xRead.Load(pathAndFileName);
			var rootElement = xRead.DocumentElement;

			// Becomes true only if a motorProductType element decodes to melvavel_5_0 or to the
			// name SaveData writes, compared case-insensitively; the profiles node is loaded
			// whatever the product type, so a
			// false result does not mean the collection was left unchanged.
			var productTypeSet = false;
			//Loop through root nodes
			foreach (XmlNode n in rootElement.ChildNodes)
			{
				switch (n.Name.ToLower())
				{
					case "motorproducttype":
						var productType = UserMemory.Decode(n.InnerText).ToLower();
						if (productType == "melvavel_5_0" || productType == ProductTypes.Melvavel50.ToString().ToLower())
						{
							productTypeSet = true;
						}
						break;
					case "profiles":
						LoadData(n);
						break;
				}
			}
			return productTypeSet;
		}

		public override bool LoadData(XmlNode profiles)
		{
			// Counts profile elements so that the n-th one is loaded into the profile at index n;
			// unknown elements are skipped and nothing is reset first, so settings missing from
			// the file keep their current values.
			short i = 0;
			foreach (XmlNode n in profiles.ChildNodes)
			{
				switch (n.Name.ToLower())
				{
					case "selectfieldmode":
						ProfileSelectFieldMode = Profile.GetProfileSelectFieldMode(UserMemory.Decode(n.InnerText));
						break;
					case "heatpumprunmode":
						LoadHpRunModes(n);
						break;
					case "slewrates":
						LoadSlewRates(n);
						break;
					case "profile":
						((Profile5P0)this[i]).LoadData(n, true);
						i += 1;
						break;
				}
			}

			return true;
		}

		public override void SaveData(string pathAndFileName)
		{
			try
			{
				//First create our final string
				var xmlBuilder = new XmlBuilder(string.Empty, 0);

				//First add anything missing ProfileFileType
				if (!pathAndFileName.EndsWith("." + Profile.ProfileFileType))
				{
					pathAndFileName = pathAndFileName + "." + Profile.ProfileFileType;
				}

				//Create our StreamWriter
				var fileWriter = new System.IO.StreamWriter(pathAndFileName);

				// The declaration and root element are written here by hand, and the nested GetXml
				// call uses indent 0.
				xmlBuilder.AppendPlainText("<?xml version=\"1.0\"?>");
				xmlBuilder.AppendLine();
				xmlBuilder.AppendXmlOpenElement("motorProfileCollection");
				xmlBuilder.AppendXmlElement("motorProductType", UserMemory.Encode(ProductTypes.Melvavel50.ToString()));
				xmlBuilder.AppendPlainText(GetXml());
				xmlBuilder.AppendXmlCloseElement("motorProfileCollection");

				//Finally, write and close
				fileWriter.Write(xmlBuilder);
				fileWriter.Close();
			}
			catch (Exception ex)
			{
				// Any failure, including a failure to open the file, is rethrown as a plain
				// Exception whose message carries the original message and stack trace; the
				// original is not attached as the inner exception.
				throw new Exception("Save failed. " + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
			}
		}

		public override FunctionMode ProfileSelectFieldMode
		{
			get { return _profileSelectFieldMode; }
			set { _profileSelectFieldMode = value; }
		}

		public override Profile.ProfileHeatPumpRunMode HeatPumpRunMode(Profile.ProfileRun run)
		{
			// Throws KeyNotFoundException for a run value the constructor did not seed.
			return _hpRunModes[run];
		}

		public override void HeatPumpRunMode(Profile.ProfileRun run, Profile.ProfileHeatPumpRunMode value)
		{
			// Indexer assignment replaces the value, or adds a new key if the run was not seeded.
			_hpRunModes[run] = value;
		}

		public override SlewRate SlewRates(Profile.ProfileSlewRateMode slewRateMode)
		{
			return _slewRates[slewRateMode];
		}

		public override void SlewRates(Profile.ProfileSlewRateMode slewRateMode, SlewRate value)
		{
			_slewRates[slewRateMode] = value;
		}

		#region XmlLoads

		private void LoadHpRunModes(XmlNode hpRunModes)
		{
			// Matches child names case-insensitively; unknown children are ignored, and runs with
			// no element keep their current mode.
			foreach (XmlNode n in hpRunModes.ChildNodes)
			{
				switch (n.Name.ToLower())
				{
					case "prerun":
						HeatPumpRunMode(Profile.ProfileRun.PreRun, Profile.GetHpRunMode(UserMemory.Decode(n.InnerText)));
						break;
					case "shortrun":
						HeatPumpRunMode(Profile.ProfileRun.ShortRun, Profile.GetHpRunMode(UserMemory.Decode(n.InnerText)));
						break;
					case "offdelay":
						HeatPumpRunMode(Profile.ProfileRun.OffDelay, Profile.GetHpRunMode(UserMemory.Decode(n.InnerText)));
						break;
				}
			}
		}

		private void LoadSlewRates(XmlNode slewRatesNode)
		{
			// Each recognised child sets the rate for one mode; unrecognised names are ignored,
			// and that mode's rate stays as it was.
			foreach (XmlNode n in slewRatesNode.ChildNodes)
			{
				switch (n.Name.ToLower())
				{
					case "cool":
						SlewRates(Profile.ProfileSlewRateMode.Cool, GetSlewRate(UserMemory.Decode(n.InnerText)));
						break;
					case "emergency":
						SlewRates(Profile.ProfileSlewRateMode.Emergency, GetSlewRate(UserMemory.Decode(n.InnerText)));
						break;
					case "heat":
						SlewRates(Profile.ProfileSlewRateMode.Heat, GetSlewRate(UserMemory.Decode(n.InnerText)));
						break;
					case "heat_pump":
					case "heatpump":
						SlewRates(Profile.ProfileSlewRateMode.HeatPump, GetSlewRate(UserMemory.Decode(n.InnerText)));
						break;
					case "off":
						SlewRates(Profile.ProfileSlewRateMode.Off, GetSlewRate(UserMemory.Decode(n.InnerText)));
						break;
				}
			}
		}

		private static SlewRate GetSlewRate(string slewRateStr)
		{
			// Drops the first character before conversion, so SlewRate.S0 is saved as S0 and 0 is
			// what reaches UserMemory.GetSlewRate; an empty string throws
			// ArgumentOutOfRangeException from Substring.
			return UserMemory.GetSlewRate(slewRateStr.Substring(1, slewRateStr.Length - 1));
		}

		#endregion

	}
}

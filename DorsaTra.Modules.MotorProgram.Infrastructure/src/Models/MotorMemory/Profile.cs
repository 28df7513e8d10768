/*
 * Abstract base for motor run profiles. It holds the profile name, the shared enums, parsers from
 * mode strings, and ProfileRun5P0, the per-run time and demand record used by concrete profiles.
 * Most virtual members throw NotSupportedException, so a subclass overrides only what its format
 * supports, and callers must know the concrete type before touching them. ProfileRun5P0 writes its
 * values as XML elements, encoded from schema 7 on, and reads them back by decoding.
 */
using System;
using System.Globalization;
using System.Xml;

using DorsaTra.Common;
using DorsaTra.Utilities.Miscellaneous.Helpers;



namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory {
   public abstract class Profile {
      #region Protected Fields

      /// <summary>
      /// Used as the file extension by the subclass save and load: "pump" becomes
      /// "pump.MELVAVEL_Profile".
      /// </summary>
      public static string ProfileFileType = "MELVAVEL_Profile";
      #endregion

      #region Protected Constructors

      protected Profile() { }
      #endregion

      #region Abstract Methods

      /// <summary>
      /// Below schema 7 values are written as plain text; from 7 on they pass through
      /// UserMemory.Encode.
      /// </summary>
      public abstract string GetXml(int schemaVer = 7, short indentSpaces = 0);

      public abstract void SaveData(string pathAndFileName);

      public abstract bool LoadData(string pathAndFileName);
      #endregion

      #region Public Properties

      /// <summary>
      /// Gets or sets the profile name.
      /// </summary>
      public string Name { get; set; } = string.Empty;

      /// <summary>
      /// Gets the name as byte array.
      /// </summary>
      /// <value>
      /// The name as byte array.
      /// </value>
      public ByteCollection NameAsByteArray {
         // Builds a new collection on each read, one byte per character. Convert.ToByte(char)
         // throws OverflowException for any char above 255, so "Fan1" gives 4 bytes but a name
         // containing a wider character throws.
         get {
            var nameAs = new ByteCollection();
            string tempName;
            tempName = Name;

            for (int i = 0; i < tempName.Length; i++) {
               char c = tempName[i];

               nameAs.Add(Convert.ToByte(c));
            }

            return nameAs;
         }
      }

      /// <summary>
      /// to store notes for a profile - file, row, wherever
      /// </summary>
      /// <exception cref="System.NotSupportedException"></exception>
      public virtual string Notes {
         // These base members throw unless a subclass overrides them.
         get { throw new NotSupportedException(); }
         set { throw new NotSupportedException(); }
      }

      /// <summary>
      /// to specify if profile should preload - will use the Notes property to store pre/post/manual indication
      /// </summary>
      /// <exception cref="System.NotSupportedException"></exception>
      public virtual bool PreLoad {
         get { throw new NotSupportedException(); }
         set { throw new NotSupportedException(); }
      }

      public virtual byte Number {
         get { throw new NotSupportedException(); }
         set { throw new NotSupportedException(); }
      }

      public virtual byte CheckSumLow {
         get { throw new NotSupportedException(); }
         set { throw new NotSupportedException(); }
      }

      public virtual byte CheckSumHigh {
         get { throw new NotSupportedException(); }
         set { throw new NotSupportedException(); }
      }

      public virtual ProfileCommandCollection Commands {
         get { throw new NotSupportedException(); }
      }

      public virtual long Size {
         get { throw new NotSupportedException(); }
      }

      public virtual ProfileMode Mode {
         get { throw new NotSupportedException(); }
         set { throw new NotSupportedException(); }
      }
      #endregion

      #region Protected Enumerations

      public enum ProfileHeatPumpRunMode {
         SameAsCool,
         Skip,
      }

      public enum ProfileMode {
         CoolHeatPump = 0,
         Heat = 1,
         Emergency = 2,
      }

      public enum ProfileRun {
         PreRun = 0,
         ShortRun = 1,
         OffDelay = 2,
      }

      public enum ProfileSlewRateMode {
         Cool,
         Heat,
         HeatPump,
         Emergency,
         Off,
      }

      public enum ProfileType {
         A = 0,
         B = 1,
         C = 2,
         D = 3,
         E = 4,
         F = 5,
      }
      #endregion

      #region Public Methods

      public virtual ProfileRun5P0 Run(ProfileRun runValue) {
         throw new NotSupportedException();
      }

      public virtual void Run(ProfileRun runValue, ProfileRun5P0 value) {
         throw new NotSupportedException();
      }

      /// <summary>
      /// Gets the mode from a string.
      /// </summary>
      /// <param name="modeStr">The mode str.</param>
      /// <returns>A Profile Mode</returns>
      public static ProfileMode GetMode(string modeStr) {
         // Matching is exact and case-sensitive; unknown or null input falls to CoolHeatPump.
         // Mode.ToString() yields "CoolHeatPump", which matches no case but still maps back to
         // CoolHeatPump through the default.
         switch (modeStr) {
            case "Cool_Heat_Pump":
               return ProfileMode.CoolHeatPump;
            case "Heat":
               return ProfileMode.Heat;
            case "Emergency":
               return ProfileMode.Emergency;
            default:
               return ProfileMode.CoolHeatPump;
         }
      }

      public static FunctionMode GetProfileSelectFieldMode(string selectFieldModeStr) {
         // Lower-cased first, so "HEAT" matches; unknown values give Heat, and null throws
         // NullReferenceException.
         switch (selectFieldModeStr.ToLower()) {
            case "heat":
               return FunctionMode.Heat;
            case "cool":
               return FunctionMode.Cool;
            default:
               return FunctionMode.Heat;
         }
      }

      public static ProfileHeatPumpRunMode GetHpRunMode(string hpRunMode) {
         // Lower-cased first, so "Same_As_Cool" matches; unknown values give SameAsCool, and null
         // throws.
         switch (hpRunMode.ToLower()) {
            case "same_as_cool":
               return ProfileHeatPumpRunMode.SameAsCool;
            case "skip":
               return ProfileHeatPumpRunMode.Skip;
            default:
               return ProfileHeatPumpRunMode.SameAsCool;
         }
      }

      #endregion

      #region Public Classes

      public class ProfileRun5P0 {

         public float Time { get; set; }

         public byte Demand { get; set; }
                  
         /// <summary>
         /// Time is formatted with the invariant culture, so 2.5 is always written as "2.5" before
         /// any encoding.
         /// </summary>
         public string GetXml(int schemaVer, short indentSpaces = 0)
         {
             var retval = new XmlBuilder(string.Empty, indentSpaces);
             if (schemaVer < 7)
             {
                 retval.AppendXmlElement("time", Time.ToString(CultureInfo.InvariantCulture));
                 retval.AppendXmlElement("demand", Demand.ToString());
             }
             else
             {
                 retval.AppendXmlElement("time", UserMemory.Encode(Time.ToString(CultureInfo.InvariantCulture)));
                 retval.AppendXmlElement("demand", UserMemory.Encode(Demand.ToString()));
             }
             
             return retval.ToString();
         }

         /// <summary>
         /// Every value is decoded. Unknown child elements are ignored, and a value that fails to
         /// parse leaves the property unchanged, so on a fresh object Time stays 0.
         /// </summary>
         public void Load(XmlNode runSetting) {
            foreach (XmlNode node in runSetting.ChildNodes) {
               switch (node.Name.ToLower()) {
                  case "time":
                     float tmpTime;
                     // byte.TryParse rejects anything outside 0–255, so "300" leaves Demand as it
                     // was.
                     if (float.TryParse(UserMemory.Decode(node.InnerText), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmpTime)) {
                        this.Time = tmpTime;
                     }
                     break;
                  case "demand":
                     byte tmpDemand;
                     if (byte.TryParse(UserMemory.Decode(node.InnerText), out tmpDemand)) {
                        this.Demand = tmpDemand;
                     }
                     break;
               }
            }
         }
      }
      #endregion
   }
}

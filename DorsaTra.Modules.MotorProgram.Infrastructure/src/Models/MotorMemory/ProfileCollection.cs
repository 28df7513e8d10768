/*
 * Abstract, untyped list of Profile objects built on CollectionBase, with a DataChanged event. Its
 * load, save, XML, clone, heat pump and slew rate members throw NotSupportedException, or return
 * null for Clone, until a profile-type-specific subclass overrides them.
 */
using System;
using System.Collections;
using DorsaTra.Utilities.Miscellaneous.Helpers;
using System.Xml;


namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory {
   public abstract class ProfileCollection : CollectionBase, ICloneable {
      public delegate void DataChangedEventHandler();

      /// <summary>
      /// Raised with no arguments before Remove and before the indexer setter change the list,
      /// never on Add, so handlers still see the old contents.
      /// </summary>
      public event DataChangedEventHandler DataChanged;

      #region Public Methods

      public virtual int Add(Profile profile) {
         return InnerList.Add(profile);
      }

      public virtual void Remove(Profile profile) {
         // Fires even when the profile is not in the list, because removing a missing item leaves
         // the list unchanged without error.
         if (DataChanged != null)
            DataChanged();

         InnerList.Remove(profile);
      }

      #endregion

      #region Public Indexers

      /// <summary>
      /// Access to the members of the CollectionBase
      /// </summary>
      public virtual Profile this[int index] {
         // An out-of-range index throws ArgumentOutOfRangeException.
         get { return (Profile)InnerList[index]; }
         set {
            if (DataChanged != null)
               DataChanged();

            InnerList[index] = value;
         }
      }
      #endregion

      #region Public Methods That Can Be Overridden

      public virtual string GetXml(short indentSpaces = 0) {
         throw new NotSupportedException();
      }

      public virtual bool LoadData(string pathAndFileName) {
         throw new NotSupportedException();
      }

      public virtual bool LoadData(XmlNode profiles) {
         throw new NotSupportedException();
      }

      public virtual void SaveData(string pathAndFileName) {
         throw new NotSupportedException();
      }

      public virtual object Clone() {
         // Returns null unless overridden, so callers must check the result.
         return null;
      }

      #endregion

      #region Public Properties That Can Be Overridden
      /// <summary>
      /// to know if the profile Pause window will be display in HEAT or COOL mode
      /// </summary>
      /// <exception cref="System.NotSupportedException"></exception>
      public virtual FunctionMode ProfileSelectFieldMode {
         get { throw new NotSupportedException(); }
         set { throw new NotSupportedException(); }
      }
      #endregion

      #region Public Methods That Can Only Be Overridden On Profile Type Specified Collections

      public virtual Profile.ProfileHeatPumpRunMode HeatPumpRunMode(Profile.ProfileRun run) {
         throw new NotSupportedException();
      }

      public virtual void HeatPumpRunMode(Profile.ProfileRun run, Profile.ProfileHeatPumpRunMode value) {
         throw new NotSupportedException();
      }

      public virtual SlewRate SlewRates(Profile.ProfileSlewRateMode slewRateMode) {
         throw new NotSupportedException();
      }

      public virtual void SlewRates(Profile.ProfileSlewRateMode slewRateMode, SlewRate value) {
         throw new NotSupportedException();
      }
      #endregion
   }
}

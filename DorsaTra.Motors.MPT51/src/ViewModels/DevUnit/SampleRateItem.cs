/*
 * Wraps one SampleRateOptions value with a display name and description, so a list can show each
 * option as text.
 */
using DorsaTra.Common.Helpers;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;

namespace DorsaTra.Motors.MPT51.ViewModels.DevUnit
{
   public class SampleRateItem
   {
      #region Constructors
      public SampleRateItem()
      {

      }
      /// <summary>
      /// Fills Name and Description from EnumUtils for the given option; the parameterless
      /// constructor leaves all three properties at their defaults.
      /// </summary>
      public SampleRateItem(SampleRateOptions option)
      {
         Option = option;
         Name = EnumUtils<SampleRateOptions>.GetDisplayName(option);
         Description = EnumUtils<SampleRateOptions>.GetDisplayDescription(option);
      }
      #endregion

      /// <summary>
      /// The name of the option.
      /// </summary>
      public string Name { get; set; }

      /// <summary>
      /// An underlying description for the item.
      /// </summary>
      public string Description { get; set; }

      /// <summary>
      /// Returns the enumeration this class represents
      /// </summary>
      public SampleRateOptions Option { get; set; }
   }
}

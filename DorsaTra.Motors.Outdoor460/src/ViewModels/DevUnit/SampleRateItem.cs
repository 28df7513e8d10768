/*
 * Wraps a SampleRateOption with the display name and description obtained through EnumUtils, so a
 * list can show them. The parameterless constructor leaves all three unset.
 */
using DorsaTra.Common.Helpers;

using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;

namespace DorsaTra.Motors.Outdoor460.ViewModels.DevUnit
{
    public class SampleRateItem
    {
        public SampleRateItem()
        {
        }

        public SampleRateItem(SampleRateOptions option)
        {
            Option = option;
            Name = EnumUtils<SampleRateOptions>.GetDisplayName(option);
            Description = EnumUtils<SampleRateOptions>.GetDisplayDescription(option);
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public SampleRateOptions Option { get; set; }
    }
}

/*
 * Wraps a SampleRateOptions value for display: the enum's integer value, plus the name and
 * description EnumUtils reads for it. The parameterless constructor leaves all three at their
 * defaults, to be filled in through the properties.
 */
using DorsaTra.Common.Helpers;
using DorsaTra.Shared.UIControls.PerformanceChartControl.Enum;

namespace DorsaTra.Shared.UIControls.PerformanceChartControl.Models
{
    internal class SampleRateItem
    {
        public SampleRateItem()
        {

        }

        public SampleRateItem(SampleRateOptions option)
        {
            Value = (int)option;
            Name = EnumUtils<SampleRateOptions>.GetDisplayName(option);
            Description = EnumUtils<SampleRateOptions>.GetDisplayDescription(option);
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public int Value { get; set; }
    }
}

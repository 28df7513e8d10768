/*
 * One entry of the applications panel's filter list: the filter and the text shown for it.
 */
using DorsaTra.Common.Helpers;

namespace DorsaTra.Modules.ApplicationList.Presentation.Models
{
    public class FilterOption
    {
        public FilterOption(ApplicationsFilter option)
        {
            Option = option;
            Text = EnumUtils<ApplicationsFilter>.GetDescription(option);
        }

        public ApplicationsFilter Option { get; }

        public string Text { get; }

        public override string ToString()
        {
            return Text;
        }
    }
}

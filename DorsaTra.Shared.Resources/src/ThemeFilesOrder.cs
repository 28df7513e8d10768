/*
 * Shape of a theme's ThemeFilesOrder.json: XAML file names in merge order.
 */
using System.Collections.Generic;

namespace DorsaTra.Shared.Resources
{
    public class ThemeFilesOrder
    {
        #region Properties
        public List<string> DefaultFilesOrder { get; set; }

        #endregion
    }
}

/*
 * Where the applications panel's filter text is looked for: names and notes, names only, notes only.
 */
using System.ComponentModel;

namespace DorsaTra.Modules.ApplicationList.Presentation.Models
{
    public enum ApplicationsFilter
    {
        [Description("All")]
        All,

        [Description("Application Names")]
        AppNames,

        [Description("Application Notes")]
        AppNotes
    }
}

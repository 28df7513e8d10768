/*
 * Derives the docking layout save/load helper; loading an element by serialization tag passes
 * straight to the default Telerik implementation.
 */
namespace MELVAVEL.Shared.Shell.Helpers
{
    using System.Windows;

    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.Docking;

    public class SaveLoadLayoutHelper : DefaultSaveLoadLayoutHelper
    {
        protected override DependencyObject ElementLoadingOverride(string serializationTag)
        {
            return base.ElementLoadingOverride(serializationTag);
        }
    }
}

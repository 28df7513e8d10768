/*
 * Dockable content pane contract with an editable header and selection flag, and a read-only
 * serialization tag.
 */
using DorsaTra.Shared.Navigation;

namespace DorsaTra.Shared.MVVM.ViewModels.Interfaces
{
	public interface IDockableContentPaneViewModel
	{
		string Header { get; set; }

		string SerializationTag { get; }

		bool IsSelected { get; set; }
	}
}

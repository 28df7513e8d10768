/*
 * Declares an internal status bar view model whose only member is an empty parameterless
 * constructor.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging;

namespace DorsaTra.ViewModels
{
	internal class StatusBarViewModel
	{
		public StatusBarViewModel()

		{
		}
	}
}

/*
 * A thin wrapper over Prism's CompositeCommand. It exposes both constructors and lets the base
 * decide CanExecute.
 */
using Prism.Commands;

namespace DorsaTra.Shared.MVVM.Commands
{
	public class CompositeCommandBase : CompositeCommand
	{
		public CompositeCommandBase() : base()
		{
		}

		/// <summary>
		/// Passing true makes the composite consider only its active child commands, as Prism
		/// defines it.
		/// </summary>
		public CompositeCommandBase(bool monitorCommandActivity) : base(monitorCommandActivity)
		{
		}

		public override bool CanExecute(object parameter)
		{
			return base.CanExecute(parameter);
		}
	}
}

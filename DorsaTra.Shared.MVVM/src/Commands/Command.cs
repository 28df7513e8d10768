/*
 * A parameterless command wrapper over Prism's DelegateCommand that forwards execution and the
 * can-execute check to the base class unchanged.
 */
using Prism.Commands;
using System;

namespace DorsaTra.Shared.MVVM.Commands
{
	public class Command : DelegateCommand
	{
		public Command(Action executeMethod)
			: base(executeMethod)
		{
		}

		public Command(Action executeMethod, Func<bool> canExecuteMethod)
			: base(executeMethod, canExecuteMethod)
		{
		}

		/// <summary>
		/// An override point that now keeps the base result.
		/// </summary>
		protected override bool CanExecute(object parameter)
		{
			return base.CanExecute(parameter);
		}
	}
}

/*
 * A typed command wrapper over Prism's DelegateCommand<T>. It offers constructors for synchronous
 * and task-returning execute delegates, each with or without a can-execute predicate.
 */
using Prism.Commands;
using System;
using System.Threading.Tasks;

namespace DorsaTra.Shared.MVVM.Commands
{
	public class GenericCommand<T> : DelegateCommand<T>
	{
		public GenericCommand(Action<T> executeMethod)
			: base(executeMethod)
		{
		}

		public GenericCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
			: base(executeMethod, canExecuteMethod)
		{
		}

		/// <summary>
		/// These overloads accept a Task-returning delegate and pass it unchanged to the matching
		/// base constructor.
		/// </summary>
		public GenericCommand(Func<T, Task> executeMethod)
			: base(executeMethod)
		{
		}

		public GenericCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod)
			: base(executeMethod, canExecuteMethod)
		{
		}
	}
}

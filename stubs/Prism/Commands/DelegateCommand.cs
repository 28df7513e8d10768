// Stands in for Prism 6 (Prism.Commands.DelegateCommand / DelegateCommand<T>): commands that call the
// given execute and can-execute delegates.
using System;
using System.Threading.Tasks;

namespace Prism.Commands
{
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            if (executeMethod == null || canExecuteMethod == null)
                throw new ArgumentNullException(executeMethod == null ? nameof(executeMethod) : nameof(canExecuteMethod));
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public void Execute() => _executeMethod();

        public bool CanExecute() => _canExecuteMethod();

        protected override void Execute(object parameter) => Execute();

        protected override bool CanExecute(object parameter) => CanExecute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, _ => true)
        {
        }

        /// <summary>
        /// This stub accepts any T, unlike Prism 6, which throws InvalidCastException in the
        /// constructor when T is a value type that is not Nullable; here such a command runs and
        /// turns a null parameter into default(T) in the overrides below.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null || canExecuteMethod == null)
                throw new ArgumentNullException(executeMethod == null ? nameof(executeMethod) : nameof(canExecuteMethod));

            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        /// <summary>Task-returning handlers are started and not awaited, as ICommand.Execute returns nothing.</summary>
        protected DelegateCommand(Func<T, Task> executeMethod)
            : this(executeMethod, _ => true)
        {
        }

        protected DelegateCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod)
            : this(executeMethod == null ? (Action<T>)null : parameter => executeMethod(parameter), canExecuteMethod)
        {
        }

        public void Execute(T parameter) => _executeMethod(parameter);

        public bool CanExecute(T parameter) => _canExecuteMethod(parameter);

        protected override void Execute(object parameter) => Execute(parameter == null ? default(T) : (T)parameter);

        protected override bool CanExecute(object parameter) => CanExecute(parameter == null ? default(T) : (T)parameter);
    }
}

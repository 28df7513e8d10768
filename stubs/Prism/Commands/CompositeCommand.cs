// Stands in for Prism 6 (Prism.Commands.CompositeCommand): one command that runs every registered
// child command; it can execute when it has children and all of them can. With
// monitorCommandActivity only the active children (IActiveAware) count.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> _registeredCommands = new List<ICommand>();
        private readonly bool _monitorCommandActivity;
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public CompositeCommand()
        {
        }

        public CompositeCommand(bool monitorCommandActivity)
        {
            _monitorCommandActivity = monitorCommandActivity;
        }

        public virtual event EventHandler CanExecuteChanged;

        public IList<ICommand> RegisteredCommands
        {
            get
            {
                lock (_registeredCommands)
                {
                    return _registeredCommands.ToList();
                }
            }
        }

        public virtual void RegisterCommand(ICommand command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (command == this) throw new ArgumentException("A composite command cannot be registered with itself.");
            lock (_registeredCommands)
            {
                // Registering a command that is already in the list is silently ignored in this
                // stub, unlike Prism 6, which throws InvalidOperationException for a duplicate.
                if (_registeredCommands.Contains(command)) return;
                _registeredCommands.Add(command);
            }
            command.CanExecuteChanged += OnRegisteredCommandCanExecuteChanged;
            if (_monitorCommandActivity && command is IActiveAware activeAware)
                activeAware.IsActiveChanged += OnRegisteredCommandCanExecuteChanged;
            OnCanExecuteChanged();
        }

        public virtual void UnregisterCommand(ICommand command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            bool removed;
            lock (_registeredCommands)
            {
                removed = _registeredCommands.Remove(command);
            }
            if (!removed) return;
            command.CanExecuteChanged -= OnRegisteredCommandCanExecuteChanged;
            if (_monitorCommandActivity && command is IActiveAware activeAware)
                activeAware.IsActiveChanged -= OnRegisteredCommandCanExecuteChanged;
            OnCanExecuteChanged();
        }

        public virtual bool CanExecute(object parameter)
        {
            bool hasEnabledCommandsThatShouldBeExecuted = false;
            foreach (ICommand command in RegisteredCommands)
            {
                if (!ShouldExecute(command)) continue;
                if (!command.CanExecute(parameter)) return false;
                hasEnabledCommandsThatShouldBeExecuted = true;
            }
            return hasEnabledCommandsThatShouldBeExecuted;
        }

        public virtual void Execute(object parameter)
        {
            foreach (ICommand command in RegisteredCommands)
            {
                if (ShouldExecute(command)) command.Execute(parameter);
            }
        }

        protected virtual bool ShouldExecute(ICommand command)
        {
            return !_monitorCommandActivity || !(command is IActiveAware activeAware) || activeAware.IsActive;
        }

        protected virtual void OnCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler == null) return;
            if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
                _synchronizationContext.Post(_ => handler(this, EventArgs.Empty), null);
            else
                handler(this, EventArgs.Empty);
        }

        private void OnRegisteredCommandCanExecuteChanged(object sender, EventArgs e)
        {
            OnCanExecuteChanged();
        }
    }
}

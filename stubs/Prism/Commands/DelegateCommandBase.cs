// Stands in for Prism 6 (Prism.Commands.DelegateCommandBase): an ICommand whose CanExecuteChanged is
// raised on request, on the thread (synchronization context) that created the command.
using System;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand, IActiveAware
    {
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
        private bool _isActive;

        public virtual event EventHandler CanExecuteChanged;

        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value) return;
                _isActive = value;
                // Raises IsActiveChanged straight from the setter; Prism's DelegateCommandBase
                // goes through a protected virtual OnIsActiveChanged that subclasses can override,
                // which this stub does not offer.
                IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Tells bound controls to ask CanExecute again.</summary>
        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged();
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

        protected abstract void Execute(object parameter);

        protected abstract bool CanExecute(object parameter);

        void ICommand.Execute(object parameter) => Execute(parameter);

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);
    }
}

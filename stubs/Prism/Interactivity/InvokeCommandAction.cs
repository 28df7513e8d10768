// Stands in for Prism 6 (Prism.Interactivity.InvokeCommandAction): a trigger action that runs a bound
// command (used by DevelopmentUnitAndAnalyzerView and AnalyzerView for their Loaded/Unloaded commands).
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Prism.Interactivity
{
    public class InvokeCommandAction : TriggerAction<UIElement>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommandAction), new PropertyMetadata(null));
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeCommandAction), new PropertyMetadata(null));

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        /// <summary>
        /// In this stub CanExecute is checked only when the trigger fires, unlike Prism 6, whose
        /// AutoEnable (on by default) also keeps the element's IsEnabled in step with the command.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            var argument = CommandParameter ?? parameter;
            if (Command != null && Command.CanExecute(argument)) Command.Execute(argument);
        }
    }
}

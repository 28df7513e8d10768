/*
 * Signals that a toolbox panel, identified by its view type, became shown or hidden.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using System;

    public class ToolBoxPanelStateVisibilityChangedEventArgs : CommunicationEventArgsBase
    {
        /// <summary>
        /// These are public fields rather than properties, so WPF data binding cannot target them.
        /// </summary>
        public Type ViewType;
        public bool IsVisible;

        public ToolBoxPanelStateVisibilityChangedEventArgs()
        {
        }

        public ToolBoxPanelStateVisibilityChangedEventArgs(Type viewType, bool isVisible)
        {
            IsVisible = isVisible;
            ViewType = viewType;
        }
    }
}

// Stands in for Prism 6 (Prism.Interactivity.InteractionRequest.InteractionRequestTrigger): an event
// trigger on an interaction request's Raised event.
using System.Windows.Interactivity;

namespace Prism.Interactivity.InteractionRequest
{
    public class InteractionRequestTrigger : EventTrigger
    {
        protected override string GetEventName() => "Raised";
    }
}

/*
 * One test: a handler subscribed through CommunicationService over a Prism EventAggregator
 * receives the first published args, then, after UnsubscribeFrom, misses the second publish.
 */
using System.Collections.Generic;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;
using Xunit;

namespace Services.Tests
{
    public class CommunicationServiceTests
    {
        [Fact]
        public void PublishedEventReachesSubscriberUntilItUnsubscribes()
        {
            var publisher = new CommunicationService(new EventAggregator());
            var received = new List<ProgramSavedEventArgs>();
            System.Action<ProgramSavedEventArgs> handler = received.Add;
            publisher.SubscribeToEvent<ProgramSavedEvent, ProgramSavedEventArgs>(handler);

            var first = new ProgramSavedEventArgs();
            publisher.PublishEvent<ProgramSavedEvent, ProgramSavedEventArgs>(first);
            // The same handler variable is passed, so the delegate removed is the one subscribed.
            publisher.UnsubscribeFrom<ProgramSavedEvent, ProgramSavedEventArgs>(handler);
            publisher.PublishEvent<ProgramSavedEvent, ProgramSavedEventArgs>(new ProgramSavedEventArgs());

            // Only the first args object is received, checked by reference.
            Assert.Equal(new[] { first }, received);
        }
    }
}

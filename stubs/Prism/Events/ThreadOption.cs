// Stands in for Prism 6 (Prism.Events.ThreadOption): where a subscriber is called.
namespace Prism.Events
{
    public enum ThreadOption
    {
        /// <summary>On the thread that publishes.</summary>
        PublisherThread,

        /// <summary>On the UI thread (the synchronization context the event was created on, else at once).</summary>
        UIThread,

        /// <summary>On a thread-pool thread.</summary>
        BackgroundThread
    }
}

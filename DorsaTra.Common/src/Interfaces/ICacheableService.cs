/*
 * Contract for services that pass cached T values to a consumer callback.
 */
namespace DorsaTra.Common.Interfaces
{
    using System;

    public interface ICacheableService<out T>
    {
        bool IsCacheConsumerPlugged { get; set; }
        void FetchCached(Action<T> consumerDelegate);
    }
}

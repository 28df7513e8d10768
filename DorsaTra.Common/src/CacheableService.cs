/*
 * Keeps a bounded first-in, first-out backlog for a later consumer: derived classes call
 * AddToCache, which discards the oldest items once CacheLength is reached, and FetchCached drains
 * the whole backlog in order through a callback. IsCacheConsumerPlugged is only stored here.
 */
using System.Collections.Generic;
using DorsaTra.Common.Interfaces;

namespace DorsaTra.Common
{
    public class CacheableService<T> : ICacheableService<T>
    {
        private const int DefaultCacheLenght = 1024;

        protected int CacheLength { get; set; } = DefaultCacheLenght;

        public bool IsCacheConsumerPlugged { get; set; }

        private readonly Queue<T> _cache = new Queue<T>();

        public CacheableService(int cacheLength)
        {
            CacheLength = cacheLength;
        }

        public CacheableService()
        {
        }

        public void FetchCached(System.Action<T> consumerDelegate)
        {
            while (_cache.Count > 0)
            {
                var msg = _cache.Dequeue();
                consumerDelegate(msg);
            }
        }

        protected void AddToCache(T entity)
        {
            // A loop rather than a single Dequeue, so a CacheLength lowered after items were
            // queued still trims down to size; with CacheLength 0 or less the queue is emptied and
            // then holds just the new item.
            while (_cache.Count > 0 && _cache.Count >= CacheLength)
            {
                _cache.Dequeue();
            }
            _cache.Enqueue(entity);
        }
    }
}

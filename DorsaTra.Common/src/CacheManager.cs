/*
 * Returns an item from the process-wide default MemoryCache by name, or builds it with the
 * supplied function and stores it with an absolute expiry that many minutes from now. A null
 * result is returned but not cached, so the function runs again on the next call.
 */
using System;

namespace DorsaTra.Common
{
    public static class CacheManager
    {
        public static T GetObjectFromCache<T>(string cacheItemName, int cacheTimeInMinutes, Func<T> objectSettingFunction)
        {
            var cache = System.Runtime.Caching.MemoryCache.Default;
            var cachedItem = cache[cacheItemName];
            var item = cachedItem == null ? default(T) : (T)cachedItem;
            if (null == cachedItem)
            {
                var policy = new System.Runtime.Caching.CacheItemPolicy
                {
                    AbsoluteExpiration = DateTimeOffset.Now.AddMinutes(cacheTimeInMinutes)
                };
                item = objectSettingFunction();
                if (null != item)
                {
                    cache.Set(cacheItemName, item, policy);
                }
            }
            return item;
        }

    }
}

/*
 * Wraps the process-wide ASP.NET HttpRuntime.Cache with static get, set and remove calls, so every
 * caller shares one key space and no instance state is kept. Each set overload uses Insert, which
 * replaces any item already stored under the key instead of failing.
 */
using System;
using System.Web;
using System.Web.Caching;

namespace CalraNor.Common
{
    public class CacheHelper
    {
        /// <summary>
        /// 获取数据缓存
        /// </summary>
        /// <param name="CacheKey">键</param>
        public static object GetCache(string CacheKey)
        {
            var objCache = HttpRuntime.Cache;
            // Returns null when the key is absent or the item has expired, so callers must check
            // before casting.
            return objCache[CacheKey];
        }

        /// <summary>
        /// 设置数据缓存
        /// </summary>		
        public static void SetCache(string CacheKey, object objObject)
        {
            var objCache = HttpRuntime.Cache;
            objCache.Insert(CacheKey, objObject);
        }

        /// <summary> 
        /// 设置数据缓存 
        /// </summary>  
        public static void SetCache(string CacheKey, object objObject, TimeSpan Timeout)
        {
            var objCache = HttpRuntime.Cache;
            // DateTime.MaxValue turns off absolute expiry, so the item lives until Timeout passes
            // with no access to it; NotRemovable keeps it from being evicted under memory
            // pressure.
            objCache.Insert(CacheKey, objObject, null, DateTime.MaxValue, Timeout, CacheItemPriority.NotRemovable,
                null);
        }

        /// <summary>        
        /// 设置数据缓存        
        /// </summary> 
        public static void SetCache(string CacheKey, object objObject, DateTime absoluteExpiration,
            TimeSpan slidingExpiration)
        {
            var objCache = HttpRuntime.Cache;
            // The cache rejects a call that sets both expiries, so pass DateTime.MaxValue or
            // TimeSpan.Zero for the one not used.
            objCache.Insert(CacheKey, objObject, null, absoluteExpiration, slidingExpiration);
        }

        /// <summary> 
        /// 从缓存中移除指定键的缓存信息。 
        /// </summary> 
        public static void RemoveCache(string CacheKey)
        {
            var _cache = HttpRuntime.Cache;
            _cache.Remove(CacheKey);
        }

        /// <summary> 
        ///从缓存中移除所有的缓存信息。 
        /// </summary> 
        public static void RemoveAllCache()
        {
            var _cache = HttpRuntime.Cache;
            var cacheEnum = _cache.GetEnumerator();
            while (cacheEnum.MoveNext())
            {
                _cache.Remove(cacheEnum.Key.ToString());
            }
        }
    }
}

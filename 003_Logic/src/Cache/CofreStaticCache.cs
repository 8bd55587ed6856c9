/*
 * Static wrapper over the ASP.NET application cache, shared by all requests in the process. The
 * static constructor binds to the current request's cache when a request is active, otherwise to
 * HttpRuntime.Cache. The private constructor means members are reached through the class itself.
 * Max stores items at AboveNormal priority, with either no expiry or a fixed absolute one. Because
 * IsEnabled always returns true, only null values are skipped.
 */
using System;
using System.Collections.Generic;
using System.Web.Caching;
using System.Web;
using System.Collections;
using Logic.Setting;
using Logic.Infrastructure;
using System.Text.RegularExpressions;

namespace Logic.Cache
{
    public class CofreStaticCache
    {
        static readonly System.Web.Caching.Cache cache;

        static CofreStaticCache()
        {
            HttpContext httpContext = HttpContext.Current;
            // Falls back to HttpRuntime.Cache when the type is first touched outside a request,
            // such as on a background thread.
            if (httpContext != null)
            {
                cache = httpContext.Cache;
            }
            else
            {
                cache = System.Web.HttpRuntime.Cache;
            }
        }
        public ISettingService SettingSv
        {
            get
            {
                return IoC.Resolve<ISettingService>();
            }
        }
        private CofreStaticCache()
        {
        }
        public static void Clear()
        {
            IDictionaryEnumerator dict = cache.GetEnumerator();
            while (dict.MoveNext())
            {
                cache.Remove(dict.Key.ToString());
            }
        }
        public static object Get(string key)
        {
            return cache[key];
        }
        
        public static void Max(string key, object obj)
        {
            // The item has no dependency and never expires by time.
            Max(key, obj, null);
        }
        public static void Max(string key, object obj, CacheDependency dep)
        {
            if (IsEnabled && obj != null)
            {
                // DateTime.MaxValue with TimeSpan.Zero means neither absolute nor sliding expiry.
                // The item stays until it is removed, its dependency changes, or memory pressure
                // evicts it. Insert replaces any existing entry under the same key.
                cache.Insert(key, obj, dep,
                    DateTime.MaxValue,//used https://msdn.microsoft.com/pt-br/library/system.web.caching.cache.noabsoluteexpiration.aspx
                    TimeSpan.Zero,    //used https://msdn.microsoft.com/pt-br/library/system.web.caching.cache.noslidingexpiration.aspx                   
                    CacheItemPriority.AboveNormal,
                    null);
            }
        }

        public static void Max(string key, object obj, CacheDependency dep, DateTime dateToExpire)
        {
            if (IsEnabled && obj != null)
            {
                // The item expires at dateToExpire however often it is read; sliding expiry is
                // turned off.
                cache.Insert(key, obj, dep,
                    dateToExpire,
                    System.Web.Caching.Cache.NoSlidingExpiration,
                    CacheItemPriority.AboveNormal,
                    null);
            }

        }

        public static void Remove(string key)
        {
            cache.Remove(key);
        }
        public static void RemoveByPattern(string pattern)
        {
            IDictionaryEnumerator dict = cache.GetEnumerator();
            // Case-insensitive regex tested against every key in the shared cache.
            Regex regex = new Regex(pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
            while (dict.MoveNext())
            {
                if (regex.IsMatch(dict.Key.ToString()))
                    cache.Remove(dict.Key.ToString());
            }
        }
        public static bool IsEnabled
        {
            get
            {
                return true;
            }
        }

    }
}

/*
 * Per-request cache backed by the Items dictionary of the HttpContextBase given at construction,
 * so entries vanish when the request ends. Every operation first fetches that dictionary. When the
 * context is absent it does nothing, or returns null or false. Pattern removal and Clear collect
 * keys first and delete afterwards, so the dictionary is never changed while it is being
 * enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using Logic.Infrastructure;
using Logic.Setting;

namespace Logic.Cache
{
    public class CacheManager : ICacheManager
    {
        private readonly HttpContextBase context;

        public CacheManager(HttpContextBase Context)
        {
            context = Context;
        }

        protected IDictionary GetItems()
        {
            return context == null ? null : context.Items;
        }

        public object Get(string key)
        {
            var items = GetItems();
            return items == null ? null : items[key];
        }

        public void Add(string key, object obj)
        {
            var items = GetItems();

            if (items == null)
                return;

            // Null values are ignored, so storing null never overwrites or removes an existing
            // entry; Remove is the way to drop one.
            if (obj != null)
            {
                if (items.Contains(key))
                    items[key] = obj;
                else
                    items.Add(key, obj);
            }
        }

        public bool IsSet(string key)
        {
            var items = GetItems();
            // A key holding null reads as unset, but Add never stores null.
            return items != null && items[key] != null;
        }

        public void Remove(string key)
        {
            var items = GetItems();
            if (items != null)
                items.Remove(key);
        }

        public void RemoveByPattern(string pattern)
        {
            var items = GetItems();
            if (items == null)
                return;

            var dict = items.GetEnumerator();
            // Matching is case-insensitive on each key's ToString: the pattern ^user\. matches
            // "User.5".
            var regex = new Regex(pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var keysToRemove = new List<string>();

            while (dict.MoveNext())
            {
                if (regex.IsMatch(dict.Key.ToString()))
                    keysToRemove.Add(dict.Key.ToString());
            }

            foreach (var key in keysToRemove)
                items.Remove(key);
        }

        public void Clear()
        {
            var items = GetItems();
            if (items == null)
                return;

            var dict = items.GetEnumerator();
            var keysToRemove = new List<string>();

            while (dict.MoveNext())
            {
                keysToRemove.Add(dict.Key.ToString());
            }

            foreach (var key in keysToRemove)
                items.Remove(key);
        }

        public bool IsEnabled
        {
            // Read from settings on every access rather than cached.
            get { return IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cache.Enabled"); }
        }
    }
}

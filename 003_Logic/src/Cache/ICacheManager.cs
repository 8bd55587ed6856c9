namespace Logic.Cache
{
    /// <summary>
    /// Key-based cache. Keys are plain strings.
    /// </summary>
    public interface ICacheManager
    {
        /// <summary>
        /// Gets an object from the cache by its key.
        /// </summary>
        /// <param name="key">cache key</param>
        /// <returns>the object from cache</returns>
        object Get(string key);

        /// <summary>
        /// insert into cache
        /// </summary>
        /// <param name="key">the cache key</param>
        /// <param name="obj">A new item of stuff to stick in the cache</param>
        void Add(string key, object obj);


        /// <summary>
        /// Removes an item from cache with the exact string as its key
        /// </summary>
        /// <param name="key">item you want to get rid off</param>
        void Remove(string key);

        /// <summary>
        /// Removes items from cache based on a pattern matching the key.
        /// </summary>
        /// <param name="pattern">Regex of the key name to remove</param>
        void RemoveByPattern(string pattern);
    }
}

using System.Collections.Concurrent;

namespace WhatChanged
{
    /// <summary>
    /// A dictionary that the watcher's threads may read and add to at the same time.
    /// </summary>
    public class ObservableConcurrentDictionary<TKey, TValue>
    {
        private readonly ConcurrentDictionary<TKey, TValue> dictionary = new ConcurrentDictionary<TKey, TValue>();

        public bool TryGetValue(TKey key, out TValue value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Adds the value under the key; where another thread added the key first, its entry stays.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            dictionary.TryAdd(key, value);
        }
    }
}

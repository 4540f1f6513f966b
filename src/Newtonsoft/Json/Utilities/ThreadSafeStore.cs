/*
 * Caches one creator-made value per key, so lookups can read without taking a lock. Get reads the
 * current dictionary directly. On a miss, AddValue builds a copy under the lock, adds the entry
 * and swaps the copy in, so a dictionary already shared with readers is never changed. When two
 * threads miss at once, both may run the creator, but the value stored first is the one both get
 * back.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    internal class ThreadSafeStore<TKey, TValue>
    {
        private readonly object _lock = new object();
        private readonly Func<TKey, TValue> _creator;
        private Dictionary<TKey, TValue> _store;

        public ThreadSafeStore(Func<TKey, TValue> creator)
        {
            if (creator == null)
            {
                throw new ArgumentNullException("creator");
            }
            _creator = creator;
        }

        public TValue Get(TKey key)
        {
            if (_store == null)
            {
                return AddValue(key);
            }

            TValue value;
            if (!_store.TryGetValue(key, out value))
            {
                return AddValue(key);
            }

            return value;
        }

        private TValue AddValue(TKey key)
        {
            // The creator runs outside the lock, so a slow creator holds up no other caller, and
            // one that throws leaves the store unchanged.
            TValue value = _creator(key);

            lock (_lock)
            {
                if (_store == null)
                {
                    Dictionary<TKey, TValue> store = new Dictionary<TKey, TValue>();
                    store[key] = value;
                    _store = store;
                }
                else
                {
                    // double check locking
                    TValue checkValue;
                    if (_store.TryGetValue(key, out checkValue))
                    {
                        return checkValue;
                    }

                    Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(_store);
                    newStore[key] = value;

                    _store = newStore;
                }

                return value;
            }
        }
    }
}

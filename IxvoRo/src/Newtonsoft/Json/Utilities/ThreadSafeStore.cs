/*
 * Caches one value per key, made on first request by the creator given to the constructor. Get
 * reads the current dictionary without locking. On a miss, AddValue runs the creator outside the
 * lock, then under the lock either returns a value another thread stored meanwhile or publishes a
 * copied dictionary holding the new entry. A published dictionary is never changed afterwards,
 * which is what lets Get read it unlocked.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    internal class ThreadSafeStore<TKey, TValue>
    {
        private readonly object _lock = new object();
        private Dictionary<TKey, TValue> _store;
        private readonly Func<TKey, TValue> _creator;

        public ThreadSafeStore(Func<TKey, TValue> creator)
        {
            if (creator == null)
                throw new ArgumentNullException("creator");

            this._creator = creator;
        }

        public TValue Get(TKey key)
        {
            // A null store means nothing has been cached yet.
            if (this._store == null)
                return this.AddValue(key);

            TValue value;
            if (!this._store.TryGetValue(key, out value))
                return this.AddValue(key);

            return value;
        }

        private TValue AddValue(TKey key)
        {
            TValue value = this._creator(key);

            lock (this._lock)
            {
                if (this._store == null)
                {
                    // Filled before it is published, as below.
                    this._store = new Dictionary<TKey, TValue> { { key, value } };
                }
                else
                {
                    // double check locking
                    TValue checkValue;
                    if (this._store.TryGetValue(key, out checkValue))
                        return checkValue;

                    Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(this._store);
                    newStore[key] = value;

                    this._store = newStore;
                }

                return value;
            }
        }
    }
}

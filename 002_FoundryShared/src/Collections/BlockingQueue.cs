/*
 * Hands reference items from producer threads to consumer threads. Each enqueue adds under the
 * SyncRoot lock and releases the semaphore once, so the semaphore count tracks items added.
 * Consumers wait on the semaphore before taking the lock. Clear and DequeueAll remove items
 * without taking back permits, so the count can exceed the queue length, and consumers recheck the
 * queue after waking.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Foundry.Shared.Collections
{
    public sealed class BlockingQueue<T> : IDisposable where T : class
    {
        public object SyncRoot { get; } = new object();
        public int Count
        {
            get
            {
                lock (SyncRoot)
                {
                    return _queue.Count;
                }
            }
        }

        private readonly Queue<T> _queue = new Queue<T>();
        private Semaphore _semaphore = new Semaphore(0, int.MaxValue);

        public void Enqueue(T data)
        {
            if (data == null) throw new ArgumentNullException("data");

            lock (SyncRoot)
            {
                _queue.Enqueue(data);
                // Releasing inside the lock means every permit is matched to an item that is
                // already queued.
                _semaphore.Release();
            }
        }

        public void Enqueue(ICollection<T> data)
        {
            if (data == null) throw new ArgumentNullException("data");
            
            lock (SyncRoot)
            {
                foreach (var element in data)
                {
                    _queue.Enqueue(element);
                    _semaphore.Release();
                }
            }
        }

        /// <summary>
        /// Blocks until it removes an item. If it wakes to an empty queue, for example on a permit
        /// left after DequeueAll drained three items on one permit, it loops back to wait.
        /// </summary>
        public T Dequeue()
        {
            T result = null;

            while (result == null)
            {
                _semaphore.WaitOne();
                lock (SyncRoot)
                {
                    if (_queue.Count > 0)
                        result = _queue.Dequeue();
                }
            }

            return result;
        }

        /// <summary>
        /// The wait result is ignored: after a timeout, an item still present is returned, and null
        /// means the queue was empty.
        /// </summary>
        public T Dequeue(TimeSpan timeout)
        {
            _semaphore.WaitOne(timeout, false);
            lock (SyncRoot)
            {
                if (_queue.Count > 0)
                    return _queue.Dequeue();
            }
            return null;
        }

        public List<T> DequeueAll()
        {
            List<T> elements = null;

            while (elements == null)
            {
                _semaphore.WaitOne();
                lock (SyncRoot)
                {
                    if (_queue.Count > 0)
                    {
                        elements = new List<T>();

                        while (_queue.Count > 0)
                            elements.Add(_queue.Dequeue());
                    }
                }
            }

            return elements;
        }

        public void Clear()
        {
            lock (SyncRoot)
            {
                _queue.Clear();
            }
        }

        public void Dispose()
        {
            if (_semaphore == null)
                return;

            _semaphore.Close();
            _semaphore = null;
        }
    }
}

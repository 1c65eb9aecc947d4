/*
 * Tests BlockingQueue: a consumer blocks until an item arrives, items come out first in first out
 * whether added singly or as a collection, and a timed Dequeue on an empty queue returns null.
 * Clear empties the queue, and null items or collections are refused.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Foundry.Shared.Collections;
using Xunit;

namespace Foundry.Tests
{
    public class BlockingQueueTests
    {
        /// <summary>
        /// Used where a timed Dequeue is expected to find nothing. This keeps those tests to about
        /// 50 ms each.
        /// </summary>
        private static readonly TimeSpan Short = TimeSpan.FromMilliseconds(50);

        [Fact]
        public async Task ConsumerWaitsForTheProducer()
        {
            using (var queue = new BlockingQueue<string>())
            {
                // Dequeue with no timeout blocks the worker thread, so after the delay the task
                // must still be running.
                var consumer = Task.Run(() => queue.Dequeue());
                await Task.Delay(50);
                Assert.False(consumer.IsCompleted);

                queue.Enqueue("job");

                // The timeout makes a hang fail the test instead of stalling the run.
                Assert.Equal("job", await consumer.WaitAsync(TimeSpan.FromSeconds(10)));
                Assert.Equal(0, queue.Count);
            }
        }

        [Fact]
        public void CollectionsDequeueInOrderThenTimeOutEmpty()
        {
            using (var queue = new BlockingQueue<string>())
            {
                // The three items of the collection keep their order and go ahead of the single
                // item added after them.
                queue.Enqueue(new[] { "a", "b", "c" });
                queue.Enqueue("d");
                Assert.Equal(4, queue.Count);

                Assert.Equal("a", queue.Dequeue(Short));
                Assert.Equal(new List<string> { "b", "c", "d" }, queue.DequeueAll());
                Assert.Equal(0, queue.Count);
                // Once the queue is empty, the timed Dequeue gives null after the wait instead of
                // blocking.
                Assert.Null(queue.Dequeue(Short));
            }
        }

        [Fact]
        public void ClearEmptiesTheQueue()
        {
            using (var queue = new BlockingQueue<string>())
            {
                queue.Enqueue(new List<string> { "a", "b" });
                queue.Clear();

                Assert.Equal(0, queue.Count);
                Assert.Null(queue.Dequeue(Short));
            }
        }

        [Fact]
        public void NullIsRefused()
        {
            using (var queue = new BlockingQueue<string>())
            {
                Assert.Throws<ArgumentNullException>(() => queue.Enqueue((string)null));
                Assert.Throws<ArgumentNullException>(() => queue.Enqueue((ICollection<string>)null));
            }
        }
    }
}

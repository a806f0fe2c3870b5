/*
 * A queue whose Enqueue and TryDequeue both lock the inner queue, so threads can share it;
 * TryDequeue returns at once rather than waiting for an item.
 */
using System.Collections.Generic;

namespace GarsaLix.Linq
{
    public class BlockingQueue<T>
    {
        public bool TryDequeue(out T value)
        {
            lock (_queue)
            {
                if (_queue.Count > 0)
                {
                    value = _queue.Dequeue();
                    return true;
                }
                else
                {
                    // On an empty queue the out value is default(T), so callers must check the
                    // return value before using it.
                    value = default(T);
                    return false;
                }
            }
        }

        public void Enqueue(T value)
        {
            lock (_queue)
            {
                _queue.Enqueue(value);
            }
        }
    
        private Queue<T> _queue = new Queue<T>();
    }
}

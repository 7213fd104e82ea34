/*
 * Provides a fixed-size, non-circular integer queue. Its array and cursors live in an IntQueue
 * passed by ref, while the capacity comes from the last InitQueue call on this object.
 */
using System;
namespace  DataStruct{

    public struct IntQueue
    {
        public int[] data;
        public int front;
        public int rear;

    }


    public class Queue
	{
	    private int nSize = 0;

		public bool InitQueue(ref IntQueue q, int size)
		{
            if (size <= 0)
            {
                return false;
            }
            nSize = size;
            q.data = new Int32[nSize];
            q.front = -1;
            q.rear = -1;
            return true;
		}

        /// <summary>
        /// Front and rear both start at -1, and the queue is empty once front catches up with rear.
        /// </summary>
        public bool IsEmpty(ref IntQueue q)
        {
            if (q.front == q.rear)
                return true;
            return false;
        }

        public bool InQueue(ref IntQueue q, int e)
        {
            // Rear only grows, so slots freed by OutQueue are not reused, and at most nSize items
            // fit between clears.
            if (q.rear >= (nSize - 1))
            {
                return false;
            }
            q.data[++q.rear] = e;
            return true;
        }

        public bool OutQueue(ref IntQueue q, ref int e)
        {
            if (!IsEmpty(ref q))
            {
                e = q.data[++q.front];
                return true;
            }
            return false;
        }

        public void ClearQueue(ref IntQueue q)
        {
            q.front = -1;
            q.rear = -1;
        }
        
	}
}

/*
 * Provides a fixed-size integer stack. Its array and top index live in an IntStack passed by ref,
 * while the capacity comes from the last InitStack call on this object. Top is -1 when the stack
 * is empty and otherwise indexes the last pushed item.
 */
using System;
namespace DataStruct
{
    public struct IntStack
    {
        public int[] data;
        public int top;
        
    }


    public class Stack
	{
        private int nSize = 0;

        public bool InitStack(ref IntStack s, int size)
        {
            if (size <= 0)
            {
                return false;
            }
            nSize = size;
            s.data = new Int32[nSize];
            s.top = -1;
            return true;
        }

        public bool IsEmpty(ref IntStack s)
        {
            if (-1 == s.top)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the top item and leaves it on the stack.
        /// </summary>
        public bool GetStackTop(ref IntStack s, ref int e)
        {
            if (!IsEmpty(ref s))
            {
                e = s.data[s.top];
                return true;
            }
            return false;
        }

        public bool PushStack(ref IntStack s, int e)
        {
            // The push is refused once top reaches nSize-1, so exactly nSize items fit.
            if (s.top >= nSize-1)
            {
                return false;
            }
            s.data[++s.top] = e;
            return true;

        }

        public bool PopStack(ref IntStack s, ref int e)
        {
            if (!IsEmpty(ref s))
            {
                // The item is read before top is lowered, and the value stays in the array until
                // the next push overwrites it.
                e = s.data[s.top--];
                return true;
            }
            return false;
        }

        public void ClearStack(ref IntStack s)
        {
            // Only top is reset, and the array keeps its old values for reuse.
            s.top = -1;
        }
	}
}

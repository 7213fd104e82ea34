/*
 * Checks ComputeRealColsRows, which counts the wall columns and rows that one sub-image still
 * shows once lines are covered at each edge. Also checks the fixed-size int Queue and Stack, which
 * refuse a non-positive size, an entry beyond capacity and a removal when empty, and which empty
 * out on Clear.
 */
using DataStruct;
using Xunit;

namespace LedCorrection.Tests
{
    public class DataStructTests
    {
        // Wall 5 cols x 7 rows, sub-area 2 cols x 3 rows: image 0 shows on rows 0,3,6 and cols 0,2,4;
        // image 5 (row 2, col 1) on rows 2,5 and cols 1,3, so the covered edges hit only other images.
        [Theory]
        [InlineData(0, 1, 1, 0, 1, 2, 1)]
        [InlineData(5, 2, 1, 1, 1, 2, 2)]
        public void ComputeCountsVisibleColsAndRowsOfOneImage(int image, int top, int bottom, int left, int right, int expCols, int expRows)
        {
            int cols = 0, rows = 0;
            // For image 0, columns 0,2,4 lose column 4 to right=1, leaving 2; rows 0,3,6 lose row
            // 0 to top=1 and row 6 to bottom=1, leaving 1.
            new ComputeRealColsRows().Compute(5, 7, top, bottom, left, right, image, 2, 3, ref cols, ref rows);
            Assert.Equal(expCols, cols);
            Assert.Equal(expRows, rows);
        }

        [Fact]
        public void QueueRefusesBadSizeOverflowAndEmptyAndClearResets()
        {
            Queue queue = new Queue();
            IntQueue q = new IntQueue();
            int e = 0;
            Assert.False(queue.InitQueue(ref q, 0));
            Assert.True(queue.InitQueue(ref q, 2));
            Assert.True(queue.InQueue(ref q, 1));
            Assert.True(queue.InQueue(ref q, 2));
            // Capacity is the size given to InitQueue, so a third entry in a queue of two is
            // refused.
            Assert.False(queue.InQueue(ref q, 3));
            Assert.True(queue.OutQueue(ref q, ref e));
            Assert.Equal(1, e);
            Assert.True(queue.OutQueue(ref q, ref e));
            Assert.Equal(2, e);
            Assert.False(queue.OutQueue(ref q, ref e));
            // Clearing lets the queue take entries again, and the next value out is the one put in
            // after the clear.
            queue.ClearQueue(ref q);
            Assert.True(queue.InQueue(ref q, 3));
            Assert.True(queue.OutQueue(ref q, ref e));
            Assert.Equal(3, e);
        }

        [Fact]
        public void StackRefusesBadSizeOverflowAndEmptyAndClearResets()
        {
            Stack stack = new Stack();
            IntStack s = new IntStack();
            int e = 0;
            Assert.False(stack.InitStack(ref s, -1));
            Assert.True(stack.InitStack(ref s, 2));
            Assert.True(stack.PushStack(ref s, 1));
            Assert.True(stack.PushStack(ref s, 2));
            Assert.False(stack.PushStack(ref s, 3));
            Assert.True(stack.GetStackTop(ref s, ref e));
            // Reading the top twice still gives 2, and the pop below gets 2 as well, so
            // GetStackTop leaves the entry in place.
            Assert.True(stack.GetStackTop(ref s, ref e));
            Assert.Equal(2, e);
            Assert.True(stack.PopStack(ref s, ref e));
            Assert.Equal(2, e);
            Assert.True(stack.PopStack(ref s, ref e));
            Assert.Equal(1, e);
            Assert.False(stack.PopStack(ref s, ref e));
            stack.PushStack(ref s, 5);
            stack.ClearStack(ref s);
            Assert.False(stack.PopStack(ref s, ref e));
        }
    }
}

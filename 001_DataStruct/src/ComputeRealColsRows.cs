/*
 * Counts the screen rows and columns that belong to one cell of a repeating subarea grid, after
 * dropping rows and columns covered at the four edges. Screen row i maps to subarea row i mod
 * subRow, and column j maps to j mod subCols. A Queue walks the top and left edges from the start,
 * and a Stack walks the bottom and right edges from the far end.
 */
namespace DataStruct
{
    public class ComputeRealColsRows
    {
        private int nScreenRows = 0;
        private int nScreenCols = 0;
        private int nSubareaRows = 0;
        private int nSubareaCols = 0;
        private int nCoveredEdgeTop = 0;
        private int nCoveredEdgeBottom = 0;
        private int nCoveredEdgeLeft = 0;
        private int nCoveredEdgeRight = 0;
        private int nFactCols;
        private int nFactRows;


        private Queue queue = new Queue();

        private IntQueue intQueue = new IntQueue();

        private Stack stack = new Stack();

        private IntStack intStack = new IntStack();

        /// <summary>
        /// Writes the counts for cell currentImage into cols and rows. subCols and subRow must be
        /// nonzero because the code divides by them.
        /// </summary>
        public void Compute(int screensCols, int screenRows, int top, int bottom, int left, int right, int currentImage,
               int subCols, int subRow, ref int cols, ref int rows)
        {
            nScreenRows = screenRows;
            nScreenCols = screensCols;
            nSubareaRows = subRow;
            nSubareaCols = subCols;
            nCoveredEdgeTop = top;
            nCoveredEdgeBottom = bottom;
            nCoveredEdgeLeft = left;
            nCoveredEdgeRight = right;
            nFactRows = 0;
            nFactCols = 0;

            // Both containers are sized for one full pass over the longer screen dimension.
            queue.InitQueue(ref intQueue, nScreenRows > nScreenCols ? nScreenRows + 1 : nScreenCols + 1);
            stack.InitStack(ref intStack, nScreenRows > nScreenCols ? nScreenRows + 1 : nScreenCols + 1);

            int nValue,i;
            int nData = 0;
            int nIndex = currentImage;

            // Base count, for example: with screenRows 5 and subRow 2, cell row 0 gets 5/2+1 = 3
            // rows (0, 2, 4), and cell row 1 gets 2.
            if (nIndex / nSubareaCols < nScreenRows % nSubareaRows)
            {
                nFactRows = nScreenRows / nSubareaRows + 1;
            }
            else
            {
                nFactRows = nScreenRows / nSubareaRows;
            }

            if (nIndex % nSubareaCols < nScreenCols % nSubareaCols)
            {
                nFactCols = nScreenCols / nSubareaCols + 1;
            }
            else
            {
                nFactCols = nScreenCols / nSubareaCols;
            }

            //顶部
            for (i = 0; i < nScreenRows; i++)
            {
                nValue = i % nSubareaRows;
                queue.InQueue(ref intQueue, nValue);
            }

            // Dequeuing returns the top rows in screen order, so each covered row in this cell's
            // subarea row removes one.
            for (i = 0; i < nCoveredEdgeTop; i++)
            {
                queue.OutQueue(ref intQueue, ref nData);
                if ((nIndex / nSubareaCols) == nData)
                {
                    nFactRows--;
                }
            }
            // The queue never reuses slots, so it must be reset before the column pass, or the
            // refill would overflow.
            queue.ClearQueue(ref intQueue);

            //底部
            for (i = 0; i < nScreenRows; i++)
            {
                nValue = i % nSubareaRows;
                stack.PushStack(ref intStack, nValue);
            }

            // Popping returns the bottom rows last row first. In the example, with top and bottom
            // both 1, the top pass removes row 0 and this pass removes row 4, leaving 1.
            for (i = 0; i < nCoveredEdgeBottom; i++)
            {
                stack.PopStack(ref intStack, ref nData);
                if ((nIndex / nSubareaCols) == nData)
                {
                    nFactRows--;
                }
            }
            stack.ClearStack(ref intStack);

            //左侧
            for (i = 0; i < nScreenCols; i++)
            {
                nValue = i % nSubareaCols;
                queue.InQueue(ref intQueue, nValue);
            }

            // The column passes mirror the row passes, comparing against currentImage mod subCols.
            for (i = 0; i < nCoveredEdgeLeft; i++)
            {
                queue.OutQueue(ref intQueue, ref nData);
                if ((nIndex % nSubareaCols) == nData)
                {
                    nFactCols--;
                }
            }
            queue.ClearQueue(ref intQueue);


            //右侧
            for (i = 0; i < nScreenCols; i++)
            {
                nValue = i % nSubareaCols;
                stack.PushStack(ref intStack, nValue);
            }

            for (i = 0; i < nCoveredEdgeRight; i++)
            {
                stack.PopStack(ref intStack, ref nData);
                if ((nIndex % nSubareaCols) == nData)
                {
                    nFactCols--;
                }
            }
            stack.ClearStack(ref intStack);


            cols = nFactCols;
            rows = nFactRows;
            intQueue.data = null;
            intStack.data = null;
        }
    }
}

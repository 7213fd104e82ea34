/*
 * Holds a rows-by-columns array of doubles, zero-filled at construction, and exposes it through a
 * two-index indexer, the raw array, and the row and column counts that MatrixOperation uses to
 * size its loops.
 */
namespace MatrixEx
{
    public class Matrix
    {
        //定义一个2维数组 
        private double[,] a;
        private int m;//定义对应数组的行数
        private int n; //定义对应数组的列数

        /*构造方法 来进行对矩阵空间的分配 */
        public Matrix(int rows,int cols)//传递矩阵的行和列数
        {
            n = cols;
            m = rows;
            a = new double[m, n];//分配空间
        }

        public void Dispose() //释放资源
        {
            if (a != null)
            {
                a = null;
            }

        }
        //数组细节属性 get函数表示该属性为只读属性
        public double[,] Detail
        {
            // Returns the internal array itself, so writes through it change this matrix.
            get { return a; }
        }

        public double this[int x, int y]
        {
            get { return a[x, y]; }
            set { a[x, y] = value; }
        }

        public int M
        {
            get { return m; }
            set { m = value; }
        }

        public int N
        {
            get { return n; }
            set { n = value; }
        }
    }

}

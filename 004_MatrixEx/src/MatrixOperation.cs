/*
 * Performs matrix arithmetic on Matrix objects without changing the inputs: every matrix result is
 * a newly allocated Matrix or null. Addition and subtraction share one element-wise routine that a
 * flag selects, and a size mismatch in add, subtract or product gives null rather than an
 * exception. Determinants come from a recursive cofactor expansion along the first row, and
 * inverses from Gauss-Jordan elimination. The adjoint combines both, and uses cofactors when the
 * inverse is null.
 */
using System;

namespace MatrixEx
{
    public class MatrixOperation
    {
        //矩阵相加函数
        public Matrix Add(Matrix a, Matrix b)
        {
            return this.OperationMatrix(a, b, 0);//0为相加标识符号  1为相减标识符号
        }
        //判断是否为方阵
        private void CheckSquare(Matrix a)
        {
            // The determinant and inverse methods call this first, so a 2x3 input throws here
            // instead of failing later on an index.
            if (a.N != a.M)
            {
                throw new Exception("参数异常！ 提供的参数非方阵！");//抛出异常
            }
        }

        /*
         *得到一个矩阵的伴随矩阵 
         * 公式：如果矩阵A 可逆 那么伴随矩阵为  AA-1=A-1A=|A|E 故伴随矩阵为A-1乘以|A| 得出矩阵A的伴随矩阵
         */
        public Matrix GetAdjointMartrix(Matrix a)
        {
            // Uses the identity adj(A) = |A|·A⁻¹; a singular matrix has no inverse, so its adjoint
            // is built from the cofactors: adj(A)[j,i] = (-1)^(i+j)·|minor(i,j)|.
            double d = this.GetValue(a);//求完矩阵A的行列式的值
            // Null means some column had no nonzero pivot, that is |A| is 0, and only then is the
            // cofactor branch needed.
            Matrix inverse = this.GetInverseMartrix(a);
            if (inverse == null)
            {
                Matrix adjoint = new Matrix(a.M, a.N);
                for (int i = 0; i < a.M; i++)
                {
                    for (int j = 0; j < a.N; j++)
                    {
                        Matrix minor = new Matrix(a.M - 1, a.N - 1);//去掉第i行第j列的余子矩阵
                        for (int k = 0; k < minor.M; k++)
                        {
                            for (int l = 0; l < minor.N; l++)
                            {
                                // Skips row i and column j of a: for i=1, j=0 in a 3x3, minor row
                                // 1 reads a's row 2 and minor column 0 reads a's column 1.
                                minor[k, l] = a[k < i ? k : k + 1, l < j ? l : l + 1];
                            }
                        }
                        // Writing to [j, i] transposes the cofactors; a 1x1 input gives an empty
                        // minor, and its adjoint entry is taken as 1.
                        adjoint[j, i] = minor.M == 0 ? 1 : Math.Pow(-1, i + j) * this.GetValue(minor);
                    }
                }
                return adjoint;
            }
            // Scaling the inverse by the determinant gives adj(A): for [[2,0],[0,4]], |A|=8 and
            // the inverse is diag(0.5,0.25), so adj is diag(4,2).
            Matrix RetMartrix = this.Multiply(inverse, d); //返回矩阵A的伴随矩阵
            return RetMartrix; //返回最终计算结果
        }
        /*
         * 计算矩阵a的行列式(判定矩阵的值)，需使矩阵为方阵
         */
        public double GetDeterminantMartrix(Matrix a)
        {
            this.CheckSquare(a);//判断是否为方阵
            return this.GetValue(a);
        }

        /* 求逆矩阵
         * 方阵A可逆的充分必要条件是|A| != 0
         */
        public Matrix GetInverseMartrix(Matrix a)
        {
            this.CheckSquare(a);//判断是否为方阵
            int i, j;
            // Working copy that is reduced toward the identity, so the caller's matrix is never
            // modified.
            Matrix M = new Matrix(a.M, a.N);
            //对矩阵进行赋值操作
            for (i = 0; i < a.N; i++)
            {
                for (j = 0; j < a.M; j++)
                {
                    M[i, j] = a[i, j];
                }
            }
            //初始化逆矩阵为单位矩阵
            Matrix IM = new Matrix(a.M, a.N);
            // IM receives every row operation applied to M, so once M has become the identity, IM
            // holds the inverse.
            for (i = 0; i < a.N; i++)
            {
                for (j = 0; j < a.M; j++)
                {
                    if (i == j)
                    {
                        IM[i, j] = 1;
                    }
                    else
                    {
                        IM[i, j] = 0;
                    }
                }
            }

            for (i = 0; i < a.M; i++)
            {
                bool flag = false; //记录第i列的第i行到最后一行不为0的矩阵
                // Scans column i from the diagonal downward for a nonzero entry; M.N equals M.M
                // here because the matrix is square.
                for (j = i; j < M.N; j++) //第i行到最后一行
                {
                    if (M[j, i] != 0)//第j行第i列不为0
                    {
                        flag = true;  //找到不为0的标识符
                        //如果找到了不为零的数
                        if (i != j) //对当前行适当位置的行进行换位
                        {
                            // Swapping the same rows in both matrices keeps IM in step with M.
                            for (int k = 0; k < M.N; k++)
                            {
                                double t = M[i, k]; //赋值给临时变量
                                M[i, k] = M[j, k];
                                M[j, k] = t;

                                t = IM[i, k];
                                IM[i, k] = IM[j, k];
                                IM[j, k] = t;
                            }
                        }

                        double pan = M[i, i];  //存储主元
                        //进行初等行变换 第i行除以第i列的元素，使第i列的元素变为1
                        for (int k = 0; k < M.N; k++)
                        {
                            // Dividing by the pivot makes M[i,i] exactly 1, so the second read of
                            // pan gives 1 and ele/pan is simply ele.
                            M[i, k] = M[i, k] / pan;
                            IM[i, k] = IM[i, k] / pan;
                        }

                        pan = M[i, i];//存储主元
                        //其余各行与第i行运算 实现消元
                        for (int k = 0; k < M.N; k++)
                        {
                            if (k != i)
                            {
                                // After this step every other row has an exact zero in column i,
                                // so the later j iterations find no further pivot in this column.
                                double ele = M[k, i];
                                for (int l = 0; l < M.N; l++)
                                {
                                    M[k, l] = M[k, l] - (ele / pan) * M[i, l];
                                    IM[k, l] = IM[k, l] - (ele / pan) * IM[i, l];
                                }
                            }
                        }
                    }
                }

                // No nonzero entry at or below the diagonal means the matrix is singular, and null
                // reports that to the caller.
                if (flag == false)
                {
                    return null;
                }
            }
            return IM;
        }
        //矩阵的数乘运算
        public Matrix Multiply(Matrix a, double num)
        {
            // Scalar product: each entry is multiplied by num and the dimensions are kept.
            Matrix m = new Matrix(a.M, a.N);
            for (int i = 0; i < m.M; i++)
                for (int j = 0; j < m.N; j++)
                    m[i, j] = num * a[i, j];
            return m;
        }

        /* 得到转置矩阵*/
        public Matrix GetTransportMartrix(Matrix a)
        {
            // The dimensions are swapped, so a 2x3 input gives a 3x2 result whose row i is a's
            // column i.
            Matrix M = new Matrix(a.N, a.M);
            for (int i = 0; i < M.M; i++)     //行数
            {
                for (int j = 0; j < M.N; j++) //列数
                {
                    M[i, j] = a[j, i];        //行列互换
                }
            }
            return M;
        }

        /*
         * 获取矩阵的值
         */
        private double GetValue(Matrix a)
        {
            // d holds the sign (-1)^i of each first-row term, and e accumulates their sum.
            double d = 1;//记录1次幂
            double e = 0;//保存计算行列式的值
            int i;//第一行的某元素
            Matrix m;//记录余子矩阵
            int j, k;//（k，j）为某元素在余子矩阵中的位置

            // The recursion stops at 1x1; a 0x0 matrix skips the loop below and returns 0.
            if (a.M == 1)
            {
                return a[0, 0] * d;//返回1*1阶矩阵的值
            }

            for (i = 0; i < a.M; i++)
            {
                //求出(0,i）的余子矩阵
                m = new Matrix(a.M - 1, a.N - 1);

                // Builds the minor by dropping row 0 and column i: minor row k reads row k+1, and
                // minor column j reads column j when j < i and column j+1 otherwise.
                for (j = 0; j < m.M; j++)
                {
                    for (k = 0; k < m.N; k++)
                    {
                        if (j < i)
                        {
                            m[k, j] = a[k + 1, j];//当列j小于i时，取原矩阵的（k+1,j）
                        }
                        else
                        {
                            m[k, j] = a[k + 1, j + 1];//当列j大于等于i时，取原矩阵的（k+1,j+1）
                        }
                    }
                }
                d = Math.Pow(-1, i);//求出（-1）的i次幂
                // For [[1,2],[3,4]], i=0 adds 1·4 and i=1 adds 2·3·(-1), giving -2. Each level
                // builds n minors of size n-1, so the cost grows factorially with size.
                e = e + a[0, i] * this.GetValue(m) * d;//按照行列式的算法求和，递归算法
            }
            return e;
        }

        /*对矩阵进行乘法运算，矩阵相乘满足函数定义式a(i,j) = ∑ b(i,k)乘以c(k,j)定义的运算*/
        public Matrix Multiply(Matrix a, Matrix b)
        {
            //检测矩阵是否符合规范
            if (a.N != b.M)//A的列数等于B的行数
            {
                // Incompatible sizes return null, so callers must check the result before using
                // it.
                return null;
            }

            // A 2x3 times a 3x4 gives a 2x4, and each entry sums 3 products.
            Matrix c = new Matrix(a.M, b.N);  //A的行数，B的列数，即矩阵相乘后的大小
            for (int i = 0; i < c.M; i++)//遍历结果矩阵的第i行
            {
                for (int j = 0; j < c.N; j++)//遍历结果矩阵的第j列
                {
                    c[i, j] = 0;//每个元素的值赋值0
                    for (int k = 0; k < a.N; k++)  //矩阵A的列数
                    {
                        //将矩阵相乘得到的结果矩阵的内容赋值给矩阵c
                        c[i, j] = c[i, j] + a[i, k] * b[k, j];
                    }
                }
            }
            return c;
        }

        /*矩阵的取负*/
        public Matrix Negative(Matrix a)
        {
            Matrix m = new Matrix(a.M, a.N);  //构造与当前矩阵(A)行数和列数相同的结果矩阵m
            for (int i = 0; i < m.M; i++)     //矩阵m的行数
            {
                for (int j = 0; j < a.N; j++) //矩阵的列数
                {
                    m[i, j] = -a[i, j];       //矩阵的每个元素取负
                }
            }
            return m;
        }

        /*根据传进来的a，b矩阵执行操作：加或者减，oper（0加，1减）*/
        private Matrix OperationMatrix(Matrix a, Matrix b, int oper)
        {
            // Both dimensions must match exactly, otherwise the result is null.
            if (a.N != b.N || a.M != b.M)
            {
                return null;
            }
            Matrix c = new Matrix(a.M, a.N);  //构造用于装载最终结果矩阵的c，该矩阵的行数和列数和a矩阵是相同的
            for (int i = 0; i < c.M; i++)	 //遍历矩阵a的第i行
            {
                for (int j = 0; j < c.N; j++) //遍历矩阵a的第j列
                {
                    // Any oper other than 0 or 1 leaves c as the zero matrix that new double[,]
                    // starts with.
                    if (oper == 0)
                    {
                        c[i, j] = a[i, j] + b[i, j];  //属性相加
                    }
                    if (oper == 1)
                    {
                        c[i, j] = a[i, j] - b[i, j];  //属性相减
                    }
                }
            }
            return c;
        }
        //矩阵相减
        public Matrix Sub(Matrix a, Matrix b)
        {
            return this.OperationMatrix(a, b, 1);//0为相加标识符号  1为相减标识符号
        }
    }
}

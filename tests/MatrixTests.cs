/*
 * Checks MatrixOperation on small hand-made matrices: element-wise sum, difference, negation and
 * scaling, then transpose and product, then determinant, inverse and adjoint of a 3×3. It also
 * checks that shapes that don't fit give null, while a non-square determinant or inverse throws.
 */
using System;
using System.Linq;
using MatrixEx;
using Xunit;

namespace LedCorrection.Tests
{
    public class MatrixTests
    {
        private readonly MatrixOperation _op = new MatrixOperation();
        private readonly Matrix _a = Make(2, 3, 1, 2, 3, 4, 5, 6);
        private readonly Matrix _b = Make(2, 3, 6, 5, 4, 3, 2, 1);
        // Zero in the first pivot, so the inverse must swap rows; |A| = -2.
        private readonly Matrix _square = Make(3, 3, 0, 1, 2, 1, 0, 3, 4, -3, 8);

        /// <summary>
        /// Values fill row by row: value i goes to row i / cols, column i % cols.
        /// </summary>
        private static Matrix Make(int rows, int cols, params double[] v)
        {
            Matrix m = new Matrix(rows, cols);
            for (int i = 0; i < v.Length; i++)
                m[i / cols, i % cols] = v[i];
            return m;
        }

        private static double[] Flat(Matrix m)
        {
            // Rounding to 9 places hides floating-point error from the inverse, and adding 0.0
            // turns a negative zero into 0.
            return m.Detail.Cast<double>().Select(x => Math.Round(x, 9) + 0.0).ToArray();
        }

        [Fact]
        public void ArithmeticAndTranspose()
        {
            Assert.Equal(new double[] { 7, 7, 7, 7, 7, 7 }, Flat(_op.Add(_a, _b)));
            Assert.Equal(new double[] { -5, -3, -1, 1, 3, 5 }, Flat(_op.Sub(_a, _b)));
            Assert.Equal(new double[] { -1, -2, -3, -4, -5, -6 }, Flat(_op.Negative(_a)));
            Assert.Equal(new double[] { 2, 4, 6, 8, 10, 12 }, Flat(_op.Multiply(_a, 2)));
            Matrix t = _op.GetTransportMartrix(_a);
            Assert.Equal(3, t.M);
            Assert.Equal(new double[] { 1, 4, 2, 5, 3, 6 }, Flat(t));
            Matrix p = _op.Multiply(_a, t);
            Assert.Equal(2, p.N);
            // A times its transpose: 1·1+2·2+3·3 = 14, 1·4+2·5+3·6 = 32, 4·4+5·5+6·6 = 77.
            Assert.Equal(new double[] { 14, 32, 32, 77 }, Flat(p));
        }

        [Fact]
        public void DeterminantInverseAndAdjoint()
        {
            Assert.Equal(-2, _op.GetDeterminantMartrix(_square), 9);
            Assert.Equal(new double[] { -4.5, 7, -1.5, -2, 4, -1, 1.5, -2, 0.5 }, Flat(_op.GetInverseMartrix(_square)));
            // The adjoint is the determinant times the inverse: -2 × -4.5 = 9, -2 × 7 = -14, and
            // so on.
            Assert.Equal(new double[] { 9, -14, 3, 4, -8, 2, -3, 4, -1 }, Flat(_op.GetAdjointMartrix(_square)));
            // A singular matrix has no inverse but still an adjoint.
            Assert.Equal(new double[] { 6, -2, -3, 1 }, Flat(_op.GetAdjointMartrix(Make(2, 2, 1, 2, 3, 6))));
        }

        [Fact]
        public void ShapesThatDontFitGiveNullAndNonSquareThrows()
        {
            Matrix t = _op.GetTransportMartrix(_a);
            Assert.Null(_op.Add(_a, t));
            Assert.Null(_op.Sub(_a, t));
            // A 2×3 times a 2×3 fails, because the first matrix's 3 columns don't match the
            // second's 2 rows.
            Assert.Null(_op.Multiply(_a, _b));
            Assert.Null(_op.GetInverseMartrix(Make(2, 2, 1, 2, 2, 4)));
            // Assert.Throws expects exactly System.Exception, not a subclass.
            Assert.Throws<Exception>(() => _op.GetDeterminantMartrix(_a));
            Assert.Throws<Exception>(() => _op.GetInverseMartrix(_a));
        }
    }
}

/*
 * Picks one of four example jobs by the first command-line argument and checks the argument count
 * for it. An unmatched command or a wrong count prints the usage text and returns 1. The compute,
 * matrix and lum jobs return 0, and saturation returns the code from Saturation.Run. Each job
 * builds a library object from the parsed arguments and prints what it computes.
 */
using System;
using System.Linq;
using BriraRia.CommonClass;
using DataStruct;
using MatrixEx;

namespace Examples
{
    /// <summary>
    /// One command a library job; input from the command line, results printed.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // With no arguments the switch value is the empty string, which matches no case and
            // falls to the usage text.
            switch (args.Length > 0 ? args[0] : "")
            {
                // Ten arguments means the command plus nine integers; int.Parse throws on a
                // non-number, so bad values end in an exception rather than the usage text.
                case "compute" when args.Length == 10:
                    Compute(args.Skip(1).Select(int.Parse).ToArray());
                    return 0;
                case "matrix" when args.Length > 1:
                    MatrixJob(args.Skip(1).ToArray());
                    return 0;
                case "lum" when args.Length == 3:
                    Lum(args[1], args[2]);
                    return 0;
                case "saturation":
                    // Saturation receives the whole array, command included, and starts reading
                    // its own flags after args[0].
                    return Saturation.Run(args);
                default:
                    Console.WriteLine("usage: Examples.exe compute <screenCols> <screenRows> <top> <bottom> <left> <right> <image> <subCols> <subRows>");
                    Console.WriteLine("       Examples.exe matrix <row> <row> ...   (a row is comma-separated, e.g. 1,2)");
                    Console.WriteLine("       Examples.exe lum <brightness list> <sub-position list>   (e.g. 5,12,7 \"1.5,2|3,4\")");
                    return 1;
            }
        }

        #region "库示例"
        static void Compute(int[] v)
        {
            int cols = 0, rows = 0;
            // The nine values go in command-line order, as the usage text names them; cols and
            // rows start at zero and are read back after the call.
            new ComputeRealColsRows().Compute(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], ref cols, ref rows);
            Console.WriteLine("image {0}: {1} columns, {2} rows", v[6], cols, rows);
        }

        static void MatrixJob(string[] rows)
        {
            // Each argument becomes one row, so "1,2" "3,4" gives [[1,2],[3,4]]; the matrix takes
            // its width from the first row, so a shorter later row throws in the copy loop and a
            // longer one has its extra values ignored.
            double[][] v = rows.Select(r => r.Split(',').Select(double.Parse).ToArray()).ToArray();
            Matrix a = new Matrix(v.Length, v[0].Length);
            for (int i = 0; i < a.M; i++)
                for (int j = 0; j < a.N; j++)
                    a[i, j] = v[i][j];
            MatrixOperation op = new MatrixOperation();
            Console.WriteLine("determinant: {0}", Math.Round(op.GetDeterminantMartrix(a), 9));
            Matrix inverse = op.GetInverseMartrix(a);
            // A null inverse is reported as singular, and the loop condition below also checks for
            // null so no rows are printed.
            Console.WriteLine(inverse == null ? "inverse: none (singular)" : "inverse:");
            for (int i = 0; inverse != null && i < inverse.M; i++)
                Console.WriteLine("  " + string.Join(" ", Enumerable.Range(0, inverse.N).Select(j => Math.Round(inverse[i, j], 9) + 0.0)));
        }

        static void Lum(string lum, string subPosition)
        {
            VisualAngleLumInfo info = new VisualAngleLumInfo();
            // The setters take the raw strings; the output then reads back the parsed arrays and
            // the strings, so any difference between the quoted text and the argument shows what
            // the setters changed.
            info.StrLum = lum;
            info.StrSubPosition = subPosition;
            Console.WriteLine("brightness: {0} values, written back \"{1}\"", info.Lum.Length, info.StrLum);
            Console.WriteLine("sub-positions: {0}, written back \"{1}\"", string.Join(" ", info.SubPosition.Select(p => "(" + p.x + ", " + p.y + ")")), info.StrSubPosition);
        }
        #endregion
    }
}

// Stand-in for the raw converter programs that the analysis starts (DCRAW\dcraw.exe and
// DCRAW\unprocessed_raw.exe beside the program; the build copies this program there under both
// names): decodes the stand-in camera's "<name>.cr2" (any image file) and writes "<name>.ppm",
// a binary 8-bit PPM, as the real converter does. Options (-W -4) are taken and ignored.
using System;
using System.IO;
using System.Text;
using Nova.Correct.Application;

namespace Stubs
{
    public static class RawConverter
    {
        public static int Main(string[] args)
        {
            try
            {
                string source = args[args.Length - 1];
                int width, height;
                byte[] rgb = CameraImageProcessor.LoadRgb(source, out width, out height);
                using (FileStream output = File.Create(Path.ChangeExtension(source, ".ppm")))
                {
                    byte[] header = Encoding.ASCII.GetBytes(string.Format("P6\n{0} {1}\n255\n", width, height));
                    output.Write(header, 0, header.Length);
                    output.Write(rgb, 0, rgb.Length);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}

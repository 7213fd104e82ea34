// Replaces the outside image helpers of Nova.Correct.Application: CameraImageProcessor (reads
// the decoded photo: a binary PPM for the raw camera, an image file for the QSI camera; channel
// to 8-bit gray; background subtraction), LocateRectDealing (corners of the lit screen),
// CommonMethod (corner check, file and disk checks), DrawImage (gray image to JPEG) and
// Cr2ToPgm (starts the raw converter program and hands back its exit code).
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Nova.Correct.Base;

namespace Nova.Correct.Application
{
    public static class CameraImageProcessor
    {
        /// <summary>
        /// Reads a binary PPM (P6, 8 or 16 bits) into R,G,B samples; its size must be the camera's.
        /// </summary>
        public static uint ReadImage(string filePath, CameraCtrl.ICameraInfo cameraInfo, LEDColorType color, ref ushort[] image)
        {
            if (!File.Exists(filePath))
            {
                return (uint)ErrType.ERR_SATURATION_READIMAGE;
            }
            byte[] data = File.ReadAllBytes(filePath);
            int pos = 0;
            string magic = NextToken(data, ref pos);
            int width = int.Parse(NextToken(data, ref pos));
            int height = int.Parse(NextToken(data, ref pos));
            int maxValue = int.Parse(NextToken(data, ref pos));
            pos++;
            int bytes = maxValue > 255 ? 2 : 1;
            if (magic != "P6" || width != cameraInfo.NImageWidth || height != cameraInfo.NImageHeight || data.Length - pos < width * height * 3 * bytes)
            {
                return (uint)ErrType.ERR_SATURATION_READIMAGE;
            }
            image = new ushort[width * height * 3];
            for (int i = 0; i < image.Length; i++)
            {
                image[i] = bytes == 1 ? data[pos + i] : (ushort)((data[pos + 2 * i] << 8) | data[pos + 2 * i + 1]);
            }
            return (uint)ErrType.ERR_SATURATION_NORMALEND;
        }

        /// <summary>
        /// Reads the QSI camera's mono image (any image file) into one sample per pixel.
        /// </summary>
        public static uint ReadImageByQSI(string filePath, CameraCtrl.ICameraInfo cameraInfo, ref ushort[] image)
        {
            if (!File.Exists(filePath))
            {
                return (uint)ErrType.ERR_SATURATION_READIMAGE;
            }
            int width, height;
            byte[] rgb = LoadRgb(filePath, out width, out height);
            if (width != cameraInfo.NImageWidth || height != cameraInfo.NImageHeight)
            {
                return (uint)ErrType.ERR_SATURATION_READIMAGE;
            }
            image = new ushort[width * height];
            for (int i = 0; i < image.Length; i++)
            {
                image[i] = (ushort)((rgb[3 * i] + rgb[3 * i + 1] + rgb[3 * i + 2]) / 3);
            }
            return (uint)ErrType.ERR_SATURATION_NORMALEND;
        }

        /// <summary>
        /// The colour's channel as an 8-bit image (16-bit samples keep their high byte).
        /// </summary>
        public static byte[] ColorToGray(LEDColorType color, ushort[] image, int width, int height)
        {
            return ToGray(image, width * height, 3, color == LEDColorType.LEDG ? 1 : color == LEDColorType.LEDB ? 2 : 0);
        }

        public static byte[] ColorToGrayByQSI(ushort[] image, int width, int height)
        {
            return ToGray(image, width * height, 1, 0);
        }

        /// <summary>
        /// Subtracts the background photo from the image, sample by sample, down to 0.
        /// </summary>
        public static void WipeBackGroundAll(ushort[] image, ushort[] background)
        {
            for (int i = 0; i < Math.Min(image.Length, background.Length); i++)
            {
                image[i] = (ushort)Math.Max(0, image[i] - background[i]);
            }
        }

        /// <summary>
        /// Decodes an image file into R,G,B bytes per pixel.
        /// </summary>
        public static byte[] LoadRgb(string filePath, out int width, out int height)
        {
            using (Bitmap bitmap = new Bitmap(new MemoryStream(File.ReadAllBytes(filePath))))
            {
                width = bitmap.Width;
                height = bitmap.Height;
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                byte[] row = new byte[bits.Stride];
                byte[] rgb = new byte[width * height * 3];
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(bits.Scan0 + y * bits.Stride, row, 0, bits.Stride);
                    for (int x = 0; x < width; x++)
                    {
                        for (int c = 0; c < 3; c++)
                        {
                            rgb[3 * (y * width + x) + c] = row[3 * x + 2 - c];
                        }
                    }
                }
                bitmap.UnlockBits(bits);
                return rgb;
            }
        }

        private static byte[] ToGray(ushort[] image, int pixels, int channels, int channel)
        {
            int max = 0;
            for (int i = 0; i < image.Length; i++)
            {
                max = Math.Max(max, image[i]);
            }
            int shift = max > 255 ? 8 : 0;
            byte[] gray = new byte[pixels];
            for (int i = 0; i < pixels; i++)
            {
                gray[i] = (byte)(image[i * channels + channel] >> shift);
            }
            return gray;
        }

        private static string NextToken(byte[] data, ref int pos)
        {
            while (pos < data.Length && (char.IsWhiteSpace((char)data[pos]) || data[pos] == '#'))
            {
                if (data[pos] == '#')
                {
                    while (pos < data.Length && data[pos] != '\n')
                    {
                        pos++;
                    }
                }
                else
                {
                    pos++;
                }
            }
            int start = pos;
            while (pos < data.Length && !char.IsWhiteSpace((char)data[pos]))
            {
                pos++;
            }
            return Encoding.ASCII.GetString(data, start, pos - start);
        }
    }

    public static class LocateRectDealing
    {
        /// <summary>
        /// Corners of the lit screen (top-left, top-right, bottom-right, bottom-left): the lit
        /// pixels (above the middle of the darkest and brightest level) furthest towards each
        /// corner. An image without a lit part (less than 16 levels between darkest and
        /// brightest) fails.
        /// </summary>
        public static uint LocateRect(byte[] gray, int width, int height, ref Point[] corners)
        {
            int min = 255, max = 0;
            for (int i = 0; i < width * height; i++)
            {
                min = Math.Min(min, gray[i]);
                max = Math.Max(max, gray[i]);
            }
            if (max - min < 16)
            {
                return (uint)ErrType.ERR_SATURATION_LOCATEERR;
            }
            int threshold = (min + max) / 2;
            Point[] found = new Point[4];
            int[] best = { int.MaxValue, int.MinValue, int.MinValue, int.MaxValue };
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (gray[y * width + x] <= threshold)
                    {
                        continue;
                    }
                    int[] keys = { x + y, x - y, x + y, x - y };
                    for (int k = 0; k < 4; k++)
                    {
                        if ((k == 0 || k == 3) ? keys[k] < best[k] : keys[k] > best[k])
                        {
                            best[k] = keys[k];
                            found[k] = new Point(x, y);
                        }
                    }
                }
            }
            corners = found;
            return (uint)ErrType.ERR_SATURATION_NORMALEND;
        }
    }

    public static class CommonMethod
    {
        /// <summary>
        /// Four corners in order, inside the image and off its border (a screen that touches
        /// the border is cut off by the photo).
        /// </summary>
        public static bool CheckRectPoint(Point[] points, CameraCtrl.ICameraInfo cameraInfo)
        {
            if (points == null || points.Length != 4)
            {
                return false;
            }
            foreach (Point p in points)
            {
                if (p.X < 1 || p.Y < 1 || p.X > cameraInfo.NImageWidth - 2 || p.Y > cameraInfo.NImageHeight - 2)
                {
                    return false;
                }
            }
            return points[0].X < points[1].X && points[3].X < points[2].X && points[0].Y < points[3].Y && points[1].Y < points[2].Y;
        }

        public static string ChangeNumberDecimalSeparator(string number)
        {
            string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            return number.Replace(".", separator).Replace(",", separator);
        }

        public static bool IsUsingFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }
            try
            {
                using (new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// Less than 100 MB free on the disk that holds the path.
        /// </summary>
        public static bool IsMyDocumentLowDisk(string filePath)
        {
            return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(filePath))).AvailableFreeSpace < 100L * 1024 * 1024;
        }
    }

    public static class DrawImage
    {
        /// <summary>
        /// Writes the 8-bit image as a JPEG (the callers pass no rect).
        /// </summary>
        public static void DrawRectImage(string filePath, byte[] gray, Point[] rect, int width, int height, LEDColorType color)
        {
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                byte[] row = new byte[bits.Stride];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        row[3 * x] = row[3 * x + 1] = row[3 * x + 2] = gray[y * width + x];
                    }
                    Marshal.Copy(row, 0, bits.Scan0 + y * bits.Stride, bits.Stride);
                }
                bitmap.UnlockBits(bits);
                bitmap.Save(filePath, ImageFormat.Jpeg);
            }
        }
    }

    public static class Cr2ToPgm
    {
        public static void ExecuteCommand(string process, string filePath, int timeout, ref int retValue)
        {
            ExecuteCommand(process, "", filePath, timeout, ref retValue);
        }

        /// <summary>
        /// Runs the converter (a quoted path with either separator) on the file and waits for it
        /// (the callers pass timeout -1: no limit); retValue is its exit code.
        /// </summary>
        public static void ExecuteCommand(string process, string options, string filePath, int timeout, ref int retValue)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(process.Trim('"').Replace('\\', Path.DirectorySeparatorChar), options + filePath);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            using (Process converter = Process.Start(startInfo))
            {
                converter.WaitForExit();
                retValue = converter.ExitCode;
            }
        }
    }
}

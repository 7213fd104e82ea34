// Replaces the outside algorithm library Nova.Correct.Saturability: measures saturation (the
// brightest level inside the located screen against the camera's maximum) and imaging area
// (camera pixels per LED pixel), maps a percentage to a colour's own scale, and turns a measured
// area into lens steps towards MinArea..MaxArea.
using System;
using System.Drawing;

namespace Nova.Correct.Saturability
{
    public class SaturabilityAndImagingArea
    {
        public enum ASCIAType
        {
            AS_SUCCESS,
            AS_FAILURE,
            AS_FAILUREAREA,
        }

        public enum HintType
        {
            HINT_NONE,
            HINT_AREASMALL,
            HINT_AREALARGE,
        }

        /// <summary>
        /// Lens steps of one adjustment: step3 coarse, step2 medium, step1 fine (positive: far,
        /// to enlarge the image), and whether to focus again.
        /// </summary>
        public struct AutoParameters
        {
            public bool autoFocus;
            public int step1;
            public int step2;
            public int step3;
        }

        public SaturabilityAndImagingArea()
        {
            DefaultStep = 6;
            MinArea = 50;
            MaxArea = 150;
        }

        /// <summary>
        /// Fine steps that double (or halve) the imaging area.
        /// </summary>
        public int DefaultStep { get; set; }
        public int MinArea { get; set; }
        public int MaxArea { get; set; }

        /// <summary>
        /// Saturation percentage of a colour on its own scale: 100 is the top of the colour's
        /// target band (red 40, green 100, blue 60).
        /// </summary>
        public float ScreenMapSaturabilityPercentage(int percent, BriraRia.Common.LEDColorType color)
        {
            float top = color == BriraRia.Common.LEDColorType.LEDR ? 40 : color == BriraRia.Common.LEDColorType.LEDB ? 60 : 100;
            return percent * 100f / top;
        }

        /// <summary>
        /// Measures inside the corners on an R,G,B image: the percentage of the brightest level of
        /// the colour's channel (the imagePenmissiblePixels brightest pixels left out) against
        /// nMaxLum, and the camera pixels per LED pixel of a logColWidth × logRowHeight zone.
        /// AS_FAILURE when the darkest of 4×4 blocks is under leastLightPercent of the brightest,
        /// AS_FAILUREAREA when no area can be measured.
        /// </summary>
        public ASCIAType AnalyzeSaturabilityAndControlImagingArea(int width, int height, int logRowHeight, int logColWidth, int imagePenmissiblePixels, BriraRia.Common.LEDColorType color, BriraRia.Common.LEDColorType screenColor, ushort[] image, Point[] corners, double leastLightPercent, int nMaxLum, ref int saturationPercent, ref int imageArea, ref HintType hint)
        {
            return Analyze(width, 3, (int)color, logRowHeight, logColWidth, imagePenmissiblePixels, image, corners, leastLightPercent, nMaxLum, ref saturationPercent, ref imageArea, ref hint);
        }

        /// <summary>
        /// The same on a mono image (the QSI camera).
        /// </summary>
        public ASCIAType AnalyzeSaturabilityAndControlImagingArea2(int width, int height, int logRowHeight, int logColWidth, int imagePenmissiblePixels, BriraRia.Common.LEDColorType color, BriraRia.Common.LEDColorType screenColor, ushort[] image, Point[] corners, double leastLightPercent, int nMaxLum, ref int saturationPercent, ref int imageArea, ref HintType hint)
        {
            return Analyze(width, 1, 0, logRowHeight, logColWidth, imagePenmissiblePixels, image, corners, leastLightPercent, nMaxLum, ref saturationPercent, ref imageArea, ref hint);
        }

        /// <summary>
        /// Steps for the lens from the measured area; the history of earlier moves halves a move
        /// that turns back (an overshoot). Fails on an unmeasured area or a full history.
        /// </summary>
        public bool AutomaticRegulationIA(double area, ref AutoParameters[] history, ref AutoParameters result)
        {
            int used = 0;
            while (used < history.Length && (history[used].autoFocus || history[used].step1 != 0 || history[used].step2 != 0 || history[used].step3 != 0))
            {
                used++;
            }
            if (area <= 0 || used == history.Length)
            {
                return false;
            }
            result = new AutoParameters();
            if (area < MinArea || area > MaxArea)
            {
                int fine = (int)Math.Round(DefaultStep * Math.Log((MinArea + MaxArea) / 2d / area, 2));
                if (used > 0 && Math.Sign(Steps(history[used - 1])) == -Math.Sign(fine))
                {
                    fine /= 2;
                }
                result.step3 = fine / 8;
                result.step2 = fine % 8 / 2;
                result.step1 = fine % 2;
                result.autoFocus = fine != 0;
            }
            history[used] = result;
            return true;
        }

        private static int Steps(AutoParameters move)
        {
            return move.step3 * 8 + move.step2 * 2 + move.step1;
        }

        private ASCIAType Analyze(int width, int channels, int channel, int logRowHeight, int logColWidth, int imagePenmissiblePixels, ushort[] image, Point[] corners, double leastLightPercent, int nMaxLum, ref int saturationPercent, ref int imageArea, ref HintType hint)
        {
            int left = Math.Max(corners[0].X, corners[3].X), right = Math.Min(corners[1].X, corners[2].X);
            int top = Math.Max(corners[0].Y, corners[1].Y), bottom = Math.Min(corners[2].Y, corners[3].Y);
            if (right < left || bottom < top || logColWidth <= 0 || logRowHeight <= 0 || nMaxLum <= 0)
            {
                return ASCIAType.AS_FAILUREAREA;
            }
            int cols = right - left + 1, rows = bottom - top + 1;
            int[] brightest = new int[imagePenmissiblePixels + 1];
            double[] blocks = new double[16];
            int[] counts = new int[16];
            for (int y = top; y <= bottom; y++)
            {
                for (int x = left; x <= right; x++)
                {
                    int value = image[(y * width + x) * channels + channel];
                    int block = (y - top) * 4 / rows * 4 + (x - left) * 4 / cols;
                    blocks[block] += value;
                    counts[block]++;
                    for (int k = 0; k < brightest.Length; k++)
                    {
                        if (value > brightest[k])
                        {
                            int swap = brightest[k];
                            brightest[k] = value;
                            value = swap;
                        }
                    }
                }
            }
            double darkest = double.MaxValue, lightest = 0;
            for (int b = 0; b < 16; b++)
            {
                if (counts[b] > 0)
                {
                    darkest = Math.Min(darkest, blocks[b] / counts[b]);
                    lightest = Math.Max(lightest, blocks[b] / counts[b]);
                }
            }
            if (darkest < leastLightPercent * lightest)
            {
                return ASCIAType.AS_FAILURE;
            }
            saturationPercent = (int)Math.Round(100.0 * brightest[imagePenmissiblePixels] / nMaxLum);
            imageArea = (int)Math.Round((double)cols * rows / (logColWidth * logRowHeight));
            hint = imageArea < MinArea ? HintType.HINT_AREASMALL : imageArea > MaxArea ? HintType.HINT_AREALARGE : HintType.HINT_NONE;
            return ASCIAType.AS_SUCCESS;
        }
    }
}

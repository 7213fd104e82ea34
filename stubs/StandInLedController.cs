// Replaces the outside LED-controller interface LCT3Lib (ICorrection, DisplayInfo,
// HWDisplayParameterPattern), and stands in for the LED-screen controller (a device):
// StandInLedController records what it is told to show and answers success (0), or "display
// not online" (1) once a test sets DisplayOnLine to false.
using System.Collections.Generic;
using System.Drawing;

namespace LCT3Lib
{
    public class DisplayInfo
    {
        public int UintCol { get; set; }
        public int UintRow { get; set; }
        public int CurrentCol { get; set; }
        public int CurrentRow { get; set; }
    }

    public class HWDisplayParameterPattern
    {
        public int RedBrightValue { get; set; }
        public int GreenBrightValue { get; set; }
        public int BlueBrightValue { get; set; }
        public int BrightValue { get; set; }
        public Rectangle DisplayRectInfo { get; set; }
        public int IntervalPixelsX { get; set; }
        public int IntervalPixelsY { get; set; }
        public Point Position { get; set; }
    }

    /// <summary>
    /// The LED-screen controller. Both calls answer 0 on success, 1 when the display is not online.
    /// </summary>
    public interface ICorrection
    {
        long LCT3_SetDisplaySection(int begCol, int begRow, int endCol, int endRow, int bright, int color, DisplayInfo displayInfo);
        long LCT3_HWDisplayScreen(HWDisplayParameterPattern pattern);
    }
}

namespace Stubs
{
    public class StandInLedController : LCT3Lib.ICorrection
    {
        public StandInLedController()
        {
            DisplayOnLine = true;
            Shown = new List<string>();
        }

        public bool DisplayOnLine { get; set; }

        /// <summary>
        /// One line per pattern shown.
        /// </summary>
        public List<string> Shown { get; private set; }

        public long LCT3_SetDisplaySection(int begCol, int begRow, int endCol, int endRow, int bright, int color, LCT3Lib.DisplayInfo displayInfo)
        {
            Shown.Add(string.Format("section {0},{1}-{2},{3} bright {4} color {5} every {6}x{7} from {8},{9}", begCol, begRow, endCol, endRow, bright, color, displayInfo.UintCol, displayInfo.UintRow, displayInfo.CurrentCol, displayInfo.CurrentRow));
            return DisplayOnLine ? 0 : 1;
        }

        public long LCT3_HWDisplayScreen(LCT3Lib.HWDisplayParameterPattern pattern)
        {
            Shown.Add(string.Format("hw {0} bright {1} rgb {2},{3},{4} every {5}x{6}", pattern.DisplayRectInfo, pattern.BrightValue, pattern.RedBrightValue, pattern.GreenBrightValue, pattern.BlueBrightValue, pattern.IntervalPixelsX, pattern.IntervalPixelsY));
            return DisplayOnLine ? 0 : 1;
        }
    }
}

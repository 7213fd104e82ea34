// Replaces the data types of the outside library Nova.Correct.Application that the saturation
// analysis takes from its host: camera settings, the screen zone, the image buffer, the
// saturation settings and the display pattern.
using System.Windows.Forms;
using Nova.Correct.Base;

namespace Nova.Correct.Application
{
    /// <summary>
    /// Camera settings for one colour: brightness shown (lum, 0..100), exposure, aperture, ISO,
    /// and the brightness and exposure for the X and Z filters.
    /// </summary>
    public struct CameraProperty
    {
        public byte lum;
        public string Tv;
        public string Av;
        public string Iso;
        public byte XLum;
        public string XTv;
        public byte ZLum;
        public string ZTv;
    }

    public class RGBCameraPro
    {
        public CameraProperty RLed;
        public CameraProperty GLed;
        public CameraProperty BLed;
    }

    public enum LedState
    {
        foreground,
        background,
    }

    /// <summary>
    /// The screen zone being corrected, in LED pixels.
    /// </summary>
    public class LedZoneInfo
    {
        public int PixelBegCol { get; set; }
        public int PixelBegRow { get; set; }
        public int PixelColCount { get; set; }
        public int PixelRowCount { get; set; }
        public Padding StructBorder { get; set; }
        public LedState CurrentState { get; set; }
    }

    public class ImageDataInfo
    {
        public ushort[] ImageDataBuffer { get; set; }

        public void Dispose()
        {
            ImageDataBuffer = null;
        }
    }

    public class SatuationConfig
    {
        public bool BIsAuto { get; set; }
        public int AutoTimes { get; set; }
    }

    /// <summary>
    /// Pattern lit on the screen: every UintCol-th column and UintRow-th row, from CurrentCol/CurrentRow.
    /// </summary>
    public class ScreenViewInfo
    {
        public int UintCol { get; set; }
        public int UintRow { get; set; }
        public int CurrentCol { get; set; }
        public int CurrentRow { get; set; }
    }

    public enum DisplayColorType
    {
        LED_COLOR_RED,
        LED_COLOR_GREEN,
        LED_COLOR_BLUE,
    }

    public enum FilterWheelType
    {
        X,
    }

    public delegate void SetDisplayNotOnLineHandler(object sender, SetDisplayNotOnLineEventArgs e);

    public class SetDisplayNotOnLineEventArgs : System.EventArgs
    {
        public LedZoneInfo CurrentCorrectInfo { get; set; }
        public LEDColorType CurrectLedColorType { get; set; }
    }
}

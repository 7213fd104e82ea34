// Replaces the outside capture classes: Nova.Correct.Application.ICalibrationCapture and
// CalibrationCapture (light the zone through the LED controller, apply the colour's camera
// settings, shoot to <path>.cr2) and Nova.Correct.QSICaptureImage.QSICalibrationCapture (the
// same with the QSI camera's filter wheel, shooting straight to <path>).
using Nova.Correct.Base;
using Nova.Correct.CameraInterface;
using LCT3Lib;

namespace Nova.Correct.Application
{
    public interface ICalibrationCapture
    {
        bool IsSupportHWDisplay { get; set; }
        bool IsConnOffLine { get; set; }
        bool IsTest { get; set; }
        string LctVersion { get; set; }
        RGBCameraPro CameraProperys { get; set; }
        event SetDisplayNotOnLineHandler SetDisplayNotOnLineEvent;
        uint GetCalibrationImage(string path, DisplayColorType colorType, LedZoneInfo zone, int draw, bool isSave, ScreenViewInfo displayInfo, int waitTime);
        uint GetCalibrationImage(string path, DisplayColorType colorType, LedZoneInfo zone, int draw, bool isSave, ScreenViewInfo displayInfo, int waitTime, FilterWheelType filter);
        void CancelCapture();
        void ClearCapture();
        void Dispose();
    }

    public class CalibrationCapture : ICalibrationCapture
    {
        protected ICorrection _correction;
        protected ICameraController _camera;
        private volatile bool _isCancel;

        public CalibrationCapture(ICorrection correction, ICameraController camera, RGBCameraPro cameraProperys)
        {
            _correction = correction;
            _camera = camera;
            CameraProperys = cameraProperys;
        }

        public bool IsSupportHWDisplay { get; set; }
        public bool IsConnOffLine { get; set; }
        public bool IsTest { get; set; }
        public string LctVersion { get; set; }
        public RGBCameraPro CameraProperys { get; set; }
        public event SetDisplayNotOnLineHandler SetDisplayNotOnLineEvent;

        public virtual uint GetCalibrationImage(string path, DisplayColorType colorType, LedZoneInfo zone, int draw, bool isSave, ScreenViewInfo displayInfo, int waitTime)
        {
            return Capture(path + ".cr2", colorType, zone, draw, displayInfo);
        }

        public virtual uint GetCalibrationImage(string path, DisplayColorType colorType, LedZoneInfo zone, int draw, bool isSave, ScreenViewInfo displayInfo, int waitTime, FilterWheelType filter)
        {
            return GetCalibrationImage(path, colorType, zone, draw, isSave, displayInfo, waitTime);
        }

        public void CancelCapture()
        {
            _isCancel = true;
        }

        public void ClearCapture()
        {
            _correction = null;
            _camera = null;
        }

        public void Dispose()
        {
            SetDisplayNotOnLineEvent = null;
        }

        /// <summary>
        /// Lights every UintCol-th column and UintRow-th row of the zone in the colour at draw,
        /// applies that colour's camera settings and shoots to shotPath.
        /// </summary>
        protected uint Capture(string shotPath, DisplayColorType colorType, LedZoneInfo zone, int draw, ScreenViewInfo view)
        {
            _isCancel = false;
            long shown;
            if (IsSupportHWDisplay)
            {
                HWDisplayParameterPattern pattern = new HWDisplayParameterPattern();
                pattern.RedBrightValue = colorType == DisplayColorType.LED_COLOR_RED ? 255 * draw / 100 : 0;
                pattern.GreenBrightValue = colorType == DisplayColorType.LED_COLOR_GREEN ? 255 * draw / 100 : 0;
                pattern.BlueBrightValue = colorType == DisplayColorType.LED_COLOR_BLUE ? 255 * draw / 100 : 0;
                pattern.BrightValue = draw;
                pattern.DisplayRectInfo = new System.Drawing.Rectangle(zone.PixelBegCol, zone.PixelBegRow, zone.PixelColCount, zone.PixelRowCount);
                pattern.IntervalPixelsX = view.UintCol;
                pattern.IntervalPixelsY = view.UintRow;
                pattern.Position = new System.Drawing.Point(view.CurrentCol, view.CurrentRow);
                shown = _correction.LCT3_HWDisplayScreen(pattern);
            }
            else
            {
                DisplayInfo section = new DisplayInfo();
                section.UintCol = view.UintCol;
                section.UintRow = view.UintRow;
                section.CurrentCol = view.CurrentCol;
                section.CurrentRow = view.CurrentRow;
                shown = _correction.LCT3_SetDisplaySection(zone.PixelBegCol, zone.PixelBegRow, zone.PixelBegCol + zone.PixelColCount - 1, zone.PixelBegRow + zone.PixelRowCount - 1, draw, (int)colorType, section);
            }
            if (shown != 0)
            {
                if (SetDisplayNotOnLineEvent != null)
                {
                    SetDisplayNotOnLineEvent(this, new SetDisplayNotOnLineEventArgs());
                }
                return (uint)ErrType.ERR_SATURATION_OTHER;
            }
            CameraProperty property = colorType == DisplayColorType.LED_COLOR_RED ? CameraProperys.RLed : colorType == DisplayColorType.LED_COLOR_GREEN ? CameraProperys.GLed : CameraProperys.BLed;
            if (_isCancel)
            {
                return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
            }
            if (!_camera.SetCameraProperty(property) || !_camera.TakePicture(shotPath))
            {
                return (uint)ErrType.ERR_CAMERA_SATURATION;
            }
            return _isCancel ? (uint)ErrType.ERR_SATURATION_CANCELANALYSIS : (uint)ErrType.ERR_SATURATION_NORMALEND;
        }
    }
}

namespace Nova.Correct.QSICaptureImage
{
    public class QSICalibrationCapture : Nova.Correct.Application.CalibrationCapture
    {
        public QSICalibrationCapture(ICorrection correction, ICameraController camera, Nova.Correct.Application.RGBCameraPro cameraProperys)
            : base(correction, camera, cameraProperys)
        {
        }

        public override uint GetCalibrationImage(string path, Nova.Correct.Application.DisplayColorType colorType, Nova.Correct.Application.LedZoneInfo zone, int draw, bool isSave, Nova.Correct.Application.ScreenViewInfo displayInfo, int waitTime, Nova.Correct.Application.FilterWheelType filter)
        {
            ((CameraCtrl.QSICameratrl)_camera).Filter = filter;
            return Capture(path, colorType, zone, draw, displayInfo);
        }
    }
}

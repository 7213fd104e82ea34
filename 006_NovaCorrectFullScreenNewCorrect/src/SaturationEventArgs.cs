/*
 * Defines the event contract of a saturation analysis: the handler delegates, the six steps it
 * reports, and the argument objects for a step's start and end, a measured saturation, a lens-area
 * result and an area-location exchange. Step start and end arguments carry a StepsType, and the
 * end one also carries a raw error number. AreaLocateParamArgs is the only two-way type here: its
 * RectPoint, IsCancel and ColorType setters let a handler change what the raiser reads back after
 * the event returns. Every other argument type is read-only once built.
 */
using System;
using System.Drawing;
using Nova.Correct.Application;
using Nova.Correct.Base;
using Nova.Correct.Saturability;

namespace Nova.Correct.FullScreen.NewCorrect
{
    /// <summary>
    /// Each handler takes the sender plus its own argument type; AutoAreaHandler's argument derives
    /// from SaturationEventArgs, so code written for SaturationEventArgs also accepts it.
    /// </summary>
    public delegate void CurrentStepStartEventHandler(object sender, CurrentStepStartEventArgs e);
    public delegate void CurrentStepEndEventHandler(object sender, CurrentStepEndEventArgs e);
    public delegate void SaturationHandler(object sender, SaturationEventArgs e);
    public delegate void AutoAreaHandler(object sender, AutoAreaAnalysisEnentArgs e);

    /// <summary>
    /// 饱和度分析步骤
    /// </summary>
    public enum StepsType
    {
        /// <summary>
        /// Declared without explicit numbers, so the values run 0 to 5: the three black steps
        /// first, then R, G and B.
        /// </summary>
        SATURATION_GETRBLACK,
        SATURATION_GETGBLACK,
        SATURATION_GETBBLACK,
        SATURATION_R,
        SATURATION_G,
        SATURATION_B,
    }

    /// <summary>
    /// 当前步骤的第几次（共几次）拍摄，作为步骤开始事件的sender
    /// </summary>
    public class CurrentSatuationInfo
    {
        /// <summary>
        /// Both counts are set only by the constructor and are taken as given, with no range check.
        /// </summary>
        private int _totalTimes;
        private int _currentTimes;

        public CurrentSatuationInfo(int totalTimes, int currentTimes)
        {
            _totalTimes = totalTimes;
            _currentTimes = currentTimes;
        }

        public int TotalTimes
        {
            get { return _totalTimes; }
        }

        public int CurrentTimes
        {
            get { return _currentTimes; }
        }
    }

    /// <summary>
    /// 步骤开始事件参数
    /// </summary>
    public class CurrentStepStartEventArgs : EventArgs
    {
        private StepsType _stepType;

        public CurrentStepStartEventArgs(StepsType stepType)
        {
            _stepType = stepType;
        }

        public StepsType StepType
        {
            get { return _stepType; }
        }
    }

    /// <summary>
    /// 步骤结束事件参数，ErrType为ErrType枚举值（0为正常结束）
    /// </summary>
    public class CurrentStepEndEventArgs : EventArgs
    {
        private StepsType _stepType;
        /// <summary>
        /// Kept as a raw uint rather than as the enumeration type, so a handler casts it before
        /// comparing.
        /// </summary>
        private uint _errType;

        public CurrentStepEndEventArgs(StepsType stepType, uint errType)
        {
            _stepType = stepType;
            _errType = errType;
        }

        public StepsType StepType
        {
            get { return _stepType; }
        }

        public uint ErrType
        {
            get { return _errType; }
        }
    }

    /// <summary>
    /// 饱和度事件参数：饱和度、颜色、相机参数、饱和度百分比、成像面积
    /// </summary>
    public class SaturationEventArgs : EventArgs
    {
        /// <summary>
        /// The measured saturation; SatuationPercent is passed in separately, and neither value is
        /// derived from the other here.
        /// </summary>
        private int _satuation;
        private LEDColorType _ledColorType;
        private CameraProperty _cameraProperty;
        private int _satuationPercent;
        private int _imageArea;

        public SaturationEventArgs(int satuation, LEDColorType ledColorType, CameraProperty cameraProperty, int satuationPercent, int imageArea)
        {
            _satuation = satuation;
            _ledColorType = ledColorType;
            _cameraProperty = cameraProperty;
            _satuationPercent = satuationPercent;
            _imageArea = imageArea;
        }

        public int Satuation
        {
            get { return _satuation; }
        }

        public LEDColorType LedColorType
        {
            get { return _ledColorType; }
        }

        public CameraProperty CameraProperty
        {
            get { return _cameraProperty; }
        }

        public int SatuationPercent
        {
            get { return _satuationPercent; }
        }

        public int ImageArea
        {
            get { return _imageArea; }
        }
    }

    /// <summary>
    /// 调整成像面积事件参数：饱和度、颜色、相机参数、本次镜头调节参数、成像面积
    /// </summary>
    public class AutoAreaAnalysisEnentArgs : SaturationEventArgs
    {
        private SaturabilityAndImagingArea.AutoParameters _autoParameters;

        public AutoAreaAnalysisEnentArgs(int satuation, LEDColorType ledColorType, CameraProperty cameraProperty, SaturabilityAndImagingArea.AutoParameters autoParameters, int imageArea)
            : base(satuation, ledColorType, cameraProperty, satuation, imageArea)
        {
            _autoParameters = autoParameters;
        }

        public SaturabilityAndImagingArea.AutoParameters AutoParameters
        {
            get { return _autoParameters; }
        }
    }

    /// <summary>
    /// 区域定位参数：定位得到的顶点与灰度图交给上位机确认；上位机改写RectPoint或置IsCancel
    /// </summary>
    public class AreaLocateParamArgs : EventArgs
    {
        /// <summary>
        /// A handler may assign a new array here, and a raiser that kept the array it passed in
        /// would not see that replacement, so the result is read back from RectPoint.
        /// </summary>
        private Point[] _rectPoint;
        private byte[] _grayImage;
        private bool _isCancel;
        /// <summary>
        /// Not a constructor parameter, so it starts as LEDR, the enum's first value, until the
        /// setter is called.
        /// </summary>
        private LEDColorType _colorType;

        public AreaLocateParamArgs(Point[] rectPoint, byte[] grayImage, bool isCancel)
        {
            _rectPoint = rectPoint;
            _grayImage = grayImage;
            _isCancel = isCancel;
        }

        public Point[] RectPoint
        {
            get { return _rectPoint; }
            set { _rectPoint = value; }
        }

        public byte[] GrayImage
        {
            get { return _grayImage; }
        }

        public bool IsCancel
        {
            get { return _isCancel; }
            set { _isCancel = value; }
        }

        public LEDColorType ColorType
        {
            get { return _colorType; }
            set { _colorType = value; }
        }
    }
}

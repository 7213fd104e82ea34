/*
 * Measures saturation for the LED zone: each color step lights the zone, shoots it, decodes and
 * reads the image, locates the lit region and gets its saturation percentage and imaging area,
 * while black steps shoot the zone at brightness 0 for background removal. AddSaturationStepStart
 * queues GetBlackImage and AnalysisProcedure on the dispatcher; they share one lazily created
 * capture object, the located region, the image buffer and a cancel flag polled between stages. In
 * auto mode, an out-of-band percent makes VisualAngleAdjustProperty choose new camera settings for
 * the next shot, and an out-of-range area can make AutoArea move the lens. Results leave through
 * events.
 */
using System;
using System.Collections.Generic;
using Nova.Correct.Base;
using Nova.Correct.Application;
using BriraRia.CommonClass;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using Nova.Correct.Log;
using Nova.Correct.Saturability;
using LCT3Lib;
using System.Drawing;
using System.Diagnostics;
using Nova.Correct.CommonEnum;

namespace Nova.Correct.FullScreen.NewCorrect
{
    /// <summary>
    /// 饱和度分析业务处理
    /// </summary>
    public class SaturationManager : StepDispatcher, ISaturationManager, IDisposable
    {
        #region 成员函数


        /// <summary>
        /// 构造函数
        /// </summary>
        public SaturationManager()
        {
        }

        /// <summary>
        /// CountImageSaturation passes the backing field by ref into the analyzer, so after a step
        /// this property shows the hint that step's analysis wrote, and a value set here is what
        /// the next analysis call receives.
        /// </summary>
        public Nova.Correct.Saturability.SaturabilityAndImagingArea.HintType HintType
        {
            get { return _hintType; }
            set { _hintType = value; }
        }

        /// <summary>
        /// Copied into the capture object only when that object is first created. It also decides
        /// how the first auto-area pass lights the zone: LCT3_HWDisplayScreen with a brightness
        /// pattern when true, LCT3_SetDisplaySection followed by a 3000 ms wait when false.
        /// </summary>
        private bool _isSupportHWDisplay = false;//是否支持硬件显示

        public bool IsSupportHWDisplay
        {
            get { return _isSupportHWDisplay; }
            set { _isSupportHWDisplay = value; }
        }

        /// <summary>
        /// When set, GetCameraSaturation uses the 60 to 100 band for every color instead of the
        /// per-color band, and CountImageSaturation takes the shot's own color as the screen color
        /// instead of SaturationAnalsisColor.
        /// </summary>
        private bool _isFourLeds = false;//是否关联4LEDS模式（用来选择饱和度是否允许自动调整光圈参数及饱和度底线设定）

        public bool IsFourLeds
        {
            get { return _isFourLeds; }
            set { _isFourLeds = value; }
        }

        /// <summary>
        /// Read only by CountImageSaturation, and only when IsFourLeds is off; it is then the
        /// screen color handed to the analyzer for the red, green and blue shots alike.
        /// </summary>
        private LEDColorType _saturationAnalsisColor = LEDColorType.LEDG;//需要进行饱和度分析的颜色

        /// <summary>
        /// 需要进行饱和度分析的颜色
        /// </summary>
        public LEDColorType SaturationAnalsisColor
        {
            get { return _saturationAnalsisColor; }
            set { _saturationAnalsisColor = value; }
        }

        /// <summary>
        /// When true, CountImageSaturation needs the black image saved earlier by a GETxBLACK step
        /// and locates the region on a background-subtracted copy; if that file is absent it
        /// returns ERR_SATURATION_NOBACKIMAGE instead of analyzing.
        /// </summary>
        private bool _isSetBlack = false;//是否做去背景图

        /// <summary>
        /// 是否做去背景图
        /// </summary>
        public bool IsSetBlack
        {
            get { return _isSetBlack; }
            set { _isSetBlack = value; }
        }

        /// <summary>
        /// Unlike the settings copied only when the capture object is created, this flag is pushed
        /// to the capture object before every black shot and every analysis shot, so changing it
        /// between steps takes effect.
        /// </summary>
        public bool IsConnOffLine
        {
            get { return _isConnOffLine; }
            set { _isConnOffLine = value; }
        }

        /// <summary>
        /// Must be set before any step runs: its pixel origin and size define the section that is
        /// lit and analyzed, its CurrentState decides whether the big-visual-angle layout is used,
        /// and its border-trimmed size feeds GetRealPixelCol.
        /// </summary>
        protected LedZoneInfo _currentLedZoneInfo;

        /// <summary>
        /// 当前纠正区域
        /// </summary>
        public virtual LedZoneInfo CurrentLedZoneInfo
        {
            get { return _currentLedZoneInfo; }

            set { _currentLedZoneInfo = value; }
        }

        /// <summary>
        /// May be null; the analysis then uses a 1 by 1 layout, and GetCameraSaturation installs a
        /// single-view, non-big default the first time an auto adjustment is needed.
        /// </summary>
        private VisualAngleInfo _visualAngleInfo;

        public VisualAngleInfo VisualAngleInfo
        {
            get { return _visualAngleInfo; }
            set { _visualAngleInfo = value; }
        }

        protected Nova.Correct.CameraInterface.ICameraController _iCameraController = null;

        /// <summary>
        /// 相机控制接口
        /// </summary>
        public virtual Nova.Correct.CameraInterface.ICameraController ICameraController
        {
            get { return _iCameraController; }
            // Assigning the controller also re-derives the camera kind used by every branch below.
            set
            {
                _iCameraController = value;
                // _isQSI is derived only here, from the controller's runtime type, and selects the
                // capture class, the X filter argument, raw decoding, the image reader, the 60 to
                // 100 band and the percent mapping. Assign the controller before queuing steps: a
                // capture object already created keeps the controller it was built with.
                if (_iCameraController is CameraCtrl.QSICameratrl)
                {
                    _isQSI = true;
                }
                else
                {
                    _isQSI = false;
                }
            }
        }


        /// <summary>
        /// Supplies image width and height, background level, per-ISO maximum luminance, decode
        /// file extension and raw type; the analysis paths dereference it without a null check, so
        /// it must be set before steps run.
        /// </summary>
        protected CameraCtrl.ICameraInfo _cameraInfo;

        /// <summary>
        /// 服务器相机配置信息
        /// </summary>
        public virtual CameraCtrl.ICameraInfo CameraInfo
        {
            get { return _cameraInfo; }

            set { _cameraInfo = value; }
        }
        /// <summary>
        /// Handed to the capture object when that object is created, and used directly to light the
        /// zone when the first auto-area pass focuses the camera.
        /// </summary>
        protected ICorrection _lctCorrection;

        /// <summary>
        /// 纠正通讯接口
        /// </summary>
        public virtual ICorrection LctCorrection
        {
            get { return _lctCorrection; }

            set { _lctCorrection = value; }
        }

        /// <summary>
        /// Holds the per-color RLed, GLed and BLed settings. Each shot reads its brightness and ISO
        /// from here, the capture object receives this object before every shot, and auto
        /// adjustment writes the new Av, Tv, XTv, ZTv, lum and Iso back so the following pass uses
        /// them.
        /// </summary>
        protected RGBCameraPro _cameraProperys;

        /// <summary>
        /// 相机属性
        /// </summary>
        public virtual RGBCameraPro CameraProperys
        {
            get { return _cameraProperys; }

            set { _cameraProperys = value; }
        }

        /// <summary>
        /// Created on demand after the first successful capture; its ImageDataBuffer holds the raw
        /// image that CountImageSaturation works on, and Dispose disposes it.
        /// </summary>
        protected ImageDataInfo _imageDataInfo;

        /// <summary>
        /// 图像数据
        /// </summary>
        public virtual ImageDataInfo ImageDataInfo
        {
            get { return _imageDataInfo; }
            set { _imageDataInfo = value; }
        }
        /// <summary>
        /// BIsAuto turns on repeated shots with automatic parameter adjustment and AutoTimes gives
        /// their number; GetCameraSaturation reads it without a null check, so it must be set
        /// before analysis steps run.
        /// </summary>
        private SatuationConfig _satuationConfig;

        /// <summary>
        /// 饱和度属性
        /// </summary>
        public SatuationConfig SatuationConfig
        {
            get { return _satuationConfig; }

            set { _satuationConfig = value; }
        }

        /// <summary>
        /// Copied into the capture object's LctVersion only when that object is first created, so a
        /// later change does not reach an existing capture object.
        /// </summary>
        protected string _lctTypeVersion;

        /// <summary>
        /// 纠正三代机型
        /// </summary>
        public string LctTypeVersion
        {
            get { return _lctTypeVersion; }

            set { _lctTypeVersion = value; }
        }

        #region 光圈,焦距可调字段等

        /// <summary>
        /// 方正光圈 ，焦距可调字典
        /// </summary>
        public string[] LumMode
        {
            // The brightness, exposure, aperture and ISO tables are walked by index together with
            // the ratio arrays built from them, so every entry must parse as a number, and the
            // camera's current value must appear verbatim in the table for its reference ratio to
            // be found.
            get { return _lumMode; }
            set { _lumMode = value; }

        }

        /// <summary>
        /// Exposure entries are compared as strings against CameraProperty.Tv by CheckTvRatio, so
        /// the current exposure must be spelled exactly as in this table.
        /// </summary>
        public string[] TvMode
        {
            get { return _tvMode; }

            set { _tvMode = value; }
        }

        /// <summary>
        /// Each aperture is squared to form its light ratio relative to the current one; when a new
        /// aperture is chosen, entries that parse below 10 are skipped.
        /// </summary>
        public string[] AvMode
        {
            get { return _avMode; }
            set { _avMode = value; }
        }

        /// <summary>
        /// ISO ratios are current divided by candidate, and the adjustment only lets it pick ISO
        /// values between 100 and 200.
        /// </summary>
        public string[] IsoMode
        {
            get { return _isoMode; }
            set { _isoMode = value; }
        }
        #endregion

        /// <summary>
        /// The located region corners are kept between shots so later counts of every color reuse
        /// them; Cancel, GetBlackImage and each AutoArea pass set it to null so the region is
        /// located again.
        /// </summary>
        public Point[] TargetPoint
        {
            get
            {
                return targetPoint;
            }
            set
            {
                targetPoint = value;
            }
        }

        /// <summary>
        /// Only stored and returned here; nothing in this class reads it.
        /// </summary>
        public RGBCameraPro TotalRGBCameraPro
        {
            get { return totalRGBCameraPro; }
            set { totalRGBCameraPro = value; }
        }

        /// <summary>
        /// 是否为验收模式
        /// </summary>
        public bool IsTest
        {
            // Copied into the capture object's IsTest only when that object is first created.
            get { return _isTest; }
            set { _isTest = value; }
        }

        /// <summary>
        /// 最大光圈调节次数
        /// </summary>
        public int MaxAutoAreaTimes
        {
            // Bounds the AutoArea loop and sizes its parameter history array. With 0 the loop does
            // not run, AutoArea returns success with the area unchanged, and the caller then ends
            // the step with ERR_CAMERA_SATURATION because the area is still out of range.
            get { return _maxAutoAreaTimes; }
            set { _maxAutoAreaTimes = value; }
        }

        /// <summary>
        /// 是否自动调节成像面积
        /// </summary>
        public bool IsAutoArea
        {
            // Auto area takes effect only when this is set, the config is in auto mode and the
            // current step list holds all three of SATURATION_R, SATURATION_G and SATURATION_B.
            get { return _isAutoArea; }
            set { _isAutoArea = value; }
        }

        /// <summary>
        /// 自动调节成像面积的颜色
        /// </summary>
        public LEDColorType AutoAreaColor
        {
            // Only shots of this color focus the camera on the first pass and may start AutoArea;
            // the other colors are analyzed without any lens movement.
            get { return _autoAreaColor; }
            set { _autoAreaColor = value; }
        }

        public event AutoAreaHandler AutoAreaEvent;
        /// <summary>
        /// 发生调整成像面积事件
        ///<param name="sender">触发事件的对象</param>
        ///<param name="e">调整成像面积事件信息</param>
        /// </summary>
        private void OnAutoArea(object sender, int satuation, LEDColorType ledColorType, CameraProperty cameraProperty, int satuationPercent, int imageArea, Nova.Correct.Saturability.SaturabilityAndImagingArea.AutoParameters autoParameters)
        {
            // Raised from AutoArea after each recount. The local color enum is mapped to the
            // BriraRia enum, with LEDALL left at LEDR, because ScreenMapSaturabilityPercentage
            // takes the BriraRia type.
            if (AutoAreaEvent != null)
            {
                BriraRia.Common.LEDColorType color = BriraRia.Common.LEDColorType.LEDR;
                switch (ledColorType)
                {
                    case LEDColorType.LEDALL:
                        break;
                    case LEDColorType.LEDR:
                        color = BriraRia.Common.LEDColorType.LEDR;
                        break;
                    case LEDColorType.LEDG:
                        color = BriraRia.Common.LEDColorType.LEDG;
                        break;
                    case LEDColorType.LEDB:
                        color = BriraRia.Common.LEDColorType.LEDB;
                        break;
                }

                float colorSatuation;
                // Only the non-QSI camera's raw percent is mapped to a screen percent for the
                // color; the QSI percent is passed through as it is, and the int cast truncates
                // either value.
                if (!_isQSI)
                {
                    Nova.Correct.Saturability.SaturabilityAndImagingArea saturabilityAndImagingArea = new SaturabilityAndImagingArea();
                    colorSatuation = saturabilityAndImagingArea.ScreenMapSaturabilityPercentage(satuationPercent, color);
                }
                else
                {
                    colorSatuation = satuationPercent;
                }
                
                AutoAreaAnalysisEnentArgs e = new AutoAreaAnalysisEnentArgs((int)colorSatuation, ledColorType, cameraProperty,autoParameters,imageArea);

                AutoAreaEvent(sender, e);
            }
        }

        public event CurrentStepStartEventHandler CurrentAutoAreaEvent;
        /// <summary>
        /// 通知当前调整成像面积
        /// <param name="sender">触发事件的对象</param>
        /// <param name="stepType">当前步骤</param>
        /// </summary>
        private void OnCurrentAutoAreaEvent(object sender, StepsType stepType)
        {
            // Raised at the start of each AutoArea pass; the sender is a CurrentSatuationInfo
            // carrying the pass limit and the 1-based pass number.
            if (CurrentAutoAreaEvent != null)
            {
                CurrentAutoAreaEvent(sender, new CurrentStepStartEventArgs(stepType));
            }
        }

        public event CurrentStepStartEventHandler CurrentStartStepEvent;
        /// <summary>
        /// 通知当前步骤开始
        /// <param name="sender">触发事件的对象</param>
        /// <param name="stepType">当前步骤</param>
        /// </summary>
        private void OnCurrentStartStepEvent(object sender, StepsType stepType)
        {
            // The sender here is a CurrentSatuationInfo rather than this manager: GetBlackImage
            // sends (0, 0), and GetCameraSaturation sends total passes and current pass, e.g. 2 of
            // 5.
            if (CurrentStartStepEvent != null)
            {
                CurrentStartStepEvent(sender, new CurrentStepStartEventArgs(stepType));
            }
        }

        public event CurrentStepEndEventHandler CurrentEndStepEvent;
        /// <summary>
        /// 通知当前步骤结束
        /// <param name="sender">触发事件的对象</param>
        /// <param name="stepType">当前步骤</param>
        /// <param name="errType">步骤处理结果标记</param>
        /// </summary>
        private void OnCurrentEndStepEvent(object sender, StepsType stepType, uint errType)
        {
            // Raised once per step with its result code. The sender differs by caller:
            // AnalysisProcedure passes its StepInfo, GetBlackImage its CurrentSatuationInfo, so
            // listeners should not assume one type.
            if (CurrentEndStepEvent != null)
            {
                CurrentEndStepEvent(sender, new CurrentStepEndEventArgs(stepType, errType));
            }
        }

        public event SaturationHandler SaturationEvent;
        /// <summary>
        /// 发生饱和度事件
        ///<param name="sender">触发事件的对象</param>
        ///<param name="e">饱和度事件信息</param>
        /// </summary>
        private void OnSaturation(object sender, int satuation, LEDColorType ledColorType, ref CameraProperty cameraProperty, int satuationPercent, int imageArea)
        {
            // Besides notifying, this derives the X and Z filter exposures and brightness from Tv
            // and the per-color ratios GetCameraSaturation set, and writes them into the caller's
            // property through ref; nothing is derived when no listener is attached.
            if (SaturationEvent != null)
            {
                BriraRia.Common.LEDColorType color = BriraRia.Common.LEDColorType.LEDR;
                switch (ledColorType)
                {
                    case LEDColorType.LEDALL:
                        break;
                    case LEDColorType.LEDR:
                        color = BriraRia.Common.LEDColorType.LEDR;
                        break;
                    case LEDColorType.LEDG:
                        color = BriraRia.Common.LEDColorType.LEDG;
                        break;
                    case LEDColorType.LEDB:
                        color = BriraRia.Common.LEDColorType.LEDB;
                        break;
                }

                int count = 0;
                double X1 = 0, Z1 = 0;
                // X filter exposure is Tv times xTvRatio, capped at 5000 and raised to at least
                // 120; when raised, brightness is divided by the same factor. Example: green Tv
                // "1000" times 3.5 gives 3500, so XTv is "3500" and XLum equals lum. Double.Parse
                // uses the current culture.
                count = (int)(Double.Parse(cameraProperty.Tv) * xTvRatio);
                if (count > 5000)
                {
                    count = 5000;
                }
                if (count < 120)
                {
                    X1 = 120.0 / count;
                    count = 120;
                    cameraProperty.XLum = (byte)(cameraProperty.lum / X1);
                }
                else
                {
                    cameraProperty.XLum = cameraProperty.lum;
                }
                cameraProperty.XTv = count.ToString();

                // Same rule for the Z filter. Example: blue Tv "500" times 0.15 gives 75, so Z1 =
                // 120 / 75 = 1.6, ZTv becomes "120" and lum 80 gives ZLum 50; green Tv "1000"
                // times 12 gives 12000, capped to "5000".
                count = (int)(Double.Parse(cameraProperty.Tv) * zTvRatio);
                if (count > 5000)
                {
                    count = 5000;
                }
                if (count < 120)
                {
                    Z1 = 120.0 / count;
                    count = 120;
                    cameraProperty.ZLum = (byte)(cameraProperty.lum / Z1);
                }
                else
                {
                    cameraProperty.ZLum = cameraProperty.lum;
                }
                cameraProperty.ZTv = count.ToString();
                ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + "饱和度：颜色:" + color + ";X滤片亮度:" + cameraProperty.XLum + ";Z滤片亮度:" + cameraProperty.ZLum + ";Y滤片亮度:" + cameraProperty.lum);
                float colorSatuation;                
                // Same percent mapping as in OnAutoArea: mapped for the non-QSI camera, passed
                // through for QSI.
                if (!_isQSI)
                {
                    Nova.Correct.Saturability.SaturabilityAndImagingArea saturabilityAndImagingArea = new SaturabilityAndImagingArea();
                    colorSatuation = saturabilityAndImagingArea.ScreenMapSaturabilityPercentage(satuationPercent, color);
                }
                else
                {
                    colorSatuation = satuationPercent;
                }
                
                // Both the saturation slot and the percent slot of the event args carry the mapped
                // percent, together with the property that now holds the X and Z values.
                SaturationEventArgs e = new SaturationEventArgs((int)colorSatuation, ledColorType, cameraProperty, (int)colorSatuation, imageArea);

                SaturationEvent(sender, e);
            }
        }

        public event SetDisplayNotOnLineHandler SetDisplayNotOnLineEvent;

        /// <summary>
        /// Forwards the capture object's not-online notice after the handler near the end of the
        /// class has filled in the zone and the color.
        /// </summary>
        private void OnSetDisplayNotOnLine(object sender, SetDisplayNotOnLineEventArgs e)
        {
            if (null != SetDisplayNotOnLineEvent)
            {
                SetDisplayNotOnLineEvent(sender, e);
            }
        }
        
        public event AreaLocateParamHandler AreaLocateParamEvent;
        /// <summary>
        /// 通知获取区域定位参数
        ///</summary>
        private void OnAreaLocationParamEvent(object sender, AreaLocateParamArgs args)
        {
            // Suppressed once Cancel has set the flag, so no manual region prompt is raised while
            // a run is being cancelled.
            if (AreaLocateParamEvent != null && !_bIsCancel)
            {
                AreaLocateParamEvent(sender, args);
            }
        }

        /// <summary>
        /// 中断进行中的步骤并且清除所有等待中的步骤
        /// </summary> 
        public void Cancel()
        {
            // Sets the flag that every stage polls between capture, decode, read, locate and
            // analysis, so a running step returns ERR_SATURATION_CANCELANALYSIS at its next check;
            // the capture object is also asked to cancel its current capture.
            _bIsCancel = true;
            if (_calibrationImageCapture != null)
            {
                _calibrationImageCapture.CancelCapture();
            }
            if (targetPoint != null)
            {
                // Clearing the region forces the next analysis to locate it again.
                targetPoint = null;
            }
            // Queued steps are dropped before dispatch stops. The flag stays set until a handler
            // or AddSaturationStepStart clears it for new work.
            ClearAllSteps();
            StopDispatch();
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// 实现IDisposable中的Dispose
        /// </summary>
        public void Dispose()
        {
            // Drops the references this manager holds, disposes the image data holder and the
            // capture object, and empties the parameter tables, so the instance should not run
            // steps afterwards.
            _visualAngleInfo = null;
            _iCameraController = null;
            _cameraInfo = null;
            _lctCorrection = null;
            if (_imageDataInfo != null)
            {
                _imageDataInfo.Dispose();
            }
            _satuationConfig = null;
            if (_calibrationImageCapture != null)
            {
                _calibrationImageCapture.ClearCapture();
                _calibrationImageCapture.Dispose();
                _calibrationImageCapture = null;
            }

            if (targetPoint != null)
            {
                targetPoint = null;
            }
            _lumMode = null;
            _tvMode = null;
            _avMode = null;
            _isoMode = null;
            // Forces a collection so the large image arrays just released are reclaimed now rather
            // than at the next scheduled collection.
            GC.Collect();
        }

        #endregion

        /// <summary>
        /// Computes the zone's real column and row counts for the big-visual-angle case.
        /// ComputeRealColsRows receives the zone size minus its structure borders, zero offsets,
        /// the sub-view index CurrentRow * PixelCol + CurrentCol and the grid size; e.g. row 1,
        /// column 2 of a 3-wide grid gives index 5.
        /// </summary>
        public static void GetRealPixelCol(LedZoneInfo currentLedZoneInfo, VisualAngleInfo visualAngleInfo, out int realCol, out int realRow)
        {
            int colWidth = 0;
            int rowHeight = 0;
            DataStruct.ComputeRealColsRows computeRealRowsCols = new DataStruct.ComputeRealColsRows();
            computeRealRowsCols.Compute(currentLedZoneInfo.PixelColCount - currentLedZoneInfo.StructBorder.Left - currentLedZoneInfo.StructBorder.Right, currentLedZoneInfo.PixelRowCount - currentLedZoneInfo.StructBorder.Top - currentLedZoneInfo.StructBorder.Bottom, 0, 0, 0, 0, visualAngleInfo.CurrentRow * visualAngleInfo.PixelCol + visualAngleInfo.CurrentCol, visualAngleInfo.PixelCol, visualAngleInfo.PixelRow, ref colWidth, ref rowHeight);
            realCol = colWidth;
            realRow = rowHeight;
        }

        #region 私有成员函数

        /// <summary>
        /// 获取去背景图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void GetBlackImage(object sender, EventArgs e)
        {
            // Step handler for the three GETxBLACK steps; the sender is the dispatcher's StepInfo,
            // whose StepValue names the color.
            StepsType stepType = (StepsType)((StepInfo)sender).StepValue;
            LEDColorType currentColor = LEDColorType.LEDR;
            Nova.Correct.Application.CameraProperty currentcolorCameraProperty;
            switch (stepType)
            {
                case StepsType.SATURATION_GETRBLACK:
                    currentColor = LEDColorType.LEDR;
                    currentcolorCameraProperty = _cameraProperys.RLed;
                    currentcolorCameraProperty.lum = 0;
                    break;
                case StepsType.SATURATION_GETGBLACK:
                    currentColor = LEDColorType.LEDG;
                    currentcolorCameraProperty = _cameraProperys.GLed;
                    currentcolorCameraProperty.lum = 0;
                    break;
                case StepsType.SATURATION_GETBBLACK:
                    currentColor = LEDColorType.LEDB;
                    currentcolorCameraProperty = _cameraProperys.BLed;
                    currentcolorCameraProperty.lum = 0;
                    break;
                // An unexpected step value reports a procedure error under SATURATION_GETRBLACK
                // and empties the queue.
                default:
                    OnCurrentEndStepEvent(sender, StepsType.SATURATION_GETRBLACK, (uint)ErrType.ERR_SATURATION_PROCEDURE);
                    ClearAllSteps();
                    return;
            }
            // A new background can change where the region is found, so the stored region is
            // cleared and located again at the next analysis.
            if (targetPoint != null)
            {
                targetPoint = null;
            }
            // Clears any earlier cancel so this step's capture can run.
            _bIsCancel = false;

            CurrentSatuationInfo satuationInfo = new CurrentSatuationInfo(0, 0);
            OnCurrentStartStepEvent(satuationInfo, (StepsType)stepType);
            // The step always saves into the dispatcher's folder, the same folder
            // CountImageSaturation looks in for the black file.
            UInt32 retunValue = GetCameraSaturationBack(StepDispatcher.StrFileFloder, currentColor, (StepsType)stepType);
            OnCurrentEndStepEvent(satuationInfo, stepType, retunValue);
            // Any failure empties the queue, so no later color step runs without its background.
            if (retunValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
            {
                ClearAllSteps();
            }
        }

        /// <summary>
        /// 去背景图片
        /// </summary>
        /// <param name="imageSavePath"></param>
        /// <param name="currentColor"></param>
        /// <returns></returns>
        protected virtual UInt32 GetCameraSaturationBack(string imageSavePath, LEDColorType currentColor, StepsType stepType)
        {
            // Shoots the whole zone at brightness 0 in the given color and, for the non-QSI
            // camera, decodes the raw file, leaving black plus the decode extension for
            // CountImageSaturation; the QSI camera's black image stays under the capture name.
            DisplayColorType dColorType = DisplayColorType.LED_COLOR_RED;

            string fileName = "black";
            int draw = 0;
            // Set before capturing so the display-not-online handler reports the color being shot.
            _currentColor = currentColor;
            switch (currentColor)
            {
                case LEDColorType.LEDR:
                    dColorType = DisplayColorType.LED_COLOR_RED;
                    break;
                case LEDColorType.LEDG:
                    dColorType = DisplayColorType.LED_COLOR_GREEN;
                    break;
                case LEDColorType.LEDB:
                    dColorType = DisplayColorType.LED_COLOR_BLUE;
                    break;
            }


            // The black shot is always named "black" inside StepDispatcher.StrFileFloder.
            string imageFilePath = Path.Combine(StepDispatcher.StrFileFloder, string.Format("{0}", fileName));
            //设置显示成像信息
            ScreenViewInfo displayInfo;
            UInt32 retunValue;
            bool b;
            // The capture object is created once and shared by black shots, analysis shots and
            // AutoArea. IsSupportHWDisplay, LctVersion and IsTest are copied only here, and the
            // not-online handler is hooked only here; IsConnOffLine and CameraProperys are pushed
            // on every call.
            if (_calibrationImageCapture == null)
            {
                if (!_isQSI)
                {
                    _calibrationImageCapture = new CalibrationCapture(_lctCorrection, _iCameraController, _cameraProperys);
                }
                else
                {
                    _calibrationImageCapture = new Nova.Correct.QSICaptureImage.QSICalibrationCapture(_lctCorrection, _iCameraController, _cameraProperys);
                }
                _calibrationImageCapture.IsSupportHWDisplay = _isSupportHWDisplay;
                _calibrationImageCapture.SetDisplayNotOnLineEvent += new SetDisplayNotOnLineHandler(_calibrationImageCapture_SetDisplayNotOnLineEvent);
                _calibrationImageCapture.LctVersion = _lctTypeVersion;
                _calibrationImageCapture.IsTest = _isTest;
            }
            _calibrationImageCapture.IsConnOffLine = _isConnOffLine;

            displayInfo = new ScreenViewInfo();
            _calibrationImageCapture.CameraProperys = _cameraProperys;
            // A cancel that arrived before the shot stops here without capturing.
            if (_bIsCancel)
            {
                return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
            }
            // The black shot uses a 1 by 1 grid starting at 0,0 whatever the visual-angle settings
            // are.
            displayInfo.UintCol = 1;
            displayInfo.UintRow = 1;
            displayInfo.CurrentCol = 0;
            displayInfo.CurrentRow = 0;
            try
            {
                // The QSI camera shoots through the X filter position; the other camera call has
                // no filter argument.
                if (_isQSI)
                {
                    retunValue = _calibrationImageCapture.GetCalibrationImage(imageFilePath, dColorType, _currentLedZoneInfo, draw, false, displayInfo, waitTimeCapture, FilterWheelType.X);
                }
                else
                {
                    retunValue = _calibrationImageCapture.GetCalibrationImage(imageFilePath, dColorType, _currentLedZoneInfo, draw, false, displayInfo, waitTimeCapture);
                }
            }
            catch
            {
                ErrMessageWrite.OutputTraceString("饱和度去背景图拍照异常");
                // A thrown capture is logged and turned into a numeric result code instead of
                // propagating.
                retunValue = 6;
            }
            // Cancellation is checked before the capture result, so a cancelled shot reports
            // cancel even if the capture also failed.
            if (_bIsCancel)
            {
                return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
            }
            if (retunValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
            {
                return retunValue;
            }
            if (_imageDataInfo == null)
            {
                _imageDataInfo = new ImageDataInfo();
            }
            ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>饱和度去背景>>开始读取图像数据.");
            // Only the non-QSI raw file is decoded; the QSI image is read later as saved.
            if (!_isQSI)
            {
                b = false;
                try
                {
                    b = UnZip(imageFilePath);
                }
                catch (System.IO.IOException ex)
                {
                    ErrMessageWrite.OutputTraceString("分析饱和度读取图像时解压图像异常，异常信息：" + ex.Message);
                    if (CommonMethod.IsMyDocumentLowDisk(imageFilePath))
                    {
                        return (uint)ErrType.ERR_SATURATION_READIMAGE;
                    }
                }
                catch (System.Exception ex)
                {
                    ErrMessageWrite.OutputTraceString("分析饱和度读取图像时解压图像异常，异常信息：" + ex.Message);
                    return (uint)ErrType.ERR_SATURATION_READIMAGE;
                }
                if (!b)
                {
                    return (uint)ErrType.ERR_SATURATION_READIMAGE;
                }
            }
            return ((uint)ErrType.ERR_SATURATION_NORMALEND);
        }
        #endregion


        #region 饱和度业务函数

        /// <summary>
        /// 饱和度业务处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void AnalysisProcedure(object sender, EventArgs e)
        {
            // Step handler for SATURATION_R, SATURATION_G and SATURATION_B: it picks the color and
            // that color's property, runs GetCameraSaturation and reports the result through the
            // end-step event.
            StepsType stepType = (StepsType)((StepInfo)sender).StepValue;
            LEDColorType currentColor = LEDColorType.LEDR;
            CameraProperty currentcolorCameraProperty;
            switch (stepType)
            {
                case StepsType.SATURATION_R:
                    currentColor = LEDColorType.LEDR;
                    currentcolorCameraProperty = _cameraProperys.RLed;
                    break;
                case StepsType.SATURATION_G:
                    currentColor = LEDColorType.LEDG;
                    currentcolorCameraProperty = _cameraProperys.GLed;
                    break;
                case StepsType.SATURATION_B:
                    currentColor = LEDColorType.LEDB;
                    currentcolorCameraProperty = _cameraProperys.BLed;
                    break;
                default:
                    // An unexpected step value reports a procedure error under SATURATION_R and
                    // empties the queue.
                    OnCurrentEndStepEvent(sender, StepsType.SATURATION_R, (uint)ErrType.ERR_SATURATION_PROCEDURE);
                    ClearAllSteps();
                    return;
            }

            // The auto-area enable flag is derived again inside GetCameraSaturation for this step,
            // so a previous step's value never carries over; the cancel flag is cleared so this
            // step can run.
            _isEnableAutoArea = false;
            _bIsCancel = false;
            // The property is passed by ref so OnSaturation can fill in its X and Z values and the
            // adjustment can replace it; values that must last for the next pass are also written
            // into _cameraProperys inside GetCameraSaturation.
            UInt32 retunValue = GetCameraSaturation(StepDispatcher.StrFileFloder, currentColor, stepType, ref  currentcolorCameraProperty);
            OnCurrentEndStepEvent(sender, stepType, retunValue);
            if (retunValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
            {
                // A failed color step drops the remaining steps, so later colors are not analyzed
                // after an error.
                ClearAllSteps();
            }
        }

        /// <summary>
        /// Remembers the requested step types of the current run so GetCameraSaturation can check
        /// that R, G and B are all part of it before enabling auto area.
        /// </summary>
        List<StepsType> _steps = new List<StepsType>();

        /// <summary>
        /// Replaces any previous run: forgets the old list and queued steps, queues one step per
        /// entry in the given order, with GetBlackImage for GETxBLACK and AnalysisProcedure for R,
        /// G and B, then clears cancel and starts dispatch. Types outside these six are remembered
        /// but not queued; a repeated type is queued each time.
        /// </summary>
        public void AddSaturationStepStart(List<StepsType> stepTypes)
        {
            _steps.Clear();
            ClearAllSteps();
            StepInfo stepInfo = new StepInfo();
            for (int i = 0; i < stepTypes.Count; i++)
            {
                _steps.Add(stepTypes[i]);
                switch (stepTypes[i])
                {
                    case StepsType.SATURATION_GETRBLACK:
                        stepInfo = new StepInfo();
                        stepInfo.StepValue = StepsType.SATURATION_GETRBLACK;
                        stepInfo.StepProcedure = new EventHandler(this.GetBlackImage);
                        AddStep(stepInfo);
                        break;
                    case StepsType.SATURATION_GETGBLACK:
                        stepInfo = new StepInfo();
                        stepInfo.StepValue = StepsType.SATURATION_GETGBLACK;
                        stepInfo.StepProcedure = new EventHandler(this.GetBlackImage);
                        AddStep(stepInfo);
                        break;
                    case StepsType.SATURATION_GETBBLACK:
                        stepInfo = new StepInfo();
                        stepInfo.StepValue = StepsType.SATURATION_GETBBLACK;
                        stepInfo.StepProcedure = new EventHandler(this.GetBlackImage);
                        AddStep(stepInfo);
                        break;
                    case StepsType.SATURATION_R:
                        stepInfo = new StepInfo();
                        stepInfo.StepValue = StepsType.SATURATION_R;
                        stepInfo.StepProcedure = new EventHandler(this.AnalysisProcedure);
                        AddStep(stepInfo);
                        break;
                    case StepsType.SATURATION_G:
                        stepInfo = new StepInfo();
                        stepInfo.StepValue = StepsType.SATURATION_G;
                        stepInfo.StepProcedure = new EventHandler(this.AnalysisProcedure);
                        AddStep(stepInfo);
                        break;
                    case StepsType.SATURATION_B:
                        stepInfo = new StepInfo();
                        stepInfo.StepValue = StepsType.SATURATION_B;
                        stepInfo.StepProcedure = new EventHandler(this.AnalysisProcedure);
                        AddStep(stepInfo);
                        break;
                }
            }
            // Cleared after queuing so a Cancel issued before this call does not stop the new run.
            _bIsCancel = false;
            StartDispatch();
        }

        /// <summary>
        /// 获取饱和度
        /// </summary>
        /// <param name="imageSavePath"></param>
        /// <param name="currentColor"></param>
        /// <returns></returns>
        private UInt32 GetCameraSaturation(string imageSavePath, LEDColorType currentColor, StepsType stepType, ref CameraProperty currentCameraProperty)
        {
            // Runs one color's step: one pass, or AutoTimes passes in auto mode. Each pass shoots,
            // decodes, reads, counts and reports; in auto mode an out-of-band percent adjusts
            // settings for the next pass. An in-band result, the last pass, or an out-of-band
            // result without auto mode ends the loop with ERR_SATURATION_NORMALEND; failures,
            // cancel and exceptions return their own codes.
            ushort[] pbyrorigImage=default(ushort[]);
            try
            {
                _currentAnalyzeColor = currentColor;
                DisplayColorType dColorType = DisplayColorType.LED_COLOR_RED;
                string fileName = "red";
                // A color outside R, G and B keeps these red defaults for the display color, file
                // name and brightness.
                int draw = _cameraProperys.RLed.lum;

                _currentColor = currentColor;
                // Each color sets its acceptance band, red 20 to 40, green 50 to 100, blue 30 to
                // 60, and the multipliers OnSaturation later applies to Tv for the X and Z
                // filters.
                switch (currentColor)
                {
                    case LEDColorType.LEDR:
                        dColorType = DisplayColorType.LED_COLOR_RED;
                        fileName = "red";
                        draw = _cameraProperys.RLed.lum;
                        minSatuation = 20;
                        maxSatuation = 40;
                        xTvRatio = 0.5;
                        zTvRatio = 15;
                        //时间系数
                        break;
                    case LEDColorType.LEDG:
                        dColorType = DisplayColorType.LED_COLOR_GREEN;
                        fileName = "green";
                        draw = _cameraProperys.GLed.lum;
                        minSatuation = 50;
                        maxSatuation = 100;
                        xTvRatio = 3.5;
                        zTvRatio = 12;
                        //时间系数
                        break;
                    case LEDColorType.LEDB:
                        dColorType = DisplayColorType.LED_COLOR_BLUE;
                        fileName = "blue";
                        draw = _cameraProperys.BLed.lum;
                        minSatuation = 30;
                        maxSatuation = 60;
                        xTvRatio = 0.5;
                        zTvRatio = 0.15;
                        //时间系数
                        break;
                }
                // Four-LED mode and the QSI camera both replace every color's band with 60 to 100;
                // the same rule is applied again after each count.
                if (_isFourLeds)
                {
                    minSatuation = 60;
                    maxSatuation = 100;
                }
                if (_isQSI)
                {
                    minSatuation = 60;
                    maxSatuation = 100;
                }
                //压缩包目标路径
                string imageFilePath = Path.Combine(imageSavePath, string.Format("{0}", fileName));


                // Same lazy creation as for the black shot; whichever step runs first builds the
                // shared capture object with the settings current at that moment.
                if (_calibrationImageCapture == null)
                {
                    if (!_isQSI)
                    {
                        _calibrationImageCapture = new CalibrationCapture(_lctCorrection, _iCameraController, this._cameraProperys);

                    }
                    else
                    {
                        _calibrationImageCapture = new Nova.Correct.QSICaptureImage.QSICalibrationCapture(_lctCorrection, _iCameraController, this._cameraProperys);
                    }
                    _calibrationImageCapture.IsSupportHWDisplay = _isSupportHWDisplay;
                    _calibrationImageCapture.SetDisplayNotOnLineEvent += new SetDisplayNotOnLineHandler(_calibrationImageCapture_SetDisplayNotOnLineEvent);
                    _calibrationImageCapture.LctVersion = _lctTypeVersion;
                    _calibrationImageCapture.IsTest = _isTest;
                }
                _calibrationImageCapture.IsConnOffLine = _isConnOffLine;

                //设置显示成像信息
                ScreenViewInfo displayInfo;
                displayInfo = new ScreenViewInfo();

                UInt32 retunValue;
                // DelayTimes is the pass count: 1 outside auto mode, AutoTimes in auto mode. With
                // an AutoTimes of 0 the loop is skipped and the step returns
                // ERR_SATURATION_NORMALEND without shooting.
                int DelayTimes = 1; //延时次数,为0则不用延时
                if (_satuationConfig.BIsAuto)
                {
                    DelayTimes = _satuationConfig.AutoTimes;
                }
                for (int i = 0; i < DelayTimes; i++)
                {
                    CurrentSatuationInfo satuationInfo = new CurrentSatuationInfo(DelayTimes, i + 1);
                    // Each pass announces itself as a new start of this step, numbered from 1.
                    OnCurrentStartStepEvent(satuationInfo, stepType);
                    // The exposure criterion is the IsoMaxDic entry for the color's current ISO
                    // when present, else NMaxLum; it and the brightness are read again each pass
                    // because a previous adjustment may have changed ISO and brightness.
                    float tCrteriaAE = _cameraInfo.NMaxLum;
                    switch (currentColor)
                    {
                        case LEDColorType.LEDR:
                            draw = _cameraProperys.RLed.lum;
                            if (_cameraInfo.IsoMaxDic.ContainsKey(_cameraProperys.RLed.Iso))
                            {
                                tCrteriaAE = _cameraInfo.IsoMaxDic[_cameraProperys.RLed.Iso];
                            }
                            break;
                        case LEDColorType.LEDG:
                            draw = _cameraProperys.GLed.lum;
                            if (_cameraInfo.IsoMaxDic.ContainsKey(_cameraProperys.GLed.Iso))
                            {
                                tCrteriaAE = _cameraInfo.IsoMaxDic[_cameraProperys.GLed.Iso];
                            }
                            break;
                        case LEDColorType.LEDB:
                            draw = _cameraProperys.BLed.lum;
                            if (_cameraInfo.IsoMaxDic.ContainsKey(_cameraProperys.BLed.Iso))
                            {
                                tCrteriaAE = _cameraInfo.IsoMaxDic[_cameraProperys.BLed.Iso];
                            }
                            break;
                    }

                    // Pushing the properties each pass lets the capture use the settings written
                    // back by the previous pass's adjustment.
                    _calibrationImageCapture.CameraProperys = _cameraProperys;
                    if (_bIsCancel)
                    {
                        return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                    }
                    // For a big visual angle in the foreground state the shot uses the grid size
                    // as interval and the centre cell as position, e.g. a 3 by 3 grid gives
                    // interval 3 and position 1,1 by integer division; otherwise a 1 by 1 grid at
                    // 0,0.
                    if (_visualAngleInfo != null && _visualAngleInfo.IsBigVisualAngle && _currentLedZoneInfo.CurrentState == LedState.foreground)
                    {
                        displayInfo.UintCol = _visualAngleInfo.PixelCol;
                        displayInfo.UintRow = _visualAngleInfo.PixelRow;
                        displayInfo.CurrentCol = _visualAngleInfo.PixelCol / 2;
                        displayInfo.CurrentRow = _visualAngleInfo.PixelRow / 2;
                    }
                    else
                    {
                        displayInfo.UintCol = 1;
                        displayInfo.UintRow = 1;
                        displayInfo.CurrentCol = 0;
                        displayInfo.CurrentRow = 0;
                    }
                    // Auto area needs auto mode, all three colors in this run and IsAutoArea;
                    // setting the enable flag here is what later allows the area check after
                    // counting to call AutoArea.
                    if (_satuationConfig.BIsAuto && _steps.Contains(StepsType.SATURATION_B) && _steps.Contains(StepsType.SATURATION_G) && _steps.Contains(StepsType.SATURATION_R) && _isAutoArea)
                    {
                        _isEnableAutoArea = true;
                        // Focusing happens only on the first pass and only for the auto-area
                        // color: the zone is lit in that color, then autofocus is requested three
                        // times with 200 ms pauses, and any refusal ends the step with
                        // ERR_CORRECT_CAMERAFOCUS.
                        if ((i == 0) && (_autoAreaColor == currentColor))
                        {
                            if (_isSupportHWDisplay)
                            {
                                HWDisplayParameterPattern hwDisplayParameter = new HWDisplayParameterPattern();
                                // Hardware display brightness is the percent brightness scaled to
                                // 0 to 255 with integer division, e.g. draw 40 gives 10200 / 100 =
                                // 102; the switch below then zeroes the two channels that are not
                                // the auto-area color.
                                hwDisplayParameter.BlueBrightValue = (255 * draw) / 100;
                                hwDisplayParameter.GreenBrightValue = (255 * draw) / 100;
                                hwDisplayParameter.RedBrightValue = (255 * draw) / 100;
                                switch (_autoAreaColor)
                                {
                                    case LEDColorType.LEDR:
                                        hwDisplayParameter.BlueBrightValue = 0;
                                        hwDisplayParameter.GreenBrightValue = 0;
                                        hwDisplayParameter.RedBrightValue = (255 * draw) / 100;
                                        break;
                                    case LEDColorType.LEDG:
                                        hwDisplayParameter.BlueBrightValue = 0;
                                        hwDisplayParameter.GreenBrightValue = (255 * draw) / 100;
                                        hwDisplayParameter.RedBrightValue = 0;
                                        break;
                                    case LEDColorType.LEDB:
                                        hwDisplayParameter.BlueBrightValue = (255 * draw) / 100;
                                        hwDisplayParameter.GreenBrightValue = 0;
                                        hwDisplayParameter.RedBrightValue = 0;
                                        break;
                                }
                                hwDisplayParameter.BrightValue = draw;
                                // The display rectangle covers the whole zone, and the pixel
                                // interval comes from the grid chosen above.
                                hwDisplayParameter.DisplayRectInfo = new Rectangle(_currentLedZoneInfo.PixelBegCol, _currentLedZoneInfo.PixelBegRow, _currentLedZoneInfo.PixelColCount, _currentLedZoneInfo.PixelRowCount);
                                hwDisplayParameter.IntervalPixelsX = displayInfo.UintCol;
                                hwDisplayParameter.IntervalPixelsY = displayInfo.UintRow;
                                hwDisplayParameter.Position = new Point(0, 0);
                                _lctCorrection.LCT3_HWDisplayScreen(hwDisplayParameter);
                            }
                            else
                            {
                                LCT3Lib.DisplayInfo homopatAutoArea = new DisplayInfo();
                                homopatAutoArea.UintCol = displayInfo.UintCol;
                                homopatAutoArea.UintRow = displayInfo.UintRow;
                                homopatAutoArea.CurrentCol = 0;
                                homopatAutoArea.CurrentRow = 0;
                                // The section end is inclusive, e.g. begin column 10 with 64
                                // columns ends at 73. The result is kept in rst but not checked,
                                // and the code waits 3000 ms after lighting before focusing.
                                long rst = _lctCorrection.LCT3_SetDisplaySection(_currentLedZoneInfo.PixelBegCol, _currentLedZoneInfo.PixelBegRow, _currentLedZoneInfo.PixelBegCol + _currentLedZoneInfo.PixelColCount - 1, _currentLedZoneInfo.PixelBegRow + _currentLedZoneInfo.PixelRowCount - 1, draw, (int)dColorType, homopatAutoArea);
                                System.Threading.Thread.Sleep(3000);
                            }
                            if (!_iCameraController.AutoAutoFocus())
                            {
                                ErrMessageWrite.OutputTraceString("分析饱和度前，第一次命令相机自动对焦返回false");
                                retunValue = (uint)ErrType.ERR_CORRECT_CAMERAFOCUS;
                                return retunValue;
                            }
                            Thread.Sleep(200);
                            if (!_iCameraController.AutoAutoFocus())
                            {
                                ErrMessageWrite.OutputTraceString("分析饱和度前，第二次命令相机自动对焦返回false");
                                retunValue = (uint)ErrType.ERR_CORRECT_CAMERAFOCUS;
                                return retunValue;
                            }
                            Thread.Sleep(200);
                            if (!_iCameraController.AutoAutoFocus())
                            {
                                ErrMessageWrite.OutputTraceString("分析饱和度前，第三次命令相机自动对焦返回false");
                                retunValue = (uint)ErrType.ERR_CORRECT_CAMERAFOCUS;
                                return retunValue;
                            }
                        }
                    }

                    // As for the black shot, the QSI camera shoots through the X filter position.
                    if (_isQSI)
                    {
                        retunValue = _calibrationImageCapture.GetCalibrationImage(imageFilePath, dColorType, _currentLedZoneInfo, draw, false, displayInfo, waitTimeCapture, FilterWheelType.X);
                    }
                    else
                    {
                        retunValue = _calibrationImageCapture.GetCalibrationImage(imageFilePath, dColorType, _currentLedZoneInfo, draw, false, displayInfo, waitTimeCapture);
                    }


                    // Cancellation is checked before the capture result, so a cancelled pass
                    // reports cancel.
                    if (_bIsCancel)
                    {
                        return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                    }
                    if (retunValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
                    {
                        return retunValue;
                    }
                    // Created on the first successful read; afterwards each pass points its buffer
                    // at the newly read image.
                    if (_imageDataInfo == null)
                    {
                        _imageDataInfo = new ImageDataInfo();
                    }
                    ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>饱和度>>开始读取图像数据.");
                    // filePathTemp is the decoded file: the capture name with the camera's decode
                    // extension, in the same folder, e.g. "green" plus that extension.
                    string filePathTemp = Path.Combine(Path.GetDirectoryName(imageFilePath), Path.GetFileNameWithoutExtension(imageFilePath) + _cameraInfo.FileDecodeExtension);

                    if (!_isQSI)
                    {
                        bool b = false;
                        try
                        {
                            b = UnZip(imageFilePath);
                        }
                        catch (System.IO.IOException ex)
                        {
                            ErrMessageWrite.OutputTraceString("分析饱和度读取图像时解压图像异常，异常信息：" + ex.Message);
                            if (CommonMethod.IsMyDocumentLowDisk(imageFilePath))
                            {
                                return (uint)ErrType.ERR_SATURATION_READIMAGE;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            ErrMessageWrite.OutputTraceString("分析饱和度读取图像时解压图像异常，异常信息：" + ex.Message);
                            return (uint)ErrType.ERR_SATURATION_READIMAGE;
                        }
                        if (!b)
                        {
                            return (uint)ErrType.ERR_SATURATION_READIMAGE;
                        }

                        if (_bIsCancel)
                        {
                            return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                        }

                        // The non-QSI reader takes the decoded file and the color; the QSI reader
                        // below takes the capture path directly.
                        retunValue = CameraImageProcessor.ReadImage(filePathTemp, _cameraInfo, currentColor, ref pbyrorigImage);
                    }
                    else
                    {
                        retunValue = CameraImageProcessor.ReadImageByQSI(imageFilePath, _cameraInfo, ref pbyrorigImage);
                    }

                    if (retunValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
                    {
                        return retunValue;
                    }
                    // The buffer reference is stored so CountImageSaturation and AutoArea read
                    // this pass's image from _imageDataInfo.
                    _imageDataInfo.ImageDataBuffer = pbyrorigImage;
                    if (_bIsCancel)
                    {
                        return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                    }
                    byte[] pbyGrayImage = null;
                    if (!_isQSI)
                    {
                        // The grey image here only feeds the saved jpg preview; the saturation
                        // count works on the raw buffer.
                        pbyGrayImage = CameraImageProcessor.ColorToGray(currentColor, _imageDataInfo.ImageDataBuffer, _cameraInfo.NImageWidth, _cameraInfo.NImageHeight);
                    }
                    else
                    {
                        pbyGrayImage = CameraImageProcessor.ColorToGrayByQSI(_imageDataInfo.ImageDataBuffer, _cameraInfo.NImageWidth, _cameraInfo.NImageHeight);
                    }
                    // The preview is written as the color name plus .jpg beside the decoded file,
                    // then copied up the folder tree, overwriting an earlier copy; a failed copy
                    // is only traced and does not stop the step.
                    string imageFilePathLast = Path.Combine(Path.GetDirectoryName(filePathTemp), fileName + ".jpg");
                    DrawImage.DrawRectImage(imageFilePathLast, pbyGrayImage, null, _cameraInfo.NImageWidth, _cameraInfo.NImageHeight, currentColor);
                    pbyGrayImage = null;
                    string biomp = imageFilePathLast;
                    // The copy goes two directory levels up: the jpg's path is cut to its parent
                    // folder, then fileDirectory to that folder's parent. With fewer levels
                    // fileDirectory stays empty.
                    int index = biomp.TrimEnd('\\').LastIndexOf('\\');
                    //已经到了根目录
                    string fileDirectory = "";
                    if (index > 0)
                    {
                        fileDirectory = imageFilePathLast.Substring(0, index);

                        biomp = fileDirectory;
                        index = biomp.TrimEnd('\\').LastIndexOf('\\');
                        if (index > 0)
                        {
                            fileDirectory = biomp.Substring(0, index);
                        }
                    }
                    try
                    {
                        string destFile = Path.Combine(fileDirectory, Path.GetFileNameWithoutExtension(imageFilePathLast) + ".jpg");
                        File.Copy(imageFilePathLast, destFile, true);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("拷贝图像时异常" + ex.Message);
                    }

                    ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>饱和度>>结束读取图像数据.");

                    if (_bIsCancel)
                    {
                        return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                    }
                    if (retunValue != (uint)ErrType.ERR_SATURATION_INTERFER && retunValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
                    {
                        return retunValue;
                    }
                    ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>饱和度>>计算饱和度.");

                    if (_bIsCancel)
                    {
                        return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                    }

                    int satuation;
                    int pSatuationPercent, imageArea;
                    // The counting ceiling is the exposure criterion minus the background level,
                    // truncated to int; e.g. criterion 4000 with background 200.5 gives 3799.
                    UInt32 unRetValue = CountImageSaturation(currentColor, _currentLedZoneInfo.CurrentState, _imageDataInfo.ImageDataBuffer, _cameraInfo.NImageWidth, _cameraInfo.NImageHeight, (int)(tCrteriaAE - _cameraInfo.FBackground), _cameraInfo.FBackground, out satuation, out pSatuationPercent, out imageArea);
                    if (unRetValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
                    {
                        return unRetValue;
                    }
                    // The raw percent and area are logged before any mapping, together with the
                    // settings that produced them.
                    ErrMessageWrite.OutputTraceString(currentColor.ToString() + "分析饱和度结果：" + pSatuationPercent + ",成像大小：" + imageArea + "");
                    ErrMessageWrite.OutputTraceString(currentColor.ToString() + "亮度" + currentCameraProperty.lum + ",曝光时间" + currentCameraProperty.Tv + "，光圈" + currentCameraProperty.Av + ",ISO" + currentCameraProperty.Iso);
                    if (_bIsCancel)
                    {
                        return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                    }

                    // The band is set again here with the same rule as at the start of the step
                    // before the percent is compared with it.
                    if (_isFourLeds || _isQSI)
                    {
                        minSatuation = 60;
                        maxSatuation = 100;
                    }
                    else
                    {
                        switch (currentColor)
                        {
                            case LEDColorType.LEDR:
                                minSatuation = 20;
                                maxSatuation = 40;
                                break;
                            case LEDColorType.LEDG:
                                minSatuation = 50;
                                maxSatuation = 100;
                                break;
                            case LEDColorType.LEDB:
                                minSatuation = 30;
                                maxSatuation = 60;
                                break;
                        }
                    }
                    #region 修改以通知变化
                    // Reports the raw percent and area; OnSaturation also fills XTv, ZTv, XLum and
                    // ZLum in the property passed by ref, so these values are current when the
                    // adjustment below reads the property.
                    OnSaturation(this, satuation, currentColor, ref currentCameraProperty, pSatuationPercent, imageArea);
                    #endregion
                    // Only the auto-area color, with auto area enabled for this step, checks the
                    // area: a positive area below 50 or above 150 starts AutoArea, and if AutoArea
                    // fails or the area is still out of that range afterwards, the step ends with
                    // ERR_CAMERA_SATURATION. An area of 0 skips the check.
                    if (_isEnableAutoArea && (_autoAreaColor == _currentColor))
                    {
                        if ((imageArea > 0) && (imageArea < 50 || imageArea > 150))
                        {
                            int autoAreaValue = 0;
                            // autoAreaValue receives the area from AutoArea's last count, or the
                            // incoming area when no pass ran.
                            uint retValue = AutoArea(imageArea, currentColor, imageSavePath, ref  currentCameraProperty, out autoAreaValue);
                            if (retValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
                            {
                                return (uint)ErrType.ERR_CAMERA_SATURATION;
                            }
                            imageArea = autoAreaValue;

                            if (imageArea < 50 || imageArea > 150)
                            {
                                return (uint)ErrType.ERR_CAMERA_SATURATION;
                            }
                        }

                    }


                    // Out of band in auto mode adjusts settings for the next pass; in band, or out
                    // of band without auto mode, ends the loop.
                    if ((pSatuationPercent < minSatuation) || (pSatuationPercent > maxSatuation))
                    {
                        if (_satuationConfig.BIsAuto)
                        {
                            // A missing visual-angle info is replaced by a single-view, non-big
                            // default so later passes have one.
                            if (_visualAngleInfo == null)
                            {
                                _visualAngleInfo = new VisualAngleInfo();
                                _visualAngleInfo.PixelRow = 1;
                                _visualAngleInfo.PixelCol = 1;
                                _visualAngleInfo.IsBigVisualAngle = false;
                                _visualAngleInfo.CurrentRow = 0;
                                _visualAngleInfo.CurrentCol = 0;
                            }
                            if (_bIsCancel)
                            {
                                return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                            }
                            Nova.Correct.Application.CameraProperty tempCameraProperty;
                            // Returns a property whose lum, Tv, Iso and Av are chosen to move the
                            // percent toward the middle of the band; a cancel during the call
                            // returns the input unchanged.
                            VisualAngleAdjustProperty(pSatuationPercent, currentCameraProperty, out tempCameraProperty, minSatuation, maxSatuation);
                            currentCameraProperty = tempCameraProperty;
                            ErrMessageWrite.OutputTraceString(currentCameraProperty.Tv);
                            // The chosen values go back into this color's entry in
                            // _cameraProperys, which the next pass reads for brightness and ISO;
                            // XTv and ZTv are recomputed from the new Tv with this color's
                            // multipliers.
                            int count = 0;
                            switch (stepType)
                            {
                                case StepsType.SATURATION_R:
                                    _cameraProperys.RLed.Av = currentCameraProperty.Av;
                                    _cameraProperys.RLed.Tv = currentCameraProperty.Tv;
                                    count = (int)(Double.Parse(currentCameraProperty.Tv) * xTvRatio);
                                    _cameraProperys.RLed.XTv = count.ToString();
                                    count = (int)(Double.Parse(currentCameraProperty.Tv) * zTvRatio);
                                    if (count > 5000)
                                    {
                                        count = 5000;
                                    }
                                    _cameraProperys.RLed.ZTv = count.ToString();
                                    _cameraProperys.RLed.lum = currentCameraProperty.lum;
                                    _cameraProperys.RLed.Iso = currentCameraProperty.Iso;
                                    break;
                                case StepsType.SATURATION_G:
                                    _cameraProperys.GLed.Av = currentCameraProperty.Av;
                                    _cameraProperys.GLed.Tv = currentCameraProperty.Tv;
                                    count = (int)(Double.Parse(currentCameraProperty.Tv) * xTvRatio);
                                    if (count > 5000)
                                    {
                                        count = 5000;
                                    }
                                    _cameraProperys.GLed.XTv = count.ToString();
                                    count = (int)(Double.Parse(currentCameraProperty.Tv) * zTvRatio);
                                    if (count > 5000)
                                    {
                                        count = 5000;
                                    }
                                    _cameraProperys.GLed.ZTv = count.ToString();
                                    _cameraProperys.GLed.lum = currentCameraProperty.lum;
                                    _cameraProperys.GLed.Iso = currentCameraProperty.Iso;
                                    break;
                                case StepsType.SATURATION_B:
                                    _cameraProperys.BLed.Av = currentCameraProperty.Av;
                                    _cameraProperys.BLed.Tv = currentCameraProperty.Tv;
                                    count = (int)(Double.Parse(currentCameraProperty.Tv) * xTvRatio);
                                    _cameraProperys.BLed.XTv = count.ToString();
                                    count = (int)(Double.Parse(currentCameraProperty.Tv) * zTvRatio);
                                    _cameraProperys.BLed.ZTv = count.ToString();
                                    _cameraProperys.BLed.lum = currentCameraProperty.lum;
                                    _cameraProperys.BLed.Iso = currentCameraProperty.Iso;
                                    break;
                            }
                        }
                        else
                        {
                            // Without auto mode an out-of-band percent still ends the step
                            // normally; the percent has already gone out through SaturationEvent.
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (OutOfMemoryException ex)
            {
                ErrMessageWrite.OutputTraceString(ex.StackTrace);
                ErrMessageWrite.OutputTraceString("饱和度分析异常：" + ex.ToString());
                return (uint)ErrType.ERR_MEMORY;
            }
            catch (System.Exception ex)
            {
                ErrMessageWrite.OutputTraceString(ex.StackTrace);
                ErrMessageWrite.OutputTraceString("饱和度分析异常：" + ex.Message);
                return (uint)ErrType.ERR_SATURATION_OTHER;
            }
            return (uint)ErrType.ERR_SATURATION_NORMALEND;
        }
        #endregion
        #region 计算饱和度图，计算成像区域，计算最佳三色时间
        /// <summary>
        ///  分析饱和度
        /// </summary>
        /// <param name="currentLedColor"></param>
        /// <param name="ImageDataBuffer"></param>
        /// <param name="nImageWidth"></param>
        /// <param name="nImageHeight"></param>
        /// <param name="nMaxLum"></param>
        /// <param name="BackAveImage"></param>
        /// <returns></returns>
        private UInt32 CountImageSaturation(LEDColorType currentLedColor, Nova.Correct.Application.LedState correctType, ushort[] ImageDataBuffer, int nImageWidth, int nImageHeight, int nMaxLum, float BackAveImage, out int saturation, out int saturationPercent, out int imageArea)
        {
            // Finds the lit region in the shot and asks the analyzer for the saturation percent
            // and imaging area. The region is targetPoint when already set, else it is located on
            // a grey image, a background-subtracted one when IsSetBlack is on; corners failing
            // CheckRectPoint are offered to AreaLocateParamEvent for correction. The analyzer
            // always reads the unmodified buffer.
            ushort[] pbyrorigImage = default(ushort[]);
            ErrMessageWrite.OutputErrorString(AppDomain.CurrentDomain.FriendlyName.ToString() + "-------------hhh----------FBackground" + _cameraInfo.FBackground);
            BriraRia.Common.LEDColorType color = BriraRia.Common.LEDColorType.LEDG;
            BriraRia.Common.LEDColorType screenColor = BriraRia.Common.LEDColorType.LEDG;
            // The local color enum is mapped to the BriraRia enum the analyzer takes; a color
            // outside R, G and B stays LEDG.
            switch (currentLedColor)
            {
                case LEDColorType.LEDR:
                    color = BriraRia.Common.LEDColorType.LEDR;
                    break;
                case LEDColorType.LEDG:
                    color = BriraRia.Common.LEDColorType.LEDG;
                    break;
                case LEDColorType.LEDB:
                    color = BriraRia.Common.LEDColorType.LEDB;
                    break;
            }
            // In four-LED mode the screen color is the shot's own color; otherwise it is
            // SaturationAnalsisColor for every shot.
            if (_isFourLeds)
            {
                screenColor = color;
            }
            else
            {
                switch (_saturationAnalsisColor)
                {
                    case LEDColorType.LEDR:
                        screenColor = BriraRia.Common.LEDColorType.LEDR;
                        break;
                    case LEDColorType.LEDG:
                        screenColor = BriraRia.Common.LEDColorType.LEDG;
                        break;
                    case LEDColorType.LEDB:
                        screenColor = BriraRia.Common.LEDColorType.LEDB;
                        break;
                }
            }
            int imagePenmissiblePixels = 1;
            // All outputs start at 0, so every early return below leaves them at 0.
            saturation = 0;
            imageArea = 0;
            saturationPercent = 0;
            if (_bIsCancel)
            {
                return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
            }

            // The logical size is the zone's full pixel size, replaced by the real sub-view size
            // from GetRealPixelCol for a big visual angle.
            int logColWidth = _currentLedZoneInfo.PixelColCount;
            int logRowHeight = _currentLedZoneInfo.PixelRowCount;
            if (_visualAngleInfo != null && _visualAngleInfo.IsBigVisualAngle)
            {
                GetRealPixelCol(_currentLedZoneInfo, _visualAngleInfo, out logColWidth, out logRowHeight);
            }
            // The least-light share is 0.1 for the non-QSI analyzer and is raised to 0.2 on the
            // QSI path.
            double leastLightPercent = 0.1;
            int saturationArea = 0;
            int tSaturationPercent = 0;
            bool b;
            SaturabilityAndImagingArea saturationAndImagingArea = new SaturabilityAndImagingArea();
            SaturabilityAndImagingArea.ASCIAType result = SaturabilityAndImagingArea.ASCIAType.AS_FAILURE;
            string blackFilePath = "";

            // The QSI black image is read from the capture name itself and the other camera's from
            // the decoded file, matching how GetCameraSaturationBack leaves them.
            if (_isQSI)
            {
                blackFilePath = Path.Combine(StrFileFloder, string.Format("{0}", "black"));
            }
            else
            {
                blackFilePath = Path.Combine(StrFileFloder, string.Format("{0}", "black" + _cameraInfo.FileDecodeExtension));
            }
            if (_isSetBlack)
            {
                // Locating happens only when no region is known; once found, later shots of every
                // color reuse it until something clears targetPoint.
                if (targetPoint == null)
                {
                    if (System.IO.File.Exists(blackFilePath))
                    {
                        // The buffer is copied so that removing the background does not alter the
                        // data the analyzer reads afterwards.
                        ushort[] backImage = new ushort[ImageDataBuffer.Length];
                        for (int i = 0; i < ImageDataBuffer.Length; i++)
                        {
                            backImage[i] = ImageDataBuffer[i];
                        }
                        uint retVal = 0;

                        if (_bIsCancel)
                        {
                            return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                        }

                        if (!_isQSI)
                        {
                            retVal = CameraImageProcessor.ReadImage(blackFilePath, _cameraInfo, currentLedColor, ref pbyrorigImage);
                        }
                        else
                        {
                            retVal = CameraImageProcessor.ReadImageByQSI(blackFilePath, _cameraInfo, ref pbyrorigImage);
                        }
                        
                        // A black file that exists but cannot be read also counts as a missing
                        // background.
                        if (retVal != (uint)ErrType.ERR_SATURATION_NORMALEND)
                        {
                            ErrMessageWrite.OutputTraceString("分析饱和度时，没有背景图！");
                            pbyrorigImage = null;
                            backImage = null;
                            GC.Collect();
                            return ((uint)(ErrType.ERR_SATURATION_NOBACKIMAGE));
                        }
                        //调用算法去除背景
                        CameraImageProcessor.WipeBackGroundAll(backImage, pbyrorigImage);

                        if (_bIsCancel)
                        {
                            return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                        }
                        // The grey image of the background-free copy is used for locating and, if
                        // needed, for the manual region prompt.
                        byte[] pbyGrayImage = null;
                        if (!_isQSI)
                        {
                            pbyGrayImage = CameraImageProcessor.ColorToGray(currentLedColor, backImage, nImageWidth, nImageHeight);
                        }
                        else
                        {
                            pbyGrayImage = CameraImageProcessor.ColorToGrayByQSI(backImage, nImageWidth, nImageHeight);
                        }
                        //背景去掉后再定位，这样既可以干扰杂光的干扰，也可以排除背景杂光的干扰．
                        UInt32 returnValue = LocateRectDealing.LocateRect(pbyGrayImage, nImageWidth, nImageHeight, ref targetPoint);
                        // A failed locate releases the temporary arrays and leaves targetPoint as
                        // the locate call left it.
                        if (returnValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
                        {
                            pbyGrayImage = null;
                            pbyrorigImage = null;
                            backImage = null;
                            GC.Collect();
                            ErrMessageWrite.OutputTraceString("分析饱和度时，区域定位失败！");
                            return ((uint)(ErrType.ERR_SATURATION_LOCATEERR));
                        }

                        if (_bIsCancel)
                        {
                            return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                        }

                        // When the located corners fail CheckRectPoint, listeners get the corners
                        // and grey image and may cancel or supply corners; the region then becomes
                        // whatever RectPoint holds.
                        b = CommonMethod.CheckRectPoint(this.targetPoint, this._cameraInfo);
                        if (!b)
                        {
                            AreaLocateParamArgs areaLocateParamArgs = new AreaLocateParamArgs(targetPoint, pbyGrayImage, false);
                            areaLocateParamArgs.ColorType = currentLedColor;

                            OnAreaLocationParamEvent(null, areaLocateParamArgs);
                            if (areaLocateParamArgs.IsCancel)
                            {
                                pbyGrayImage = null;
                                pbyrorigImage = null;
                                backImage = null;
                                GC.Collect();
                                return ((uint)ErrType.ERR_SATURATION_CANCELANALYSIS);
                            }
                            this.targetPoint = areaLocateParamArgs.RectPoint;
                        }
                        // The temporary arrays are dropped and a collection forced before the
                        // large analysis call.
                        pbyGrayImage = null;
                        pbyrorigImage = null;
                        backImage = null;
                        GC.Collect();
                    }
                    else
                    {
                        // IsSetBlack with no region yet needs the black file; without it the
                        // analysis stops here.
                        ErrMessageWrite.OutputTraceString("分析饱和度时，没有背景图！");
                        return ((uint)(ErrType.ERR_SATURATION_NOBACKIMAGE));
                    }
                }

                if (_bIsCancel)
                {
                    return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                }
                if (_isQSI)
                {
                    leastLightPercent = 0.2; //leastLightPercent = 0.2表示基色图中最低块的灰度不小于该色最高阶灰度的20%
                    // The QSI camera uses the second analyzer entry point; targetPoint is the
                    // region located above or kept from an earlier shot.
                    result = saturationAndImagingArea.AnalyzeSaturabilityAndControlImagingArea2(nImageWidth, nImageHeight, logRowHeight, logColWidth, imagePenmissiblePixels, color, screenColor, ImageDataBuffer, targetPoint, leastLightPercent, nMaxLum, ref tSaturationPercent, ref imageArea, ref _hintType);
                    GC.Collect();
                }
                else
                {
                    result = saturationAndImagingArea.AnalyzeSaturabilityAndControlImagingArea(nImageWidth, nImageHeight, logRowHeight, logColWidth, imagePenmissiblePixels, color, screenColor, ImageDataBuffer, targetPoint, leastLightPercent, nMaxLum, ref tSaturationPercent, ref imageArea, ref _hintType);
                }
                
                if (_bIsCancel)
                {
                    return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                }
            }
            else
            {
                // Without background removal the region is located into a local array on the raw
                // shot's grey image and stored in targetPoint only after the analyzer returns, so
                // a failed or cancelled locate leaves targetPoint unset.
                Point[] pointArea = new Point[4];
                byte[] pbyGrayImage = null;
                if (targetPoint == null)
                {
                    if (!_isQSI)
                    {
                        pbyGrayImage = CameraImageProcessor.ColorToGray(currentLedColor, ImageDataBuffer, nImageWidth, nImageHeight);
                    }
                    else
                    {
                        pbyGrayImage = CameraImageProcessor.ColorToGrayByQSI(ImageDataBuffer, nImageWidth, nImageHeight);
                    }

                    UInt32 returnValue = LocateRectDealing.LocateRect(pbyGrayImage, nImageWidth, nImageHeight, ref pointArea);
                    if (returnValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
                    {
                        ErrMessageWrite.OutputTraceString("分析饱和度时，区域定位失败！");
                        pbyGrayImage = null;
                        return ((uint)(ErrType.ERR_SATURATION_LOCATEERR));
                    }
                    // The same corner check and manual prompt as on the background path, applied
                    // to the local corners.
                    b = CommonMethod.CheckRectPoint(pointArea, this._cameraInfo);
                    if (!b)
                    {
                        AreaLocateParamArgs areaLocateParamArgs = new AreaLocateParamArgs(pointArea, pbyGrayImage, false);
                        areaLocateParamArgs.ColorType = currentLedColor;
                        OnAreaLocationParamEvent(null, areaLocateParamArgs);
                        if (areaLocateParamArgs.IsCancel)
                        {
                            pbyGrayImage = null;
                            GC.Collect();
                            return ((uint)ErrType.ERR_SATURATION_CANCELANALYSIS);
                        }
                        pointArea = areaLocateParamArgs.RectPoint;
                    }
                }
                else
                {
                    // A region kept from an earlier shot is reused without locating.
                    pointArea = targetPoint;
                }
                if (_bIsCancel)
                {
                    return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                }
                if (_isQSI)
                {
                    leastLightPercent = 0.2; //leastLightPercent = 0.2表示基色图中最低块的灰度不小于该色最高阶灰度的20%
                    result = saturationAndImagingArea.AnalyzeSaturabilityAndControlImagingArea2(nImageWidth, nImageHeight, logRowHeight, logColWidth, imagePenmissiblePixels, color, screenColor, ImageDataBuffer, pointArea, leastLightPercent, nMaxLum, ref tSaturationPercent, ref imageArea, ref _hintType);
                    GC.Collect();
                }
                else
                {
                    result = saturationAndImagingArea.AnalyzeSaturabilityAndControlImagingArea(nImageWidth, nImageHeight, logRowHeight, logColWidth, imagePenmissiblePixels, color, screenColor, ImageDataBuffer, pointArea, leastLightPercent, nMaxLum, ref tSaturationPercent, ref imageArea, ref _hintType);
                }
                if (_bIsCancel)
                {
                    return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                }

                // Stored even when the analyzer reports failure, so the next shot reuses this
                // region.
                targetPoint = pointArea;
                pbyGrayImage = null;
            }
            // The analyzer's two failure kinds map to ERR_SATURATION_FAILUREBACK and
            // ERR_SATURATION_FAILUREAREA; any other result counts as success and fills the
            // percent, while imageArea was already filled through ref.
            if (result == SaturabilityAndImagingArea.ASCIAType.AS_FAILURE)
            {
                return ((uint)ErrType.ERR_SATURATION_FAILUREBACK);
            }
            if (result == SaturabilityAndImagingArea.ASCIAType.AS_FAILUREAREA)
            {
                return ((uint)ErrType.ERR_SATURATION_FAILUREAREA);
            }
            saturationPercent = tSaturationPercent;
            saturation = saturationArea;
            return (uint)ErrType.ERR_SATURATION_NORMALEND;
        }
        #endregion
        #region 调整亮度、焦距、光圈以使面积和饱和度达到可控范围
        /// <summary>
        /// 成像面积偏大，光通量减低，针对三色进行调整
        /// </summary>
        /// <param name="saturation"></param>
        /// <param name="currentProperty"></param>
        /// <param name="improveProperty"></param>
        private void VisualAngleAdjustProperty(int saturation, Nova.Correct.Application.CameraProperty currentProperty, out Nova.Correct.Application.CameraProperty improveProperty, int minSaturation, int maxSaturation)
        {
            // Picks new brightness, exposure, ISO and aperture so the measured percent moves
            // toward the band's middle. The needed change is measured / target raised to 0.9; each
            // Change call picks the table value whose ratio to the current setting is nearest,
            // then divides the remaining ratio by it, so later settings make up only the rest.
            // In-band or cancelled calls return the input unchanged.
            improveProperty = currentProperty;
            if (_bIsCancel)
            {
                return;
            }

            // Example: a band of 20 to 40 gives a target of 30.
            double sraturationAim = (minSaturation + maxSaturation) / 2d;
            if (saturation >= minSaturation && saturation <= maxSaturation)
            {
                return;
            }

            double[] isoRatio;
            double[] avRatio;
            double[] tvRatio;
            double[] lumRatio;
            double saturationRatio;
            string Tv;

            // The ratio tables are built relative to the current settings, so an entry equal to
            // the current value has ratio 1.
            CheckIsoRatio(currentProperty.Iso, out isoRatio);
            CheckAvRatio(currentProperty.Av, out avRatio);
            CheckTvRatio(currentProperty.Tv, out tvRatio);
            CheckLumRatio(currentProperty.lum.ToString(), out lumRatio);

            saturationRatio = 1;

            // Low percent: brightness first within 10 to 100, then exposure within 200 to 3000,
            // ISO within 100 to 200, aperture, and finally exposure again from its new value
            // within 800 to 3000.
            if (saturation < minSaturation)
            {
                //避免分母为0
                if (saturation < 5)
                {
                    // Raising the percent to at least 5 keeps the ratio away from zero, e.g. 2 is
                    // treated as 5, giving 5 / 30 before the exponent.
                    saturation = 5;
                }
                // Example: percent 15 with target 30 gives 0.5, and 0.5 to the power 0.9 is about
                // 0.536. With current lum "50" the ratios are 50 / value, so "90" at 0.556 is
                // nearest and the remaining ratio becomes about 0.96 for the exposure search.
                saturationRatio = saturation / sraturationAim;//比率
                saturationRatio = Math.Pow(saturationRatio, 0.9);//指数的符号不能改变
                try
                {
                    Tv = (currentProperty.lum).ToString();

                    double[] lumRatioLimit;
                    LimitLumRatio(lumRatio, 10, 100, out lumRatioLimit);
                    ChangeLumRatio(ref Tv, ref saturationRatio, lumRatioLimit);
                    // Convert.ToByte throws for a table entry that is not a whole number from 0 to
                    // 255; the catch below logs it, and the settings already changed stay in the
                    // result.
                    improveProperty.lum = Convert.ToByte(Tv);

                    double[] tvRatioLimit;
                    LimitTvRatio(tvRatio, 200, 3000, out tvRatioLimit);
                    ChangeTvRatio(ref improveProperty.Tv, ref saturationRatio, tvRatioLimit);
                    double[] isoRatioLimit;
                    LimitIsoRatio(isoRatio, 100, 200, out isoRatioLimit);
                    ChangeIsoRatio(ref improveProperty.Iso, ref saturationRatio, isoRatioLimit);
                    ChangeAvRatio(ref improveProperty.Av, ref saturationRatio, avRatio);
                    tvRatioLimit = null;
                    // The exposure ratios are rebuilt from the newly chosen Tv, so the second
                    // exposure search works relative to it.
                    CheckTvRatio(improveProperty.Tv, out tvRatio);
                    LimitTvRatio(tvRatio, 800, 3000, out tvRatioLimit);
                    ChangeTvRatio(ref improveProperty.Tv, ref saturationRatio, tvRatioLimit);
                }
                catch (System.Exception ex)
                {
                    ErrMessageWrite.OutputTraceString("AdjustProperty" + ex.ToString());
                }
            }

            // High percent: ISO first within 100 to 200, then exposure within 200 to 3000,
            // brightness within 5 to 100, and aperture. Capping at 300 keeps the ratio at most 300
            // / target, e.g. 10 to the power 0.9, about 7.94, for target 30.
            if (saturation > maxSaturation)
            {
                //避免分子为0
                if (saturation > 300)
                {
                    saturation = 300;
                }
                saturationRatio = saturation / sraturationAim;
                saturationRatio = Math.Pow(saturationRatio, 0.9);//指数的符号不能改变
                try
                {
                    double[] isoRatioLimit;
                    LimitIsoRatio(isoRatio, 100, 200, out isoRatioLimit);
                    ChangeIsoRatio(ref improveProperty.Iso, ref saturationRatio, isoRatioLimit);
                    double[] tvRatioLimit;
                    LimitTvRatio(tvRatio, 200, 3000, out tvRatioLimit);
                    ChangeTvRatio(ref improveProperty.Tv, ref saturationRatio, tvRatioLimit);
                    Tv = (currentProperty.lum).ToString();

                    double[] lumRatioLimit;
                    LimitLumRatio(lumRatio, 5, 100, out lumRatioLimit);
                    ChangeLumRatio(ref Tv, ref saturationRatio, lumRatioLimit);

                    improveProperty.lum = Convert.ToByte(Tv);
                    ChangeAvRatio(ref improveProperty.Av, ref saturationRatio, avRatio);
                }
                catch (System.Exception ex)
                {
                    ErrMessageWrite.OutputTraceString("AdjustProperty" + ex.ToString());
                }
            }

        }


        /// <summary>
        /// Nearest-ratio search over the aperture table, skipping entries that parse below 10;
        /// entries that fail to parse are logged and still compared. A picked ratio of exactly 1
        /// leaves the aperture string as it is, and the remaining ratio is divided by the picked
        /// ratio. If every entry is skipped, the first entry's ratio is used.
        /// </summary>
        private void ChangeAvRatio(ref string av, ref double saturationratio, double[] avratio)
        {
            double mindistance = 10000;
            double temdouble = 1;
            int sign = 0;
            string tmem = "";

            //根据saturationratio查找接近的光圈系数值
            for (int i = 0; i < _avMode.Length; i++)
            {
                tmem = CommonMethod.ChangeNumberDecimalSeparator(_avMode[i]);
                double temd;
                if (double.TryParse(tmem, out temd))
                {
                    if (temd < 10)
                    {
                        ErrMessageWrite.OutputTraceString("自动调节饱和度光圈小于10，跳过此光圈:" + AvMode[i]);
                        continue;
                    }
                }
                else
                {
                    ErrMessageWrite.OutputTraceString("自动调节饱和度时转换光圈值失败:" + AvMode[i]);
                }

                // Aperture ratios are not limited by a range; avratio comes straight from
                // CheckAvRatio.
                temdouble = Math.Abs(avratio[i] - saturationratio);
                if (temdouble < mindistance)
                {
                    mindistance = temdouble;
                    sign = i;
                }
            }
            if (avratio[sign] != 1)
            {
                av = _avMode[sign];
            }
            temdouble = saturationratio / avratio[sign];
            saturationratio = temdouble;
        }

        /// <summary>
        /// Same nearest-ratio search over the ISO table. The limited ratios put 1 at entries
        /// outside the allowed range, so those entries can only be matched as keeping the current
        /// ISO; an exception is logged and leaves both refs as they were when it occurred.
        /// </summary>
        private void ChangeIsoRatio(ref string iso, ref double saturationratio, double[] isoratio)
        {
            try
            {
                double mindistance = 10000;
                double temdouble = 1;

                int sign = 0;

                //根据saturationratio查找接近的ISO系数值
                for (int i = 0; i < _isoMode.Length; i++)
                {
                    temdouble = Math.Abs(isoratio[i] - saturationratio);
                    if (temdouble < mindistance)
                    {
                        mindistance = temdouble;
                        sign = i;
                    }
                }
                // A ratio of 1 means the current ISO or an out-of-range entry, so the ISO string
                // is left unchanged and the remaining ratio stays the same.
                if (isoratio[sign] != 1)
                {
                    iso = _isoMode[sign];
                }
                temdouble = saturationratio / isoratio[sign];
                saturationratio = temdouble;
            }
            catch (System.Exception ex)
            {
                ErrMessageWrite.OutputTraceString("ChangeIsoRatio" + ex.ToString());
            }
        }
        /// <summary>
        /// Exposure version of the search: a picked ratio of 1, from the current value or an entry
        /// outside the limit, keeps tv unchanged and leaves the remaining ratio as it is.
        /// </summary>
        private void ChangeTvRatio(ref string tv, ref double saturationratio, double[] tvratio)
        {
            try
            {
                double mindistance = 10000;
                double temdouble = 1;
                int sign = 0;
                //根据saturationratio查找接近的曝光时间系数值
                for (int i = 0; i < _tvMode.Length; i++)
                {
                    temdouble = Math.Abs(tvratio[i] - saturationratio);
                    if (temdouble < mindistance)
                    {
                        mindistance = temdouble;
                        sign = i;
                    }
                }
                if (tvratio[sign] != 1)
                {
                    tv = _tvMode[sign];
                }
                temdouble = saturationratio / tvratio[sign];
                saturationratio = temdouble;
            }
            catch (System.Exception ex)
            {
                ErrMessageWrite.OutputTraceString("ChangeTvRatio" + ex.ToString());
            }
        }

        /// <summary>
        /// Brightness version of the search: lum holds the brightness as a decimal string and is
        /// replaced by the chosen table string, e.g. "90".
        /// </summary>
        private void ChangeLumRatio(ref string lum, ref double saturationratio, double[] lumratio)
        {
            double mindistance = 10000;
            double temdouble = 1;
            int sign = 0;
            //根据saturationratio查找接近的亮度系数值
            for (int i = 0; i < _lumMode.Length; i++)
            {
                temdouble = Math.Abs(lumratio[i] - saturationratio);
                if (temdouble < mindistance)
                {
                    mindistance = temdouble;
                    sign = i;
                }
            }
            if (lumratio[sign] != 1)
            {
                lum = _lumMode[sign];
            }
            temdouble = saturationratio / lumratio[sign];
            saturationratio = temdouble;
        }

        private void LimitIsoRatio(double[] isoratio, double min, double max, out double[] isoratioLimit)
        {
            isoratioLimit = new double[isoratio.Length];
            for (int i = 0; i < _isoMode.Length; i++)
            {
                if ((Convert.ToDouble(_isoMode[i]) >= min) && (Convert.ToDouble(_isoMode[i]) <= max))
                {
                    isoratioLimit[i] = isoratio[i];
                }
                else
                {
                    isoratioLimit[i] = 1;
                }
            }
        }

        /// <summary>
        /// Exposure counterpart of LimitIsoRatio, e.g. with 800 to 3000 only "800" through "1600"
        /// keep their ratios and "3200" becomes 1.
        /// </summary>
        private void LimitTvRatio(double[] tvratio, double min, double max, out double[] tvratioLimit)
        {
            tvratioLimit = new double[tvratio.Length];
            for (int i = 0; i < _tvMode.Length; i++)
            {
                if ((Convert.ToDouble(_tvMode[i]) >= min) && (Convert.ToDouble(_tvMode[i]) <= max))
                {
                    tvratioLimit[i] = tvratio[i];
                }
                else
                {
                    tvratioLimit[i] = 1;
                }
            }
        }
        /// <summary>
        /// Aperture counterpart of LimitIsoRatio.
        /// </summary>
        private void LimitAvRatio(double[] avratio, double min, double max, out double[] avratioLimit)
        {
            avratioLimit = new double[avratio.Length];
            for (int i = 0; i < _avMode.Length; i++)
            {
                if ((Convert.ToDouble(_avMode[i]) >= min) && (Convert.ToDouble(_avMode[i]) <= max))
                {
                    avratioLimit[i] = avratio[i];
                }
                else
                {
                    avratioLimit[i] = 1;
                }
            }
        }
        /// <summary>
        /// Brightness counterpart of LimitIsoRatio, e.g. with 10 to 100 the entries "1" to "9"
        /// become 1.
        /// </summary>
        private void LimitLumRatio(double[] lumratio, double min, double max, out double[] lumratioLimit)
        {
            lumratioLimit = new double[lumratio.Length];
            for (int i = 0; i < _lumMode.Length; i++)
            {
                if ((Convert.ToDouble(_lumMode[i]) >= min) && (Convert.ToDouble(_lumMode[i]) <= max))
                {
                    lumratioLimit[i] = lumratio[i];
                }
                else
                {
                    lumratioLimit[i] = 1;
                }
            }
        }

        /// <summary>
        /// 得到光圈系数与1/60秒光圈系数比值
        /// </summary>
        /// <param name="av"></param>
        /// <param name="avratio"></param>
        private void CheckAvRatio(string av, out double[] avratio)
        {
            // Builds each aperture's light factor relative to the current aperture: the entry
            // squared divided by the current value squared, e.g. current "8" and entry "11" give
            // 121 / 64, about 1.89. The current string must match an entry exactly for its
            // reference to be found.
            avratio = new double[_avMode.Length];
            double tempratio = 0;
            string tmem = "";
            string tem = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            for (int i = 0; i < _avMode.Length; i++)
            {
                tmem = CommonMethod.ChangeNumberDecimalSeparator(_avMode[i]);
                avratio[i] = System.Math.Pow(Convert.ToDouble(tmem), 2);
                if (av == _avMode[i])
                {
                    tempratio = avratio[i];
                }
            }
            for (int i = 0; i < _avMode.Length; i++)
            {
                avratio[i] = avratio[i] / tempratio;
            }
        }

        private void CheckIsoRatio(string iso, out double[] isoratio)
        {
            // ISO ratios are current divided by entry, e.g. with current "200" the entry "100"
            // gives 2 and "400" gives 0.5, so a higher ISO yields a smaller ratio.
            isoratio = new double[_isoMode.Length];
            double tempratio = 0;
            string tmem = "";
            string tem = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            for (int i = 0; i < _isoMode.Length; i++)
            {
                tmem = CommonMethod.ChangeNumberDecimalSeparator(_isoMode[i]);
                isoratio[i] = 1 / Convert.ToDouble(tmem);
                if (iso == _isoMode[i])
                {
                    tempratio = isoratio[i];
                }
            }
            for (int i = 0; i < _isoMode.Length; i++)
            {
                isoratio[i] = isoratio[i] / tempratio;
            }
        }

        private void CheckTvRatio(string tv, out double[] tvratio)
        {
            // Same inverse form for exposure, e.g. current "1000" and entry "500" give 2.
            tvratio = new double[_tvMode.Length];
            double tempratio = 0;
            string tmem = "";
            string tem = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            for (int i = 0; i < _tvMode.Length; i++)
            {
                tmem = CommonMethod.ChangeNumberDecimalSeparator(_tvMode[i]);
                tvratio[i] = 1 / Convert.ToDouble(tmem);
                if (tv == _tvMode[i])
                {
                    tempratio = tvratio[i];
                }
            }
            for (int i = 0; i < _tvMode.Length; i++)
            {
                tvratio[i] = tvratio[i] / tempratio;
            }
        }
        private void CheckLumRatio(string lum, out double[] lumratio)
        {
            lumratio = new double[_lumMode.Length];
            double tempratio = 0;

            for (int i = 0; i < _lumMode.Length; i++)
            {
                lumratio[i] = 1 / Convert.ToDouble(_lumMode[i]);
                if (lum == _lumMode[i])
                {
                    tempratio = lumratio[i];
                }
            }
            for (int i = 0; i < _lumMode.Length; i++)
            {
                lumratio[i] = lumratio[i] / tempratio;
            }
        }
        #endregion
        #region 其他函数，如解压缩图像等
        /// <summary>
        /// 解压缩图像路径
        /// </summary>
        /// <param name="filePath"></param>
        private bool UnZip(object filePath)
        {
            // Decodes the raw capture: the .cr2 file at the base path is passed to dcraw in the
            // DCRAW folder under the startup path, or to unprocessed_raw with "-W -4 " for an
            // EmuCameraRaw camera. Before and after, it waits while the file is in use. Returns
            // true only when the tool's result is 0.
            int retValue = 0;
            bool success = false;
            string sourcePath = filePath.ToString();
            string strPath = sourcePath + ".cr2";
            if (!File.Exists(strPath))
            {
                success = false;
            }
            // Waits up to 300 polls of 30 ms, about 9 seconds, pumping UI messages between polls,
            // and only logs if the file is still in use afterwards.
            if (CommonMethod.IsUsingFile(strPath))
            {
                ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>解压前文件被占用" + strPath);
                int retryTimes = 0;
                while (retryTimes != 300)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(30);
                    retryTimes++;
                    if (!CommonMethod.IsUsingFile(strPath))
                        break;
                }
                if (CommonMethod.IsUsingFile(strPath))
                    ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>解压前文件被占用" + strPath);
            }
            // The paths are quoted so folders containing spaces reach the tool as one argument.
            strPath = "\"" + strPath + "\"";
            ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>开始解压图像.");
            ErrMessageWrite.OutputTraceString("begin unzip");
            string process = System.Windows.Forms.Application.StartupPath + STRDCRAWFILENAME;
            if (_cameraInfo.CameraRawType == CameraCtrl.CameraRawType.EmuCameraRaw)
            {
                process = System.Windows.Forms.Application.StartupPath + STRDCRAWFILENAME_EMU;
                process = "\"" + process + "\"";
                Cr2ToPgm.ExecuteCommand(process, "-W -4 ", strPath, -1, ref retValue);
            }
            else
            {
                process = "\"" + process + "\"";
                Cr2ToPgm.ExecuteCommand(process, strPath, -1, ref retValue);
            }
            ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>解压图像完成.结果：" + retValue);
            ErrMessageWrite.OutputTraceString("unzip over!");
            if (retValue == 0)
            {
                success = true;
            }
            else
            {
                success = false;
            }
            // The decoded output shares the base path and carries the camera's decode extension;
            // the same wait runs on it before the readers open it.
            strPath = sourcePath + _cameraInfo.FileDecodeExtension;
            if (CommonMethod.IsUsingFile(strPath))
            {
                ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>解压后文件被占用" + strPath);
                int retryTimes = 0;
                while (retryTimes != 300)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(30);
                    retryTimes++;
                    if (!CommonMethod.IsUsingFile(strPath))
                        break;
                }
                if (CommonMethod.IsUsingFile(strPath))
                    ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>解压后文件被占用" + strPath);
            }
            return success;
        }
        #endregion

        /// <summary>
        /// Fills in the current zone and the color of the shot in progress before forwarding, which
        /// is why every capture path sets _currentColor before shooting.
        /// </summary>
        private void _calibrationImageCapture_SetDisplayNotOnLineEvent(object sender, SetDisplayNotOnLineEventArgs e)
        {
            e.CurrentCorrectInfo = _currentLedZoneInfo;
            e.CurrectLedColorType = _currentColor;
            OnSetDisplayNotOnLine(sender, e);
        }

        /// <summary>
        /// Drives the lens one command per step: positive steps send the Far command and negative
        /// steps the Near command of level num, with 1 and 2 selecting those levels and any other
        /// num level 3, 100 ms apart. Zero succeeds at once; a nonzero SetCameraLens result returns
        /// false. Example: steps -3 at num 2 sends EvfDriveLens_Near2 three times.
        /// </summary>
        private bool AutoParametersSteps(int steps, int num)
        {
            if (steps == 0)
            {
                return true;
            }
            if (num == 1)
            {
                if (steps > 0)
                {
                    for (int i = 0; i < steps; i++)
                    {
                        if (_iCameraController.SetCameraLens((uint)CommonEnum.CameraLens.EvfDriveLens_Far1) != 0)
                        {
                            ErrMessageWrite.OutputTraceString("自动调节成像面积失败，EvfDriveLens_Far1命令相机SetCameraLens返回false");
                            return false;
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                }
                if (steps < 0)
                {
                    for (int i = 0; i < -steps; i++)
                    {
                        if (_iCameraController.SetCameraLens((uint)CommonEnum.CameraLens.EvfDriveLens_Near1) != 0)
                        {
                            ErrMessageWrite.OutputTraceString("自动调节成像面积失败，EvfDriveLens_Near1命令相机SetCameraLens返回false");
                            return false;
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }
            else if (num == 2)
            {
                if (steps > 0)
                {
                    for (int i = 0; i < steps; i++)
                    {
                        if (_iCameraController.SetCameraLens((uint)CommonEnum.CameraLens.EvfDriveLens_Far2) != 0)
                        {
                            ErrMessageWrite.OutputTraceString("自动调节成像面积失败，EvfDriveLens_Far2命令相机SetCameraLens返回false");
                            return false;
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                }
                if (steps < 0)
                {
                    for (int i = 0; i < -steps; i++)
                    {
                        if (_iCameraController.SetCameraLens((uint)CommonEnum.CameraLens.EvfDriveLens_Near2) != 0)
                        {
                            ErrMessageWrite.OutputTraceString("自动调节成像面积失败，EvfDriveLens_Near2命令相机SetCameraLens返回false");
                            return false;
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }
            else
            {
                if (steps > 0)
                {
                    for (int i = 0; i < steps; i++)
                    {
                        if (_iCameraController.SetCameraLens((uint)CommonEnum.CameraLens.EvfDriveLens_Far3) != 0)
                        {
                            ErrMessageWrite.OutputTraceString("自动调节成像面积失败，EvfDriveLens_Far3命令相机SetCameraLens返回false");
                            return false;
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                }
                if (steps < 0)
                {
                    for (int i = 0; i < -steps; i++)
                    {
                        if (_iCameraController.SetCameraLens((uint)CommonEnum.CameraLens.EvfDriveLens_Near3) != 0)
                        {
                            ErrMessageWrite.OutputTraceString("自动调节成像面积失败，EvfDriveLens_Near3命令相机SetCameraLens返回false");
                            return false;
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Brings the imaging area into 50 to 150 by moving the lens: each pass gets lens steps
        /// from AutomaticRegulationIA using the current area and the history, may autofocus, drives
        /// the lens, reshoots and recounts with the region cleared. It stops at the first in-range
        /// area or after MaxAutoAreaTimes passes and returns success either way; autoAreaValue
        /// holds the last area for the caller to check.
        /// </summary>
        private UInt32 AutoArea(double area, LEDColorType currentColor, string imageSavePath, ref Nova.Correct.Application.CameraProperty currentCameraProperty, out int autoAreaValue)
        {
            ushort[] pbyrorigImage = default(ushort[]);
            // Starts at the incoming area so a call with no passes reports it unchanged.
            autoAreaValue = (int)area;
            DisplayColorType dColorType = DisplayColorType.LED_COLOR_RED;
            string fileName = "red";
            int draw = _cameraProperys.RLed.lum;
            // Set before the first capture so the not-online handler reports this color.
            _currentColor = currentColor;
            switch (currentColor)
            {
                case LEDColorType.LEDR:
                    dColorType = DisplayColorType.LED_COLOR_RED;
                    fileName = "red";
                    draw = _cameraProperys.RLed.lum;
                    break;
                case LEDColorType.LEDG:
                    dColorType = DisplayColorType.LED_COLOR_GREEN;
                    fileName = "green";
                    draw = _cameraProperys.GLed.lum;
                    break;
                case LEDColorType.LEDB:
                    dColorType = DisplayColorType.LED_COLOR_BLUE;
                    fileName = "blue";
                    draw = _cameraProperys.BLed.lum;
                    break;
            }
            //图像拍摄保存路径
            string imageFilePath = Path.Combine(imageSavePath, string.Format("{0}", fileName));
            //设置显示成像信息
            ScreenViewInfo displayInfo;
            displayInfo = new ScreenViewInfo();
            // A fresh history array sized by the pass limit is passed by ref to the algorithm on
            // every pass of this call.
            allAutoPara = null;
            allAutoPara = new Nova.Correct.Saturability.SaturabilityAndImagingArea.AutoParameters[_maxAutoAreaTimes];
            UInt32 returnValue;
            //数次调整光圈
            for (int i = 0; i < _maxAutoAreaTimes; i++)
            {
                CurrentSatuationInfo satuationInfo = new CurrentSatuationInfo(_maxAutoAreaTimes, i + 1);
                OnCurrentAutoAreaEvent(satuationInfo, StepsType.SATURATION_R);
                Nova.Correct.Saturability.SaturabilityAndImagingArea SaturabilityAndImagingArea = new SaturabilityAndImagingArea();
                // The algorithm object is rebuilt each pass with the same 50 and 150 limits the
                // caller checks against.
                SaturabilityAndImagingArea.DefaultStep = _maxAutoAreaTimes;
                SaturabilityAndImagingArea.MinArea = 50;
                SaturabilityAndImagingArea.MaxArea = 150;
                Nova.Correct.Saturability.SaturabilityAndImagingArea.AutoParameters tempAutoParameters = new Nova.Correct.Saturability.SaturabilityAndImagingArea.AutoParameters();

                bool result = SaturabilityAndImagingArea.AutomaticRegulationIA(area, ref allAutoPara, ref tempAutoParameters);
                // An algorithm refusal ends the call with ERR_CAMERA_SATURATION, which the caller
                // also returns.
                if (result == false)
                {
                    ErrMessageWrite.OutputTraceString("自动调节成像面积失败，调用WY算法返回false，次数：i=" + i);
                    return (uint)ErrType.ERR_CAMERA_SATURATION;
                }

                ErrMessageWrite.OutputTraceString("自动调节成像大小，次数：" + i + "，面积：" + area);
                ErrMessageWrite.OutputTraceString("调节输出参数" + "autoFocus:" + tempAutoParameters.autoFocus + ",step3:" + tempAutoParameters.step3 + ",step2:" + tempAutoParameters.step2 + ",step1:" + tempAutoParameters.step1);
                if (tempAutoParameters.autoFocus)
                {
                    if (_iCameraController.AutoAutoFocus() != true)
                    {
                        ErrMessageWrite.OutputTraceString("自动调节成像面积过程中失败，命令相机自动对焦返回false，次数：i=" + i);
                        return (uint)ErrType.ERR_CORRECT_CAMERAFOCUS;
                    }
                }
                Thread.Sleep(100);

                // Requests beyond 6 level-3 steps or 16 level-2 or level-1 steps are refused
                // before any lens move and reported as ERR_CORRECT_CAMERAFOCUS.
                if (Math.Abs(tempAutoParameters.step3) > 6 || Math.Abs(tempAutoParameters.step2) > 16 || Math.Abs(tempAutoParameters.step1) > 16)
                {
                    return (uint)ErrType.ERR_CORRECT_CAMERAFOCUS;
                }
                // The lens is driven in the order level 3, level 2, level 1; a failed command
                // stops the rest.
                if (!(AutoParametersSteps(tempAutoParameters.step3, 3)))
                {
                    return (uint)ErrType.ERR_CORRECT_CAMERAFOCUS;
                }
                if (!(AutoParametersSteps(tempAutoParameters.step2, 2)))
                {
                    return (uint)ErrType.ERR_CORRECT_CAMERAFOCUS;
                }

                if (!(AutoParametersSteps(tempAutoParameters.step1, 1)))
                {
                    return (uint)ErrType.ERR_CORRECT_CAMERAFOCUS;
                }


                #region second

                // Brightness and the exposure criterion are read again exactly as in the main loop
                // before reshooting.
                float tCrteriaAE = _cameraInfo.NMaxLum;
                switch (currentColor)
                {
                    case LEDColorType.LEDR:
                        draw = _cameraProperys.RLed.lum;
                        if (_cameraInfo.IsoMaxDic.ContainsKey(_cameraProperys.RLed.Iso))
                        {
                            tCrteriaAE = _cameraInfo.IsoMaxDic[_cameraProperys.RLed.Iso];
                        }
                        break;
                    case LEDColorType.LEDG:
                        draw = _cameraProperys.GLed.lum;
                        if (_cameraInfo.IsoMaxDic.ContainsKey(_cameraProperys.GLed.Iso))
                        {
                            tCrteriaAE = _cameraInfo.IsoMaxDic[_cameraProperys.GLed.Iso];
                        }
                        break;
                    case LEDColorType.LEDB:
                        draw = _cameraProperys.BLed.lum;
                        if (_cameraInfo.IsoMaxDic.ContainsKey(_cameraProperys.BLed.Iso))
                        {
                            tCrteriaAE = _cameraInfo.IsoMaxDic[_cameraProperys.BLed.Iso];
                        }
                        break;
                }

                _calibrationImageCapture.CameraProperys = _cameraProperys;
                if (_bIsCancel)
                {
                    return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                }
                // Same grid layout rule as the main loop.
                if (_visualAngleInfo != null && _visualAngleInfo.IsBigVisualAngle && _currentLedZoneInfo.CurrentState == LedState.foreground)
                {
                    displayInfo.UintCol = _visualAngleInfo.PixelCol;
                    displayInfo.UintRow = _visualAngleInfo.PixelRow;
                    displayInfo.CurrentCol = _visualAngleInfo.PixelCol / 2;
                    displayInfo.CurrentRow = _visualAngleInfo.PixelRow / 2;
                    // As in the main loop, the QSI camera shoots through the X filter and needs no
                    // raw decode.
                    returnValue = _isQSI ? _calibrationImageCapture.GetCalibrationImage(imageFilePath, dColorType, _currentLedZoneInfo, draw, false, displayInfo, waitTimeCapture, FilterWheelType.X) : _calibrationImageCapture.GetCalibrationImage(imageFilePath, dColorType, _currentLedZoneInfo, draw, false, displayInfo, waitTimeCapture);
                }
                else
                {
                    displayInfo.UintCol = 1;
                    displayInfo.UintRow = 1;
                    displayInfo.CurrentCol = 0;
                    displayInfo.CurrentRow = 0;
                    returnValue = _isQSI ? _calibrationImageCapture.GetCalibrationImage(imageFilePath, dColorType, _currentLedZoneInfo, draw, false, displayInfo, waitTimeCapture, FilterWheelType.X) : _calibrationImageCapture.GetCalibrationImage(imageFilePath, dColorType, _currentLedZoneInfo, draw, false, displayInfo, waitTimeCapture);
                }
                if (_bIsCancel)
                {
                    return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                }
                if (returnValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
                {
                    return returnValue;
                }
                if (_imageDataInfo == null)
                {
                    _imageDataInfo = new ImageDataInfo();
                }
                ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>饱和度>>开始读取图像数据.");
                // b is true for the QSI camera without decoding, since the || skips UnZip; for the
                // other camera it is UnZip's result.
                bool b = false;
                try
                {
                    b = _isQSI || UnZip(imageFilePath);
                }
                catch (System.IO.IOException ex)
                {
                    ErrMessageWrite.OutputTraceString("分析饱和度读取图像时解压图像异常，异常信息：" + ex.Message);
                    if (CommonMethod.IsMyDocumentLowDisk(imageFilePath))
                    {
                        return (uint)ErrType.ERR_SATURATION_READIMAGE;
                    }
                }
                catch (System.Exception ex)
                {
                    ErrMessageWrite.OutputTraceString("分析饱和度读取图像时解压图像异常，异常信息：" + ex.Message);
                    return (uint)ErrType.ERR_SATURATION_READIMAGE;
                }
                if (!b)
                {
                    return (uint)ErrType.ERR_SATURATION_READIMAGE;
                }

                if (_bIsCancel)
                {
                    return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                }
                // filePath is the decoded non-QSI file; the QSI reader uses the capture path.
                string filePath = Path.Combine(Path.GetDirectoryName(imageFilePath), Path.GetFileNameWithoutExtension(imageFilePath) + _cameraInfo.FileDecodeExtension);
                returnValue = _isQSI ? CameraImageProcessor.ReadImageByQSI(imageFilePath, _cameraInfo, ref pbyrorigImage) : CameraImageProcessor.ReadImage(filePath, _cameraInfo, currentColor, ref pbyrorigImage);
                if (returnValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
                {
                    return returnValue;
                }
                // The existing buffer is reused when its length matches the new image and replaced
                // otherwise; the pixels are then copied in rather than the new array being stored.
                if ((_imageDataInfo.ImageDataBuffer != null) && (_imageDataInfo.ImageDataBuffer.Length == pbyrorigImage.Length))
                {
                }
                else
                {
                    _imageDataInfo.ImageDataBuffer = null;
                    _imageDataInfo.ImageDataBuffer = new ushort[pbyrorigImage.Length];
                }

                pbyrorigImage.CopyTo(_imageDataInfo.ImageDataBuffer, 0);
                pbyrorigImage = null;
                if (_bIsCancel)
                {
                    return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                }
                byte[] pbyGrayImage = _isQSI ? CameraImageProcessor.ColorToGrayByQSI(_imageDataInfo.ImageDataBuffer, _cameraInfo.NImageWidth, _cameraInfo.NImageHeight) : CameraImageProcessor.ColorToGray(currentColor, _imageDataInfo.ImageDataBuffer, _cameraInfo.NImageWidth, _cameraInfo.NImageHeight);
                // Same preview file and upward copy as in the main loop.
                string imageFilePathLast = Path.Combine(Path.GetDirectoryName(filePath), fileName + ".jpg");
                DrawImage.DrawRectImage(imageFilePathLast, pbyGrayImage, null, _cameraInfo.NImageWidth, _cameraInfo.NImageHeight, currentColor);
                pbyGrayImage = null;
                string biomp = imageFilePathLast;
                int index = biomp.TrimEnd('\\').LastIndexOf('\\');
                //已经到了根目录
                string fileDirectory = "";
                if (index > 0)
                {
                    fileDirectory = imageFilePathLast.Substring(0, index);

                    biomp = fileDirectory;
                    index = biomp.TrimEnd('\\').LastIndexOf('\\');
                    if (index > 0)
                    {
                        fileDirectory = biomp.Substring(0, index);
                    }
                }
                try
                {
                    string destFile = Path.Combine(fileDirectory, Path.GetFileNameWithoutExtension(imageFilePathLast) + ".jpg");
                    File.Copy(imageFilePathLast, destFile, true);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("拷贝图像时异常" + ex.Message);
                }
                ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>饱和度>>结束读取图像数据.");

                if (_bIsCancel)
                {
                    return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                }
                if (returnValue != (uint)ErrType.ERR_SATURATION_NORMALEND && returnValue != (uint)ErrType.ERR_SATURATION_INTERFER)
                {
                    return returnValue;
                }
                ErrMessageWrite.OutputTraceString(AppDomain.CurrentDomain.FriendlyName.ToString() + ">>饱和度>>计算饱和度.");

                if (_bIsCancel)
                {
                    return (uint)ErrType.ERR_SATURATION_CANCELANALYSIS;
                }

                int saturation;
                int imageArea, pSatuationPercent;
                // Clearing targetPoint makes CountImageSaturation locate the region again, since
                // the lens move changes the imaged region.
                targetPoint = null;
                UInt32 unRetValue = CountImageSaturation(currentColor, _currentLedZoneInfo.CurrentState, _imageDataInfo.ImageDataBuffer, _cameraInfo.NImageWidth, _cameraInfo.NImageHeight, (int)(tCrteriaAE - _cameraInfo.FBackground), _cameraInfo.FBackground, out saturation, out  pSatuationPercent, out imageArea);

                if (unRetValue != (uint)ErrType.ERR_SATURATION_NORMALEND)
                {
                    return unRetValue;
                }
                // The new area becomes both the reported value and the input to the next pass's
                // algorithm call.
                autoAreaValue = imageArea;
                area = autoAreaValue;
                // Listeners receive the mapped percent, the new area and this pass's lens
                // parameters; the property is the one the caller passed in, which this method does
                // not modify.
                OnAutoArea(null, pSatuationPercent, currentColor, currentCameraProperty, pSatuationPercent, autoAreaValue, tempAutoParameters);
                // The bounds are inclusive, so areas of exactly 50 or 150 end the loop, matching
                // the caller's own check.
                if ((imageArea >= 50 && imageArea <= 150))
                {
                    break;
                }
                #endregion
            }
            return ((uint)ErrType.ERR_SATURATION_NORMALEND);
        }

        #region 属性变量
        /// <summary>
        /// Relative to the application's startup path; UnZip prefixes them and quotes the result
        /// before running the tool.
        /// </summary>
        private const string STRDCRAWFILENAME = "\\DCRAW\\dcraw.exe";
        private const string STRDCRAWFILENAME_EMU = "\\DCRAW\\unprocessed_raw.exe";
        /// <summary>
        /// 饱和度分析提示类型
        /// </summary>
        private Nova.Correct.Saturability.SaturabilityAndImagingArea.HintType _hintType = Nova.Correct.Saturability.SaturabilityAndImagingArea.HintType.HINT_NONE;
        /// <summary>
        /// 区分断线前后参数
        /// </summary>
        private bool _isConnOffLine = false;
        /// <summary>
        /// 定位得到的区域顶点
        /// </summary>
        Point[] targetPoint = null;

        /// <summary>
        /// 断线前后的亮度
        /// </summary>
        private RGBCameraPro totalRGBCameraPro = new RGBCameraPro();
        /// <summary>
        /// 是否为验收模式
        /// </summary>
        private bool _isTest = false;
        /// <summary>
        /// 最大光圈调节次数
        /// </summary>
        private int _maxAutoAreaTimes = 6;
        /// <summary>
        /// 是否可自动调节成像面积，作为汽车行业客户要求开发的功能。
        /// </summary>
        private bool _isAutoArea = false;

        /// <summary>
        /// 自动调节成像面积的颜色
        /// </summary>
        private Nova.Correct.Base.LEDColorType _autoAreaColor = LEDColorType.LEDR;

        /// <summary>
        /// X滤光片曝光时间系数
        /// </summary>
        private double xTvRatio = 1;
        /// <summary>
        /// Z滤光片曝光时间系数
        /// </summary>
        private double zTvRatio = 1;
        /// <summary>
        /// 是否支持数字相机
        /// </summary>
        private bool _isQSI = false;
        /// <summary>
        /// 能否自动调节光圈
        /// </summary>
        private bool _isEnableAutoArea = false;
        /// <summary>
        /// 当前采集图像的颜色,赋值时机调用算法图像处理之前,避免采集图像失败
        /// </summary>
        private Nova.Correct.Base.LEDColorType _currentColor = LEDColorType.LEDR;
        /// <summary>
        /// 当前分析饱和度的颜色
        /// </summary>
        private Nova.Correct.Base.LEDColorType _currentAnalyzeColor;
        /// <summary>
        /// 图像采集接口
        /// </summary>
        private ICalibrationCapture _calibrationImageCapture;
        /// <summary>
        /// 自动调节成像面积的参数记录
        /// </summary>
        private Nova.Correct.Saturability.SaturabilityAndImagingArea.AutoParameters[] allAutoPara;
        /// <summary>
        /// 饱和度最小值
        /// </summary>
        private int minSatuation = 30;
        /// <summary>
        /// 饱和度最大值
        /// </summary>
        private int maxSatuation = 100;

        /// <summary>
        /// 是否中断饱和度分析
        /// </summary>
        private bool _bIsCancel = false;

        /// <summary>
        /// Default tables searched by the adjustment: brightness 1 to 100, exposure 100 to 3200,
        /// aperture 4.5 to 29, ISO 100 to 1600. Each array is walked index by index with the ratio
        /// arrays built from it, so entries must stay numeric and keep the spelling the camera
        /// values use.
        /// </summary>
        private string[] _lumMode = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "20", "30", "40", "50", "60", "70", "80", "90", "100" };
        private string[] _tvMode = { "100", "160", "200", "300", "500", "600", "800", "1000", "1300", "1600", "3200" };
        private string[] _avMode = { "4.5", "5.0", "5.6", "6.3", "7.1", "8", "9", "10", "11", "13", "14", "16", "18", "20", "22", "25", "29" };
        private string[] _isoMode = { "100", "200", "400", "800", "1600" };
        /// <summary>
        /// Static, so it is shared by every instance; it is passed unchanged to each
        /// GetCalibrationImage call, and changing it affects all managers.
        /// </summary>
        public static int waitTimeCapture = 30;
        #endregion
    }
}

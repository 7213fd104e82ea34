/*
 * Defines the contract for a saturation manager that works with the NovaCorrect camera and
 * correction types. Callers set configuration through read-write properties: LED zone, viewing
 * angle, camera controller and info, LCT correction, camera properties, image data, saturation
 * settings and camera mode lists. They subscribe to events for automatic area, step start and end,
 * saturation results, the display going offline and area-locate parameters. They then act through
 * three methods: add steps, cancel and dispose.
 */
using System;
using System.Collections.Generic;
using CameraCtrl;
using System.Windows.Forms;
using System.Drawing;


using Nova.Correct.CameraInterface;

using Nova.Correct.Saturability;


using Nova.Correct.Application;
using Nova.Correct.Base;
using BriraRia.CommonClass;

namespace Nova.Correct.FullScreen.NewCorrect
{
    /// <summary>
    /// 区域定位、饱和度调整返回值委托
    /// </summary>
    public delegate void AreaLocateParamHandler(object sender, AreaLocateParamArgs args);
    public interface ISaturationManager
    {
        bool IsSupportHWDisplay { get; set; }
        event AutoAreaHandler AutoAreaEvent;
        event CurrentStepStartEventHandler CurrentAutoAreaEvent; 
        event CurrentStepStartEventHandler CurrentStartStepEvent;
        event CurrentStepEndEventHandler CurrentEndStepEvent;
        event SaturationHandler SaturationEvent; 
        event SetDisplayNotOnLineHandler SetDisplayNotOnLineEvent;

        /// <summary>
        /// This is the only member that uses the AreaLocateParamHandler delegate declared above, so
        /// it reports AreaLocateParamArgs to subscribers.
        /// </summary>
        event AreaLocateParamHandler AreaLocateParamEvent;
        bool IsFourLeds { get; set; }
        Base.LEDColorType SaturationAnalsisColor { get; set; }
        bool IsSetBlack { get; set; }
        bool IsConnOffLine { get; set; }
        LedZoneInfo CurrentLedZoneInfo { get; set; }
        VisualAngleInfo VisualAngleInfo { get; set; }
        ICameraController ICameraController { get; set; }
        ICameraInfo CameraInfo { get; set; }
        LCT3Lib.ICorrection LctCorrection { get; set; }
        RGBCameraPro CameraProperys { get; set; }
        ImageDataInfo ImageDataInfo { get; set; }
        SatuationConfig SatuationConfig { get; set; }
        #region 相机参数
        string[] LumMode { get; set; }
        string[] TvMode { get; set; }
        string[] AvMode { get; set; }
        string[] IsoMode { get; set; }
        #endregion


        string LctTypeVersion { get; set; }
        Point[] TargetPoint { get; set; }
        RGBCameraPro TotalRGBCameraPro { get; set; }

        bool IsTest { get; set; }

        int MaxAutoAreaTimes { get; set; }
        bool IsAutoArea { get; set; }

        Base.LEDColorType AutoAreaColor { get; set; }

        /// <summary>
        /// Takes the step types as one list.
        /// </summary>
        void AddSaturationStepStart(List<StepsType> stepTypes);
        void Cancel();
        /// <summary>
        /// Declared directly rather than inherited from IDisposable, so a using statement on this
        /// interface type cannot call it and callers must invoke it explicitly.
        /// </summary>
        void Dispose(); 
    }
}

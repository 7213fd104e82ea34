using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using BriraRia.CommonClass;
using Nova.Correct.Application;
using Nova.Correct.FullScreen.NewCorrect;
using Stubs;

namespace Examples
{
    /// <summary>
    /// The host's part of a saturation analysis: SaturationManager with the stand-in camera and
    /// LED controller, every event printed.
    /// </summary>
    static class Saturation
    {
        const string Usage = "usage: Examples.exe saturation [--auto N] [--black] [--area] [--qsi] [--hw] [--big] <zoneCols> <zoneRows> <photo> ...\n"
            + "  photos are what the camera shoots, in order, the last one repeating";

        public static int Run(string[] args)
        {
            SaturationManager manager = new SaturationManager();
            // The config must exist before the loop because --auto writes into it.
            manager.SatuationConfig = new SatuationConfig();
            List<StepsType> steps = new List<StepsType>();
            List<string> rest = new List<string>();
            bool qsi = false;
            for (int i = 1; i < args.Length; i++)
            {
                switch (args[i])
                {
                    // --auto uses the next argument as the count; at the end of the array
                    // args[++i] throws IndexOutOfRangeException, and a non-number throws from
                    // int.Parse.
                    case "--auto": manager.SatuationConfig.BIsAuto = true; manager.SatuationConfig.AutoTimes = int.Parse(args[++i]); break;
                    // The black step enters the list before red, green and blue are appended, so
                    // it runs first.
                    case "--black": manager.IsSetBlack = true; steps.Add(StepsType.SATURATION_GETRBLACK); break;
                    case "--area": manager.IsAutoArea = true; break;
                    case "--qsi": qsi = true; break;
                    case "--hw": manager.IsSupportHWDisplay = true; break;
                    // The message printed below calls position 1,1 the centre sub-view of a 3x3
                    // big viewing angle.
                    case "--big": manager.VisualAngleInfo = new VisualAngleInfo { IsBigVisualAngle = true, CurrentCol = 1, CurrentRow = 1 }; break;
                    default: rest.Add(args[i]); break;
                }
            }
            // Zone columns, zone rows and at least one photo are required, so fewer than three
            // leftover arguments print the usage text.
            if (rest.Count < 3)
            {
                Console.WriteLine(Usage);
                return 1;
            }
            // Photos start at the third leftover argument and are made absolute here, before the
            // working directory changes below, so relative paths still resolve against the
            // caller's folder.
            string[] photos = rest.GetRange(2, rest.Count - 2).ConvertAll(Path.GetFullPath).ToArray();
            // --qsi picks the QSI camera subclass, which the QSI capture casts the camera to when
            // it sets the filter wheel.
            StandInCamera camera = qsi ? new CameraCtrl.QSICameratrl(photos) : new StandInCamera(photos);
            StandInLedController controller = new StandInLedController();
            int width, height;
            // Only the first photo's size is read; it becomes the camera's image size and the
            // bounds used by the corner-location handler.
            CameraImageProcessor.LoadRgb(photos[0], out width, out height);
            manager.ICameraController = camera;
            manager.LctCorrection = controller;
            manager.CameraInfo = new StandInCameraInfo { NImageWidth = width, NImageHeight = height, NMaxLum = 255 };
            manager.CurrentLedZoneInfo = new LedZoneInfo { PixelColCount = int.Parse(rest[0]), PixelRowCount = int.Parse(rest[1]) };
            // All three colours start from the same camera settings.
            CameraProperty setting = new CameraProperty { lum = 50, Tv = "1000", Av = "10", Iso = "100" };
            manager.CameraProperys = new RGBCameraPro { RLed = setting, GLed = setting, BLed = setting };
            // StrFileFloder is static, so this folder applies to the whole process.
            StepDispatcher.StrFileFloder = Path.Combine(Path.GetTempPath(), "saturation-example");
            Directory.CreateDirectory(StepDispatcher.StrFileFloder);
            // SaturationManager also copies each JPEG to a path relative to the working folder.
            Environment.CurrentDirectory = StepDispatcher.StrFileFloder;
            Console.WriteLine("photos are written to " + StepDispatcher.StrFileFloder);
            // VisualAngleInfo is set only by --big.
            if (manager.VisualAngleInfo != null)
            {
                int realCol, realRow;
                SaturationManager.GetRealPixelCol(manager.CurrentLedZoneInfo, manager.VisualAngleInfo, out realCol, out realRow);
                Console.WriteLine("centre sub-view of a 3x3 big viewing angle shows {0} columns, {1} rows", realCol, realRow);
            }

            // A manual-reset event stays set once set, so WaitOne returns even if the end step
            // fires before the wait begins.
            ManualResetEvent done = new ManualResetEvent(false);
            // The sender is cast to CurrentSatuationInfo; a sender of another type would throw
            // InvalidCastException inside the handler.
            manager.CurrentStartStepEvent += (s, e) => Console.WriteLine("start {0} ({1}/{2})", e.StepType, ((CurrentSatuationInfo)s).CurrentTimes, ((CurrentSatuationInfo)s).TotalTimes);
            manager.CurrentAutoAreaEvent += (s, e) => Console.WriteLine("imaging-area adjustment {0}/{1}", ((CurrentSatuationInfo)s).CurrentTimes, ((CurrentSatuationInfo)s).TotalTimes);
            manager.SaturationEvent += (s, e) => Console.WriteLine("saturation {0}: {1} %, imaging area {2}, lum {3} Tv {4} Av {5} ISO {6}", e.LedColorType, e.SatuationPercent, e.ImageArea, e.CameraProperty.lum, e.CameraProperty.Tv, e.CameraProperty.Av, e.CameraProperty.Iso);
            // step3 is printed first because the lens steps run coarse, medium, fine as 3, 2, 1.
            manager.AutoAreaEvent += (s, e) => Console.WriteLine("imaging area {0} after lens steps {1}/{2}/{3} (coarse/medium/fine), {4} %", e.ImageArea, e.AutoParameters.step3, e.AutoParameters.step2, e.AutoParameters.step1, e.SatuationPercent);
            manager.SetDisplayNotOnLineEvent += (s, e) => Console.WriteLine("display not online: {0}", e.CurrectLedColorType);
            manager.AreaLocateParamEvent += (s, e) =>
            {
                // The host answers the manual location with the corners moved off the photo's border.
                e.RectPoint = Array.ConvertAll(e.RectPoint, p => new Point(Math.Min(Math.Max(p.X, 1), width - 2), Math.Min(Math.Max(p.Y, 1), height - 2)));
                Console.WriteLine("corners rejected; the host gives {0}", string.Join(" ", e.RectPoint));
            };
            manager.CurrentEndStepEvent += (s, e) =>
            {
                // The cast to ErrType prints the code's name instead of its number.
                Console.WriteLine("end {0}: {1}", e.StepType, (Nova.Correct.Base.ErrType)e.ErrType);
                // The wait ends at the first step that ends with a nonzero error, or when the blue
                // step ends, which is last in the list.
                if (e.ErrType != 0 || e.StepType == StepsType.SATURATION_B)
                {
                    done.Set();
                }
            };
            steps.AddRange(new[] { StepsType.SATURATION_R, StepsType.SATURATION_G, StepsType.SATURATION_B });
            // All handlers are attached before this call so no early event is missed.
            manager.AddSaturationStepStart(steps);
            done.WaitOne();
            // Shown may be empty if no display was lit, in which case an empty string is printed.
            Console.WriteLine("lens moves: {0}; display: {1}", camera.LensMoves.Count, controller.Shown.Count > 0 ? controller.Shown[0] : "");
            // The manager is disposed only after the wait, once the steps have reported their end.
            manager.Dispose();
            return 0;
        }
    }
}

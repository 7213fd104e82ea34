using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Nova.Correct.Application;
using Nova.Correct.Base;
using Nova.Correct.FullScreen.NewCorrect;
using Stubs;
using Xunit;

namespace LedCorrection.Tests
{
    /// <summary>
    /// A host of SaturationManager as a correction program sets it up: stand-in camera and LED
    /// controller, 200×150 photos, a 10×8 LED zone, settings lum 50, Tv 1000, Av 10, ISO 100.
    /// </summary>
    public class SaturationRun
    {
        public const int Width = 200, Height = 150;
        public static readonly Rectangle Screen = new Rectangle(50, 40, 100, 80);
        public readonly SaturationManager Manager;
        public readonly StandInLedController Controller = new StandInLedController();
        public readonly StandInCameraInfo CameraInfo = new StandInCameraInfo { NImageWidth = Width, NImageHeight = Height, NMaxLum = 255 };
        public readonly List<CurrentStepEndEventArgs> Ends = new List<CurrentStepEndEventArgs>();
        public readonly List<SaturationEventArgs> Saturations = new List<SaturationEventArgs>();
        public StandInCamera Camera;
        private readonly SemaphoreSlim _ended = new SemaphoreSlim(0);

        public SaturationRun(SaturationManager manager = null)
        {
            StepDispatcher.StrFileFloder = Path.Combine(Path.GetTempPath(), "saturation-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(StepDispatcher.StrFileFloder);
            // SaturationManager also copies each JPEG to a path relative to the working folder.
            Environment.CurrentDirectory = StepDispatcher.StrFileFloder;
            Manager = manager ?? new SaturationManager();
            Manager.LctCorrection = Controller;
            Manager.CameraInfo = CameraInfo;
            Manager.SatuationConfig = new SatuationConfig();
            Manager.CurrentLedZoneInfo = new LedZoneInfo { PixelColCount = 10, PixelRowCount = 8 };
            CameraProperty setting = new CameraProperty { lum = 50, Tv = "1000", Av = "10", Iso = "100" };
            Manager.CameraProperys = new RGBCameraPro { RLed = setting, GLed = setting, BLed = setting };
            Manager.SaturationEvent += (s, e) => { lock (Saturations) Saturations.Add(e); };
            Manager.CurrentEndStepEvent += (s, e) => { lock (Ends) Ends.Add(e); _ended.Release(); };
        }

        /// <summary>
        /// A photo: black with the rectangle in the colour, and any extra rectangles given.
        /// </summary>
        public string Photo(Color color, Rectangle rect, params object[] extra)
        {
            string path = Path.Combine(StepDispatcher.StrFileFloder, "photo" + Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap bitmap = new Bitmap(Width, Height, PixelFormat.Format24bppRgb))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Black);
                g.FillRectangle(new SolidBrush(color), rect);
                for (int i = 0; i < extra.Length; i += 2)
                {
                    g.FillRectangle(new SolidBrush((Color)extra[i]), (Rectangle)extra[i + 1]);
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        public void UseCamera(StandInCamera camera)
        {
            Camera = camera;
            Manager.ICameraController = camera;
        }

        /// <summary>
        /// Queues the steps (if any: a test may have queued its own) and waits for the end events
        /// that are expected, then checks that no further step ends.
        /// </summary>
        public void Run(int expectedEnds, params StepsType[] steps)
        {
            if (steps.Length > 0)
            {
                Manager.AddSaturationStepStart(new List<StepsType>(steps));
            }
            for (int i = 0; i < expectedEnds; i++)
            {
                Assert.True(_ended.Wait(30000), "step did not end");
            }
            Assert.False(_ended.Wait(300), "a further step ended");
        }

        public ErrType End(int index)
        {
            return (ErrType)Ends[index].ErrType;
        }
    }
}

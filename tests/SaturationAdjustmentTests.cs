using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BriraRia.CommonClass;
using Nova.Correct.Application;
using Nova.Correct.Base;
using Nova.Correct.CommonEnum;
using Nova.Correct.FullScreen.NewCorrect;
using Stubs;
using Xunit;

namespace LedCorrection.Tests
{
    /// <summary>
    /// The branches of SaturationManager beside the plain analysis: automatic adjustment,
    /// background subtraction, manual location, imaging-area adjustment, QSI camera, hardware
    /// display, display offline, cancel.
    /// </summary>
    [Collection("SaturationManager")]
    public class SaturationAdjustmentTests
    {
        /// <summary>
        /// xUnit creates a new class instance per test, so each test gets its own run and temp
        /// folder.
        /// </summary>
        private readonly SaturationRun _run = new SaturationRun();

        /// <summary>
        /// Red 25 / 255 is about 10 % and blue 204 / 255 is 80 %. The retake levels 77 (about 30 %)
        /// and 102 (40 %) fall inside their bands, so the second shot ends the adjustment.
        /// </summary>
        [Theory]
        // Red at 10 %, under its band 20..40: brightness up to 100, exposure to 1300; X 0.5 × Tv, Z 15 × Tv capped at 5000.
        [InlineData(StepsType.SATURATION_R, 25, 77, 100, "1300", "650", "5000")]
        // Blue at 80 %, over its band 30..60: exposure down to 600; X 0.5 × Tv, Z 0.15 × Tv.
        [InlineData(StepsType.SATURATION_B, 204, 102, 50, "600", "300", "90")]
        public void AutomaticAdjustmentChoosesNewSettingsAndShootsAgain(StepsType step, int firstLevel, int secondLevel, int lum, string tv, string xTv, string zTv)
        {
            // The level goes into the channel of the colour being measured.
            Color first = step == StepsType.SATURATION_R ? Color.FromArgb(firstLevel, 0, 0) : Color.FromArgb(0, 0, firstLevel);
            Color second = step == StepsType.SATURATION_R ? Color.FromArgb(secondLevel, 0, 0) : Color.FromArgb(0, 0, secondLevel);
            // Two photos: the first shot and the retake after adjustment.
            _run.UseCamera(new StandInCamera(_run.Photo(first, SaturationRun.Screen), _run.Photo(second, SaturationRun.Screen)));
            // AutoTimes 3 allows more tries than the two that are needed.
            _run.Manager.SatuationConfig.BIsAuto = true;
            _run.Manager.SatuationConfig.AutoTimes = 3;

            _run.Run(1, step);

            CameraProperty adjusted = step == StepsType.SATURATION_R ? _run.Manager.CameraProperys.RLed : _run.Manager.CameraProperys.BLed;
            // Av and ISO keep the run's defaults 10 and 100.
            Assert.Equal(new object[] { (byte)lum, tv, "10", "100", xTv, zTv }, new object[] { adjusted.lum, adjusted.Tv, adjusted.Av, adjusted.Iso, adjusted.XTv, adjusted.ZTv });
            Assert.Equal(2, _run.Camera.Settings.Count);
            // The retake was shot with the new exposure.
            Assert.Equal(tv, _run.Camera.Settings[1].Tv);
            Assert.Equal(ErrType.ERR_SATURATION_NORMALEND, _run.End(0));
        }

        [Fact]
        public void BackgroundPhotoIsSubtractedBeforeLocating()
        {
            // The stray band spans x 10–190 and y 130–136, below the lit screen at y 40–120.
            Rectangle strayLight = new Rectangle(10, 130, 180, 6);
            // The background photo holds only the stray light, and the red photo holds the same
            // band. After subtraction only the 100×80 screen is left, which is 100 camera pixels
            // per LED pixel.
            _run.UseCamera(new StandInCamera(_run.Photo(Color.Gray, strayLight), _run.Photo(Color.FromArgb(102, 0, 0), SaturationRun.Screen, Color.Gray, strayLight)));
            _run.Manager.IsSetBlack = true;

            // The background step and the red step each end once.
            _run.Run(2, StepsType.SATURATION_GETGBLACK, StepsType.SATURATION_R);

            Assert.True(File.Exists(Path.Combine(StepDispatcher.StrFileFloder, "black.ppm")));
            Assert.Equal(StepsType.SATURATION_GETGBLACK, _run.Ends[0].StepType);
            Assert.Equal(0u, _run.Ends[1].ErrType);
            Assert.Equal(100, _run.Saturations[0].ImageArea);
        }

        [Fact]
        public void WithoutBackgroundPhotoTheStepFails()
        {
            // IsSetBlack with no background step queued.
            _run.UseCamera(new StandInCamera(_run.Photo(Color.Red, SaturationRun.Screen)));
            _run.Manager.IsSetBlack = true;

            _run.Run(1, StepsType.SATURATION_R);

            Assert.Equal(ErrType.ERR_SATURATION_NOBACKIMAGE, _run.End(0));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RejectedCornersGoToTheHost(bool cancel)
        {
            // The lit screen runs off the photo's left edge.
            _run.UseCamera(new StandInCamera(_run.Photo(Color.FromArgb(102, 0, 0), new Rectangle(0, 40, 150, 80))));
            Point[] offered = null;
            _run.Manager.AreaLocateParamEvent += (s, e) =>
            {
                offered = e.RectPoint;
                // The replacement corners enclose 100×80 camera pixels, which is 100 per LED pixel
                // of the 10×8 zone.
                e.RectPoint = new[] { new Point(50, 40), new Point(149, 40), new Point(149, 119), new Point(50, 119) };
                e.IsCancel = cancel;
            };

            _run.Run(1, StepsType.SATURATION_R);

            // The host is offered the located corners, with the first at (0,40).
            Assert.Equal(new Point(0, 40), offered[0]);
            if (cancel)
            {
                Assert.Equal(ErrType.ERR_SATURATION_CANCELANALYSIS, _run.End(0));
            }
            else
            {
                Assert.Equal(100, _run.Saturations[0].ImageArea);
            }
        }

        /// <summary>
        /// 50 × 40 / 80 = 25 and 180 × 130 / 80 = 292.5, reported as 293.
        /// </summary>
        [Theory]
        // Area 25: one coarse and two medium steps far (to enlarge).
        [InlineData(75, 60, 50, 40, new[] { CameraLens.EvfDriveLens_Far3, CameraLens.EvfDriveLens_Far2, CameraLens.EvfDriveLens_Far2 })]
        // Area 293: one coarse and one fine step near.
        [InlineData(10, 10, 180, 130, new[] { CameraLens.EvfDriveLens_Near3, CameraLens.EvfDriveLens_Near1 })]
        // The QSI camera's mono photos, shot through the X filter with no raw file.
        [InlineData(75, 60, 50, 40, new[] { CameraLens.EvfDriveLens_Far3, CameraLens.EvfDriveLens_Far2, CameraLens.EvfDriveLens_Far2 }, true)]
        public void ImagingAreaIsAdjustedWithTheLens(int x, int y, int width, int height, CameraLens[] moves, bool qsi = false)
        {
            Color lit = qsi ? Color.FromArgb(204, 204, 204) : Color.FromArgb(102, 0, 0);
            // The first photo has the wrong size and the second is the full screen, so one
            // adjustment brings the area to 100.
            string[] photos = { _run.Photo(lit, new Rectangle(x, y, width, height)), _run.Photo(lit, SaturationRun.Screen) };
            // The QSI camera is passed wherever a StandInCamera is accepted.
            _run.UseCamera(qsi ? new CameraCtrl.QSICameratrl(photos) : new StandInCamera(photos));
            _run.Manager.SatuationConfig.BIsAuto = true;
            _run.Manager.SatuationConfig.AutoTimes = 1;
            _run.Manager.IsAutoArea = true;
            List<int> areas = new List<int>();
            _run.Manager.AutoAreaEvent += (s, e) => areas.Add(e.ImageArea);

            _run.Run(3, StepsType.SATURATION_R, StepsType.SATURATION_G, StepsType.SATURATION_B);

            Assert.Equal(new List<uint>(System.Array.ConvertAll(moves, m => (uint)m)), _run.Camera.LensMoves);
            // The area event fires once, with the corrected area.
            Assert.Equal(new[] { 100 }, areas);
            Assert.Equal(4, _run.Camera.FocusCount);
            Assert.All(_run.Ends, e => Assert.Equal(0u, e.ErrType));
            Assert.Equal(!qsi, File.Exists(Path.Combine(StepDispatcher.StrFileFloder, "red.cr2")));
        }

        [Fact]
        public void QsiCameraShootsThroughTheXFilterAndMeasuresTheMonoImage()
        {
            // A grey of 204 / 255 is 80 % on the mono image.
            _run.UseCamera(new CameraCtrl.QSICameratrl(_run.Photo(Color.FromArgb(204, 204, 204), SaturationRun.Screen)));

            _run.Run(1, StepsType.SATURATION_R);

            // 80 % is inside the QSI band 60..100, and is reported as measured.
            Assert.Equal(80, _run.Saturations[0].SatuationPercent);
            Assert.Equal(100, _run.Saturations[0].ImageArea);
            Assert.False(File.Exists(Path.Combine(StepDispatcher.StrFileFloder, "red.cr2")));
        }

        [Fact]
        public void HardwareDisplayGetsThePattern()
        {
            _run.UseCamera(new StandInCamera(_run.Photo(Color.FromArgb(102, 0, 0), SaturationRun.Screen)));
            // With hardware display on, every pattern goes through the "hw" path.
            _run.Manager.IsSupportHWDisplay = true;
            _run.Manager.SatuationConfig.BIsAuto = true;
            _run.Manager.SatuationConfig.AutoTimes = 1;
            _run.Manager.IsAutoArea = true;

            _run.Run(3, StepsType.SATURATION_R, StepsType.SATURATION_G, StepsType.SATURATION_B);

            // The first pattern covers the whole 10×8 zone at lum 50.
            Assert.Equal("hw {X=0,Y=0,Width=10,Height=8} bright 50 rgb 127,0,0 every 1x1", _run.Controller.Shown[0]);
            Assert.All(_run.Controller.Shown, shown => Assert.StartsWith("hw", shown));
        }

        [Fact]
        public void DisplayOfflineIsPassedOnWithZoneAndColour()
        {
            _run.UseCamera(new StandInCamera(_run.Photo(Color.Red, SaturationRun.Screen)));
            _run.Controller.DisplayOnLine = false;
            SetDisplayNotOnLineEventArgs offline = null;
            _run.Manager.SetDisplayNotOnLineEvent += (s, e) => offline = e;

            _run.Run(1, StepsType.SATURATION_G);

            // Same checks that the event carries the manager's own zone object, not a copy.
            Assert.Same(_run.Manager.CurrentLedZoneInfo, offline.CurrentCorrectInfo);
            Assert.Equal(LEDColorType.LEDG, offline.CurrectLedColorType);
            // The offline green step still ends, with an error code.
            Assert.NotEqual(0u, _run.Ends[0].ErrType);
        }

        [Fact]
        public void CancelEndsTheRunningStepAndDisposeReleasesTheImage()
        {
            _run.UseCamera(new StandInCamera(_run.Photo(Color.FromArgb(102, 0, 0), new Rectangle(0, 40, 150, 80))));
            // The edge-touching photo raises the locate event, and the handler cancels from inside
            // it.
            _run.Manager.AreaLocateParamEvent += (s, e) => _run.Manager.Cancel();

            _run.Run(1, StepsType.SATURATION_R, StepsType.SATURATION_G);

            // Only one end arrives, because Run fails if the queued green step also ends.
            Assert.Equal(ErrType.ERR_SATURATION_CANCELANALYSIS, _run.End(0));
            // The image buffer outlives the cancel and is released only by Dispose.
            Assert.NotNull(_run.Manager.ImageDataInfo.ImageDataBuffer);
            _run.Manager.Dispose();
            Assert.Null(_run.Manager.ImageDataInfo.ImageDataBuffer);
        }

        [Fact]
        public void RealPixelsOfTheCentreSubView()
        {
            // Padding takes left, top, right, bottom, so the border removes two columns and leaves
            // 98 × 60.
            LedZoneInfo zone = new LedZoneInfo { PixelColCount = 100, PixelRowCount = 60, StructBorder = new Padding(1, 0, 1, 0) };
            // The big visual angle splits the zone three by three, and (1,1) is the centre part.
            VisualAngleInfo view = new VisualAngleInfo { IsBigVisualAngle = true, CurrentCol = 1, CurrentRow = 1 };
            int cols, rows;

            SaturationManager.GetRealPixelCol(zone, view, out cols, out rows);

            // 98 columns over 3 give 33 to the first two sub-columns; 60 rows give 20 each.
            Assert.Equal(new[] { 33, 20 }, new[] { cols, rows });
        }
    }
}

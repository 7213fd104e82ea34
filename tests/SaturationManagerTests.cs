/*
 * Runs red, green and blue analysis through SaturationManager on prepared photos and checks the
 * end codes and saturation events recorded by SaturationRun. Each test gets its own run and temp
 * folder. The class also exercises failure paths: an unlit photo, a missing decoded file, an
 * unhandled step value queued through a subclass, and a dark stripe inside the lit screen.
 */
using System;
using System.Drawing;
using System.IO;
using Nova.Correct.Application;
using Nova.Correct.Base;
using Nova.Correct.FullScreen.NewCorrect;
using Stubs;
using Xunit;

namespace LedCorrection.Tests
{
    /// <summary>
    /// Saturation analysis of red, green and blue through SaturationManager, on photos of a
    /// 100×80 lit rectangle (imaging area 100 camera pixels per LED pixel of the 10×8 zone).
    /// </summary>
    [Collection("SaturationManager")]
    public class SaturationManagerTests
    {
        private readonly SaturationRun _run = new SaturationRun();

        [Fact]
        public void AnalysesRedGreenBlueFromThePhotos()
        {
            // 102 / 255 is 40 % and 204 / 255 is 80 %; the photos are used in step order R, G, B.
            _run.UseCamera(new StandInCamera(_run.Photo(Color.FromArgb(102, 0, 0), SaturationRun.Screen), _run.Photo(Color.FromArgb(0, 204, 0), SaturationRun.Screen), _run.Photo(Color.FromArgb(0, 0, 102), SaturationRun.Screen)));

            _run.Run(3, StepsType.SATURATION_R, StepsType.SATURATION_G, StepsType.SATURATION_B);

            Assert.All(_run.Ends, e => Assert.Equal(0u, e.ErrType));
            // 40 % is the top of red's band (100 on its scale), 80 % of green's is 80, 40 % of blue's 60 is 66.
            Assert.Equal(new[] { 100, 80, 66 }, _run.Saturations.ConvertAll(s => s.SatuationPercent));
            Assert.All(_run.Saturations, s => Assert.Equal(100, s.ImageArea));
            Assert.True(File.Exists(Path.Combine(StepDispatcher.StrFileFloder, "blue.jpg")));
            // The second pattern shown covers the zone from (0,0) to (9,7).
            Assert.Equal("section 0,0-9,7 bright 50 color 1 every 1x1 from 0,0", _run.Controller.Shown[1]);
        }

        [Fact]
        public void PhotoWithNothingLitFailsLocationAndClearsTheLaterSteps()
        {
            // Level 10 is about 4 % of 255, too dim to locate. Three steps are queued but only one
            // ends, because the rest are cleared.
            _run.UseCamera(new StandInCamera(_run.Photo(Color.FromArgb(10, 0, 0), SaturationRun.Screen)));

            _run.Run(1, StepsType.SATURATION_R, StepsType.SATURATION_G, StepsType.SATURATION_B);

            Assert.Equal(ErrType.ERR_SATURATION_LOCATEERR, _run.End(0));
        }

        [Fact]
        public void MissingDecodedFileFailsReading()
        {
            // The photos are PNG files, so no file with the decoded extension exists.
            _run.CameraInfo.FileDecodeExtension = ".tif";
            _run.UseCamera(new StandInCamera(_run.Photo(Color.Red, SaturationRun.Screen)));

            _run.Run(1, StepsType.SATURATION_R);

            Assert.Equal(ErrType.ERR_SATURATION_READIMAGE, _run.End(0));
        }

        /// <summary>
        /// Uses the protected queue to add a step value that AnalysisProcedure does not handle,
        /// followed by a green step.
        /// </summary>
        private class QueueingManager : SaturationManager
        {
            public void QueueAnalysis(StepsType value)
            {
                AddStep(new StepInfo { StepValue = value, StepProcedure = AnalysisProcedure });
                AddStep(new StepInfo { StepValue = StepsType.SATURATION_G, StepProcedure = AnalysisProcedure });
                StartDispatch();
            }
        }

        [Fact]
        public void UnknownStepValueFailsAsProcedureError()
        {
            QueueingManager manager = new QueueingManager();
            SaturationRun run = new SaturationRun(manager);

            manager.QueueAnalysis(StepsType.SATURATION_GETRBLACK);
            // No steps are passed, so Run only waits. The queued green step must not end after the
            // failure.
            run.Run(1);

            Assert.Equal(ErrType.ERR_SATURATION_PROCEDURE, run.End(0));
        }

        [Fact]
        public void DarkBlockInsideTheScreenFailsTheAnalysis()
        {
            // A stripe across the screen shows under 10 % of the rest.
            _run.UseCamera(new StandInCamera(_run.Photo(Color.FromArgb(200, 0, 0), SaturationRun.Screen, Color.FromArgb(15, 0, 0), new Rectangle(100, 40, 25, 80))));

            _run.Run(1, StepsType.SATURATION_R);

            Assert.Equal(ErrType.ERR_SATURATION_FAILUREBACK, _run.End(0));
        }
    }
}

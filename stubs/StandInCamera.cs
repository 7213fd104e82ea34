// Stand-in for the camera (a device): StandInCamera is given photo files; each shot copies the
// next one to the requested path, the last one repeating. Focus answers true, lens moves are
// recorded and answer 0, settings are recorded. CameraCtrl.QSICameratrl is the same stand-in for
// the mono QSI camera with its filter wheel. StandInCameraInfo describes such a camera.
using System.Collections.Generic;
using System.IO;
using Nova.Correct.Application;
using Nova.Correct.CameraInterface;

namespace Stubs
{
    public class StandInCamera : ICameraController
    {
        private readonly string[] _photos;
        private int _shots;

        public StandInCamera(params string[] photos)
        {
            _photos = photos;
            LensMoves = new List<uint>();
            Settings = new List<CameraProperty>();
        }

        public List<uint> LensMoves { get; private set; }
        public List<CameraProperty> Settings { get; private set; }
        public int FocusCount { get; private set; }

        public bool AutoAutoFocus()
        {
            FocusCount++;
            return true;
        }

        public uint SetCameraLens(uint lens)
        {
            LensMoves.Add(lens);
            return 0;
        }

        public bool SetCameraProperty(CameraProperty cameraProperty)
        {
            Settings.Add(cameraProperty);
            return true;
        }

        public bool TakePicture(string filePath)
        {
            File.Copy(_photos[System.Math.Min(_shots, _photos.Length - 1)], filePath, true);
            _shots++;
            return true;
        }
    }

    public class StandInCameraInfo : CameraCtrl.ICameraInfo
    {
        public StandInCameraInfo()
        {
            IsoMaxDic = new Dictionary<string, float>();
            FileDecodeExtension = ".ppm";
        }

        public int NImageWidth { get; set; }
        public int NImageHeight { get; set; }
        public int NMaxLum { get; set; }
        public Dictionary<string, float> IsoMaxDic { get; set; }
        public float FBackground { get; set; }
        public string FileDecodeExtension { get; set; }
        public CameraCtrl.CameraRawType CameraRawType { get; set; }
    }
}

namespace CameraCtrl
{
    public class QSICameratrl : Stubs.StandInCamera
    {
        public QSICameratrl(params string[] photos) : base(photos)
        {
        }

        public FilterWheelType Filter { get; set; }
    }
}

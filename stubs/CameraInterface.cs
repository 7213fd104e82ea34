// Replaces the outside camera interfaces: Nova.Correct.CameraInterface.ICameraController (what
// the analysis asks of a camera), Nova.Correct.CommonEnum.CameraLens (lens drive commands) and
// CameraCtrl.ICameraInfo / CameraRawType (what the host tells of its camera).
using System.Collections.Generic;
using Nova.Correct.Application;

namespace Nova.Correct.CameraInterface
{
    public interface ICameraController
    {
        bool AutoAutoFocus();

        /// <summary>
        /// Drives the lens one step (a CameraLens value); 0 is success.
        /// </summary>
        uint SetCameraLens(uint lens);

        bool SetCameraProperty(CameraProperty cameraProperty);

        /// <summary>
        /// Shoots one photo and writes it to filePath.
        /// </summary>
        bool TakePicture(string filePath);
    }
}

namespace Nova.Correct.CommonEnum
{
    /// <summary>
    /// Lens drive steps towards far or near: 1 fine, 2 medium, 3 coarse.
    /// </summary>
    public enum CameraLens : uint
    {
        EvfDriveLens_Near1 = 0x0001,
        EvfDriveLens_Near2 = 0x0002,
        EvfDriveLens_Near3 = 0x0003,
        EvfDriveLens_Far1 = 0x8001,
        EvfDriveLens_Far2 = 0x8002,
        EvfDriveLens_Far3 = 0x8003,
    }
}

namespace CameraCtrl
{
    public enum CameraRawType
    {
        CameraRaw,
        EmuCameraRaw,
    }

    /// <summary>
    /// The camera as the host configured it: image size, maximum level (per ISO where known),
    /// background level, the extension of the decoded raw file and the raw type.
    /// </summary>
    public interface ICameraInfo
    {
        int NImageWidth { get; }
        int NImageHeight { get; }
        int NMaxLum { get; }
        Dictionary<string, float> IsoMaxDic { get; }
        float FBackground { get; }
        string FileDecodeExtension { get; }
        CameraRawType CameraRawType { get; }
    }
}

// Replaces the outside library Nova.Correct.Base: the LED colour and the error codes that
// the saturation analysis returns (ERR_SATURATION_NORMALEND = 0 is success).
namespace Nova.Correct.Base
{
    public enum LEDColorType
    {
        LEDR,
        LEDG,
        LEDB,
        LEDALL,
    }

    public enum ErrType : uint
    {
        ERR_SATURATION_NORMALEND = 0,
        ERR_SATURATION_PROCEDURE,
        ERR_SATURATION_CANCELANALYSIS,
        ERR_SATURATION_READIMAGE,
        ERR_SATURATION_INTERFER,
        ERR_SATURATION_NOBACKIMAGE,
        ERR_SATURATION_LOCATEERR,
        ERR_SATURATION_FAILUREBACK,
        ERR_SATURATION_FAILUREAREA,
        ERR_SATURATION_OTHER,
        ERR_CAMERA_SATURATION,
        ERR_CORRECT_CAMERAFOCUS,
        ERR_MEMORY,
    }
}

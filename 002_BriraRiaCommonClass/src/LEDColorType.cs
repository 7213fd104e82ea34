namespace BriraRia.Common
{
    /// <summary>
    /// LED colour of a capture, as the saturation analysis and its screen mapping take it.
    /// </summary>
    public enum LEDColorType
    {
        LEDR,
        LEDG,
        LEDB,
    }
}

/*
 * Mutable pair of double coordinates, stored in arrays by VisualAngleLumInfo.
 */
namespace BriraRia.CommonClass
{
    public struct SubPosition
    {
        public double x;
        public double y;
    }
}

/*
 * Two view modes; VisualAngleInfo starts with AllPointView as its default.
 */
namespace BriraRia.CommonClass
{
    public enum LedViewType
    {
        PointView,
        AllPointView,
       
    }
}

/*
 * Input and output types for the tessellator: vertices with user data, vertex combine callback,
 * orientation, output kind, winding rule.
 */
namespace LibTessDotNet
{
    public delegate object CombineCallback(Vec3 position, object[] data, float[] weights);

    public enum ContourOrientation
    {
        Original,
        Clockwise,
        CounterClockwise
    }

    public struct ContourVertex
    {
        public Vec3 Position;
        public object Data;
    }

    public enum ElementType
    {
        Polygons,
        ConnectedPolygons,
        BoundaryContours
    }

    /// <summary>
    /// Under each rule, a region is inside when its winding number is odd, non-zero, positive,
    /// negative, or at least two in magnitude.
    /// </summary>
    public enum WindingRule
    {
        EvenOdd,
        NonZero,
        Positive,
        Negative,
        AbsGeqTwo
    }
}

/*
 * Orientation results, the single DTSweep algorithm, and modes from unconstrained points to full
 * polygons.
 */
namespace Poly2Tri
{
    public enum Orientation
    {
        CW,
        CCW,
        Collinear
    }

    public enum TriangulationAlgorithm
    {
        DTSweep
    }

    public enum TriangulationMode
    {
        Unconstrained,
        Constrained,
        Polygon
    }
}

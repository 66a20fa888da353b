// Stand-in for LibTessDotNet: the Vec3 vertex position.
namespace LibTessDotNet
{
    public struct Vec3
    {
    }
}

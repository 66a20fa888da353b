// Stand-in for LibTessDotNet: the Vec3 vertex position.
namespace LibTessDotNet
{
    public struct Vec3
    {
        public float X, Y, Z;

        public override string ToString() => $"{X}, {Y}, {Z}";
    }
}

// Stand-in for LibTessDotNet: the Vec3 vertex position.
namespace LibTessDotNet
{
    public struct Vec3
    {
        public float X, Y, Z;

        public Vec3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public override string ToString() => $"{X}, {Y}, {Z}";
    }
}

// Stand-in for Thinksquirrel's CShake (no rendering here): shaking the cameras does nothing.
namespace Thinksquirrel.CShake
{
    public static class CameraShake
    {
        public static void ShakeAll() { }
    }
}

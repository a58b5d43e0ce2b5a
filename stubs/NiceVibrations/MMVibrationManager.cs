// Stand-in for More Mountains' Nice Vibrations (no device here): src only imports the namespace, so one empty type keeps it.
namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
    }
}

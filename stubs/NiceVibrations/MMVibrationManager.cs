// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): remembers the last haptic asked for.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Success,
        LightImpact,
        MediumImpact,
        HeavyImpact
    }

    public static class MMVibrationManager
    {
        public static HapticTypes? lastHaptic;

        public static void Haptic(HapticTypes type)
        {
            lastHaptic = type;
        }
    }
}

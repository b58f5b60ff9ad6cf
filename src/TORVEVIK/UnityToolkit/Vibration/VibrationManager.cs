/*
 * Vibrates the device through Handheld.Vibrate only when the AppSettings vibration setting is on;
 * the first call loads that setting from its file.
 */
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Vibration
{
    public static class VibrationManager
    {
        public enum VibrationType
        {
            BIG
        }

        public static void Vibrate(VibrationType type)
        {
            if (UniqueInstance<AppSettings>.Instance.VibrationsEnabled)
            {
                Handheld.Vibrate();
            }
        }
    }
}

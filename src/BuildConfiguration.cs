/*
 * Fixed build flags: Release and Premium are both always true, so CurrentVersionFull yields "p_rc"
 * and does not include CurrentVersion.
 */
namespace DeadShell
{
    public static class BuildConfiguration
    {
        public static bool Release { get { return true; } }
        public static bool Premium { get { return true; } }

        public static string CurrentVersion { get { return "1.0.16"; } }
        public static string CurrentVersionFull { get { return string.Empty + (Premium ? "p" : "f") + (Release ? "_rc" : "_dev"); } }
    }
}

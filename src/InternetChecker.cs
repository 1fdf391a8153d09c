/*
 * Reports the internet as available whenever Unity's reachability is anything but NotReachable.
 */
using UnityEngine;

namespace DeadShell
{
    public static class InternetChecker
    {
        public static bool IsInternetAvailable
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }
    }
}

/*
 * Limits free video ads of one type to maxVideoPer24hours per window, keeping the count and the
 * time of the last view in PlayerPrefs under the keys passed in. The window is measured from the
 * most recent view: Purchase moves the timestamp to now each time, and once 24 hours pass with no
 * view the count restarts at zero.
 */
using System;
using UnityEngine;

namespace DeadShell
{
    public class VideoAds
    {
        public VideoAdType VideoType;
        
        private string lastVideoPurchasedKey;
        private string videoPurchasedKey;
        private DateTime lastFreeVideoPurchased;
        private int videoPurchased = 0;
        private int maxVideoPer24hours;

        public VideoAds(VideoAdType videoType, string lastVidKey, string vidKey, int maxVideo)
        {
            VideoType = videoType;
            lastVideoPurchasedKey = lastVidKey;
            videoPurchasedKey = vidKey;
            maxVideoPer24hours = maxVideo;

            if (PlayerPrefs.HasKey(lastVideoPurchasedKey))
            {
                // The time is stored as the string form of DateTime.ToBinary.
                this.lastFreeVideoPurchased =
                    DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(lastVideoPurchasedKey)));
            }
            else
            {
                // With no saved time, the window starts now.
                this.lastFreeVideoPurchased = DateTime.Now;
                PlayerPrefs.SetString(lastVideoPurchasedKey, this.lastFreeVideoPurchased.ToBinary().ToString());
            }

            if (PlayerPrefs.HasKey(videoPurchasedKey))
            {
                videoPurchased = PlayerPrefs.GetInt(videoPurchasedKey);
            }

            // A window that expires while this object lives is covered by the same test in
            // FreeVideoAvailable and Purchase.
            if (IsWindowExpired())
            {
                videoPurchased = 0;
                this.lastFreeVideoPurchased = DateTime.Now;
                PlayerPrefs.SetString(lastVideoPurchasedKey, this.lastFreeVideoPurchased.ToBinary().ToString());
                PlayerPrefs.SetInt(videoPurchasedKey, videoPurchased);
            }

        }

        public bool FreeVideoAvailable()
        {
            // Also needs an internet connection. With a limit of 3, views at 9:00, 10:00 and 11:00
            // block further views until 11:00 the next day.
            if (videoPurchased < maxVideoPer24hours || IsWindowExpired())
            {
                return InternetChecker.IsInternetAvailable;
            }

            return false;
        }

        public void Purchase()
        {
            if (!FreeVideoAvailable())
            {
                return;
            }
            
            // A window that expired while this object lived starts a fresh allowance.
            if (IsWindowExpired())
                videoPurchased = 0;
            lastFreeVideoPurchased = DateTime.Now;
            PlayerPrefs.SetString(lastVideoPurchasedKey, lastFreeVideoPurchased.ToBinary().ToString());
            videoPurchased++;
            PlayerPrefs.SetInt(videoPurchasedKey, videoPurchased);
        }

        private bool IsWindowExpired()
        {
            // Compares local times from DateTime.Now, in hours.
            return (DateTime.Now - lastFreeVideoPurchased).TotalHours >= 24;
        }
    }
}

// Stand-in for the rewarded-video ad service (not rebuilt): Show reports the video's start at once
// and its end, as watched, a short time later on the engine stand-in's clock.
using System;
using EngineStandIn;
using UnityEngine;

namespace AdService
{
    public static class RewardedVideo
    {
        public const float Duration = 2f;

        public static event Action Started = delegate { };
        public static event Action<bool> Ended = delegate { };

        private static float endTime;

        public static void Show()
        {
            Debug.Log("RewardedVideo: showing a video");
            endTime = Time.time + Duration;
            Host.FrameUpdate += WaitForEnd;
            Started();
        }

        private static void WaitForEnd()
        {
            if (Time.time < endTime)
                return;
            Host.FrameUpdate -= WaitForEnd;
            Debug.Log("RewardedVideo: video watched");
            Ended(true);
        }
    }
}

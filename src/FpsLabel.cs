/*
 * Shows the frame rate in a UI text, recomputed about every half second by a coroutine started in
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class FpsLabel : MonoBehaviour
    {

        [SerializeField]
        Text fpsTextLabel;

        private float lastCountTime = 0;
        private int frames = 0;
        private int nbDecimal = 1;
        private float frequency = 0.5f;
        float CurrentFPS = 60;

        // Use this for initialization
        void Start()
        {
            StartCoroutine(ProcessCalcFPS());
        }

        IEnumerator ProcessCalcFPS()
        {
            // nbDecimal is clamped to 0–10 and gives a format such as "f1", so 59.74 shows as
            // 59.7.
            string fps_format = "f" + Mathf.Clamp(nbDecimal, 0, 10);

            lastCountTime = Time.unscaledTime;
            frames = Time.frameCount;
            while (true)
            {
                if (Time.unscaledTime > lastCountTime + frequency)
                {
                    // Averages over the interval rather than using a single frame's delta, so 31
                    // frames in 0.52 unscaled seconds gives about 59.6. Unscaled time keeps the
                    // reading valid when timeScale is changed or zero.
                    CurrentFPS = (Time.frameCount - frames) / (Time.unscaledTime - lastCountTime);
                    fpsTextLabel.text = CurrentFPS.ToString(fps_format, System.Globalization.CultureInfo.InvariantCulture);
                    // 30 or more shows green, above 10 shows yellow, and 10 or less shows red.
                    fpsTextLabel.color = CurrentFPS >= 30 ? Color.green : CurrentFPS > 10 ? Color.yellow : Color.red;
                    lastCountTime = Time.unscaledTime;
                    frames = Time.frameCount;
                }
                yield return null;
            }
        }

    }
}

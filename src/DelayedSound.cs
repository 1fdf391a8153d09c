/*
 * Plays source once delayTime seconds have run down, and holds the countdown while the application
 * is paused.
 */
using System.Collections;
using UnityEngine;

namespace DeadShell
{
    public class DelayedSound : MonoBehaviour
    {
        public AudioSource source;

        public float delayTime;

        private bool gamePaused;

        private void Start()
        {
            source.Stop();
            source.volume = SoundManager.Instance.SoundVolume;

            StartCoroutine(ProcessWait(delayTime));
        }

        private IEnumerator ProcessWait(float waitTime)
        {
            // The field itself counts down until it goes negative. A delay of 0 still waits one
            // fixed step, and a negative delay plays during Start.
            while (delayTime >= 0)
            {
                if (!gamePaused)
                {
                    delayTime -= Time.deltaTime;
                }

                yield return new WaitForFixedUpdate();
            }

            source.Play();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            gamePaused = pauseStatus;
        }
    }
}

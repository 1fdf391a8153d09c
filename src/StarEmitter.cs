/*
 * Plays a twinkling star at random spots, starting the coroutine on each enable. Each cycle it
 * waits 0.5–2 s hidden, then shows the star at a random point in spawnStarArea. It steps through
 * the star sprites at 0.05 s each, then hides the star and moves it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DeadShell
{
    public class StarEmitter : MonoBehaviour
    {
        [SerializeField]
        List<Sprite> stars;
        [SerializeField]
        UnityEngine.UI.Image activeStar;
        [SerializeField]
        RectTransform spawnStarArea;

        private void OnEnable()
        {
            StartCoroutine(ProcessAnimateStar());
        }

        System.Collections.IEnumerator ProcessAnimateStar()
        {
            int current = 0;
            ChangeStarPosToRandom();
            activeStar.gameObject.SetActive(false);
            yield return new WaitForSeconds(Random.Range(0.5f, 2f));
            activeStar.gameObject.SetActive(true);
            while (true)
            {
                // current is advanced after the read, so reaching stars.Count means the last
                // sprite has just been set.
                activeStar.sprite = stars[current++];
                if (current == stars.Count)
                {
                    // The last sprite is shown for its frame too before the star hides.
                    yield return new WaitForSeconds(0.05f);
                    ChangeStarPosToRandom();
                    current = 0;
                    activeStar.gameObject.SetActive(false);
                    float waitTime = Random.Range(0.5f, 2f);
                    // This pause is measured in wall-clock time and checked once per fixed step.
                    var startTime = System.DateTime.Now;
                    while ((System.DateTime.Now - startTime).TotalSeconds <= waitTime)
                    {
                        yield return new WaitForFixedUpdate();
                    }
                    activeStar.gameObject.SetActive(true);
                }
                else
                {
                    yield return new WaitForSeconds(0.05f);
                }
            }
        }

        private void ChangeStarPosToRandom()
        {
            // The point is uniform over the area's size, with a fixed offset of -5 on x and -11 on
            // y.
            activeStar.transform.localPosition = new Vector3(Random.Range(0f, spawnStarArea.sizeDelta.x) - 5f, Random.Range(0f, spawnStarArea.sizeDelta.y) - 11f);
        }
    }
}

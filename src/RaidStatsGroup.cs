/*
 * Slides raid result panels in one after another. Init parks each at x = -160, and ShowPanels, run
 * as a coroutine, fills them and moves each to x = 0.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace DeadShell
{
    public class RaidStatsGroup : MonoBehaviour
    {
        [SerializeField]
        private List<RaidStatPanel> panels;


        public void Init()
        {
            foreach (var panel in panels)
            {
                panel.transform.localPosition = new Vector3(-160f, panel.transform.localPosition.y, 0f);
            }
        }

        public IEnumerator ShowPanels(RaidData raidData)
        {
            // Panels 0 to 2 take monsters, rooms and money in that order, so the list needs at
            // least three entries.
            panels[0].InitBar(raidData.MonstersKilled, raidData.MonstersCount);
            panels[1].InitBar(raidData.RoomsExplored, raidData.RoomsCount);
            panels[2].InitBar(raidData.MoneyGathered.ToString(), raidData.MoneyGathered, raidData.MoneyMaxCanGather);

            foreach (var panel in panels)
            {
                var tween = panel.transform.DOLocalMoveX(0, 0.3f);
                SoundManager.Instance.QuestComplete();
                // Waits out each 0.3 s slide, with one quest sound per panel.
                yield return tween.WaitForCompletion();
            }

            yield return null;
        }
    }
}

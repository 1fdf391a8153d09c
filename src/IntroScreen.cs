using System.Collections;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Short intro shown at start; deactivating itself lets GameManager start the game.
    /// </summary>
    public class IntroScreen : CommonScreen
    {
        [SerializeField]
        private float duration = 1f;

        private IEnumerator Start()
        {
            yield return new WaitForSeconds(duration);
            screenManager.DeactivateScreen<IntroScreen>();
        }
    }
}

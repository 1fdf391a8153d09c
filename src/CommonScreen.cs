using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Base screen: keeps the managers it is handed when ScreenManager activates it.
    /// </summary>
    public class CommonScreen : MonoBehaviour
    {
        protected IScreenManager screenManager;
        protected MenuManager menuManager;

        public virtual void Init(IScreenManager screenManager, MenuManager menuManager, Blackboard blackboard)
        {
            this.screenManager = screenManager;
            this.menuManager = menuManager;
        }
    }
}

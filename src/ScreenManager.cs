using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Works like MenuManager: each screen type can be active only once, and its prefab comes from
    /// screenPrefabs.
    /// </summary>
    public class ScreenManager : MonoBehaviour, IScreenManager
    {
        [SerializeField] private MenuManager menuManager;
        [SerializeField] private Blackboard blackboard;
        [SerializeField] private Transform screenRoot;
        [SerializeField] private CommonScreen[] screenPrefabs;

        private Dictionary<Type, CommonScreen> activeScreens;

        private Dictionary<Type, CommonScreen> cashedScreenPrefabs;

        public event Action<CommonScreen> OnScreenDeactivated = delegate { };

        public CommonScreen ActivateScreen<T>() where T : CommonScreen
        {
            // вычисление типа меню по типу передаваемых параметров
            Type screenType = typeof(T);
            CommonScreen screenPrefab = cashedScreenPrefabs.ContainsKey(screenType) ? cashedScreenPrefabs[screenType] : null;
            if (screenPrefab == null)
            {
                Debug.Log("ScreenMananger eror: Cannot activate screen, type '" + screenType + "' not exist.");
                return null;
            }

            // выделяем префаб в отдельный эксземпляр
            CommonScreen newScreen = Instantiate(screenPrefab);
            // делаем приаттаченный префаб дочерним к объекту MainCanvas
            newScreen.transform.SetParent(screenRoot, false);
            // меняем порядок отображения - меню на переднем плане, остальное сзади
            newScreen.transform.SetAsLastSibling();

            // добавляем новый объект в словарь уже открытых меню
            activeScreens.Add(screenType, newScreen);
            // инициализируем новый объект и заносим его в словарь уже открытых меню
            newScreen.Init(this, menuManager, blackboard);

            return newScreen;
        }

        public void DeactivateScreen<T>() where T : CommonScreen
        {
            // Проверяем наличие открытого меню по типу
            Type screenType = typeof(T);
            CommonScreen screen = activeScreens.ContainsKey(screenType) ? activeScreens[screenType] : null;
            if (screen == null)
            {
                Debug.Log("ScreenMananger eror: Cannot deactivate screen, activated screen with type '" + screenType + "' not exist.");
                return;
            }

            // Убираем открытое меню данного типа из списка открытых меню
            activeScreens.Remove(screenType);

            // Raised after removal from the dictionary but before Destroy, so the screen object is
            // still usable.
            OnScreenDeactivated(screen);

            // Удаляем открытое меню полностью
            Destroy(screen.gameObject);
        }

        private void Awake()
        {
            activeScreens = new Dictionary<Type, CommonScreen>();
            cashedScreenPrefabs = new Dictionary<Type, CommonScreen>();
            foreach (var prefab in screenPrefabs)
            {
                // Duplicate prefab component types make Add throw during Awake.
                cashedScreenPrefabs.Add(prefab.GetType(), prefab);
            }
        }
    }
}

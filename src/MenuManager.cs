using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeadShell
{
    /// <summary>
    /// Each menu type can be open only once, and menus are looked up by their exact runtime type.
    /// </summary>
    public class MenuManager : MonoBehaviour, IMenuManager
    {
        [SerializeField] private Blackboard blackboard; // Доска объявлений. Юзается в меню. Оставим.
        [SerializeField] private Transform menuRoot;    // Корень префаба меню
        [SerializeField] private CommonMenu[] menuPrefabs;  // Список префабов меню

        private Dictionary<Type, CommonMenu> openedMenus;   // Список открытых меню

        private Dictionary<Type, CommonMenu> cashedMenuPrefabs; // Кеширование префабов 

        public event Action<CommonMenu> MenuOpened = delegate {};
        public event Action<CommonMenu> MenuClosed = delegate {};

        public CommonMenu OpenMenu<T>() where T: CommonMenu
        {
            Type menuType = typeof(T);    // вычисление типа меню по типу передаваемых параметров

            // Only prefabs listed in menuPrefabs can be opened; any other type logs a message and
            // returns null.
            CommonMenu menuPrefab = cashedMenuPrefabs.ContainsKey(menuType) ? cashedMenuPrefabs[menuType] : null;
            if (menuPrefab == null)
            {
                Debug.Log("MenuMananger eror: Cannot open menu, type '" + menuType + "' not exist.");
                return null;
            }

            if (openedMenus.ContainsKey(menuType))
            {
                Debug.Log("MenuMananger eror: Cannot open menu, type '" + menuType + "' already opened.");
                return null;
            }

            CommonMenu newMenu = Instantiate(menuPrefab);   // выделяем префаб в отдельный эксземпляр
            newMenu.transform.SetParent(menuRoot, false);   // делаем приаттаченный префаб дочерним к объекту MainCanvas
            newMenu.transform.SetAsLastSibling();   // меняем порядок отображения - меню на переднем плане, остальное сзади

            openedMenus.Add(menuType, newMenu);   // добавляем новый объект в словарь уже открытых меню
            newMenu.Init(this, blackboard);     // инициализируем новый объект и заносим его в словарь уже открытых меню

            MenuOpened(newMenu);

            return newMenu;
        }

        public int GetOpenedMenusCount()
        {
            return openedMenus.Count;
        }

        public CommonMenu GetOpenedMenu<T>() where T: CommonMenu
        {
            // Проверяем наличие открытого меню по типу
            Type menuType = typeof(T);
            CommonMenu menu = openedMenus.ContainsKey(menuType) ? openedMenus[menuType] : null;
            if (menu == null)
            {
                Debug.Log("MenuMananger eror: Cannot get menu with type '" + menuType + "' not exist.");
                return null;
            }

            return menu;
        }

        public bool IsAnyMenuOpened()
        {
            return openedMenus.Count > 0;
        }

        public List<CommonMenu> GetOpenedMenus()
        {
            return openedMenus.Select(p => p.Value).ToList();
        }

        // Проверяет наличие открытого меню данного типа. True - меню есть. False - пусто
        public bool IsOpenedMenu<T>() where T: CommonMenu
        {
            return openedMenus.ContainsKey(typeof(T));
        }

        public void CloseMenu<T>() where T: CommonMenu
        {
            // Проверяем наличие открытого меню по типу
            Type menuType = typeof(T);
            CommonMenu menu = openedMenus.ContainsKey(menuType) ? openedMenus[menuType] : null;
            if (menu == null)
            {
                Debug.Log("MenuMananger eror: Cannot close menu, opened menu with type '" + menuType + "' not exist.");
                return;
            }

            // Убираем открытое меню данного типа из списка открытых меню
            openedMenus.Remove(menuType);

            // MenuClosed is raised after the menu leaves the dictionary but before it is
            // destroyed, so handlers can still use the object.
            MenuClosed(menu);

            // Удаляем открытое меню полностью
            Destroy(menu.gameObject);
        }

        private void Awake()
        {
            openedMenus = new Dictionary<Type, CommonMenu>();
            cashedMenuPrefabs = new Dictionary<Type, CommonMenu>();
            foreach (var prefab in menuPrefabs)
            {
                // Two prefabs with the same component type make Add throw during Awake.
                cashedMenuPrefabs.Add(prefab.GetType(), prefab);
            }
        }
    }
}

/*
 * Contract for opening, closing and querying menus by their CommonMenu type, with an event raised
 * when a menu closes.
 */
using System;

namespace DeadShell
{
    public interface IMenuManager
    {
        event Action<CommonMenu> MenuClosed;

        CommonMenu OpenMenu<T>() where T : CommonMenu;

        void CloseMenu<T>() where T : CommonMenu;

        CommonMenu GetOpenedMenu<T>() where T : CommonMenu;

        bool IsOpenedMenu<T>() where T : CommonMenu;

        int GetOpenedMenusCount();
    }
}

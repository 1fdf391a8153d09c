/*
 * Contract to activate or deactivate a screen chosen by its CommonScreen type.
 */
namespace DeadShell
{
    public interface IScreenManager
    {
        CommonScreen ActivateScreen<T>() where T : CommonScreen;

        void DeactivateScreen<T>() where T : CommonScreen;
    }
}

/*
 * Names the two kinds of game start: normal start or first raid.
 */
namespace DeadShell
{
    public enum GameStartType
    {
        NormalStart,
        FirstRaid
    }
}

/*
 * Lists the kinds of video ad; FreeEnergy is the only kind.
 */
namespace DeadShell
{
    public enum VideoAdType
    {
        FreeEnergy
    }
}

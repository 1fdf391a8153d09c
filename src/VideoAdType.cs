namespace DeadShell
{
    public enum VideoAdType
    {
        SecondLife,
        FreeEnergy
    }
}

namespace DeadShell.Notifications
{
    /// <summary>
    /// How often a repeating notification comes back.
    /// </summary>
    public enum RepeatIntervals
    {
        Minute,
        Day
    }
}

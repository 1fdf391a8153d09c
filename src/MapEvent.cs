namespace DeadShell
{
    /// <summary>
    /// An event that changes one raid's map. Each location weighs them in its table row, and
    /// RaidData draws one when the raid is set up.
    /// </summary>
    public enum MapEvent
    {
        None,
        Carnage,
        Boxes,
        ToxicGas,
        SuperArmor
    }
}

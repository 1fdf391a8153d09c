namespace DeadShell
{
    /// <summary>
    /// What a skull card of the "mapcards" table grants. MapCards decides it from the cell's text.
    /// </summary>
    public enum MapCardType
    {
        location,
        monster,
        item,
        weapon,
        credits
    }
}

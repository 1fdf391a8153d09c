namespace DeadShell
{
    /// <summary>
    /// The kinds of map objects; wide corridors and junctions are not tappable.
    /// </summary>
    public enum ExplorableType
    {
        SingleRoom,
        InnerRoom,
        SemiHall,
        Hall,
        RombHall,
        CenterHall,
        JunctionHoriz,
        JunctionVert,
        WideLittleCorridorHoriz,
        WideLittleCorridorVert,
        WideSmallCorridorHoriz,
        WideSmallCorridorVert,
        WideLargeCorridorHoriz,
        WideLargeCorridorVert
    }
}

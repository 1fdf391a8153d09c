namespace DeadShell
{
    /// <summary>
    /// One skull card. Id says what the card grants; Type holds the location id, the enum name or
    /// the credits amount as text.
    /// </summary>
    public class MapCardInfo
    {
        public MapCardInfo(MapCardType id, string type)
        {
            Id = id;
            Type = type;
        }

        public MapCardType Id { get; private set; }
        public string Type { get; private set; }
    }
}

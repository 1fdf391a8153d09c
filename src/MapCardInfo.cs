namespace DeadShell
{
    /// <summary>
    /// One skull card. CardType says what the card grants; Value holds the location id, the enum name
    /// or the credits amount as text.
    /// </summary>
    public class MapCardInfo
    {
        public MapCardInfo(MapCardType cardType, string value)
        {
            CardType = cardType;
            Value = value;
        }

        public MapCardType CardType { get; private set; }
        public string Value { get; private set; }
    }
}

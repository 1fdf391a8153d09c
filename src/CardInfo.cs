namespace DeadShell
{
    /// <summary>
    /// One gold box card of the "goldboxcards" table. Type is the card kind ("mercenarie",
    /// "location", "monster", "item", "weapon" or "credits"), Id the enum name, location id or
    /// credits amount, and DropChance its weight in the draw.
    /// </summary>
    public class CardInfo
    {
        public CardInfo(string type, int dropChance, string id)
        {
            Type = type;
            DropChance = dropChance;
            Id = id;
        }

        public string Type { get; private set; }
        public int DropChance { get; private set; }
        public string Id { get; private set; }
    }
}

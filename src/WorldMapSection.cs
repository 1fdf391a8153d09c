namespace DeadShell
{
    /// <summary>
    /// A background piece of the world map: its ground art and, when StationId is above zero,
    /// the station built on it.
    /// </summary>
    public class WorldMapSection : WorldMapObject
    {
        public int BackroundId { get; private set; }
        public int StationId { get; private set; }

        public WorldMapSection(int position, int width, int backroundId, int stationId) : base(position, width)
        {
            BackroundId = backroundId;
            StationId = stationId;
        }
    }
}

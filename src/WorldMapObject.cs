namespace DeadShell
{
    /// <summary>
    /// A piece of the world map: starts at Position (map units from the map's start) and spans
    /// Width units upwards.
    /// </summary>
    public class WorldMapObject
    {
        public int Position { get; private set; }
        public int Width { get; private set; }

        public WorldMapObject(int position, int width)
        {
            Position = position;
            Width = width;
        }
    }
}

namespace DeadShell
{
    /// <summary>
    /// A square shape of Size by Size grid cells that DetailSplitter cuts out of the outline and
    /// announces as MapType.
    /// </summary>
    public class Preset
    {
        public enum Type
        {
            Room,
            SemiHall,
            Hall
        }

        public Preset(Type kind, int size, ExplorableType mapType)
        {
            Kind = kind;
            Size = size;
            MapType = mapType;
        }

        public Type Kind { get; private set; }
        public int Size { get; private set; }
        public ExplorableType MapType { get; private set; }
    }
}

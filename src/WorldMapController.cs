using System.Collections.Generic;

namespace DeadShell
{
    /// <summary>
    /// Lays the world map out from CurrentPosition, the start of the group of three raids the map
    /// shows first. Raid n takes the RaidWidth units from (n - 1) * RaidWidth, so a location's
    /// Position / Width + 1 is its raid id; one group, one section and one point take
    /// GroupWidth units.
    /// </summary>
    public class WorldMapController
    {
        private const int RaidWidth = 60;
        private const int GroupSize = 3;
        private const int GroupWidth = RaidWidth * GroupSize;
        private const int LocationsCount = 12;
        private const int SectionsCount = 6;
        private const int PointsCount = 4;
        private const int BackgroundsCount = 2;
        private const int StartStationId = 1;

        public int CurrentPosition { get; private set; }
        public List<WorldMapObject> Locations { get; private set; }
        public List<WorldMapSection> Sections { get; private set; }
        public List<WorldMapObject> Points { get; private set; }

        public WorldMapController()
        {
            // Placed for the raid last won: the completed-raid walk is drawn from there without
            // TestCurrentPosition, every other mode calls it for the current raid. Raid 0 (none
            // won yet) falls in the first group.
            TestCurrentPosition(Singleton<PlayerProgressManager>.Instance.CurrentRaidId - 1);
        }

        /// <summary>
        /// Moves the map to the start of raidId's group, e.g. raids 4, 5 and 6 all give 180.
        /// </summary>
        public void TestCurrentPosition(int raidId)
        {
            SetCurrentPosition((raidId - 1) / GroupSize * GroupWidth);
        }

        public void MoveCurrentPosition(int delta)
        {
            SetCurrentPosition(CurrentPosition + delta);
        }

        private void SetCurrentPosition(int position)
        {
            CurrentPosition = position;
            Locations = new List<WorldMapObject>();
            for (int i = 0; i < LocationsCount; i++)
            {
                Locations.Add(new WorldMapObject(position + i * RaidWidth, RaidWidth));
            }
            Sections = new List<WorldMapSection>();
            for (int i = 0; i < SectionsCount; i++)
            {
                int sectionPosition = position + i * GroupWidth;
                int group = sectionPosition / GroupWidth;
                // Ground art alternates group by group; the station stands on the map's start.
                Sections.Add(new WorldMapSection(sectionPosition, GroupWidth, group % BackgroundsCount + 1, group == 0 ? StartStationId : 0));
            }
            Points = new List<WorldMapObject>();
            for (int i = 0; i < PointsCount; i++)
            {
                Points.Add(new WorldMapObject(position + i * GroupWidth, GroupWidth));
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace DeadShell
{
    /// <summary>
    /// Splits the outline formed by ShellFormer into map objects (presets) and announces them.
    /// Objects are neighbours when any of their cells touch by a side.
    /// </summary>
    public class DetailSplitter
    {
        public event Action<int, ExplorableType, Pair<int, int>, Pair<int, int>> OnMapObjectCreated = delegate { };
        public event Action OnAllMapObjectsCreated = delegate { };

        public readonly MapStateKeeper stateKeeper = new MapStateKeeper();

        private readonly List<Preset> presets = new List<Preset>
        {
            new Preset(Preset.Type.Room, 1, ExplorableType.SingleRoom),
            new Preset(Preset.Type.SemiHall, 2, ExplorableType.SemiHall),
            new Preset(Preset.Type.Hall, 3, ExplorableType.Hall)
        };

        private readonly List<HashSet<int>> neighbours = new List<HashSet<int>>();

        public int RoomsCount { get { return neighbours.Count; } }
        public int StartRoomId { get; private set; }

        public void Generate(Configuration configuration, int sizeX, int sizeY)
        {
            List<Pair<int, int>> outline = Singleton<ShellFormer>.Instance.Form(configuration, sizeX, sizeY);

            // -2 marks cells outside the outline, -1 free outline cells, other values the owner id.
            int[,] owners = new int[sizeX, sizeY];
            for (int x = 0; x < sizeX; x++)
                for (int y = 0; y < sizeY; y++)
                    owners[x, y] = -2;
            foreach (var cell in outline)
                owners[cell.X, cell.Y] = -1;

            Dictionary<Preset.Type, int> used = presets.ToDictionary(p => p.Kind, p => 0);
            // Row by row, so each free cell is tried as the corner of a shape reaching right and down.
            foreach (var cell in outline.OrderBy(c => c.Y).ThenBy(c => c.X))
            {
                if (owners[cell.X, cell.Y] != -1)
                    continue;

                var fitting = presets
                    .Where(p => used[p.Kind] < configuration.presetUsageLimitations[p.Kind] && Fits(owners, cell, p.Size))
                    .Select(p => new Pair<float, Preset>(configuration.presetUsageRates[p.Kind], p))
                    .ToList();
                // A single cell always fits, so it covers the cell even past the room limit.
                Preset preset = fitting.Count > 0 ? DropManager<Preset>.GenerateDrop(fitting) : presets[0];
                used[preset.Kind]++;

                int id = neighbours.Count;
                neighbours.Add(new HashSet<int>());
                for (int x = cell.X; x < cell.X + preset.Size; x++)
                    for (int y = cell.Y; y < cell.Y + preset.Size; y++)
                        owners[x, y] = id;

                // MapViewer offsets a shape from its cell with the least X and the greatest Y.
                OnMapObjectCreated(id, preset.MapType, new Pair<int, int>(cell.X, cell.Y + preset.Size - 1),
                    new Pair<int, int>(preset.Size, preset.Size));
            }

            StartRoomId = owners[outline[0].X, outline[0].Y];
            foreach (var cell in outline)
            {
                Join(owners, cell.X, cell.Y, cell.X + 1, cell.Y);
                Join(owners, cell.X, cell.Y, cell.X, cell.Y + 1);
            }

            OnAllMapObjectsCreated();
        }

        public IEnumerable<int> GetNeighbours(int roomId)
        {
            return neighbours[roomId];
        }

        /// <summary>
        /// The room the most moves away from the given one.
        /// </summary>
        public int GetFarthestRoom(int roomId)
        {
            var visited = new HashSet<int> { roomId };
            var queue = new Queue<int>();
            queue.Enqueue(roomId);
            int last = roomId;
            while (queue.Count > 0)
            {
                last = queue.Dequeue();
                foreach (int next in neighbours[last])
                    if (visited.Add(next))
                        queue.Enqueue(next);
            }
            return last;
        }

        private static bool Fits(int[,] owners, Pair<int, int> cell, int size)
        {
            for (int x = cell.X; x < cell.X + size; x++)
                for (int y = cell.Y; y < cell.Y + size; y++)
                    if (x >= owners.GetLength(0) || y >= owners.GetLength(1) || owners[x, y] != -1)
                        return false;
            return true;
        }

        private void Join(int[,] owners, int x, int y, int nextX, int nextY)
        {
            if (nextX >= owners.GetLength(0) || nextY >= owners.GetLength(1))
                return;
            int a = owners[x, y];
            int b = owners[nextX, nextY];
            if (b >= 0 && a != b)
            {
                neighbours[a].Add(b);
                neighbours[b].Add(a);
            }
        }
    }
}

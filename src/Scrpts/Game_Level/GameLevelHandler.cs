using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Scrpts.Game_Level
{
    /// <summary>
    /// Reads and writes levels, one JSON file a level under the persistent data path.
    /// </summary>
    public static class GameLevelHandler
    {
        /// <summary>
        /// Columns and rows of the scenes' grid, backpack and shop; a level never saved has rows of
        /// these sizes.
        /// </summary>
        public static readonly Vector2Int GridSize = new(8, 6);
        public static readonly Vector2Int InventorySize = new(6, 1);
        public static readonly Vector2Int ShopSize = new(6, 1);

        /// <summary>
        /// Returns the saved level, or an empty one with bronze, silver and gold at 10, 20 and 30.
        /// </summary>
        public static GameLevelData ReadData(int index)
        {
            string path = GetPath(index);
            if (File.Exists(path))
                return JsonConvert.DeserializeObject<GameLevelData>(File.ReadAllText(path));

            return new GameLevelData
            {
                gridData = new GameGridData { Rows = EmptyRows(GridSize) },
                inventoryData = new GameInventoryData { Rows = EmptyRows(InventorySize) },
                shopData = new GameShopData { Rows = EmptyRows(ShopSize) },
                properties = new GameLevelProperties
                {
                    pointsRequiredToBronzeTrophy = 10,
                    pointsRequiredToSilverTrophy = 20,
                    pointsRequiredToGoldenTrophy = 30
                }
            };
        }

        /// <summary>
        /// Writes datas[index]; an index of -1 (no level loaded) writes nothing.
        /// </summary>
        public static void SaveData(GameLevelData[] datas, int index)
        {
            if (index < 0 || datas[index] == null)
                return;

            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(GetPath(index), JsonConvert.SerializeObject(datas[index]));
        }

        private static string GetPath(int index) => Path.Combine(Application.persistentDataPath, $"level_{index}.json");

        private static RowData[] EmptyRows(Vector2Int size) =>
            Enumerable.Range(0, size.y).Select(_ => new RowData { Cells = Enumerable.Range(0, size.x).Select(_ => new CellData()).ToArray() }).ToArray();
    }
}

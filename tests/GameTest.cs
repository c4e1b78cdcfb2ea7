using System;
using System.IO;
using Example;
using Scrpts.Game_Level;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game at the main menu with its saves in a new temporary folder, and quits it after the test.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "laser-tests-" + Guid.NewGuid());
        protected readonly Session Game;

        protected GameTest()
        {
            Game = new Session(SaveFolder);
        }

        /// <summary>
        /// Types each command in turn; returns what the last one printed.
        /// </summary>
        protected string Run(params string[] commands)
        {
            string output = "";
            foreach (string command in commands)
                output = Game.Execute(command);
            return output;
        }

        /// <summary>
        /// The saved record of a cell of the level on screen.
        /// </summary>
        protected static CellData Cell(string container, int x, int y)
        {
            GameLevelData level = Scenes.Level.GameLevelDatas[Scenes.Level.GameLevelIndex];
            RowData[] rows = container == "grid" ? level.gridData.Rows : container == "backpack" ? level.inventoryData.Rows : level.shopData.Rows;
            return rows[y].Cells[x];
        }

        protected void Restart()
        {
            Run("quit");
            Game.Start();
        }

        public void Dispose()
        {
            if (!Game.HasQuit)
                Game.Execute("quit");
            if (Directory.Exists(SaveFolder))
                Directory.Delete(SaveFolder, true);
        }
    }
}

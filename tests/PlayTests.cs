/*
 * LevelTests covers level buttons, coloured by lock, completion and current level, and per-level
 * pieces that survive switching and a restart. PlayTests plays level 1: dragged pieces carry their
 * data, fixed pieces stay put, and a lit mirror's points unlock and complete levels reversibly.
 */
using Example;
using Newtonsoft.Json;
using Scrpts.Game_Level;
using Xunit;

namespace Tests
{
    public class LevelTests : GameTest
    {
        [Fact]
        public void LevelButtonsAreNumberedColouredAndLoadTheirLevel()
        {
            // In play, the current level is white and locked levels are red.
            Assert.Contains("levels: 1 white, 2 red, 3 red, 4 red, 5 red", Run("click new", "show"));

            Player.Instance.Data.UnlockedLevels.Add(1);
            Player.Instance.Data.CompletedLevels.Add(0);
            // Completed level 1 turns green, and unlocked level 2 loads as index 1.
            Assert.Contains("levels: 1 green, 2 white, 3 red, 4 red, 5 red", Run("click level 2", "show"));
            Assert.Equal(1, Scenes.Level.GameLevelIndex);
        }

        [Fact]
        public void LockedLevelIsRefusedInPlayAndAllowedInTheEditor()
        {
            Run("click new", "click level 3");
            // Level 3 is still locked, so the click keeps level 0.
            Assert.Equal(0, Scenes.Level.GameLevelIndex);

            // In the editor every level loads, and the buttons other than the current one are
            // yellow.
            Assert.Contains("levels: 1 yellow, 2 yellow, 3 white, 4 yellow, 5 yellow", Run("click leave", "click editor", "click level 3", "show"));
            Assert.Equal(2, Scenes.Level.GameLevelIndex);
        }

        [Fact]
        public void PiecesSurviveSwitchingLevelsAndARestart()
        {
            Run("click editor", "drag palette 1 0 grid 4 2", "drag palette 2 0 shop 1 0", "select shop 1 0", "click price+");

            // Pieces belong to their level: level 2 has none, and returning to level 1 shows the
            // mirror again.
            Assert.DoesNotContain("grid 4 2", Run("click level 2", "show"));
            Assert.Contains("grid 4 2: mirror", Run("click level 1", "show"));
            Assert.Equal(10, Cell("shop", 1, 0).StarObject.PointsPriceValue);

            Restart();
            Assert.Contains("grid 4 2: mirror", Run("click editor", "show"));
        }

        [Fact]
        public void LevelIsWrittenAndReadBackWhole()
        {
            Run("click editor", "drag palette 0 0 grid 0 2", "drag palette 1 0 backpack 1 0", "drag palette 2 0 shop 2 0",
                "select backpack 1 0", "click mode+", "wheel 1", "wheel 1", "click reward+", "click price+", "click gold+");
            string saved = JsonConvert.SerializeObject(Scenes.Level.GameLevelDatas[0]);

            Restart();
            // Level 0 as serialised before the restart must match what ReadData reads back from
            // the save afterwards.
            Assert.Equal(saved, JsonConvert.SerializeObject(GameLevelHandler.ReadData(0)));
        }
    }

    public class PlayTests : GameTest
    {
        /// <summary>
        /// Level 1 holds a fixed laser on the grid, facing right along row 2, and a mirror with
        /// reward 10 in the backpack; bronze and gold are both 10.
        /// </summary>
        public PlayTests()
        {
            Run("click editor", "drag palette 0 0 grid 0 2", "drag palette 1 0 backpack 0 0", "select backpack 0 0", "click reward+",
                "click gold-", "click gold-", "click leave", "click new");
        }

        [Fact]
        public void MovedPieceTakesItsDataAlong()
        {
            Run("drag backpack 0 0 grid 3 3");

            Assert.Equal(ObjectType.Mirror, Cell("grid", 3, 3).ObjectType);
            Assert.Equal(10, Cell("grid", 3, 3).MirrorObject.PointsReward);
            Assert.Equal(ObjectType.None, Cell("backpack", 0, 0).ObjectType);
        }

        [Fact]
        public void PieceDroppedOnAnOccupiedCellOrOffTheGridsGoesBack()
        {
            // Grid (0, 2) holds the laser and (30, 0) lies off every grid, so both drops return
            // the mirror to the backpack.
            Assert.Contains("backpack 0 0: mirror", Run("drag backpack 0 0 grid 0 2", "show"));
            Assert.Contains("backpack 0 0: mirror", Run("drag backpack 0 0 grid 30 0", "show"));
            Assert.Equal(ObjectType.Mirror, Cell("backpack", 0, 0).ObjectType);
        }

        [Fact]
        public void FixedPieceStaysPutAndUnturned()
        {
            // The fixed laser does not move to (1, 1), turn with the wheel or step with the
            // arrows, and the rotation panel stays empty.
            string show = Run("drag grid 0 2 grid 1 1", "wheel 1", "arrows 1 0", "show");

            Assert.Contains("grid 0 2: laser rotation 0 reward 0 price 0 editable False", show);
            Assert.Contains("Rotation: \n", show);
        }

        [Fact]
        public void LitMirrorScoresUnlocksAndCompletesReversibly()
        {
            // Grid (4, 2) is on the beam. Its 10 points meet bronze 10, which unlocks level 2, and
            // gold 10, which completes level 1.
            string show = Run("drag backpack 0 0 grid 4 2", "show");
            Assert.Contains("points: points: 10 required for: Gold 10 Silver 20 Bronze 10", show);
            Assert.Contains("levels: 1 white, 2 yellow, 3 red", show);
            Assert.Contains("unlocked [0, 1], completed [0]", show);

            // Moving the mirror off the beam takes back the points, the unlock and the completion.
            show = Run("drag grid 4 2 backpack 0 0", "show");
            Assert.Contains("points: points: 0 ", show);
            Assert.Contains("levels: 1 white, 2 red, 3 red", show);
            Assert.Contains("unlocked [0], completed []", show);
        }

        [Fact]
        public void LevelLoadedAgainScoresItsLitPiecesOnce()
        {
            Run("drag backpack 0 0 grid 4 2");
            Restart();

            // After a restart, the lit mirror counts 10, not 20, when the level loads again.
            Assert.Contains("points: points: 10 ", Run("click continue", "show"));
        }

        [Fact]
        public void BronzeUnlocksBeforeGoldCompletes()
        {
            // Gold rises to 20, so the 10 points reach only bronze.
            Run("click gold+");
            Assert.Contains("unlocked [0, 1], completed []", Run("drag backpack 0 0 grid 4 2", "show"));
        }
    }
}

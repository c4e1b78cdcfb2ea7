/*
 * Drives the level editor. Pieces dragged from the palette become fixed cells whose type,
 * rotation, reward and price go into the level data. The selection can be moved, turned by the
 * wheel in the current mode's step, or deleted.
 */
using Example;
using Scrpts.Game_Level;
using Xunit;

namespace Tests
{
    public class EditorTests : GameTest
    {
        public EditorTests()
        {
            Run("click editor");
        }

        [Fact]
        public void PaletteSpawnerPlacesFixedPieceAndLeavesASpawner()
        {
            // The palette keeps its spawner, and the spawned mirror is fixed (editable False) with
            // all its values at zero.
            string show = Run("drag palette 1 0 grid 4 2", "show");

            Assert.Contains("grid 4 2: mirror rotation 0 reward 0 price 0 editable False", show);
            Assert.Contains("palette 1 0: mirror", show);
            Assert.Equal(ObjectType.Mirror, Cell("grid", 4, 2).ObjectType);
        }

        [Fact]
        public void SpawnerDroppedOffTheGridsIsRemoved()
        {
            string show = Run("drag palette 1 0 grid 20 20", "show");

            Assert.DoesNotContain("grid ", show);
            // Exactly one palette 1 0 line remains, so the spawned piece is gone rather than left
            // on the palette.
            Assert.Single(show.Split('\n'), line => line.StartsWith("palette 1 0"));
        }

        [Fact]
        public void PagesCycleWithWrapAroundBothWays()
        {
            // From page 1, page- wraps to page 2, the last, and both page texts change together.
            Assert.Contains("page: System Page 2\npage: Renderer Page 2", Run("click page-", "show"));
            Assert.Contains("page: System Page 1\npage: Renderer Page 1", Run("click page+", "show"));
            Assert.Contains("page: System Page 2\npage: Renderer Page 2", Run("click page+", "show"));
        }

        [Fact]
        public void ArrowsMoveTheSelectionOneCellAndItsDataFollows()
        {
            Run("drag palette 1 0 grid 4 2", "select grid 4 2", "arrows 1 0");

            Assert.Contains("grid 5 2: mirror", Run("show"));
            Assert.Equal(ObjectType.None, Cell("grid", 4, 2).ObjectType);
            Assert.Equal(ObjectType.Mirror, Cell("grid", 5, 2).ObjectType);
        }

        [Fact]
        public void ModesWrapAndSetTheStep()
        {
            Run("drag palette 1 0 grid 4 2", "select grid 4 2");

            Assert.Contains("Rotation: 45", Run("click mode-", "show"));
            Assert.Contains("Rotation: 0", Run("click mode+", "show"));
            Assert.Contains("rotation 0 ", Run("wheel 1", "show"));
            // Two mode+ presses from the zero step give a step of 22.5, so wheel -1 takes 0 to
            // -22.5, which wraps to 337.5.
            Assert.Contains("rotation 337.5 ", Run("click mode+", "click mode+", "wheel -1", "show"));
        }

        /// <summary>
        /// Full steps go 26.57 twice, then 18.43 twice, reaching 90. The half mode halves them:
        /// 13.28 twice, then 9.22 twice, reaching 45.
        /// </summary>
        [Theory]
        [InlineData("mode+", "13.28 ", "26.56 ", "35.78 ", "45 ")]
        [InlineData("mode-", "26.57 ", "53.14 ", "71.57 ", "90 ")]
        public void HalfAndFullAtanStepsAlternateInPairs(string mode, params string[] rotations)
        {
            Run("drag palette 1 0 grid 4 2", "select grid 4 2", "click " + mode);
            // The full mode is a second mode- press away, past the 45 step that the first press
            // selects.
            if (mode == "mode-")
                Run("click mode-");

            foreach (string rotation in rotations)
                Assert.Contains("grid 4 2: mirror rotation " + rotation, Run("wheel 1", "show"));
        }

        [Fact]
        public void StarsNeverRotate()
        {
            Assert.Contains("grid 4 2: star rotation 0 ", Run("drag palette 2 0 grid 4 2", "select grid 4 2", "click mode-", "wheel 1", "show"));
        }

        [Fact]
        public void DeleteRemovesTheSelectionAndItsData()
        {
            Run("drag palette 1 0 grid 4 2", "select grid 4 2", "click delete");

            Assert.DoesNotContain("grid 4 2", Run("show"));
            Assert.Equal(ObjectType.None, Cell("grid", 4, 2).ObjectType);
        }

        [Fact]
        public void RewardAndPriceMoveByTenAndNeverBelowZero()
        {
            Run("drag palette 1 0 grid 4 2", "select grid 4 2");

            Assert.Contains("reward 10 price 10 ", Run("click reward+", "click price+", "show"));
            // Starting from 10, two presses of 10 would give -10, but both values stop at 0.
            Assert.Contains("reward 0 price 0 ", Run("click reward-", "click reward-", "click price-", "click price-", "show"));
            Assert.Contains("Reward: 0\n", Run("show"));
        }

        [Fact]
        public void TrophyRequirementsNeverFallBelowOne()
        {
            string show = Run("click gold-", "click gold-", "click gold-", "click silver+", "click bronze-", "show");

            // Gold starts at 30, and three presses give 20, then 10, then it stays at 10 because 0
            // would be below one. Bronze likewise stays at 10, and silver rises to 30 with no
            // check against gold.
            Assert.Contains("RequiredForGoldTrophy: 10\nRequiredForSilverTrophy: 30\nRequiredForBronzeTrophy: 10", show);
        }

        [Fact]
        public void PointsTextFollowsTheRequirements()
        {
            Assert.Contains("points: points: 0 required for: Gold 40 Silver 20 Bronze 10", Run("click gold+", "show"));
        }

        [Fact]
        public void LeaveReturnsToTheMenu()
        {
            Assert.Contains("scene 0", Run("click leave", "show"));
        }
    }
}

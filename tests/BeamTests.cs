/*
 * Traces the beam of a fixed laser at grid (0, 2), which stands at (1000, 928). Mirrors bend the
 * beam and laser bodies stop it. A star on the beam scores only while the beam keeps the level's
 * colour.
 */
using Example;
using Scrpts.Game_Level;
using Scrpts.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The grid's cell (x, y) stands at (1000 + 36x, 1000 - 36y); a beam runs 1000 units in all, its reflections included.
    /// </summary>
    public class BeamTests : GameTest
    {
        public BeamTests()
        {
            Run("click editor", "drag palette 0 0 grid 0 2");
        }

        [Fact]
        public void BeamIsTracedAgainWhenAMirrorTurnsOrIsDeleted()
        {
            // With nothing in the way, the beam runs its full 1000 units along row 2.
            Assert.Contains("beam: (1000, 928) -> (2000, 928)\n", Run("show"));

            // The mirror stands at (1144, 928) and is turned one 45 step, so the beam rises for
            // the remaining 1000 - 144 = 856 units, to y 928 - 856 = 72.
            Run("drag palette 1 0 grid 4 2", "select grid 4 2", "click mode-", "wheel 1");
            Assert.Contains("beam: (1000, 928) -> (1144, 928) -> (1144, 72)\n", Run("show"));

            Assert.Contains("beam: (1000, 928) -> (2000, 928)\n", Run("click delete", "show"));
        }

        [Fact]
        public void OwnBodyStopsTheBeamOnlyAfterAReflection()
        {
            // The unturned mirror sends the beam back. The laser's own box, which the first
            // segment starts inside, stops it only on the way back, at x 1010.
            Assert.Contains("beam: (1000, 928) -> (1144, 928) -> (1010, 928)\n", Run("drag palette 1 0 grid 4 2", "show"));
        }

        [Fact]
        public void AnotherLasersBodyStopsTheBeam()
        {
            // A second laser centred at x 1144 stops the beam at 1134, 10 units short, the same
            // half width seen at 1010.
            Assert.Contains("beam: (1000, 928) -> (1134, 928)\n", Run("drag palette 0 0 grid 4 2", "show"));
        }
    }

    public class StarTests : GameTest
    {
        /// <summary>
        /// A laser on the grid and a star with reward 10 in the backpack, then the play scene.
        /// </summary>
        public StarTests()
        {
            Run("click editor", "drag palette 0 0 grid 0 2", "drag palette 2 0 backpack 0 0", "select backpack 0 0", "click reward+", "click leave", "click new");
        }

        [Fact]
        public void StarScoresOnlyForABeamInTheLevelColour()
        {
            string show = Run("drag backpack 0 0 grid 3 2", "show");
            Assert.Contains("points: points: 10 ", show);
            Assert.Contains("levels: 1 white, 2 yellow, 3 red", show);
            Assert.Contains("points: points: 0 ", Run("arrows 0 1", "show"));

            // The laser's first child holds the LineRenderer read here. Once it is recoloured
            // green, the star no longer scores when it is moved back onto row 2.
            Session.PieceAt(Scenes.Containers["grid"], 0, 2).transform.GetChild(0).GetComponent<LineRenderer>().material.color = Color.green;
            show = Run("arrows 0 -1", "show");
            Assert.Contains("grid 3 2: star", show);
            Assert.Contains("points: points: 0 ", show);
        }

        [Fact]
        public void StarHiddenAndShownAgainStillSavesItsMoves()
        {
            GameObject system = Session.PieceAt(Scenes.Containers["backpack"], 0, 0).transform.GetChild(0).gameObject;
            system.SetActive(false);
            system.SetActive(true);
            Run("drag backpack 0 0 grid 3 3");

            Assert.Equal(ObjectType.Star, Cell("grid", 3, 3).ObjectType);
            Assert.Equal(ObjectType.None, Cell("backpack", 0, 0).ObjectType);
        }

        [Fact]
        public void DeletingALitStarKeepsTheBeam()
        {
            string show = Run("drag backpack 0 0 grid 3 2", "click delete", "show");

            Assert.DoesNotContain("grid 3 2", show);
            Assert.Contains("points: points: 0 ", show);
            Assert.Contains("beam: (1000, 928) -> (2000, 928)\n", show);
        }
    }
}

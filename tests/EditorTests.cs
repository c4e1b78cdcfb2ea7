using Xunit;

namespace Tests
{
    public class EditorTests : GameTest
    {
        [Fact]
        public void PaletteSpawnerPlacesFixedPieceAndStays()
        {
            string show = Run("click editor", "drag palette 1 0 grid 4 2", "show");

            Assert.Contains("grid 4 2: mirror rotation 0 reward 0 price 0 editable False", show);
            Assert.Contains("palette 1 0: mirror", show);
        }
    }
}

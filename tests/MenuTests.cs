/*
 * Checks the main menu: level progress across continue, new game, exit and restart; one panel at a
 * time, which holds back scene changes until escape closes it; input forwarded by a single
 * manager; and the dropdown sample.
 */
using Example;
using Scrpts.Game_Level;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        [Fact]
        public void NewGameContinueAndExitKeepProgress()
        {
            Player.Instance.Data.LastLevel = 1;
            Player.Instance.Data.UnlockedLevels.Add(1);

            Assert.Contains("scene 1", Run("click continue", "show"));
            Assert.Equal(1, Scenes.Level.GameLevelIndex);

            Run("click leave", "click new");
            Assert.Equal(0, Scenes.Level.GameLevelIndex);
            Assert.Equal(0, Player.Instance.Data.LastLevel);

            Run("click leave", "click exit");
            Assert.True(Game.HasQuit);
            // The unlocked levels set in memory before exit come back from the save on start.
            Game.Start();
            Assert.Equal(new[] { 0, 1 }, Player.Instance.Data.UnlockedLevels);
        }

        [Fact]
        public void OnePanelAtATimeEscapeClosesItAndScenesWaitForIt()
        {
            Assert.Contains("panel: closed", Run("key escape", "show"));

            var other = new GameObject("Other Panel");
            other.SetActive(false);
            Run("click panel");
            // With the menu panel open, opening another panel is refused, so that panel stays
            // inactive.
            Scenes.Panel.transform.parent.GetComponent<MenuUIController>().OpenPanel(other);
            Assert.False(other.activeSelf);

            // While a panel is open, the editor button keeps scene 0; after escape it loads scene
            // 2.
            Assert.Contains("scene 0", Run("click editor", "show"));
            Assert.Contains("panel: closed", Run("key escape", "show"));
            Assert.Contains("scene 2", Run("click editor", "show"));
        }

        [Fact]
        public void InputIsForwardedByOneInstanceWithTheWheelReducedToItsSign()
        {
            int wheel = 99, escapes = 0;
            Vector2 arrows = default;
            InputManager.MouseWheelDelegate onWheel = value => wheel = value;
            InputManager.ArrowsDelegate onArrows = value => arrows = value;
            InputManager.EscapeDelegate onEscape = () => escapes++;
            InputManager.OnMouseWheel += onWheel;
            InputManager.OnArrows += onArrows;
            InputManager.OnEscape += onEscape;
            try
            {
                // Wheel values reach listeners as their sign: -120 gives -1, 0 stays 0 and 3 gives
                // 1.
                Run("wheel -120");
                Assert.Equal(-1, wheel);
                Run("wheel 0");
                Assert.Equal(0, wheel);
                Run("wheel 3");
                Assert.Equal(1, wheel);
                Run("arrows 1 0");
                Assert.Equal(new Vector2(1, 0), arrows);

                InputManager first = InputManager.Instance;
                // Leaving and re-entering scenes keeps the first InputManager, and one escape
                // reaches the listener once.
                Run("click editor", "click leave", "key escape");
                Assert.Same(first, InputManager.Instance);
                Assert.Equal(1, escapes);
            }
            finally
            {
                // The events are static, so the handlers are removed even when an assert fails,
                // which keeps them out of later tests.
                InputManager.OnMouseWheel -= onWheel;
                InputManager.OnArrows -= onArrows;
                InputManager.OnEscape -= onEscape;
            }
        }

        [Fact]
        public void DropdownSampleShowsTheValuesOrAsksForASelection()
        {
            Assert.Contains("sample: Error: Please make a selection", Run("click sample", "show"));
            Assert.Contains("sample: Selected values: 2 - 1", Run("choose plain 2", "choose placeholder 1", "click sample", "show"));
        }
    }
}

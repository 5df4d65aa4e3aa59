/*
 * Drives the menus through a TestGame, one step or button press at a time, then checks which
 * screens show, their states, their texts and the popup text. Each test builds its own game in a
 * using block, so the game is disposed at the end, and most start from ToMainMenu or ChooseGame.
 * Main menu entries are reached by counting Down moves from the first entry: 0 opens ChooseGame, 1
 * the instructions, 2 the credits, 3 the purchase popup and 4 exits.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Cowbots.Tests
{
    /// <summary>
    /// The Game collection disables parallelization, so these tests do not run alongside the other
    /// test classes that share Game1's static fields and Guide.IsTrialMode.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        [Fact]
        public void LogoHandsOnToSplashThenStartOnAnyPadOpensTheMainMenu()
        {
            using (TestGame game = new TestGame())
            {
                // After 60 steps the logo is up, and 640 more reach the splash with the menu scene
                // already active behind it.
                game.Step(60);
                Assert.NotEqual(ScreenState.Hidden, game.Screen(Screens.Logo).ScreenState);
                game.Step(640);
                Assert.True(game.Shows(Screens.Splash));
                Assert.Equal("Cowbots", game.Screen(Screens.Splash).InteractiveTexts[1].Text);
                Assert.Equal(ScreenState.Active, game.Screen(Screens.MenuScene).ScreenState);

                // The manager records the pad that pressed Start, and (int)PlayerIndex.Two is 1.
                game.Press(Buttons.Start, PlayerIndex.Two);
                Assert.True(game.Shows(Screens.MainMenu));
                Assert.Equal(1, Game1.screenManager.playerIndex);
                Assert.True(Game1.menuMusic.IsPlaying);
            }
        }

        [Fact]
        public void MainMenuSelectionWrapsAndPlayGameOpensChooseGame()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                Screen menu = game.Screen(Screens.MainMenu);
                // DPadUp from the first entry wraps to the last, index 4, so the menu starts with
                // five entries; two Down moves then go 4, 0, 1.
                game.Down(1, Buttons.DPadUp);
                Assert.True(menu.InteractiveTexts[4].Selected);
                Assert.False(menu.InteractiveTexts[0].Selected);
                game.Down(2);
                Assert.True(menu.InteractiveTexts[1].Selected);

                // Up from entry 1 returns to entry 0, which opens ChooseGame; B backs out of it.
                game.Down(1, Buttons.DPadUp);
                game.Press(Buttons.A);
                Assert.True(game.Shows(Screens.ChooseGame));
                game.Press(Buttons.B);
                Assert.True(game.Shows(Screens.MainMenu));
            }
        }

        [Fact]
        public void InstructionsStepFromAToFThenBackToTheMainMenu()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.Down(1);
                game.Press(Buttons.A);
                // The loop increments the Screens enum, so InstructionsA to InstructionsF must be
                // consecutive values in page order; A on the last page returns to the menu.
                for (Screens page = Screens.InstructionsA; page <= Screens.InstructionsF; page++)
                {
                    Assert.True(game.Shows(page));
                    game.Press(Buttons.A);
                }
                Assert.True(game.Shows(Screens.MainMenu));
            }
        }

        [Fact]
        public void CreditsReturnToTheMainMenuOnB()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.Down(2);
                game.Press(Buttons.A);
                Assert.True(game.Shows(Screens.Credits));
                Assert.Equal("Alex Morel", game.Screen(Screens.Credits).InteractiveTexts[1].Text);
                game.Press(Buttons.B);
                Assert.True(game.Shows(Screens.MainMenu));
            }
        }

        [Fact]
        public void PurchaseNeedsASignedInPlayerAndLeavesTheMenuOnceBought()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                // Nothing in the stub adds to Gamer.SignedInGamers, so nobody is signed in and
                // Purchase gives the popup, pausing the menu beneath it until A closes it.
                game.Down(3);
                game.Press(Buttons.A);
                Assert.Equal("Must be signed in to purchase.", game.PopUpText());
                Assert.Equal(ScreenState.Paused, game.Screen(Screens.MainMenu).ScreenState);
                game.Press(Buttons.A);
                Assert.Null(game.PopUpText());
                Assert.True(game.Shows(Screens.MainMenu));

                // One step after leaving trial mode, the menu drops from five entries to four and
                // loses "Purchase".
                Guide.IsTrialMode = false;
                game.Step();
                Assert.Equal(4, game.Screen(Screens.MainMenu).InteractiveTexts.Count);
                Assert.DoesNotContain(game.Screen(Screens.MainMenu).InteractiveTexts, text => text.Text == "Purchase");
            }
        }

        [Fact]
        public void ExitClosesTheGame()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                // Up wraps to the last entry, Exit, and Exited is checked after one more frame.
                game.Down(1, Buttons.DPadUp);
                game.Press(Buttons.A, PlayerIndex.One, 2);
                game.RunOneFrame();
                Assert.True(game.Exited);
            }
        }

        [Fact]
        public void TrialModeLocksRailroadAndBattle()
        {
            using (TestGame game = new TestGame())
            {
                // The stub's Guide.IsTrialMode starts true, so this locked game type shows the
                // popup instead of ChooseCPU.
                game.ChooseGame(0);
                Assert.Equal("Not available in trial mode.", game.PopUpText());
                Assert.False(game.Shows(Screens.ChooseCPU));
                game.Press(Buttons.A);
                // After A dismisses the popup, the entry two moves further down is locked too, and
                // ChooseCPU stays hidden.
                game.Down(2);
                game.Press(Buttons.A);
                Assert.Equal("Not available in trial mode.", game.PopUpText());
                Assert.True(game.Screen(Screens.ChooseCPU).ScreenState == ScreenState.Hidden);
            }
        }
    }
}

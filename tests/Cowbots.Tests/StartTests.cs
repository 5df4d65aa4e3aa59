using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Cowbots.Tests
{
    public class StartTests
    {
        [Fact]
        public void LogoHandsOnToSplashThenStartOpensTheMainMenu()
        {
            using (TestGame game = new TestGame())
            {
                game.Step(60);
                Assert.NotEqual(ScreenState.Hidden, game.Screen(Screens.Logo).ScreenState);
                game.Step(640);
                Assert.True(game.Shows(Screens.Splash));
                Assert.Equal(ScreenState.Active, game.Screen(Screens.MenuScene).ScreenState);
                game.Press(Buttons.Start, Microsoft.Xna.Framework.PlayerIndex.Two);
                Assert.True(game.Shows(Screens.MainMenu));
                Assert.Equal(1, Game1.screenManager.playerIndex);
                Assert.True(Game1.menuMusic.IsPlaying);
            }
        }
    }
}

/*
 * Title screen showing the game title and a Press Start prompt over a full-viewport background.
 * Start on any of the four pads fades to the main menu and stores that pad's index in
 * screenManager.playerIndex, which other screens such as Credits read for input.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Cowbots
{
    class Splash : Screen
    {
        //Constructor//
        public Splash(Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/Splash/Background"), Vector2.Zero, 0.91f))
        {
            //Menu//
            interactiveTexts.Add(new InteractiveText("Press Start",
                Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.75f),
                0.95f, 100, true,
                0.8f));
            // Only the prompt is marked Selected and given this screen; the title text gets
            // neither.
            interactiveTexts[0].Selected = true;
            interactiveTexts[0].Screen = this;

            interactiveTexts.Add(new InteractiveText("Cowbots",
                Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.45f),
                0.95f, -1, true,
                1.5f));

            background.Bounds = new Rectangle(0, 0, viewport.Width, viewport.Height);
        }

        //Methods//
        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            // Each pad is checked for a released-to-pressed Start; if two pads press on the same
            // frame, both trigger the change and the last one checked becomes playerIndex.
            if (screenState == ScreenState.Active)
                for (int i = 0; i < 4; i++)
                    if (gamePadStates[i].Buttons.Start == ButtonState.Pressed && previousGamePadStates[i].Buttons.Start == ButtonState.Released)
                    {
                        Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.MainMenu], Transition.Fade, Transition.Fade, 50, 50);
                        Game1.screenManager.playerIndex = i;
                        Game1.soundBank.PlayCue("YesSound");
                    }
            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }
    }
}

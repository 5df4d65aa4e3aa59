/*
 * Shows the end-of-game screen. When shown, it picks a win or loss background from the game
 * manager's gameWon flag and stops the game music. While the screen is active, a fresh A press by
 * the controlling player fades back to the main menu, brings up the menu scene, hides the empty
 * screen and sets the second player back to -1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Cowbots
{
    class GameEnd : Screen
    {
        Texture2D gameOver, youWon;

        /// <summary>
        /// The base starts with the game-over picture, but Show sets the background texture again
        /// every time it runs.
        /// </summary>
        public GameEnd(Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/GameEnd/GameOver"), Vector2.Zero, 0.95f, 255))
        {
            // The single "Return" option sits horizontally centred, at half the bottom edge of the
            // title-safe area, and is marked selected at once because there is nothing else to
            // choose.
            interactiveTexts.Add(new InteractiveText("Return", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"), new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.5f), 0.96f, Color.White, true, 0.6f, new Color(120, 120, 120)));
            interactiveTexts[0].Selected = true;

            gameOver = Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/GameEnd/GameOver");
            youWon = Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/GameEnd/YouWon");

            background.Bounds = viewport.Bounds;
            selectedIndex = 0;
        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                // Edge test: A must be down in this state and up in the previous one, so holding
                // the button fires this block only once rather than every frame.
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released)
                {
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.MainMenu], Transition.FadeToBlack, Transition.FadeToBlack, 100, 100);
                    Game1.screenManager.screens[(int)Screens.MenuScene].Show(Transition.Fade, 100);
                    Game1.screenManager.screens[(int)Screens.EmptyScreen].Hide(Transition.Fade, 1);
                    Game1.screenManager.secondPlayer = -1;

                    // Play sound
                    Game1.soundBank.PlayCue("YesSound");
                }
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
        }

        public override void Show(Transition transition, int time)
        {
            // The flag is read when the screen is shown, so gameWon must already be set before
            // Show is called.
            if (Game1.gameManager.gameWon)
                background.Texture = youWon;
            else
                background.Texture = gameOver;

            Game1.gameMusic.Stop(AudioStopOptions.Immediate);

            base.Show(transition, time);
        }
    }
}

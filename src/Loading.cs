/*
 * Loading screen that starts the game manager's Load for the current game type once per activation
 * and draws a bar that fills as loadingProgress nears loadingSteps. When the two are equal it
 * fades to the empty in-game screen and sets the game state to Playing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Cowbots
{
    class Loading : Screen
    {
        //Fields//
        bool active;

        //Constructor//
        public Loading(Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/Loading/Background"), Vector2.Zero, 0.8f))
        {
            background.Bounds = viewport.Bounds;

            pictures.Add(new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/Loading/LoadingBackBar"), Vector2.Zero, 0.9f));
            // x is halfway between the safe area's left edge and its centre, and the width is half
            // the safe area, so the back bar is centered: left 0 and width 800 give x 200 and
            // width 400.
            pictures[0].Bounds = new Rectangle((viewport.TitleSafeArea.Left + viewport.TitleSafeArea.Center.X) / 2, (int)(viewport.TitleSafeArea.Bottom * 0.7f),
                viewport.TitleSafeArea.Width / 2, pictures[0].Texture.Height);
            pictures.Add(new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/Loading/LoadingBar"), Vector2.Zero, 0.95f));
        }

        //Methods//
        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                // active is cleared whenever the screen is not active, so Load runs again the next
                // time this screen becomes active.
                if (!active)
                {
                    active = true;
                    Game1.gameManager.Load(Game1.gameType);
                }

                // The fill bar sits 2 pixels in from each side of the back bar: with 3 of 6 steps
                // done and a 400-pixel back bar, its width is 0.5 × 396 = 198.
                pictures[1].Bounds = new Rectangle(pictures[0].Bounds.X + 2, pictures[0].Bounds.Y,
                (int)(((float)Game1.gameManager.loadingProgress / (float)Game1.gameManager.loadingSteps) * (pictures[0].Bounds.Width - 4)), pictures[0].Bounds.Height);
                if (Game1.gameManager.loadingProgress == Game1.gameManager.loadingSteps) { Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.EmptyScreen], Transition.FadeToBlack, Transition.FadeToBlack, 100, 100); Game1.gameManager.gameState = GameState.Playing; }
            }
            else active = false;


            // Collapsing the fill bar while hidden makes the next showing start from an empty bar.
            if (screenState == ScreenState.Hidden) pictures[1].Bounds = new Rectangle(pictures[1].Bounds.X, pictures[1].Bounds.Y, 0, pictures[1].Bounds.Height);

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }
    }
}

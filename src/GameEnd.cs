namespace Cowbots
{
    class GameEnd : Screen
    {
        Microsoft.Xna.Framework.Graphics.Texture2D gameOver, youWon;

        public GameEnd(Microsoft.Xna.Framework.Graphics.Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/GameEnd/GameOver"), Microsoft.Xna.Framework.Vector2.Zero, 0.95f, 255))
        {
            interactiveTexts.Add(new InteractiveText("Return", Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.SpriteFont>("Fonts/Ghosttown"), new Microsoft.Xna.Framework.Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.5f), 0.96f, Microsoft.Xna.Framework.Color.White, true, 0.6f, new Microsoft.Xna.Framework.Color(120, 120, 120)));
            interactiveTexts[0].Selected = true;

            gameOver = Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/GameEnd/GameOver");
            youWon = Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/GameEnd/YouWon");

            background.Bounds = viewport.Bounds;
            selectedIndex = 0;
        }

        public override void Update(Microsoft.Xna.Framework.Input.GamePadState[] gamePadStates, Microsoft.Xna.Framework.Input.GamePadState[] previousGamePadStates, Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Released)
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

        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
        }

        public override void Show(Transition transition, int time)
        {
            if (Game1.gameManager.gameWon)
                background.Texture = youWon;
            else
                background.Texture = gameOver;

            Game1.gameMusic.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);

            base.Show(transition, time);
        }
    }
}

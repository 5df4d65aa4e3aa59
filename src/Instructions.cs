namespace Cowbots
{
    class InstructionsA : Screen
    {
        public InstructionsA(Microsoft.Xna.Framework.Graphics.Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/Instructions/Instructions_01"), Microsoft.Xna.Framework.Vector2.Zero, 0.8f, 255))
        {
            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Microsoft.Xna.Framework.Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom - 20), 0.81f, 60, true));
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;
            background.Bounds = viewport.Bounds;
        }

        public override void Update(Microsoft.Xna.Framework.Input.GamePadState[] gamePadStates, Microsoft.Xna.Framework.Input.GamePadState[] previousGamePadStates, Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.InstructionsB], Transition.FadeToBlack, Transition.FadeToBlack, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                    // Play sound
                    Game1.soundBank.PlayCue("YesSound");
                }
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }
    }

    class InstructionsB : Screen
    {
        public InstructionsB(Microsoft.Xna.Framework.Graphics.Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/Instructions/Instructions_02"), Microsoft.Xna.Framework.Vector2.Zero, 0.8f, 255))
        {
            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Microsoft.Xna.Framework.Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom - 20), 0.81f, 60, true));
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;
            background.Bounds = viewport.Bounds;
        }

        public override void Update(Microsoft.Xna.Framework.Input.GamePadState[] gamePadStates, Microsoft.Xna.Framework.Input.GamePadState[] previousGamePadStates, Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.InstructionsC], Transition.FadeToBlack, Transition.FadeToBlack, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                    // Play sound
                    Game1.soundBank.PlayCue("YesSound");
                }
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }
    }

    class InstructionsC : Screen
    {
        public InstructionsC(Microsoft.Xna.Framework.Graphics.Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/Instructions/Instructions_03"), Microsoft.Xna.Framework.Vector2.Zero, 0.8f, 255))
        {
            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Microsoft.Xna.Framework.Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom - 20), 0.81f, 60, true));
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;
            background.Bounds = viewport.Bounds;
        }

        public override void Update(Microsoft.Xna.Framework.Input.GamePadState[] gamePadStates, Microsoft.Xna.Framework.Input.GamePadState[] previousGamePadStates, Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.InstructionsD], Transition.FadeToBlack, Transition.FadeToBlack, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                    // Play sound
                    Game1.soundBank.PlayCue("YesSound");
                }
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        public override void Show(Transition transition, int time)
        {
            background.Opacity = 255;
            
            base.Show(transition, time);
        }
    }

    class InstructionsD : Screen
    {
        public InstructionsD(Microsoft.Xna.Framework.Graphics.Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/Instructions/Instructions_04"), Microsoft.Xna.Framework.Vector2.Zero, 0.8f, 255))
        {
            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Microsoft.Xna.Framework.Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom - 20), 0.81f, 60, true));
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;
            background.Bounds = viewport.Bounds;
        }

        public override void Update(Microsoft.Xna.Framework.Input.GamePadState[] gamePadStates, Microsoft.Xna.Framework.Input.GamePadState[] previousGamePadStates, Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.InstructionsE], Transition.FadeToBlack, Transition.FadeToBlack, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                    // Play sound
                    Game1.soundBank.PlayCue("YesSound");
                }
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        public override void Show(Transition transition, int time)
        {
            background.Opacity = 255;

            base.Show(transition, time);
        }
    }

    class InstructionsE : Screen
    {
        public InstructionsE(Microsoft.Xna.Framework.Graphics.Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/Instructions/Instructions_05"), Microsoft.Xna.Framework.Vector2.Zero, 0.8f, 255))
        {
            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Microsoft.Xna.Framework.Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom - 20), 0.81f, 60, true));
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;
            background.Bounds = viewport.Bounds;
        }

        public override void Update(Microsoft.Xna.Framework.Input.GamePadState[] gamePadStates, Microsoft.Xna.Framework.Input.GamePadState[] previousGamePadStates, Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.InstructionsF], Transition.FadeToBlack, Transition.FadeToBlack, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                    // Play sound
                    Game1.soundBank.PlayCue("YesSound");
                }
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        public override void Show(Transition transition, int time)
        {
            background.Opacity = 255;

            base.Show(transition, time);
        }
    }

    class InstructionsF : Screen
    {
        public InstructionsF(Microsoft.Xna.Framework.Graphics.Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/Instructions/Instructions_06"), Microsoft.Xna.Framework.Vector2.Zero, 0.8f, 255))
        {
            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Microsoft.Xna.Framework.Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom - 20), 0.81f, 60, true));
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;
            background.Bounds = viewport.Bounds;
        }

        public override void Update(Microsoft.Xna.Framework.Input.GamePadState[] gamePadStates, Microsoft.Xna.Framework.Input.GamePadState[] previousGamePadStates, Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Released)
                {
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.MainMenu], Transition.Fade, Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                    // Play sound
                    Game1.soundBank.PlayCue("YesSound");
                }
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        public override void Show(Transition transition, int time)
        {
            background.Opacity = 255;

            base.Show(transition, time);
        }
    }
}

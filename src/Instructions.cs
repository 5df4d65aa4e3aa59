/*
 * Six instruction pages, InstructionsA to InstructionsF, that the player steps through one at a
 * time with the A button. Each page shows a full-viewport background image with an A_Continue
 * prompt. On a fresh A press while active, each page plays a confirmation cue and hands off to the
 * next page through the screen manager, fading to black on both sides. The last page returns to
 * the main menu with a plain fade instead. Pages C to F also reset their background to full
 * opacity whenever they are shown.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Cowbots
{
    /// <summary>
    /// First page: it shows Instructions_01 and passes control to InstructionsB.
    /// </summary>
    class InstructionsA : Screen
    {
        public InstructionsA(Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/Instructions/Instructions_01"), Vector2.Zero, 0.8f, 255))
        {
            // The prompt is centred on the title-safe area, 20 pixels above its bottom edge, at
            // depth 0.81 against the background's 0.8. Every page repeats this exact setup.
            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom - 20), 0.81f, 60, true));
            // The prompt is selected at once and tied to this screen, since it is the page's only
            // interactive element.
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;
            // Stretches the background over the whole viewport, not just the title-safe area.
            background.Bounds = viewport.Bounds;
        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                // A must be down now and up in the previous state, so one press advances exactly
                // one page even if the button is held.
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released)
                {
                    // Leaves this page for InstructionsB, fading to black out and in over the
                    // inherited CHANGE_SCREEN_TIME for each side.
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.InstructionsB], Transition.FadeToBlack, Transition.FadeToBlack, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                    // Play sound
                    Game1.soundBank.PlayCue("YesSound");
                }
            }

            // The base update runs on every call, whether or not the screen is active or A was
            // pressed.
            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }
    }

    /// <summary>
    /// Second page: Instructions_02, with the same prompt and input handling as InstructionsA.
    /// </summary>
    class InstructionsB : Screen
    {
        public InstructionsB(Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/Instructions/Instructions_02"), Vector2.Zero, 0.8f, 255))
        {
            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom - 20), 0.81f, 60, true));
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;
            background.Bounds = viewport.Bounds;
        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                // Same single-press edge test as on the first page.
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released)
                {
                    // Next stop is InstructionsC.
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.InstructionsC], Transition.FadeToBlack, Transition.FadeToBlack, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                    // Play sound
                    Game1.soundBank.PlayCue("YesSound");
                }
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }
    }

    /// <summary>
    /// Third page: Instructions_03, leading to InstructionsD. From here on, each page also
    /// overrides Show.
    /// </summary>
    class InstructionsC : Screen
    {
        public InstructionsC(Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/Instructions/Instructions_03"), Vector2.Zero, 0.8f, 255))
        {
            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom - 20), 0.81f, 60, true));
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;
            background.Bounds = viewport.Bounds;
        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released)
                {
                    // Goes on to InstructionsD with the same fade-to-black pair.
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.InstructionsD], Transition.FadeToBlack, Transition.FadeToBlack, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                    // Play sound
                    Game1.soundBank.PlayCue("YesSound");
                }
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        public override void Show(Transition transition, int time)
        {
            // Puts the background back at full opacity (255) before the base Show starts the
            // incoming transition, so the page never begins from a lower opacity it was left at.
            // InstructionsA and InstructionsB do not do this.
            background.Opacity = 255;
            
            base.Show(transition, time);
        }
    }

    /// <summary>
    /// Fourth page: Instructions_04, leading to InstructionsE.
    /// </summary>
    class InstructionsD : Screen
    {
        public InstructionsD(Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/Instructions/Instructions_04"), Vector2.Zero, 0.8f, 255))
        {
            // Same prompt as on every other page; only the background image path differs between
            // the pages.
            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom - 20), 0.81f, 60, true));
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;
            background.Bounds = viewport.Bounds;
        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released)
                {
                    // Goes on to InstructionsE.
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.InstructionsE], Transition.FadeToBlack, Transition.FadeToBlack, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                    // Play sound
                    Game1.soundBank.PlayCue("YesSound");
                }
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        public override void Show(Transition transition, int time)
        {
            // Same full-opacity reset as InstructionsC.
            background.Opacity = 255;

            base.Show(transition, time);
        }
    }

    /// <summary>
    /// Fifth page: Instructions_05, leading to InstructionsF.
    /// </summary>
    class InstructionsE : Screen
    {
        public InstructionsE(Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/Instructions/Instructions_05"), Vector2.Zero, 0.8f, 255))
        {
            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom - 20), 0.81f, 60, true));
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;
            background.Bounds = viewport.Bounds;
        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released)
                {
                    // Goes on to InstructionsF, the final page.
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

    /// <summary>
    /// Last page: Instructions_06. Instead of opening another page, it returns to the main menu.
    /// </summary>
    class InstructionsF : Screen
    {
        public InstructionsF(Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/Instructions/Instructions_06"), Vector2.Zero, 0.8f, 255))
        {
            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom - 20), 0.81f, 60, true));
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;
            background.Bounds = viewport.Bounds;
        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released)
                {
                    // Back to MainMenu using Transition.Fade on both sides rather than
                    // FadeToBlack, still over CHANGE_SCREEN_TIME.
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.MainMenu], Transition.Fade, Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                    // Play sound
                    Game1.soundBank.PlayCue("YesSound");
                }
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        /// <summary>
        /// Same opacity reset as InstructionsC to InstructionsE.
        /// </summary>
        public override void Show(Transition transition, int time)
        {
            background.Opacity = 255;

            base.Show(transition, time);
        }
    }
}

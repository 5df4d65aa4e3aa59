/*
 * A modal message box drawn over the other screens. The three-argument constructor shows a prompt
 * graphic and waits for a button: A to close, or A for Yes and B for No when question is true,
 * with the result left in the static answer. The two-argument constructor shows text only, closes
 * itself after 120 updates and then sets the game state to Playing. Both constructors fade the
 * popup in and move every Active screen to Paused. Once this screen reaches Hidden, it removes
 * itself from the screen list and sets every Paused screen back to Active.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Cowbots
{
    class PopUp : Screen
    {
        /// <summary>
        /// True asks Yes/No and records the choice in answer; false only needs A to close.
        /// </summary>
        bool question;
        /// <summary>
        /// Static, so the result stays readable after the popup has removed itself. Every new popup
        /// resets it to Answer.Null, so it must be read before another popup opens.
        /// </summary>
        public static Answer answer;
        /// <summary>
        /// True for the text-only popup, which ignores input and closes on a timer.
        /// </summary>
        bool empty;

        /// <summary>
        /// Update count for the text-only popup, compared against 120.
        /// </summary>
        int iterations;

        public PopUp(Viewport viewport, string text, bool question)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/PopUp/Background"), Vector2.Zero, 0.965f, 255))
        {
            this.question = question;

            // The box is centered across the title-safe area: it starts halfway between the left
            // edge and the center and is half as wide. With Left 64 and Width 1152 (center 640), X
            // is 352 and the width is 576, so the box spans 352 to 928, centered on 640.
            background.Bounds = new Rectangle((viewport.TitleSafeArea.Left + viewport.TitleSafeArea.Center.X) / 2, viewport.TitleSafeArea.Center.Y - 200, viewport.TitleSafeArea.Width / 2, viewport.TitleSafeArea.Height / 4);

            if (!question)
                interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/PopUp/A_Continue"), new Vector2(viewport.TitleSafeArea.Center.X, background.Bounds.Bottom - 50), 0.97f, 100, true));
            else      
                interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/PopUp/Yes_No"), new Vector2(viewport.TitleSafeArea.Center.X, background.Bounds.Bottom - 50), 0.97f, 100, true));

            interactiveTexts.Add(new InteractiveText(text, Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"), new Vector2(viewport.TitleSafeArea.Center.X, background.Bounds.Top + 50), 0.97f, 0, true, 0.35f));

            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;

            Show(Transition.Fade, 40);

            // Only Active screens are paused; screens already Paused or Hidden keep their state.
            foreach (Screen screen in Game1.screenManager.screens)
            {
                if (screen.ScreenState == ScreenState.Active)
                    screen.ScreenState = ScreenState.Paused;
            }

            answer = Answer.Null;
            empty = false;
        }

        public PopUp(Viewport viewport, string text)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/PopUp/Background"), Vector2.Zero, 0.965f, 255))
        {
            question = false;

            background.Bounds = new Rectangle((viewport.TitleSafeArea.Left + viewport.TitleSafeArea.Center.X) / 2, viewport.TitleSafeArea.Center.Y - 200, viewport.TitleSafeArea.Width / 2, viewport.TitleSafeArea.Height / 4);

            // With no prompt at the bottom, the text sits 100 below the top instead of 50.
            interactiveTexts.Add(new InteractiveText(text, Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"), new Vector2(viewport.TitleSafeArea.Center.X, background.Bounds.Top + 100), 0.97f, 0, true, 0.35f));
            
            Show(Transition.Fade, 40);

            foreach (Screen screen in Game1.screenManager.screens)
            {
                if (screen.ScreenState == ScreenState.Active)
                    screen.ScreenState = ScreenState.Paused;
            }

            answer = Answer.Null;
            empty = true;

            iterations = 0;
        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            // Input is handled while the popup is Paused as well as while it is Active.
            if (screenState == ScreenState.Active || screenState == ScreenState.Paused)
            {
                if (!empty)
                {
                    if (!question)
                    {
                        // The constructor turns an Active pause screen into Paused, so a popup
                        // opened over the pause menu listens to the pad stored in
                        // playerIndexPause; otherwise it listens to playerIndex.
                        if (Game1.screenManager.screens[(int)Screens.GamePause].ScreenState == ScreenState.Paused)
                        {
                            // Pressed now and released in the previous state means a press is
                            // handled once, on the frame it starts.
                            if (gamePadStates[Game1.screenManager.playerIndexPause].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndexPause].Buttons.A == ButtonState.Released)
                            {
                                Hide(Transition.Fade, 50);
                                Game1.soundBank.PlayCue("YesSound");
                            }
                        }
                        else
                        {
                            if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released)
                            {
                                Hide(Transition.Fade, 50);
                                Game1.soundBank.PlayCue("YesSound");
                            }
                        }
                    }
                    else
                    {
                        if (Game1.screenManager.screens[(int)Screens.GamePause].ScreenState == ScreenState.Paused)
                        {
                            if (gamePadStates[Game1.screenManager.playerIndexPause].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndexPause].Buttons.A == ButtonState.Released)
                            {
                                // answer is set before Hide, so it is already final while the
                                // popup fades out.
                                answer = Answer.Yes;
                                Hide(Transition.Fade, 50);
                                Game1.soundBank.PlayCue("YesSound");
                            }
                            else if (gamePadStates[Game1.screenManager.playerIndexPause].Buttons.B == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndexPause].Buttons.B == ButtonState.Released)
                            {
                                answer = Answer.No;
                                Hide(Transition.Fade, 50);
                                Game1.soundBank.PlayCue("NoSound");
                            }
                        }
                        else
                        {
                            if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released)
                            {
                                answer = Answer.Yes;
                                Hide(Transition.Fade, 50);
                                Game1.soundBank.PlayCue("YesSound");
                            }
                            else if (gamePadStates[Game1.screenManager.playerIndex].Buttons.B == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.B == ButtonState.Released)
                            {
                                answer = Answer.No;
                                Hide(Transition.Fade, 50);
                                Game1.soundBank.PlayCue("NoSound");
                            }
                        }
                    }
                }
                else
                {
                    iterations++;

                    // 120 counts Update calls, not seconds; the hide then takes 50 more.
                    if (iterations == 120)
                        Hide(Transition.Fade, 50);
                }
            }
            else if (screenState == ScreenState.Hidden)
            {
                // Closing finishes here, after the fade has left the screen Hidden. Reactivation
                // goes by state alone: every screen found Paused becomes Active.
                Game1.screenManager.screens.Remove(this);
                foreach (Screen screen in Game1.screenManager.screens)
                {
                    if (screen.ScreenState == ScreenState.Paused)
                        screen.ScreenState = ScreenState.Active;
                }

                // Only the text-only popup sets the game back to Playing; question and continue
                // popups leave gameState unchanged.
                if (empty)
                    Game1.gameManager.gameState = GameState.Playing;
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }
    }
}

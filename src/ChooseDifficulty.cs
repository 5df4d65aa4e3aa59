/*
 * Shows a three-entry difficulty menu and turns one player's gamepad input into a choice. On each
 * active Update, SelectButton first moves the highlight with the stick or D-pad. Then a fresh A
 * press writes the highlighted difficulty into the shared game type and starts a game. A fresh B
 * or Back press instead fades back to the CPU selection screen. SelectButton keeps selectedIndex
 * and the Selected flags on the texts in step.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Cowbots
{
    class ChooseDifficulty : Screen
    {
        #region variables
        /// <summary>
        /// Values 0, 1 and 2 must match the order in which the constructor adds the texts, because
        /// the A-press switch compares them against selectedIndex.
        /// </summary>
        private enum Buttons
        {
            Easy,
            Normal,
            Hard
        }

        /// <summary>
        /// Counts SelectButton calls since the highlight last moved. A move is allowed only once it
        /// reaches CHANGE_SELECTION_TIME, so a held stick steps once per that many Update calls
        /// rather than every call.
        /// </summary>
        int gamePadIterations; //solves a problem with timing and the Thumbsticks
        #endregion

        #region initialization
        public ChooseDifficulty(Viewport viewport)
            : base(viewport)
        {
            // Each entry gets a white selected tint, a grey (120, 120, 120) normal tint and text
            // size .65, centered on the safe area's horizontal middle. Vertical positions are
            // fractions of the safe area's bottom edge: with a bottom of 720 the entries land at
            // about 194, 245 and 295.
            interactiveTexts.Add(new InteractiveText("Easy", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.27f), .9f, Color.White,
                true, .65f, new Color(120, 120, 120)));
            // Easy starts highlighted, matching Buttons.Easy at index 0.
            interactiveTexts[0].Selected = true;
            interactiveTexts.Add(new InteractiveText("Normal", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.34f), .9f, Color.White,
                true, .65f, new Color(120, 120, 120)));
            interactiveTexts.Add(new InteractiveText("Hard", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.41f), .9f, Color.White,
                true, .65f, new Color(120, 120, 120)));

            gamePadIterations = 0;
        }
        #endregion

        #region update
        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                SelectButton(gamePadStates[Game1.screenManager.playerIndex]);

                // Requiring pressed now and released on the previous frame counts only the press
                // edge, so holding A triggers once.
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed &&
                    previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released)
                {
                    switch (selectedIndex)
                    {
                        case (int)Buttons.Easy:
                            Game1.gameType.gameDifficulty = GameDifficulty.Easy;
                            break;
                        case (int)Buttons.Normal:
                            Game1.gameType.gameDifficulty = GameDifficulty.Normal;
                            break;
                        case (int)Buttons.Hard:
                            Game1.gameType.gameDifficulty = GameDifficulty.Hard;
                            break;
                    }

                    Game1.StartNewGame(this);

                    Game1.soundBank.PlayCue("YesSound");
                    Game1.menuMusic.Stop(AudioStopOptions.Immediate);
                }
                else
                    if (gamePadStates[Game1.screenManager.playerIndex].Buttons.B == ButtonState.Pressed &&
                    previousGamePadStates[Game1.screenManager.playerIndex].Buttons.B == ButtonState.Released ||
                        gamePadStates[Game1.screenManager.playerIndex].Buttons.Back == ButtonState.Pressed &&
                    previousGamePadStates[Game1.screenManager.playerIndex].Buttons.Back == ButtonState.Released)
                    {
                        // The manager hides this screen first and shows ChooseCPU only once this
                        // one reports Hidden.
                        Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.ChooseCPU], Transition.Fade, Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                        Game1.soundBank.PlayCue("NoSound");
                    }
            }

            // Called in every screen state, not only when Active.
            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        private void SelectButton(GamePadState gamePadState)
        {
            // Incremented on every call, so the delay also runs down while the stick rests.
            gamePadIterations++;

            // A tilt of at least half the stick's range counts as up. Up is tested first, so if
            // both up and down read true, only up moves.
            if ((gamePadState.ThumbSticks.Left.Y >= .5f || gamePadState.DPad.Up == ButtonState.Pressed) &&
                gamePadIterations >= CHANGE_SELECTION_TIME)
            {
                // Wraps from the first entry to the last: at index 0 with three texts the new
                // index is 2 (Hard).
                if (selectedIndex == 0)
                    selectedIndex = interactiveTexts.Count - 1;
                else
                    selectedIndex--;

                // Clearing every flag before setting one keeps exactly one text highlighted.
                foreach (InteractiveText interactiveText in interactiveTexts)
                    interactiveText.Selected = false;

                interactiveTexts[selectedIndex].Selected = true;

                // Restarts the delay so the next step waits a full CHANGE_SELECTION_TIME.
                gamePadIterations = 0;
                Game1.soundBank.PlayCue("SelectSound");
            }
            else if ((gamePadState.ThumbSticks.Left.Y <= -.5f || gamePadState.DPad.Down == ButtonState.Pressed) &&
                gamePadIterations >= CHANGE_SELECTION_TIME)
            {
                // At index 2, down wraps back to 0 (Easy).
                if (selectedIndex == interactiveTexts.Count - 1)
                    selectedIndex = 0;
                else
                    selectedIndex++;

                foreach (InteractiveText interactiveText in interactiveTexts)
                    interactiveText.Selected = false;

                interactiveTexts[selectedIndex].Selected = true;

                gamePadIterations = 0;
                Game1.soundBank.PlayCue("SelectSound");
            }
        }
        #endregion
    }
}

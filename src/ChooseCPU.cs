/*
 * A two-entry menu screen for choosing between a CPU match and a two-player match, driven by the
 * controller at Game1.screenManager.playerIndex. While the screen is active, each Update first
 * moves the highlight with the stick or D-pad, then checks for a confirm or back press. A records
 * the chosen battle type on Game1.gameType and fades to the difficulty or player-select screen. B
 * or Back fades back to the game-choice screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Cowbots {
    class ChooseCPU : Screen {
        /// <summary>
        /// Values double as indexes into interactiveTexts, so the order of the Add calls in the
        /// constructor must match this order.
        /// </summary>
        private enum Buttons {
            PlayerVsCPU,
            PlayerVsPlayer
        }

        /// <summary>
        /// Counts SelectButton calls since the last highlight move; holding the stick repeats a
        /// move once every CHANGE_SELECTION_TIME calls.
        /// </summary>
        private int gamePadIterations;

        public ChooseCPU(Viewport viewport)
            : base(viewport, null) {
            interactiveTexts.Add(new InteractiveText(
                "Player vs CPU",
                Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.27f),
                0.9f, Color.White,
                true, 0.55f, new Color(120, 120, 120)
                ));
            // Index 0 is PlayerVsCPU, so the first entry starts highlighted.
            interactiveTexts[(int)Buttons.PlayerVsCPU].Selected = true;
            interactiveTexts.Add(new InteractiveText(
                "Player vs Player",
                Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.34f),
                0.9f, Color.White,
                true, 0.55f, new Color(120, 120, 120)
                ));

            // Starting at zero makes the first move wait a full CHANGE_SELECTION_TIME calls.
            gamePadIterations = 0;
        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime) {
            if(screenState == ScreenState.Active) {
                SelectButton(gamePadStates[Game1.screenManager.playerIndex]);

                // Pressed now and released last frame, so holding A confirms only once.
                if(gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released) {
                    switch((Buttons)selectedIndex) {
                        case Buttons.PlayerVsCPU:
                            Game1.gameType.battleType = BattleType.PlayerVsCPU;
                            Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.ChooseDifficulty], Transition.Fade, Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);
                            Game1.soundBank.PlayCue("YesSound");
                            break;
                        case Buttons.PlayerVsPlayer:
                            Game1.gameType.battleType = BattleType.PlayerVsPlayer;
                            Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.SelectPlayer], Transition.Fade, Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);
                            Game1.soundBank.PlayCue("YesSound");
                            break;
                    }
                }
                else if(gamePadStates[Game1.screenManager.playerIndex].Buttons.B == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.B == ButtonState.Released ||
                    gamePadStates[Game1.screenManager.playerIndex].Buttons.Back == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.Back == ButtonState.Released) {
                    // Either B or Back returns to the game-choice screen without changing the
                    // battle type.
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.ChooseGame], Transition.Fade, Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);
                    Game1.soundBank.PlayCue("NoSound");
                }
            }

            // Runs whether or not the screen is active, so the base class keeps updating during
            // transitions.
            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        private void SelectButton(GamePadState gamePadState) {
            gamePadIterations++;

            // The stick counts as up only past half deflection; the D-pad works instantly but is
            // still rate-limited by the counter.
            if((gamePadState.ThumbSticks.Left.Y >= 0.5f || gamePadState.DPad.Up == ButtonState.Pressed) && gamePadIterations >= CHANGE_SELECTION_TIME) {
                // Wraps around; with two entries, moving up from index 0 lands on index 1.
                if(selectedIndex == 0)
                    selectedIndex = interactiveTexts.Count - 1;
                else
                    selectedIndex--;

                // Clearing every entry first leaves exactly one highlighted.
                foreach(InteractiveText it in interactiveTexts)
                    it.Selected = false;
                interactiveTexts[selectedIndex].Selected = true;

                gamePadIterations = 0;
                Game1.soundBank.PlayCue("SelectSound");
            }
            else if((gamePadState.ThumbSticks.Left.Y <= -0.5f || gamePadState.DPad.Down == ButtonState.Pressed) && gamePadIterations >= CHANGE_SELECTION_TIME) {
                // Moving down from the last entry wraps back to index 0.
                if(selectedIndex == interactiveTexts.Count - 1)
                    selectedIndex = 0;
                else
                    selectedIndex++;

                foreach(InteractiveText it in interactiveTexts)
                    it.Selected = false;
                interactiveTexts[selectedIndex].Selected = true;

                gamePadIterations = 0;
                Game1.soundBank.PlayCue("SelectSound");
            }
        }
    }
}

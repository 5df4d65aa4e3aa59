/*
 * A game-mode menu with three vertically stacked entries: Railroad, Survival and Battle. It reads
 * only the gamepad at screenManager.playerIndex, and only while the screen is Active. Up and down
 * move the selection with wrap-around, throttled to one step per CHANGE_SELECTION_TIME frames.
 * Pressing A writes the chosen mode into Game1.gameType and changes screen, while B or Back
 * returns to the main menu. Railroad and Battle are refused in trial mode with a pop-up.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.GamerServices;

namespace Cowbots
{
    class ChooseGame : Screen
    {
        /// <summary>
        /// Values match the order entries are added to interactiveTexts, so selectedIndex can be
        /// compared against the cast values.
        /// </summary>
        private enum Buttons
        {
            Railroad,
            Survival,
            Battle
        }

        /// <summary>
        /// Frames since the last selection change. Movement is accepted only once it reaches
        /// CHANGE_SELECTION_TIME.
        /// </summary>
        private int gamePadIterations;

        public ChooseGame(Viewport viewport) : base(viewport, null)
        {
            // Y positions are 27%, 34% and 41% of the title-safe bottom, and the first entry
            // starts selected.
            interactiveTexts.Add(new InteractiveText("Railroad", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"), 
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.27f), 0.9f, Color.White, true, 0.65f, new Color(120, 120, 120)));
            interactiveTexts[0].Selected = true;
            interactiveTexts.Add(new InteractiveText("Survival", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"), 
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.34f), 0.9f, Color.White, true, 0.65f, new Color(120, 120, 120)));
            interactiveTexts.Add(new InteractiveText("Battle", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"), 
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.41f), 0.9f, Color.White, true, 0.65f, new Color(120, 120, 120)));

            gamePadIterations = 0;
        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                SelectButton(gamePadStates[Game1.screenManager.playerIndex]);

                // Acting on pressed-now-but-released-before means a held button triggers once, not
                // on every frame.
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released)
                {
                    switch (selectedIndex)
                    {
                        case (int)Buttons.Railroad:
                            if (Guide.IsTrialMode)
                            {
                                Game1.screenManager.ShowPopUp("Not available in trial mode.", false);
                                Game1.soundBank.PlayCue("NoSound");
                            }
                            else
                            {
                                Game1.gameType.type = Cowbots.Type.Railroad;
                                Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Cowbots.Screens.ChooseCPU], Transition.Fade,
                                    Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);
                                Game1.soundBank.PlayCue("YesSound");
                            }
                            break;
                        // Survival also forces PlayersCoop and goes to player selection. Railroad
                        // and Battle leave battleType as it was and go to CPU selection.
                        case (int)Buttons.Survival:
                            Game1.gameType.type = Cowbots.Type.Survival;
                            Game1.gameType.battleType = BattleType.PlayersCoop;

                            Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Cowbots.Screens.SelectPlayer], Transition.Fade, Transition.Fade,
                                CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);
                            Game1.soundBank.PlayCue("YesSound");
                            break;
                        case (int)Buttons.Battle:
                            if (Guide.IsTrialMode)
                            {
                                Game1.screenManager.ShowPopUp("Not available in trial mode.", false);
                                Game1.soundBank.PlayCue("NoSound");
                            }
                            else
                            {
                                Game1.gameType.type = Cowbots.Type.Battle;
                                Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Cowbots.Screens.ChooseCPU], Transition.Fade,
                                    Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);
                                Game1.soundBank.PlayCue("YesSound");
                            }
                            break;
                    }
                }
                else if (gamePadStates[Game1.screenManager.playerIndex].Buttons.B == ButtonState.Pressed &&
                    previousGamePadStates[Game1.screenManager.playerIndex].Buttons.B == ButtonState.Released ||
                    gamePadStates[Game1.screenManager.playerIndex].Buttons.Back == ButtonState.Pressed &&
                    previousGamePadStates[Game1.screenManager.playerIndex].Buttons.Back == ButtonState.Released)
                {
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Cowbots.Screens.MainMenu], Transition.Fade,
                                    Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);
                    Game1.soundBank.PlayCue("NoSound");
                }
            }
            // Called even when not Active, although the base only updates its items while Active.
            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        private void SelectButton(GamePadState gamePadState)
        {
            // The counter rises every Active frame, so holding the stick repeats the move every 14
            // frames, and the first move of a new press may come at once.
            gamePadIterations++;
            // The stick must pass half deflection. Up is checked first, so it wins when up and
            // down are both held.
            if ((gamePadState.ThumbSticks.Left.Y >= 0.5f || gamePadState.DPad.Up == ButtonState.Pressed) && gamePadIterations >= CHANGE_SELECTION_TIME)
            {
                // Wrap-around: up from entry 0 goes to the last entry, and down from the last
                // entry goes to 0.
                if (selectedIndex == 0)
                    selectedIndex = interactiveTexts.Count - 1;
                else
                    selectedIndex--;
                // All entries are cleared first, so exactly one stays highlighted.
                foreach (InteractiveText button in interactiveTexts)
                    button.Selected = false;
                interactiveTexts[selectedIndex].Selected = true;

                gamePadIterations = 0;
                Game1.soundBank.PlayCue("SelectSound");
            }
            else if ((gamePadState.ThumbSticks.Left.Y <= -0.5f || gamePadState.DPad.Down == ButtonState.Pressed) && gamePadIterations >= CHANGE_SELECTION_TIME)
            {
                if (selectedIndex == interactiveTexts.Count - 1)
                    selectedIndex = 0;
                else
                    selectedIndex++;
                foreach (InteractiveText button in interactiveTexts)
                    button.Selected = false;
                interactiveTexts[selectedIndex].Selected = true;

                gamePadIterations = 0;
                Game1.soundBank.PlayCue("SelectSound");
            }
        }
    }
}

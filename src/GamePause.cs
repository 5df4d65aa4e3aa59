/*
 * Pause menu over a full-viewport background, driven only by the pad whose index is in
 * screenManager.playerIndexPause. Up and down move a wrapping selection among Continue, Drop Out
 * and Return to Menu, while Start, Back or B resume play at once. Drop Out and Return to Menu open
 * an "Are you sure?" popup and set askDropOut or askLeave; later frames poll the shared
 * PopUp.answer until it is no longer Null, act on a Yes, then clear both the flag and the answer.
 * Resuming hides this screen, sets the game state to Playing and resumes the music.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Cowbots
{
    class GamePause : Screen
    {
        /// <summary>
        /// Order matches the order of interactiveTexts, so selectedIndex casts directly to these
        /// values.
        /// </summary>
        enum Buttons
        {
            Continue,
            DropOut,
            ReturnToMenu
        }

        //Fields//
        int gamePadIterations;

        /// <summary>
        /// Set while a confirmation popup for leaving or dropping out is open; only one is acted on
        /// per frame, leaving first.
        /// </summary>
        bool askLeave;
        bool askDropOut;

        //Constructor//
        public GamePause(Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/GamePause/Background"), Vector2.Zero, 0.95f))
        {
            // Stretches the background over the whole viewport.
            background.Bounds = viewport.Bounds;

            //Menu//
            interactiveTexts.Add(new InteractiveText("Continue",
                Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.45f),
                0.96f, Color.White, true, 0.45f, new Color(120, 120, 120)));
            interactiveTexts[0].Selected = true;

            interactiveTexts.Add(new InteractiveText("Drop Out",
                Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.55f),
                0.96f, Color.White, true, 0.45f, new Color(120, 120, 120)));

            interactiveTexts.Add(new InteractiveText("Return to Menu",
                Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.65f),
                0.96f, Color.White, true, 0.45f, new Color(120, 120, 120)));

            askLeave = false;
            askDropOut = false;
        }

        //Methods//
        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                SelectButton(gamePadStates[Game1.screenManager.playerIndexPause]);

                // Resumes on the frame any of Start, Back or B goes from released to pressed.
                if (gamePadStates[Game1.screenManager.playerIndexPause].Buttons.Start == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndexPause].Buttons.Start == ButtonState.Released ||
                    gamePadStates[Game1.screenManager.playerIndexPause].Buttons.Back == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndexPause].Buttons.Back == ButtonState.Released ||
                    gamePadStates[Game1.screenManager.playerIndexPause].Buttons.B == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndexPause].Buttons.B == ButtonState.Released)
                {
                    Hide(Transition.Fade, 30); Game1.gameManager.gameState = GameState.Playing; Game1.soundBank.PlayCue("YesSound"); Game1.gameMusic.Resume();
                }
                else if (gamePadStates[Game1.screenManager.playerIndexPause].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndexPause].Buttons.A == ButtonState.Released)
                {
                    // SelectButton has already run this frame, so selectedIndex includes any move
                    // made on the same frame as the A press.
                    switch (selectedIndex)
                    {
                        case (int)Buttons.Continue:
                            Hide(Transition.Fade, 30); Game1.gameManager.gameState = GameState.Playing; Game1.gameMusic.Resume();
                            break;
                        case (int)Buttons.DropOut:

                            // Asks for confirmation unless a card round is under way (a player's
                            // turn is set or the first resources panel is on screen) in a
                            // players-coop game with more than one player. For example, coop with
                            // 2 players and currentPlayerTurn 0 gets the refusal message below,
                            // while the same game with turn -1 and the panel off screen is asked.
                            if (!((Game1.gameManager.currentPlayerTurn != -1 || Game1.gameManager.resourcesPanels[0].Bounds.Right > 0) && Game1.gameType.battleType == BattleType.PlayersCoop && Game1.gameManager.players.Count != 1))
                            {
                                askDropOut = true; Game1.screenManager.ShowPopUp("Are you sure?", true);
                            }
                            else if (Game1.gameType.battleType == BattleType.PlayersCoop && Game1.gameManager.players.Count == 2) Game1.screenManager.ShowPopUp("Can't drop out in card mode.", false);

                            break;
                        case (int)Buttons.ReturnToMenu:
                            askLeave = true; Game1.screenManager.ShowPopUp("Are you sure?", true);
                            break;
                    }

                    // Played for every A press, whichever item was chosen.
                    Game1.soundBank.PlayCue("YesSound");
                }

                if (askLeave)
                {
                    // PopUp.answer is shared static state; any answer other than Null ends this
                    // question, and it is reset so the next popup starts from Null.
                    if (PopUp.answer == Answer.Yes)
                    {
                        // Leaving fades to the main menu, shows the menu scene behind it, hides
                        // the in-game empty screen and clears secondPlayer.
                        Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.MainMenu], Transition.FadeToBlack, Transition.FadeToBlack, 100, 100); Game1.screenManager.screens[(int)Screens.MenuScene].Show(Transition.Fade, 100);
                        Game1.screenManager.screens[(int)Screens.EmptyScreen].Hide(Transition.Fade, 1);
                        Game1.screenManager.secondPlayer = -1;
                    }
                    if (PopUp.answer != Answer.Null)
                    {
                        askLeave = false; PopUp.answer = Answer.Null;
                    }
                }

                else if (askDropOut)
                {
                    if (PopUp.answer == Answer.Yes)
                    {
                        // With two coop players only the player who paused is removed and play
                        // goes on; in every other case dropping out leaves to the main menu like
                        // Return to Menu.
                        if (Game1.gameType.battleType == BattleType.PlayersCoop && Game1.gameManager.players.Count == 2)
                        {
                            // Counts down so removing a player does not shift entries still to be
                            // checked.
                            for (int i = Game1.gameManager.players.Count - 1; i >= 0; i--)
                            {
                                if (Game1.gameManager.players[i].PlayerIndex == Game1.screenManager.playerIndexPause)
                                {
                                    //Delete Units//
                                    for (int j = Game1.gameManager.players[0].Map.Units.Count - 1; j >= 0; j--)
                                    {
                                        // Units live on the map held by players[0]; those whose
                                        // owner has the same EnemyPlayerIndex as the leaving
                                        // player are removed with their circle and hit-point bar
                                        // particles, scanning backwards for the same reason as the
                                        // outer loop.
                                        if (Game1.gameManager.players[0].Map.Units[j].Player.EnemyPlayerIndex == Game1.gameManager.players[i].EnemyPlayerIndex)
                                        {
                                            Particle.Particles.Remove(Game1.gameManager.players[0].Map.Units[j].Circle);
                                            Particle.Particles.Remove(Game1.gameManager.players[0].Map.Units[j].HitpointsBackBar);
                                            Particle.Particles.Remove(Game1.gameManager.players[0].Map.Units[j].HitpointsBar);
                                            Game1.gameManager.players[0].Map.Units.Remove(Game1.gameManager.players[0].Map.Units[j]);
                                        }
                                    }
                                    // Remaining units are set idle once the removals are done.
                                    foreach (Unit unit in Game1.gameManager.players[0].Map.Units) unit.SetIdle();

                                    //Delete player//
                                    Particle.Particles.Remove(Game1.gameManager.players[i].Circle);
                                    Particle.Particles.Remove(Game1.gameManager.players[i].HitpointsBackBar);
                                    Particle.Particles.Remove(Game1.gameManager.players[i].HitpointsBar);
                                    // Hides the second resources panel.
                                    Game1.gameManager.resourcesPanels[1].Opacity = 0;
                                    Game1.gameManager.players.Remove(Game1.gameManager.players[i]);
                                    // Restarts Robot.currentPathfindingRobot at 0 now that the
                                    // player list has shrunk.
                                    Robot.currentPathfindingRobot = 0;
                                }
                            }

                            Hide(Transition.Fade, 30); Game1.gameManager.gameState = GameState.Playing; Game1.gameMusic.Resume();
                        }

                        else
                        {
                            Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.MainMenu], Transition.FadeToBlack, Transition.FadeToBlack, 100, 100); Game1.screenManager.screens[(int)Screens.MenuScene].Show(Transition.Fade, 100);
                            Game1.screenManager.screens[(int)Screens.EmptyScreen].Hide(Transition.Fade, 1);
                            Game1.screenManager.secondPlayer = -1;
                        }
                    }
                    if (PopUp.answer != Answer.Null)
                    {
                        askDropOut = false; PopUp.answer = Answer.Null;
                    }
                }
            }
            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        void SelectButton(GamePadState gamePadState)
        {
            gamePadIterations++;

            // Up is checked before down, so holding both moves up; the stick counts once it passes
            // 0.5 either way. Up from index 0 wraps to the last item, Return to Menu.
            if ((gamePadState.ThumbSticks.Left.Y >= 0.5f || gamePadState.DPad.Up == ButtonState.Pressed) && gamePadIterations >= CHANGE_SELECTION_TIME)
            {
                if (selectedIndex == 0) selectedIndex = interactiveTexts.Count - 1;
                else selectedIndex--;

                foreach (InteractiveText text in interactiveTexts) text.Selected = false;
                interactiveTexts[selectedIndex].Selected = true;

                gamePadIterations = 0;
                Game1.soundBank.PlayCue("SelectSound");
            }
            else
                if ((gamePadState.ThumbSticks.Left.Y <= -0.5f || gamePadState.DPad.Down == ButtonState.Pressed) && gamePadIterations >= CHANGE_SELECTION_TIME)
                {
                    // Down from the last item wraps back to index 0.
                    if (selectedIndex == interactiveTexts.Count - 1) selectedIndex = 0;
                    else selectedIndex++;

                    foreach (InteractiveText text in interactiveTexts) text.Selected = false;
                    interactiveTexts[selectedIndex].Selected = true;

                    gamePadIterations = 0;
                    Game1.soundBank.PlayCue("SelectSound");
                }
        }

        public override void Show(Transition transition, int time)
        {
            // Each time the pause menu opens the highlight returns to Continue, whatever was
            // selected when it last closed.
            selectedIndex = 0;

            foreach (InteractiveText text in interactiveTexts) text.Selected = false;
            interactiveTexts[selectedIndex].Selected = true;

            base.Show(transition, time);
        }
    }
}

using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Cowbots
{
    class MainMenu : Screen
    {
        /// <summary>
        /// These values match the order entries are added to interactiveTexts and are compared
        /// against selectedIndex. When Purchase is removed, Exit moves to index 3.
        /// </summary>
        private enum Buttons
        {
            PlayGame = 0,
            Instructions = 1,
            Credits = 2,
            Purchase = 3,
            Exit = 4
        }

        /// <summary>
        /// This counts frames since the last selection move. A move needs at least
        /// CHANGE_SELECTION_TIME of them, which paces repeats while the stick or pad is held.
        /// </summary>
        private int gamePadIterations;

        public MainMenu(Viewport viewport)
            : base(viewport, null)
        {
            // Play Game Button
            interactiveTexts.Add(new InteractiveText("Play Game", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.2f), 0.9f, Color.White, true, 0.6f, new Color(120, 120, 120)));
            // Play Game starts selected, matching selectedIndex 0.
            interactiveTexts[0].Selected = true;

            // Instructions Button
            interactiveTexts.Add(new InteractiveText("Instructions", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.27f), 0.9f, Color.White, true, 0.6f, new Color(120, 120, 120)));

            // Credits Button
            interactiveTexts.Add(new InteractiveText("Credits", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.34f), 0.9f, Color.White, true, 0.6f, new Color(120, 120, 120)));

            // Purchase Button
            interactiveTexts.Add(new InteractiveText("Purchase", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.41f), 0.9f, Color.White, true, 0.6f, new Color(120, 120, 120)));

            // Exit Button
            interactiveTexts.Add(new InteractiveText("Exit", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.48f), 0.9f, Color.White, true, 0.6f, new Color(120, 120, 120)));

            selectedIndex = 0;

        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                SelectButton(gamePadStates[Game1.screenManager.playerIndex]);

                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released)
                {
                    switch (selectedIndex)
                    {
                        case (int)Buttons.PlayGame:
                            Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.ChooseGame], Transition.Fade, Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);
                            Game1.soundBank.PlayCue("YesSound");
                            break;
                        case (int)Buttons.Instructions:
                            Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.InstructionsA], Transition.Fade, Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);
                            Game1.soundBank.PlayCue("YesSound");
                            break;
                        case (int)Buttons.Credits:
                            Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.Credits], Transition.Fade, Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);
                            Game1.soundBank.PlayCue("YesSound");
                            break;
                        case (int)Buttons.Purchase:
                            // In a trial, Purchase opens the marketplace for the controlling pad,
                            // provided that player may buy.
                            if (Guide.IsTrialMode)
                            {
                                // When no one is signed in at all, only the message and the
                                // NoSound cue result.
                                if (Gamer.SignedInGamers.Count > 0)
                                {
                                    // playerIndex is an int, so it is mapped back to a PlayerIndex
                                    // for the sign-in check and the marketplace call. Any value
                                    // outside the four cases does nothing.
                                    switch (Game1.screenManager.playerIndex)
                                    {
                                        case (int)PlayerIndex.One:
                                            if (CheckSignIn(PlayerIndex.One))
                                                Guide.ShowMarketplace(PlayerIndex.One);
                                            else
                                                Game1.screenManager.ShowPopUp("Must be signed in to purchase.", false);
                                            break;
                                        case (int)PlayerIndex.Two:
                                            if (CheckSignIn(PlayerIndex.Two))
                                                Guide.ShowMarketplace(PlayerIndex.Two);
                                            else
                                                Game1.screenManager.ShowPopUp("Must be signed in to purchase.", false);
                                            break;
                                        case (int)PlayerIndex.Three:
                                            if (CheckSignIn(PlayerIndex.Three))
                                                Guide.ShowMarketplace(PlayerIndex.Three);
                                            else
                                                Game1.screenManager.ShowPopUp("Must be signed in to purchase.", false);
                                            break;
                                        case (int)PlayerIndex.Four:
                                            if (CheckSignIn(PlayerIndex.Four))
                                                Guide.ShowMarketplace(PlayerIndex.Four);
                                            else
                                                Game1.screenManager.ShowPopUp("Must be signed in to purchase.", false);
                                            break;
                                    }

                                }
                                else
                                {
                                    Game1.screenManager.ShowPopUp("Must be signed in to purchase.", false);
                                    Game1.soundBank.PlayCue("NoSound");
                                }
                            }
                            else
                            {
                                Game1.ExitGame();
                                Game1.soundBank.PlayCue("YesSound");
                            }
                            break;
                        case (int)Buttons.Exit:
                            Game1.ExitGame();
                            Game1.soundBank.PlayCue("YesSound");
                            break;
                    }
                }
            }

            // This is checked every frame, not only while Active, so the menu also drops Purchase
            // if trial mode ends while it is up. The count of 5 makes it run once.
            if (!Guide.IsTrialMode && interactiveTexts.Count == 5)
            {
                // Exit takes Purchase's position before Purchase is removed, leaving no gap in the
                // column.
                interactiveTexts[interactiveTexts.Count - 1].Position = new Vector2(interactiveTexts[interactiveTexts.Count - 1].Position.X, interactiveTexts[interactiveTexts.Count-2].Position.Y);
                interactiveTexts.Remove(interactiveTexts[(int)Buttons.Purchase]);
                // Selection returns to the first entry so selectedIndex stays within the shorter
                // list.
                selectedIndex = 0;
                foreach (InteractiveText text in interactiveTexts)
                    text.Selected = false;
                interactiveTexts[selectedIndex].Selected = true;
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
        }

        public override void Show(Transition transition, int time)
        {
            // Each return to the menu resets the game manager.
            Game1.gameManager.Reset();

            // A new cue is fetched before playing, since an XACT cue that has stopped cannot be
            // played again. Music that is already playing is left alone.
            if (!Game1.menuMusic.IsPlaying)
            {
                Game1.menuMusic = Game1.soundBank.GetCue("MenuMusic");
                Game1.menuMusic.Play();
            }

            base.Show(transition, time);
        }

        /// <summary>
        /// Up takes priority over down, and both wrap around the list. The stick counts once it
        /// passes 0.5 either way.
        /// </summary>
        private void SelectButton(GamePadState gamePadState)
        {
            gamePadIterations++;

            if ((gamePadState.ThumbSticks.Left.Y >= 0.5f || gamePadState.DPad.Up == ButtonState.Pressed) && gamePadIterations >= CHANGE_SELECTION_TIME)
            {
                if (selectedIndex == 0)
                    selectedIndex = interactiveTexts.Count - 1;
                else
                    selectedIndex--;

                foreach (InteractiveText text in interactiveTexts)
                    text.Selected = false;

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

                foreach (InteractiveText text in interactiveTexts)
                    text.Selected = false;

                interactiveTexts[selectedIndex].Selected = true;
                gamePadIterations = 0;
                Game1.soundBank.PlayCue("SelectSound");
            }
        }


        /// <summary>
        /// Returns true only if a gamer on this pad is signed in to Live and allowed to purchase
        /// content, and false when none match.
        /// </summary>
        private bool CheckSignIn(PlayerIndex playerIndex)
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == playerIndex && gamer.IsSignedInToLive && gamer.Privileges.AllowPurchaseContent)
                    return true;
            }

            return false;
        }


    }
}

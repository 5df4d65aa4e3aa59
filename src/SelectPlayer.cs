/*
 * Lets a second gamepad join before a game starts. Update lays out the screen from
 * Game1.screenManager.secondPlayer on every call. While the screen is Active, it then reads Start
 * from the other pads, B or Back from the first player's pad to go back, and A from that pad to
 * start. A secondPlayer of -1 means no one has joined; both the constructor and the back action
 * set it. A starts the game only when a second player has joined or the game type is Survival.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Cowbots
{
    class SelectPlayer : Screen
    {
        public SelectPlayer(Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/SelectPlayer/Background"), Vector2.Zero, 0.8f, 255))
        {
            background.Bounds = viewport.Bounds;

            // The two gamepad pictures are centered on points a quarter and three quarters across
            // the safe area. Subtracting half the texture size moves the top-left corner so that
            // the texture's center lands on that point.
            pictures.Add(new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/SelectPlayer/GamePad"), new Vector2((viewport.TitleSafeArea.Left + viewport.TitleSafeArea.Center.X) / 2, viewport.TitleSafeArea.Center.Y) - new Vector2(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/SelectPlayer/GamePad").Width / 2, Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/SelectPlayer/GamePad").Height / 2), 0.9f, 255));
            pictures.Add(new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/SelectPlayer/GamePad"), new Vector2((viewport.TitleSafeArea.Right + viewport.TitleSafeArea.Center.X) / 2, viewport.TitleSafeArea.Center.Y) - new Vector2(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/SelectPlayer/GamePad").Width / 2, Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/SelectPlayer/GamePad").Height / 2), 0.9f, 255));

            // The Press Start text sits where the second pad picture appears once someone joins.
            interactiveTexts.Add(new InteractiveText("Press Start", Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"), new Vector2((viewport.TitleSafeArea.Right + viewport.TitleSafeArea.Center.X) / 2, viewport.TitleSafeArea.Center.Y), 0.9f, 60, true, 0.5f));
            interactiveTexts[0].Selected = true;
            InteractiveTexts[0].Screen = this;

            interactivePictures.Add(new InteractivePicture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/SelectPlayer/A_Continue"), new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.9f), 0.9f, 200, true));
            interactivePictures[0].Selected = true;
            interactivePictures[0].Screen = this;

            Game1.screenManager.secondPlayer = -1;
        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            // With no second player, the second picture is moved to Y 5000, outside the view, and
            // the prompt text is shown. Once someone joins, the picture is brought to the first
            // one's height and the text is shrunk to size 0.
            if (Game1.screenManager.secondPlayer == -1)
            {
                pictures[1].Bounds = new Rectangle(pictures[1].Bounds.X, 5000, pictures[1].Texture.Width, pictures[1].Texture.Height);
                interactiveTexts[0].TextSize = 0.5f;
            }
            else
            {
                pictures[1].Bounds = new Rectangle(pictures[1].Bounds.X, pictures[0].Bounds.Y, pictures[1].Texture.Width, pictures[1].Texture.Height);
                interactiveTexts[0].TextSize = 0.0f;
            }

            if (screenState == ScreenState.Active)
            {
                // All four pads are checked, so gamePadStates needs at least four entries. Any pad
                // except playerIndex that presses Start becomes the second player, and a later
                // press by another pad replaces it. If two pads press together, the higher index
                // wins because it is checked last.
                for (int c = 0; c < 4; c++)
                {
                    if (gamePadStates[c].Buttons.Start == ButtonState.Pressed && previousGamePadStates[c].Buttons.Start == ButtonState.Released && c != Game1.screenManager.playerIndex)
                    {
                        Game1.screenManager.secondPlayer = c;
                        Game1.soundBank.PlayCue("YesSound");
                    }
                }

                // Because && binds tighter than ||, this condition is a fresh B press or a fresh
                // Back press on the first player's pad.
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.B == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.B == ButtonState.Released || gamePadStates[Game1.screenManager.playerIndex].Buttons.Back == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.Back == ButtonState.Released)
                {
                    // Back leads to ChooseGame in Survival and to ChooseCPU otherwise, and the
                    // joined player is dropped.
                    if (Game1.gameType.type == Type.Survival)
                        Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.ChooseGame], Transition.Fade, Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);
                    else
                        Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.ChooseCPU], Transition.Fade, Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);

                    Game1.screenManager.secondPlayer = -1;
                    Game1.soundBank.PlayCue("NoSound");
                }
                else if (gamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.A == ButtonState.Released && (Game1.screenManager.secondPlayer != -1 || Game1.gameType.type == Type.Survival))
                {
                    // Reached only when neither B nor Back was pressed this frame, and it needs a
                    // joined player except in Survival. The menu music is stopped at once, right
                    // after the game is started.
                    Game1.StartNewGame(this);
                    Game1.soundBank.PlayCue("YesSound");
                    Game1.menuMusic.Stop(AudioStopOptions.Immediate);
                }
            }

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }
    }
}

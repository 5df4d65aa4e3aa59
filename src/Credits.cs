/*
 * Credits screen with no background picture: four centered text lines, a heading and a name line
 * for each of two roles, placed at fixed fractions of the title-safe area. It waits for the menu
 * player's B or Back button and then fades back to the main menu with a sound cue.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Cowbots
{
    class Credits : Screen
    {
        public Credits(Viewport viewport)
            : base(viewport, null)
        {
            //Texts//
            interactiveTexts.Add(new InteractiveText("Graphics, Programming and Design",
                Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.2f),
                0.9f, Color.White, true,
                0.45f, new Color(130, 130, 130)));
            // Only the two heading lines, indexes 0 and 2, are marked Selected; the name lines are
            // not.
            interactiveTexts[0].Selected = true;

            // Lines step down by 0.07 of the title-safe bottom: 0.2, 0.27, 0.34, 0.41.
            interactiveTexts.Add(new InteractiveText("Alex Morel",
                Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.27f),
                0.9f, Color.White, true,
                0.4f, new Color(130, 130, 130)));

            interactiveTexts.Add(new InteractiveText("Music",
                Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.34f),
                0.9f, Color.White, true,
                0.4f, new Color(130, 130, 130)));
            interactiveTexts[2].Selected = true;

            interactiveTexts.Add(new InteractiveText("Jamie Morel",
                Game1.screenManager.content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(viewport.TitleSafeArea.Center.X, viewport.TitleSafeArea.Bottom * 0.41f),
                0.9f, Color.White, true,
                0.4f, new Color(130, 130, 130)));
        }

        /// <summary>
        /// Only the pad recorded in screenManager.playerIndex is read. A press counts only on the
        /// frame the button goes from released to pressed, so holding B does not fire again;
        /// &amp;&amp; binds tighter than ||, so either B or Back is enough.
        /// </summary>
        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            //Change transitionned screen
            if (screenState == ScreenState.Active)
                if (gamePadStates[Game1.screenManager.playerIndex].Buttons.B == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.B == ButtonState.Released ||
                    gamePadStates[Game1.screenManager.playerIndex].Buttons.Back == ButtonState.Pressed && previousGamePadStates[Game1.screenManager.playerIndex].Buttons.Back == ButtonState.Released)
                {
                    Game1.screenManager.ChangeScreen(this, Game1.screenManager.screens[(int)Screens.MainMenu], Transition.Fade, Transition.Fade, CHANGE_SCREEN_TIME, CHANGE_SCREEN_TIME);
                    Game1.soundBank.PlayCue("NoSound");
                }
            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }
    }
}

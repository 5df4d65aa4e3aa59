/*
 * Full-viewport logo screen. On its first active frame it creates one ShowLogo action for itself,
 * which later moves on to the splash screen; the active flag stops later frames from creating
 * another.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Cowbots
{
    class Logo : Screen
    {
        //Fields//
        bool active;

        //Constructor//
        public Logo(Viewport viewport)
            : base(viewport, new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/Logo/Logo"), Vector2.Zero, 0.8f))
        {
            background.Bounds = new Rectangle(0, 0, viewport.Width, viewport.Height);
        }

        //Methods//
        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active && !active)
            {
                new ShowLogo(this);
                active = true;
            }
            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }
    }
}

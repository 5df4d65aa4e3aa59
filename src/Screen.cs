/*
 * The base menu screen, holding text and picture items, an optional background and a full-viewport
 * black overlay. Show and Hide move a ScreenState through Hidden, TransitionIn, Active and
 * TransitionOut and create a Fade or FadeToBlack object for the transition. Update drives
 * interactive items only while Active, and Draw renders everything in any state except Hidden,
 * with the black overlay drawn last.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
namespace Cowbots
{
    class Screen
    {
        /// <summary>
        /// In frames: the minimum gap between selection moves in menu screens.
        /// </summary>
        public const int CHANGE_SELECTION_TIME = 14;
        /// <summary>
        /// Transition length passed to screenManager.ChangeScreen for both the outgoing and
        /// incoming screen.
        /// </summary>
        protected const int CHANGE_SCREEN_TIME = 25;

        protected Picture background;
        private Picture black;
        private Viewport viewport;
        protected List<InteractiveText> interactiveTexts;
        protected List<InteractivePicture> interactivePictures;
        protected List<Picture> pictures;
        protected int selectedIndex;
        protected ScreenState screenState;

        public Picture Black
        {
            get { return black; }
            set { black = value; }
        }

        public ScreenState ScreenState
        {
            get { return screenState; }
            set { screenState = value; }
        }

        public List<InteractiveText> InteractiveTexts
        {
            get { return interactiveTexts; }
            set { interactiveTexts = value; }
        }

        public Picture Background
        {
            get { return background; }
            set { background = value; }
        }

        public List<InteractivePicture> InteractivePictures
        {
            get { return interactivePictures; }
            set { interactivePictures = value; }
        }

        public List<Picture> Pictures
        {
            get { return pictures; }
            set { pictures = value; }
        }

        public Screen(Viewport viewport)
            : this(viewport, null)
        {
        }

        public Screen(Viewport viewport, Picture background)
        {
            black = new Picture(Game1.screenManager.content.Load<Texture2D>("Sprites/Screens/Black"), Vector2.Zero, 1, 0);
            // Stretched to the viewport's bounds so the overlay covers the whole screen.
            black.Bounds = viewport.Bounds;

            this.background = background;

            this.viewport = viewport;

            interactiveTexts = new List<InteractiveText>();
            interactivePictures = new List<InteractivePicture>();
            pictures = new List<Picture>();
            // Screens start Hidden and stay so until Show is called.
            screenState = ScreenState.Hidden;
        }

        public virtual void Show(Transition transition, int time)
        {
            // Ignored unless Hidden, so a repeated call does not restart a running transition. A
            // Transition value not listed still changes the state but creates no effect object.
            if (screenState == ScreenState.Hidden)
            {
                screenState = ScreenState.TransitionIn;
                switch (transition)
                {
                    case Transition.FadeToBlack:
                        new FadeToBlack(time, this, true);
                        break;
                    case Transition.Fade:
                        new Fade(time, this, true);
                        break;
                }
            }
        }

        public void Hide(Transition transition, int time)
        {
            // Only an Active screen can start hiding, so a screen still transitioning in is not
            // interrupted.
            if (screenState == ScreenState.Active)
            {
                screenState = ScreenState.TransitionOut;
                switch (transition)
                {
                    case Transition.FadeToBlack:
                        new FadeToBlack(time, this, false);
                        break;
                    case Transition.Fade:
                        new Fade(time, this, false);
                        break;
                }
            }
        }

        public virtual void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            if (screenState == ScreenState.Active)
            {
                foreach (InteractiveText interactiveText in interactiveTexts)
                    interactiveText.Update();
                foreach (InteractivePicture interactivePicture in interactivePictures)
                    interactivePicture.Update();
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            // Drawing continues through both transition states, so fades can render. The
            // background is drawn after the items, and black is drawn last.
            if (screenState != ScreenState.Hidden)
            {
                foreach (InteractiveText interactiveText in interactiveTexts)
                    interactiveText.Draw(spriteBatch);
                foreach (InteractivePicture interactivePicture in interactivePictures)
                    interactivePicture.Draw(spriteBatch);
                foreach (Picture picture in pictures)
                    picture.Draw(spriteBatch);

                if (background != null)
                    background.Draw(spriteBatch);

                black.Draw(spriteBatch);
            }
        }
    }
}

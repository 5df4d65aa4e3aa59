/*
 * Two timed actions animate a Screen in or out by scaling an opacity with iterations/endValue,
 * where endValue is the time passed in. FadeToBlack leaves the screen's elements fully opaque and
 * drives only its Black overlay. Fade clears the overlay and drives the opacity of every element
 * and of the background. Each constructor calls Update once, so the first frame already shows the
 * start value. Delete sets the screen Active after a show and Hidden after a hide.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;

namespace Cowbots
{
    /// <summary>
    /// Shows or hides a screen through its Black overlay rather than by fading the elements
    /// themselves.
    /// </summary>
    class FadeToBlack : Action
    {
        Screen screen;
        /// <summary>
        /// True reveals the screen, with the overlay going from 255 to 0; false covers it, going
        /// from 0 to 255.
        /// </summary>
        bool show;

        /// <summary>
        /// time becomes endValue and is the divisor of every opacity step, so it must be above
        /// zero.
        /// </summary>
        public FadeToBlack(int time, Screen screen, bool show)
        {
            this.actionMode = ActionMode.Forward;
            startValue = 0;
            endValue = time;
            iterations = startValue;
            this.screen = screen;
            this.show = show;

            // The elements are made opaque up front, so only the overlay changes during the
            // transition.
            foreach (InteractivePicture interactivePicture in screen.InteractivePictures)
                interactivePicture.Opacity = 255;
            foreach (InteractiveText interactiveText in screen.InteractiveTexts)
                interactiveText.Opacity = 255;
            foreach (Picture picture in screen.Pictures)
                picture.Opacity = 255;

            Update();
        }

        public override void Update()
        {
            // With time 40 at iterations 10, hiding gives 10/40*255 = 63.75 and showing gives 255
            // - 63.75 = 191.25.
            if (!show)
                screen.Black.Opacity = (float)iterations / (float)endValue * 255;
            else
                screen.Black.Opacity = 255 - (float)iterations / (float)endValue * 255;

            base.Update();
        }

        public override void Delete()
        {
            // A show ends with the screen Active and a hide ends with it Hidden; the Selected
            // loops only touch items that are already selected.
            if (show)
            {
                screen.ScreenState = ScreenState.Active;

                foreach (InteractiveText interactiveText in screen.InteractiveTexts)
                {
                    if (interactiveText.Selected)
                        interactiveText.Selected = true;
                }

                foreach (InteractivePicture interactivePicture in screen.InteractivePictures)
                {
                    if (interactivePicture.Selected)
                        interactivePicture.Selected = true;
                }
            }
            else
                screen.ScreenState = ScreenState.Hidden;

            base.Delete();
        }
    }

    /// <summary>
    /// Shows or hides a screen by fading its elements and background directly, with the Black
    /// overlay held transparent.
    /// </summary>
    class Fade : Action
    {
        Screen screen;
        bool show;

        public Fade(int time, Screen screen, bool show)
        {
            this.actionMode = ActionMode.Forward;
            startValue = 0;
            endValue = time;
            iterations = startValue;
            this.screen = screen;
            this.show = show;

            // The overlay is cleared so it cannot cover the elements while their own opacity
            // changes.
            screen.Black.Opacity = 0f;

            Update();
        }

        public override void Update()
        {
            // Showing raises every element from 0 toward 255 as iterations nears endValue, and
            // hiding lowers them by the same amount. With time 50 at iterations 25, both give
            // 127.5.
            if (show)
            {
                foreach (InteractiveText interactiveText in screen.InteractiveTexts)
                    interactiveText.Opacity = (float)iterations / (float)endValue * 255;

                foreach (InteractivePicture interactivePicture in screen.InteractivePictures)
                    interactivePicture.Opacity = (float)iterations / (float)endValue * 255;

                foreach (Picture picture in screen.Pictures)
                    picture.Opacity = (float)iterations / (float)endValue * 255;

                // Background may be null, so it is checked; the three element collections must be
                // non-null.
                if (screen.Background != null)
                    screen.Background.Opacity = (float)iterations / (float)endValue * 255;
            }
            else
            {
                foreach (InteractiveText interactiveText in screen.InteractiveTexts)
                    interactiveText.Opacity = 255 - (float)iterations / (float)endValue * 255;

                foreach (InteractivePicture interactivePicture in screen.InteractivePictures)
                    interactivePicture.Opacity = 255 - (float)iterations / (float)endValue * 255;

                foreach (Picture picture in screen.Pictures)
                    picture.Opacity = 255 - (float)iterations / (float)endValue * 255;

                if (screen.Background != null)
                    screen.Background.Opacity = 255 - (float)iterations / (float)endValue * 255;
            }

            base.Update();
        }

        public override void Delete()
        {
            if (show)
            {
                screen.ScreenState = ScreenState.Active;

                foreach (InteractiveText interactiveText in screen.InteractiveTexts)
                {
                    if (interactiveText.Selected)
                        interactiveText.Selected = true;
                }

                foreach (InteractivePicture interactivePicture in screen.InteractivePictures)
                {
                    if (interactivePicture.Selected)
                        interactivePicture.Selected = true;
                }
            }
            else
                screen.ScreenState = ScreenState.Hidden;

            base.Delete();
        }
    }
}

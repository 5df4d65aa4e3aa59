/*
 * A text label that can be highlighted: it stores a string, font and size, and draws itself in a
 * selected or normal tint faded by the inherited opacity. When centered, it keeps its origin at
 * the middle of the measured string, so the position marks the text's center. The three
 * constructors differ only in which base constructor receives the selection settings, and each
 * runs the same centering step. Update repeats that step so a changed Text stays centered.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Cowbots
{
    class InteractiveText : InteractiveScreenComponent
    {
        #region Variables
        string text;
        SpriteFont font;
        /// <summary>
        /// Multiplied with the inherited scale when drawing, so .65 at a scale of 1 draws at 65% of
        /// the font's size.
        /// </summary>
        float textSize;
        Vector2 origin;
        bool centered;
        #endregion

        #region Get Methods
        public float TextSize
        {
            get { return textSize; }
            set { textSize = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        #endregion

        #region Initialization Methods
        public InteractiveText(string text, SpriteFont font, Vector2 position, float layerDepth, SelectionType selectionType,
            int selectionTime, Color selectedTint, bool centered, float textSize, Color normalTint)
            : base(position, layerDepth, selectionType, selectedTint, selectionTime, normalTint)
        {
            this.text = text;
            this.font = font;
            this.textSize = textSize;
            origin = Vector2.Zero;
            // Origin is half the unscaled measured size: a string measuring 200 by 40 gets origin
            // (100, 20). DrawString applies the origin before scaling, so centering holds at any
            // size.
            if (centered == true)
                origin = font.MeasureString(text) * .5f;
            this.centered = centered;
        }

        public InteractiveText(string text, SpriteFont font, Vector2 position, float layerDepth, Color selectedTint,
            bool centered, float textSize, Color normalTint)
            : base(position, layerDepth, selectedTint, normalTint)
        {
            this.text = text;
            this.font = font;
            this.textSize = textSize;
            origin = Vector2.Zero;
            if (centered == true)
                origin = font.MeasureString(text) * .5f;
            this.centered = centered;
        }

        public InteractiveText(string text, SpriteFont font, Vector2 position, float layerDepth, int selectionTime, bool centered, float textSize)
            : base(position, layerDepth, selectionTime)
        {
            this.text = text;
            this.font = font;
            this.textSize = textSize;
            origin = Vector2.Zero;
            if (centered == true)
                origin = font.MeasureString(text) * .5f;
            this.centered = centered;
        }
        #endregion

        #region Draw Methods
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The selected tint is used only when the selection type is ChangeColor; otherwise the
            // normal tint is drawn even while Selected. Each channel is scaled by opacity/255 and
            // alpha is set to opacity, so a channel of 120 at opacity 128 gives (int)(120*128/255)
            // = 60.
            if (Selected && selectionType == SelectionType.ChangeColor)
                spriteBatch.DrawString(font, text, position, new Color((int)(selectedTint.R * opacity / 255),
                                        (int)(selectedTint.G * opacity / 255), (int)(selectedTint.B * opacity / 255),
                                        (int)opacity), 0, origin, scale * textSize, SpriteEffects.None, layerDepth);
            else
                spriteBatch.DrawString(font, text, position, new Color((int)(tint.R * opacity / 255),
                                        (int)(tint.G * opacity / 255), (int)(tint.B * opacity / 255),
                                        (int)opacity), 0, origin, scale * textSize, SpriteEffects.None, layerDepth);

            base.Draw(spriteBatch);
        }
        #endregion

        /// <summary>
        /// Re-measures on every update so that assigning a new Text keeps the label centered.
        /// Labels that are not centered keep an origin of zero.
        /// </summary>
        public override void Update()
        {
            if (centered == true)
                origin = font.MeasureString(text) * .5f;

            base.Update();
        }
    }
}

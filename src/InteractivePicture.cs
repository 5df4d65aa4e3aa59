/*
 * A selectable image for menus. It stores a texture and a drawing origin, and passes position,
 * depth and selection settings to InteractiveScreenComponent through three constructor forms. When
 * drawn, it uses either the selected tint or the regular tint, scaled by the current opacity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Cowbots
{
    class InteractivePicture : InteractiveScreenComponent
    {
        #region Fields
        Texture2D texture;
        Vector2 origin;
        #endregion

        #region Properties
        public Texture2D Texture
        {
            get { return texture; }
        }
        #endregion

        #region Constructors
        public InteractivePicture(Texture2D texture, Vector2 position, float layerDepth, SelectionType selectionType, int selectionTime, Color selectedTint, bool centered, Color normalTint)
            : base(position, layerDepth, selectionType, selectedTint, selectionTime, normalTint)
        {
            this.texture = texture;

            origin = Vector2.Zero;
            // Centred pictures use half the texture size as their origin, with integer division,
            // so a 61-pixel-wide texture gets origin X 30.
            if (centered)
                origin = new Vector2(texture.Width / 2, texture.Height / 2);
        }

        public InteractivePicture(Texture2D texture, Vector2 position, float layerDepth, Color selectedTint, bool centered, Color normalTint)
            : base(position, layerDepth, selectedTint, normalTint)
        {
            this.texture = texture;

            origin = Vector2.Zero;
            if (centered)
                origin = new Vector2(texture.Width / 2, texture.Height / 2);
        }

        public InteractivePicture(Texture2D texture, Vector2 position, float layerDepth, int selectionTime, bool centered)
            : base(position, layerDepth, selectionTime)
        {
            this.texture = texture;

            origin = Vector2.Zero;
            if (centered)
                origin = new Vector2(texture.Width / 2, texture.Height / 2);
        }
        #endregion

        #region Methods
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Only the ChangeColor selection type switches to selectedTint; any other type draws
            // with tint even while selected. Each channel is multiplied by opacity/255 and alpha
            // is set to opacity, so tint (200, 100, 50) at opacity 128 gives (100, 50, 25, 128)
            // after truncation.
            if (selectionType == SelectionType.ChangeColor && Selected)
                spriteBatch.Draw(texture, position, null, new Color((int)(selectedTint.R * opacity / 255f), (int)(selectedTint.G * opacity / 255f), (int)(selectedTint.B * opacity / 255f), (int)opacity), 0f, origin, scale, SpriteEffects.None, layerDepth);
            else
                spriteBatch.Draw(texture, position, null, new Color((int)(tint.R * opacity / 255f), (int)(tint.G * opacity / 255f), (int)(tint.B * opacity / 255f), (int)opacity), 0f, origin, scale, SpriteEffects.None, layerDepth);

            base.Draw(spriteBatch);
        }
        #endregion
    }
}

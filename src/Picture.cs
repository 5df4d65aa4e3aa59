/*
 * Draws a texture as a screen component at its native size, applying the inherited tint faded by
 * an opacity from 0 to 255.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Cowbots
{
    class Picture : ScreenComponent
    {
        Texture2D texture;

        Rectangle destinationRectangle;
        public Rectangle Bounds
        {
            get { return destinationRectangle; }
            set { destinationRectangle = value; }
        }
        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }
        /// <summary>
        /// Defaults to fully opaque, 255.
        /// </summary>
        public Picture(Texture2D texture, Vector2 position, float layerDepth)
            : this(texture, position, layerDepth, 255)
        {
        }
        public Picture(Texture2D texture, Vector2 position, float layerDepth, int opacity)
            : base(position, layerDepth)
        {
            this.opacity = opacity;
            this.texture = texture;
            
            // The rectangle starts at the position with the texture's size; later changes to
            // Texture do not resize it, but Bounds can.
            destinationRectangle = new Rectangle((int)position.X, (int)position.Y, texture.Width, texture.Height);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            
            // Each tint channel is scaled by opacity / 255 and alpha is set to opacity, a
            // premultiplied fade. Example: tint red 200 at opacity 128 gives (int)(200 × 128 /
            // 255) = 100.
            spriteBatch.Draw(texture, destinationRectangle, null, new Color(
                (int)(tint.R * opacity / 255f),
                (int)(tint.G * opacity / 255f),
                (int)(tint.B * opacity / 255f), 
                (int)opacity), 0, Vector2.Zero, SpriteEffects.None, layerDepth);
        }
    }
}

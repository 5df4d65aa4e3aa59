namespace Cowbots
{
    class InteractivePicture : InteractiveScreenComponent
    {
        #region Fields
        Microsoft.Xna.Framework.Graphics.Texture2D texture;
        Microsoft.Xna.Framework.Vector2 origin;
        #endregion

        #region Properties
        public Microsoft.Xna.Framework.Graphics.Texture2D Texture
        {
            get { return texture; }
        }
        #endregion

        #region Constructors
        public InteractivePicture(Microsoft.Xna.Framework.Graphics.Texture2D texture, Microsoft.Xna.Framework.Vector2 position, float layerDepth, SelectionType selectionType, int selectionTime, Microsoft.Xna.Framework.Color selectedTint, bool centered, Microsoft.Xna.Framework.Color normalTint)
            : base(position, layerDepth, selectionType, selectedTint, selectionTime, normalTint)
        {
            this.texture = texture;

            origin = Microsoft.Xna.Framework.Vector2.Zero;
            if (centered)
                origin = new Microsoft.Xna.Framework.Vector2(texture.Width / 2, texture.Height / 2);
        }

        public InteractivePicture(Microsoft.Xna.Framework.Graphics.Texture2D texture, Microsoft.Xna.Framework.Vector2 position, float layerDepth, Microsoft.Xna.Framework.Color selectedTint, bool centered, Microsoft.Xna.Framework.Color normalTint)
            : base(position, layerDepth, selectedTint, normalTint)
        {
            this.texture = texture;

            origin = Microsoft.Xna.Framework.Vector2.Zero;
            if (centered)
                origin = new Microsoft.Xna.Framework.Vector2(texture.Width / 2, texture.Height / 2);
        }

        public InteractivePicture(Microsoft.Xna.Framework.Graphics.Texture2D texture, Microsoft.Xna.Framework.Vector2 position, float layerDepth, int selectionTime, bool centered)
            : base(position, layerDepth, selectionTime)
        {
            this.texture = texture;

            origin = Microsoft.Xna.Framework.Vector2.Zero;
            if (centered)
                origin = new Microsoft.Xna.Framework.Vector2(texture.Width / 2, texture.Height / 2);
        }
        #endregion

        #region Methods
        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
        {
            if (selectionType == SelectionType.ChangeColor && Selected)
                spriteBatch.Draw(texture, position, null, new Microsoft.Xna.Framework.Color((int)(selectedTint.R * opacity / 255f), (int)(selectedTint.G * opacity / 255f), (int)(selectedTint.B * opacity / 255f), (int)opacity), 0f, origin, scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, layerDepth);
            else
                spriteBatch.Draw(texture, position, null, new Microsoft.Xna.Framework.Color((int)(tint.R * opacity / 255f), (int)(tint.G * opacity / 255f), (int)(tint.B * opacity / 255f), (int)opacity), 0f, origin, scale, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, layerDepth);

            base.Draw(spriteBatch);
        }
        #endregion
    }
}

/*
 * Base classes for items drawn on a screen. ScreenComponent holds position, scale, depth, tint and
 * an opacity on a 0 to 255 scale, with an empty Draw for subclasses. InteractiveScreenComponent
 * adds a selected state whose effect depends on SelectionType: Flash starts a Flash action when
 * selected, ChangeScale enlarges the component in Update, and ChangeColor only records
 * selectedTint here. Update puts scale back to 0.8 whenever the component is not selected.
 */
#region using statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace Cowbots
{
    abstract class ScreenComponent
    {
        protected Vector2 position;
        protected float scale;
        protected float layerDepth;
        protected float opacity;
        protected Color tint;

        /// <summary>
        /// Flash reads Screen.ScreenState on every update, so a component selected with Flash needs
        /// its Screen set first.
        /// </summary>
        private Screen screen;

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        public float Opacity
        {
            get { return opacity; }
            set { opacity = value; }
        }
        public Color Tint
        {
            get { return tint; }
            set { tint = value; }
        }
        public Screen Screen
        {
            get { return screen; }
            set { screen = value; }
        }
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public ScreenComponent(Vector2 position, float layerDepth)
        {
            this.position = position;
            this.layerDepth = layerDepth;
            // 0.8 is the unselected scale; InteractiveScreenComponent.Update writes the same value
            // when deselected.
            this.scale = 0.8f;
            // Opacity uses a 0 to 255 scale, matching what Flash writes.
            this.opacity = 255;
            this.tint = Color.White;
        }
        public virtual void Draw(SpriteBatch spriteBatch)
        { }
    }

    abstract class InteractiveScreenComponent : ScreenComponent
    {
        protected SelectionType selectionType;
        protected Color selectedTint;
        
        private int selectionTime;
        private bool selected;

        public bool Selected
        {
            get { return selected; }
            set
            {
                // Each assignment of true, even to a component that is already selected, registers
                // another Flash, which keeps itself alive through the action list. Assigning false
                // creates nothing; a running Flash sees the change on its next update and restores
                // full opacity.
                if (value && selectionType == SelectionType.Flash)
                    new Flash(selectionTime, this);
                selected = value;
            }
        }

        public InteractiveScreenComponent(Vector2 position, float layerDepth, SelectionType selectionType, Color selectedTint, int selectionTime, Color normalTint)
            : base(position, layerDepth)
        {
            this.selectionType = selectionType;
            this.selectedTint = selectedTint;
            this.selectionTime = selectionTime;
            this.selected = false;
            this.tint = normalTint;
        }

        /// <summary>
        /// selectionTime is left at 0 here.
        /// </summary>
        public InteractiveScreenComponent(Vector2 position, float layerDepth, Color selectedTint, Color normalTint)
            : base(position, layerDepth)
        {
            this.selectionType = SelectionType.ChangeColor;
            this.selectedTint = selectedTint;
            this.selected = false;
            this.tint = normalTint;
        }

        /// <summary>
        /// Tint stays the base default of white and selectedTint is left unset.
        /// </summary>
        public InteractiveScreenComponent(Vector2 position, float layerDepth, int selectionTime)
            : base(position, layerDepth)
        {
            this.selectionType = SelectionType.Flash;
            this.selectionTime = selectionTime;
            this.selected = false;
        }

        public virtual void Update()
        {
            // Only ChangeScale acts while selected; Flash and ChangeColor leave scale as it is.
            if (selected)
                switch (selectionType)
                {
                    case SelectionType.ChangeScale:
                        scale = 1;
                        break;
                }
            else
               scale = 0.8f; 
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
        }
    }
}

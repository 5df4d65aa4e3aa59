/*
 * Maintains the view and projection matrices for a camera that looks from its position along a
 * direction set by its rotation. LoadContent builds the projection once from the viewport aspect
 * ratio, and each Update turns the rotation into a look-at target one unit ahead of the position
 * and rebuilds the view, so changes to Position or Rotation show from the next Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Cowbots
{
    public class Camera : DrawableGameComponent
    {
        //Fields//
        Vector3 position;
        Vector3 target;
        /// <summary>
        /// Only the Y and Z components are read: Y turns the look direction about the vertical axis
        /// and Z tilts it up or down.
        /// </summary>
        Vector3 rotation;

        Matrix view;
        Matrix projection;

        //Accessors//
        public Matrix View
        {
            get { return view; }
        }

        public Matrix Projection
        {
            get { return projection; }
        }

        public Vector3 Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        //Constructor//
        public Camera(Game game, Vector3 position)
            : base(game)
        {
            this.position = position;
            rotation = Vector3.Zero;
        }

        //Methods//
        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Quarter-pi vertical field of view; anything nearer than 1 or farther than 1200 units
            // is clipped.
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, GraphicsDevice.Viewport.AspectRatio, 1.0f, 1200.0f);
            // target has not been computed yet, so until the first Update the view looks from
            // position toward the origin.
            view = Matrix.CreateLookAt(position, target, Vector3.Up);
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            UpdateCoordinates();
            base.Update(gameTime);
        }

        void UpdateCoordinates()
        {
            // Sin(z + pi/2) equals cos(z), so this is a spherical direction: rotation zero gives
            // (0, 0, 1), and Y = pi/2 with Z = 0 gives (1, 0, 0).
            target = new Vector3(
                (float)Math.Sin(rotation.Y) * (float)Math.Sin(rotation.Z + MathHelper.PiOver2),
                (float)Math.Sin(rotation.Z),
                (float)Math.Cos(rotation.Y) * (float)Math.Sin(rotation.Z + MathHelper.PiOver2));
            // The direction already has length one in exact math; normalizing removes float drift
            // before it is offset by position.
            target.Normalize();
            target += position;
            view = Matrix.CreateLookAt(position, target, Vector3.Up);
        }
    }
}

/*
 * Moves a projectile model as a particle. Shoot places it and sets its velocity from a yaw angle,
 * optionally with a pitch, and MoveProjectile advances the particle. Update leaves a smoke puff
 * every fifth call and deactivates the shot once it is far from the map centre. Setting Active to
 * false also hides the particle by zeroing its alpha.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Cowbots
{
    class Projectile
    {
        #region Fields
        Particle particle;
        float rotation, speed;
        bool active, smoke;
        int smokeIterations;
        #endregion

        #region Properties
        public Vector3 Position
        {
            get { return particle.Position; }
        }

        public bool Active
        {
            get { return active; }
            set
            {
                active = value;

                if (!value)
                    particle.Alpha = 0;
            }
        }

        public bool LookAtCamera
        {
            get { return particle.LookAtCamera; }
            set { particle.LookAtCamera = value; }
        }
        #endregion
        #region Constructors
        public Projectile(Model model, float speed, bool smoke)
        {
            particle = new Particle(model, Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, false, 0f, -1);
            this.speed = speed;
            smokeIterations = 0;
            this.smoke = smoke;
        }
        #endregion

        #region Methods
        public void Update()
        {
            if (smoke)
            {
                smokeIterations++;

                // With smoke on, a puff is made on every fifth call. The lines below tune the
                // newest entry of Particle.Particles, taking it to be the puff just created.
                if (smokeIterations == 5)
                {
                    smokeIterations = 0;
                    new Particle(Game1.gameManager.smoke, particle.Position, Vector3.Zero, new Vector3(0, 0.005f, 0), Vector3.Zero, true, 1, 40, true);
                    Particle.Particles[Particle.Particles.Count - 1].Scale = new Vector3(0.1f);
                    Particle.Particles[Particle.Particles.Count - 1].ScaleVelocity = new Vector3(0.03f);
                    Particle.Particles[Particle.Particles.Count - 1].DrawPriority = 2;
                    Particle.Particles[Particle.Particles.Count - 1].RandomRotation = true;
                }
            }

            // The centre comes from player 0's map, using integer halves; on a 2000 by 1000 map
            // the shot stops at 2000 units from (1000, 0, 500). This line sets the field rather
            // than the property, so the particle's alpha is left unchanged.
            if (Vector3.Distance(particle.Position, new Vector3(Game1.gameManager.players[0].Map.MapSize.X / 2, 0, Game1.gameManager.players[0].Map.MapSize.Y / 2)) >= Game1.gameManager.players[0].Map.MapSize.X)
                active = false;
        }

        public void MoveProjectile()
        {
            particle.Update();
        }

        public void Shoot(Vector3 position, float rotation)
        {
            particle.Position = position;
            this.rotation = rotation;
            // Yaw 0 moves along +Z and yaw pi/2 along +X, always at the given speed with no
            // vertical component.
            particle.Velocity = new Vector3((float)Math.Sin(rotation) * speed, 0, (float)Math.Cos(rotation) * speed);
            particle.Rotation = new Vector3(rotation + (float)Math.PI / 2, 0, (float)Math.PI / 2);
            particle.Alpha = 1f;
            active = true;
        }

        public void Shoot(Vector3 position, float rotation, float heightRotation)
        {
            particle.Position = position;
            this.rotation = rotation;
            // heightRotation is measured from straight up: 0 fires vertically at full speed, and
            // pi/2 matches the flat Shoot overload.
            particle.Velocity = new Vector3((float)Math.Sin(rotation) * (float)Math.Sin(heightRotation) * speed, (float)Math.Cos(heightRotation) * speed, (float)Math.Cos(rotation) * (float)Math.Sin(heightRotation) * speed);
            particle.Rotation = new Vector3(rotation + (float)Math.PI / 2, 0, (float)Math.PI / 2);
            particle.Alpha = 1f;
            active = true;
        }
        #endregion
    }
}

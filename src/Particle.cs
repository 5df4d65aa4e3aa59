using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Cowbots
{
    /// <summary>
    /// Plays its particles as a flipbook: one particle is shown at a time by giving all others zero
    /// scale. It registers itself on construction.
    /// </summary>
    class ParticleAnimation
    {
        private List<Particle> particles;
        private int currentFrame;
        private int frameIterations;
        private int currentIteration;
        private Vector3 scale;

        /// <summary>
        /// frameIterations must be at least 1; at 0 the counter never equals it and frames never
        /// advance.
        /// </summary>
        public ParticleAnimation(List<Particle> particles, int frameIterations, Vector3 scale)
        {
            this.particles = particles;
            this.frameIterations = frameIterations;
            currentFrame = 0;
            currentIteration = 0;
            Particle.ParticleAnimations.Add(this);
            this.scale = scale;
        }

        public void Update()
        {
            currentIteration++;
            if (currentIteration == frameIterations)
            {
                currentFrame++;
                currentIteration = 0;
            }

            // With 4 particles and frameIterations 3, the 12th update reaches frame 4 and
            // everything is removed. An empty list is removed on its first update. Until that
            // first update every particle keeps scale One and is visible.
            if (currentFrame == particles.Count)
            {
                foreach (Particle particle in particles)
                    Particle.Particles.Remove(particle);

                Particle.ParticleAnimations.Remove(this);
            }
            else
            {
                foreach (Particle particle in particles)
                    particle.Scale = Vector3.Zero;
                particles[currentFrame].Scale = scale;
            }
        }
    }

    class Particle
    {
        private Vector3 position;
        private Vector3 velocity;
        private Vector3 acceleration;
        private Vector3 rotation;
        private bool lookAtCamera;
        private float alpha;
        private int age;
        private int lifespan;
        private Model model;
        private bool fadeOut;
        private Vector3 scale;
        private Vector3 scaleVelocity;
        private int drawPriority;
        private float randomRotation;

        /// <summary>
        /// Shared registries: constructors add to them, and Update removes entries once they
        /// finish.
        /// </summary>
        private static List<Particle> particles = new List<Particle>();
        private static List<ParticleAnimation> particleAnimations = new List<ParticleAnimation>();

        public Vector3 Rotation
        {
            set { rotation = value; }
            get { return rotation; }
        }

        public Vector3 Velocity
        {
            set { velocity = value; }
            get { return velocity; }
        }

        public Vector3 Position
        {
            set { position = value; }
            get { return position; }
        }

        public float Alpha
        {
            set { alpha = value; }
            get { return alpha; }
        }

        public Vector3 Scale
        {
            set { scale = value; }
            get { return scale; }
        }

        public Vector3 ScaleVelocity
        {
            set { scaleVelocity = value; }
            get { return scaleVelocity; }
        }

        public static List<Particle> Particles
        {
            set { particles = value; }
            get { return particles; }
        }

        public static List<ParticleAnimation> ParticleAnimations
        {
            set { particleAnimations = value; }
            get { return particleAnimations; }
        }

        public int DrawPriority
        {
            set { drawPriority = value; }
            get { return drawPriority; }
        }

        public bool RandomRotation
        {
            set
            {
                if (value)
                    randomRotation = (float)Game1.random.NextDouble() * MathHelper.TwoPi;
                else
                    randomRotation = 0f;
            }
            get
            {
                // A random draw of exactly 0 reads back as false.
                if (randomRotation != 0)
                    return true;
                else
                    return false;
            }
        }

        public bool LookAtCamera
        {
            set { lookAtCamera = value; }
            get { return lookAtCamera; }
        }

        public Particle(Model model, Vector3 position, Vector3 velocity, Vector3 acceleration, Vector3 rotation, bool lookAtCamera, float alpha, int lifespan)
        {
            this.model = model;
            this.position = position;
            this.velocity = velocity;
            this.acceleration = acceleration;
            this.rotation = rotation;
            this.lookAtCamera = lookAtCamera;
            this.alpha = alpha;
            this.lifespan = lifespan;
            age = 0;
            particles.Add(this);
            scale = Vector3.One;
            scaleVelocity = Vector3.Zero;
            drawPriority = 1;
            randomRotation = 0f;
        }

        public Particle(Model model, Vector3 position, Vector3 velocity, Vector3 acceleration, Vector3 rotation, bool lookAtCamera, float alpha, int lifespan, bool fadesOut)
        {
            this.model = model;
            this.position = position;
            this.velocity = velocity;
            this.acceleration = acceleration;
            this.rotation = rotation;
            this.lookAtCamera = lookAtCamera;
            this.alpha = alpha;
            this.lifespan = lifespan;
            age = 0;
            particles.Add(this);
            fadeOut = fadesOut;
            scale = Vector3.One;
            scaleVelocity = Vector3.Zero;
            drawPriority = 1;
            randomRotation = 0f;
        }

        /// <summary>
        /// lifespan must be at least 1. Removal checks equality, so a particle is removed only when
        /// age reaches lifespan exactly.
        /// </summary>
        public void Update()
        {
            position += velocity;
            // Position moves by the old velocity before acceleration is added.
            velocity += acceleration;
            scale += scaleVelocity;

            if (lookAtCamera)
                rotation = Game1.camera.Rotation + new Vector3(0, 0, MathHelper.PiOver2) + new Vector3(0, randomRotation, 0);
            
            age++;

            if(age == lifespan)
                particles.Remove(this);

            if (fadeOut)
                alpha = -(((float)age) / (float)lifespan) + 1f;
        }

        private void Draw()
        {
            if (alpha > 0)
            {
                foreach (ModelMesh mesh in model.Meshes)
                {
                    // Every effect on the model must be a BasicEffect, or the cast in this loop
                    // throws.
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.DiffuseColor = Color.White.ToVector3();
                        effect.Projection = Game1.camera.Projection;
                        effect.View = Game1.camera.View;
                        // Scale, then rotate, then translate. rotation.X is used as yaw, negated
                        // rotation.Z as pitch, and rotation.Y as roll.
                        effect.World = Matrix.CreateScale(scale) * Matrix.CreateFromYawPitchRoll(rotation.X, -rotation.Z, rotation.Y) * Matrix.CreateTranslation(position);
                        effect.Alpha = alpha;
                    }

                    mesh.Draw();
                }
            }
        }

        // Updates all particles and particle animations
        public static void UpdateAll()
        {
            // Iterates backward because Update may remove the current item. Items added during the
            // loop are not updated until the next call.
            for (int i = particles.Count - 1; i >= 0; i--)
                particles[i].Update();

            for (int i = particleAnimations.Count - 1; i >= 0; i--)
                particleAnimations[i].Update();
        }

        // Draws all particles, lower draw priority first.
        public static void DrawAll()
        {
            // Two passes draw priority 1 before priority 2. Particles with any other priority are
            // never drawn.
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                if (particles[i].drawPriority == 1)
                    particles[i].Draw();
            }
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                if (particles[i].drawPriority == 2)
                    particles[i].Draw();
            }
        }

    }
}

/*
 * A destructible mine-shaft unit with a 3D model, 30000 hitpoints and a damage value of -1. Spawn
 * places it at a random free spot on one half of the map and registers a 20-by-20 obstacle there.
 * Update keeps the model's world matrix current and, once hitpoints are gone and currentPlayerTurn
 * is -1, explodes the shaft, removes its obstacle and makes the covered grid cells walkable again.
 * The nested RecieveDamage action tints the model with a hit colour until the action is deleted.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Cowbots
{
    class MineShaft : Unit
    {
        #region Fields
        TextureModel model;
        Obstacle obstacle;
        #endregion

        #region Constructors
        public MineShaft(Player player, UnitType unitType)
            : base(player, unitType)
        {
            model = new TextureModel(Game1.gameManager.content.Load<Model>("Models/Gold/MineShaft/MineShaft"), Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(), 0, 16);

            scale = 1.5f;

            deathAnimationLastFrame = 0;

            maxHitpoints = 30000;

            circle.Scale = new Vector3(1.5f);

            hitpointsBarHeight = 26;

            damage = -1;
        }
        #endregion

        #region Methods
        public override void Update(GameTime gameTime)
        {
            // The product applies scale first, then rotation about Y, then translation, so the
            // model turns about its own origin before moving to its position.
            model.World = Matrix.CreateScale(scale) * Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(position);

            if (hitpoints <= 0)
            {
                // Destruction waits until currentPlayerTurn is -1, not just until hitpoints reach
                // zero.
                if (Game1.gameManager.currentPlayerTurn == -1)
                {
                    // Explode
                    List<Particle> list = new List<Particle>();
                    foreach (Model explosionModel in Game1.gameManager.explosion)
                        list.Add(new Particle(explosionModel, position + new Vector3(0f, 20f, 10f), Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 0.8f, 100, true));

                    new ParticleAnimation(list, 8, new Vector3(1.2f));

                    active = false;

                    player.Map.Obstacles.Remove(obstacle);

                    // Converts obstacle bounds to grid cells by dividing by the cell size
                    // MapSize/GridSize, using integer division with exclusive right and bottom
                    // edges. With 20-unit cells, bounds from 400 to 440 free columns 20 and 21.
                    for (int x = obstacle.Bounds.Left / (player.Map.MapSize.X / player.Map.GridSize.X); x < obstacle.Bounds.Right / (player.Map.MapSize.X / player.Map.GridSize.X); x++)
                    {
                        for (int y = obstacle.Bounds.Top / (player.Map.MapSize.Y / player.Map.GridSize.Y); y < obstacle.Bounds.Bottom / (player.Map.MapSize.Y / player.Map.GridSize.Y); y++)
                        {
                            player.Map.Grid[x, y].Walkable = true;
                        }
                    }
                }
            }

            base.Update(gameTime);
        }

        public override void Draw()
        {
            model.Draw(Game1.camera.View, Game1.camera.Projection);

            base.Draw();
        }

        public override void Spawn()
        {
            bool space = false;
            int distance = 120;

            // Hitpoints refill on every Spawn, even when the shaft is already active and keeps its
            // place.
            hitpoints = maxHitpoints;

            if (!active)
            {
                Vector3 position = Vector3.Zero;

                while (!space)
                {
                    // When the enemy is player 0, the shaft goes in the left half of the map,
                    // otherwise in the right half. Both ranges keep distance from the outer edges
                    // and the centre line, and Random.Next's upper bound is exclusive.
                    if (player.EnemyPlayerIndex == 0)
                        position = new Vector3(Game1.random.Next(distance, player.Map.MapSize.X / 2 - distance), 0, Game1.random.Next(distance, player.Map.MapSize.Y - distance));
                    else
                        position = new Vector3(Game1.random.Next(player.Map.MapSize.X / 2 + distance, player.Map.MapSize.X - distance), 0, Game1.random.Next(distance, player.Map.MapSize.Y - distance));

                    space = true;

                    foreach (Obstacle o in player.Map.Obstacles)
                    {
                        // A candidate spot is rejected if any obstacle lies within distance of it.
                        if (Vector3.Distance(position, o.Position) <= distance)
                            space = false;
                    }

                    // Each try shrinks both the clearance and the edge margin by one (120 on the
                    // first try, 119 on the second), so the search loosens. Once distance drops
                    // below zero, no obstacle can be that close, so the loop ends by then at the
                    // latest.
                    distance--;
                }

                this.position = position;
                player.Map.Obstacles.Add(new Obstacle(player.Map, this.position, new Point(20, 20), false));
                // The new obstacle is read back as the last list entry and kept so that Update can
                // later remove it and free its cells.
                obstacle = player.Map.Obstacles[player.Map.Obstacles.Count - 1];
                active = true;

                rotation = (float)Game1.random.NextDouble() * MathHelper.TwoPi;
            }

            base.Spawn();
        }
        #endregion

        #region Actions
        internal class RecieveDamage : Action
        {
            #region Fields
            MineShaft unit;
            static Vector4 lightColor, ambientLightColor;
            #endregion
            #region Constructors
            public RecieveDamage(MineShaft unit, Color color)
                : base(3)
            {
                this.unit = unit;

                // These statics are shared by all instances and filled only while still zero, so
                // the first shaft hit records the light colours that every later Delete restores.
                if (lightColor.Length() == 0)
                {
                    lightColor = unit.model.LightColor;
                    ambientLightColor = unit.model.AmbientLightColor;
                }

                // Both the direct and the ambient light take the hit colour until Delete runs.
                unit.model.LightColor = color.ToVector4();
                unit.model.AmbientLightColor = color.ToVector4();
            }
            #endregion

            #region Methods
            public override void Delete()
            {
                unit.model.LightColor = lightColor;
                unit.model.AmbientLightColor = ambientLightColor;

                base.Delete();
            }
            #endregion
        }
        #endregion
    }
}

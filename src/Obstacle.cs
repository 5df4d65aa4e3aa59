/*
 * Represents a static map obstacle with a world position, a footprint on the X/Z plane and, for
 * decorative types, a randomly scaled and rotated model. Constructing an obstacle writes into its
 * map's grid, so the map must already have its grid, sizes and colours set. The nested
 * RecieveDamage action greys out an obstacle's model while it exists and restores saved colours
 * when deleted.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Cowbots
{
    class Obstacle
    {
        Vector3 position;
        TextureModel model;

        Map map;
        /// <summary>
        /// Footprint on the ground plane: Rectangle X and Y hold world X and Z, so Top and Bottom
        /// are Z limits.
        /// </summary>
        Rectangle bounds;
        ObstacleType obstacleType;

        public Rectangle Bounds
        {
            get { return bounds; }
        }

        public Vector3 Position
        {
            get { return position; }
        }

        public ObstacleType Type
        {
            get { return obstacleType; }
        }

        public Obstacle(Map map, Vector3 position, ObstacleType obstacleType)
        {
            this.map = map;
            this.position = position;
            this.obstacleType = obstacleType;
            switch (obstacleType)
            {
                case ObstacleType.Cactus:
                    // Next(2) picks variant 0 or 1; scale lies in [0.9, 1.0) and the Y rotation is
                    // any angle, both applied before translating to position.
                    model = new TextureModel(
                        Game1.gameManager.content.Load<Model>(
                        @"Models/Environment/Cactus/Cactus_" + Game1.random.Next(2).ToString()),
                        Matrix.CreateScale((float)Game1.random.NextDouble() / 10 + 0.9f) * Matrix.CreateRotationY((float)Game1.random.NextDouble() * MathHelper.TwoPi) * Matrix.CreateTranslation(position),
                        map.LightColor.ToVector4(),
                        map.AmbientColor.ToVector4(),
                        0, 16);
                    // A 20 by 20 footprint centred on the position.
                    bounds = new Rectangle((int)(position.X - 10), (int)(position.Z - 10), 20, 20);
                    break;
                case ObstacleType.Rock:
                    model = new TextureModel(
                        Game1.gameManager.content.Load<Model>(
                        @"Models/Environment/Rocks/Rock_" + Game1.random.Next(2).ToString()),
                        Matrix.CreateScale((float)Game1.random.NextDouble() / 10 + 0.9f) * Matrix.CreateRotationY((float)Game1.random.NextDouble() * MathHelper.TwoPi) * Matrix.CreateTranslation(position),
                        map.LightColor.ToVector4(), 
                        map.AmbientColor.ToVector4(),
                        0, 16);
                    // Rocks and tipis use a wider 28 by 28 footprint.
                    bounds = new Rectangle((int)(position.X - 14), (int)(position.Z - 14), 28, 28);
                    break;
                case ObstacleType.Tipi:
                    model = new TextureModel(
                        Game1.gameManager.content.Load<Model>(
                        @"Models/Environment/Tipi/Tipi"),
                        Matrix.CreateScale((float)Game1.random.NextDouble() / 10 + 0.9f) * Matrix.CreateRotationY((float)Game1.random.NextDouble() * MathHelper.TwoPi) * Matrix.CreateTranslation(position),
                        map.LightColor.ToVector4(), 
                        map.AmbientColor.ToVector4(),
                        0, 16);
                    bounds = new Rectangle((int)(position.X - 14), (int)(position.Z - 14), 28, 28);
                    break;
                case ObstacleType.Fence:
                    model = new TextureModel(
                        Game1.gameManager.content.Load<Model>(
                        @"Models/Environment/Fence/Fence"),
                        Matrix.CreateTranslation(position),
                        map.LightColor.ToVector4(), 
                        map.AmbientColor.ToVector4(),
                        0, 16);
                    // The fence is 20 wide and spans the full map height; with position.Z at
                    // MapSize.Y / 2 it runs from Z = 0 to 500.
                    bounds = new Rectangle((int)(position.X - 10), (int)(position.Z - map.MapSize.Y / 2), 20, map.MapSize.Y);
                    break;
            }
            // Converts the footprint to 25-unit cells and blocks them, from Left / 25 inclusive to
            // Right / 25 exclusive. Example: a cactus at (100, 200) has bounds 90..110 by
            // 190..210, giving i = 3 only and j = 7 only, so just node (3, 7) is blocked. Indices
            // are not range-checked, so these loops rely on the obstacle lying inside the map, as
            // Map's placement ranges ensure.
            for (
                int i = bounds.Left / (map.MapSize.X / map.GridSize.X);
                i < bounds.Right / (map.MapSize.X / map.GridSize.X);
                i++)
            {
                for (
                    int j = bounds.Top / (map.MapSize.Y / map.GridSize.Y);
                    j < bounds.Bottom / (map.MapSize.Y / map.GridSize.Y);
                    j++)
                {
                    map.Grid[i, j].Walkable = false;
                }
            }
        }

        /// <summary>
        /// Builds a modelless Building obstacle from a centre and size, so Draw skips it.
        /// </summary>
        public Obstacle(Map map, Vector3 position, Point size, bool fillGrid)
        {
            this.map = map;
            this.position = position;
            obstacleType = ObstacleType.Building;
            bounds = new Rectangle(
                (int)position.X - size.X / 2, (int)position.Z - size.Y / 2,
                size.X, size.Y);
            if (fillGrid)
            {
                // Here limits are inclusive and widened by one cell on each side, then clipped to
                // the grid. Example: X bounds 90..110 give i from 90 / 25 - 1 = 2 to 110 / 25 + 1
                // = 5.
                for (
                    int i = bounds.Left / (map.MapSize.X / map.GridSize.X) - 1;
                    i <= bounds.Right / (map.MapSize.X / map.GridSize.X) + 1;
                    ++i)
                {
                    for (
                        int j = bounds.Top / (map.MapSize.Y / map.GridSize.Y) - 1;
                        j <= bounds.Bottom / (map.MapSize.Y / map.GridSize.Y) + 1;
                        ++j)
                    {
                        if (i < map.GridSize.X && j < map.GridSize.Y && i >= 0 && j >= 0)
                            map.Grid[i, j].Walkable = false;
                    }
                }
            }
        }

        public void Draw()
        {
            // Building obstacles have no model, so only decorative types draw.
            if (model != null)
                model.Draw(Game1.camera.View, Game1.camera.Projection);
        }

        /// <summary>
        /// Action that tints an obstacle's model grey while it exists and undoes the tint on
        /// Delete.
        /// </summary>
        internal class RecieveDamage : Action
        {
            Obstacle obstacle;
            /// <summary>
            /// Static, so shared by every RecieveDamage: they hold the model colours saved once,
            /// from the first obstacle damaged.
            /// </summary>
            static Vector4 lightColor;
            static Vector4 ambientLightColor;

            public RecieveDamage(Obstacle obstacle) : base(3)
            {
                this.obstacle = obstacle;
                // Saving happens only while the stored light colour is still zero, and before the
                // grey tint below, so the grey is never saved as the original.
                if (lightColor.Length() == 0)
                {
                    lightColor = obstacle.model.LightColor;
                    ambientLightColor = obstacle.model.AmbientLightColor;
                }
                obstacle.model.LightColor = new Color(130, 130, 130).ToVector4();
                obstacle.model.AmbientLightColor = new Color(130, 130, 130).ToVector4();
            }

            public override void Delete()
            {
                // Restores the shared saved colours, not necessarily this obstacle's own previous
                // ones.
                obstacle.model.LightColor = lightColor;
                obstacle.model.AmbientLightColor = ambientLightColor;
                base.Delete();
            }
        }
    }
}

/*
 * Builds a 500 by 500 unit play area split into a 20 by 20 pathfinding grid, loads one of three
 * ground models, and scatters randomly placed cacti, rocks and tipis whose constructors mark the
 * grid cells they cover as not walkable. Each placement rejects spots too close to earlier
 * obstacles or inside the zone the current game type keeps clear. Four modelless edge walls and,
 * in Battle, a central fence are then added. The map owns the unit list: Draw renders ground,
 * obstacles and active units, while Update advances only active units.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Cowbots
{
    class Map
    {
        /// <summary>
        /// Ground model, placed at the map centre and lit with the two map colours.
        /// </summary>
        TextureModel model;
        /// <summary>
        /// Light and ambient colours are exposed through LightColor and AmbientColor, and every
        /// decorative obstacle model built on this map reuses them.
        /// </summary>
        Color lightColor;
        Color ambientColor;

        Vector3 position;
        Point gridSize;
        Point mapSize;
        List<Obstacle> obstacles;

        /// <summary>
        /// Pathfinding nodes indexed [x, y]; each cell covers MapSize / GridSize = 500 / 20 = 25
        /// world units per side, and obstacles clear Walkable on the cells they cover.
        /// </summary>
        Node[,] grid;

        /// <summary>
        /// Units updated and drawn by this map; the list starts empty and is filled from outside
        /// through Units.
        /// </summary>
        List<Unit> units;

        public Color LightColor
        {
            get { return lightColor; }
        }

        public Color AmbientColor
        {
            get { return ambientColor; }
        }

        public Point GridSize
        {
            get { return gridSize; }
        }

        public Point MapSize
        {
            get { return mapSize; }
        }

        public List<Obstacle> Obstacles
        {
            get { return obstacles; }
            set { obstacles = value; }
        }

        public Node[,] Grid
        {
            get { return grid; }
            set { grid = value; }
        }

        public List<Unit> Units
        {
            get { return units; }
            set { units = value; }
        }

        public Map()
        {
            gridSize = new Point(20, 20);
            mapSize = new Point(500, 500);

            lightColor = new Color(100, 100, 80);
            ambientColor = new Color(180, 180, 180);

            // Ground model origin is (250, 0, 250), the centre, since map coordinates run from 0
            // to MapSize on X and Z.
            position = new Vector3(mapSize.X / 2, 0, mapSize.Y / 2);

            // Random.Next excludes its upper bound, so n is 1, 2 or 3, choosing Map_01 to Map_03.
            int n = Game1.random.Next(1, 4);

            model = new TextureModel(Game1.gameManager.content.Load<Model>("Models/Environment/Map_0" + n.ToString()), Matrix.CreateTranslation(position),
                lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16);

            obstacles = new List<Obstacle>();

            // The grid and obstacles list must exist before any Obstacle is constructed, because
            // Obstacle constructors read MapSize, GridSize and the colours and write Walkable
            // flags into this grid.
            grid = new Node[gridSize.X, gridSize.Y];

            // Every node starts walkable; obstacles only ever turn cells off.
            for (int i = 0; i < gridSize.X; i++)
            {
                for (int j = 0; j < gridSize.Y; j++)
                    grid[i, j] = new Node(new Point(i, j), new Point(), new Point(), true);
            }

            int obstacleCount;

            // Outside Battle there are 1 to 5 cacti; Battle gets 0 to 3, so a Battle map may have
            // none.
            if (Game1.gameType.type != Type.Battle)
                obstacleCount = Game1.random.Next(1, 6);
            else
                obstacleCount = Game1.random.Next(0, 4);

            for (int i = 0; i < obstacleCount; i++)
            {
                Vector3 cactusPosition = new Vector3(Game1.random.Next(40, mapSize.X - 40), 0, Game1.random.Next(40, mapSize.Y - 40));

                bool createCactus = false;
                bool regenerateCactus = false;

                // Retries until a candidate passes every check; candidates come from 40..459,
                // keeping cacti at least 40 units from the map edge.
                while (!createCactus)
                {
                    regenerateCactus = false;

                    cactusPosition = new Vector3(Game1.random.Next(40, mapSize.X - 40), 0, Game1.random.Next(40, mapSize.Y - 40));

                    // Rejects spots within 20 units of any obstacle already placed, including
                    // earlier types; the edge walls are added later, so they are not considered.
                    foreach (Obstacle obstacle in obstacles)
                        if (Vector3.Distance(cactusPosition, obstacle.Position) <= 20)
                            regenerateCactus = true;

                    // Keep-out zones per game type: Battle clears a 40-unit strip around X = 250
                    // where the fence goes, Railroad clears bands within 20 of Z = 50 and Z = 450,
                    // and Survival clears a 120 by 120 square around the centre.
                    if ((Math.Abs(cactusPosition.X - mapSize.X / 2) <= 20 && Game1.gameType.type == Type.Battle) ||
                        ((Math.Abs(cactusPosition.Z - 50) <= 20 || Math.Abs(cactusPosition.Z - (mapSize.Y - 50)) <= 20) && Game1.gameType.type == Type.Railroad) ||
                        ((Math.Abs(cactusPosition.X - mapSize.X / 2) <= 60 && Math.Abs(cactusPosition.Z - mapSize.Y / 2) <= 60) && Game1.gameType.type == Type.Survival))
                        regenerateCactus = true;

                    if (!regenerateCactus)
                        createCactus = true;
                }

                // The Obstacle constructor blocks the grid cells under the cactus footprint.
                obstacles.Add(new Obstacle(this, cactusPosition, ObstacleType.Cactus));
            }

            // Rocks use the same counts and rules, and are spaced against the cacti already
            // placed.
            if (Game1.gameType.type != Type.Battle)
                obstacleCount = Game1.random.Next(1, 6);
            else
                obstacleCount = Game1.random.Next(0, 4);

            for (int i = 0; i < obstacleCount; i++)
            {
                Vector3 rockPosition = new Vector3(Game1.random.Next(40, mapSize.X - 40), 0, Game1.random.Next(40, mapSize.Y - 40));

                bool createRock = false;
                bool regenerateRock = false;

                while (!createRock)
                {
                    regenerateRock = false;

                    rockPosition = new Vector3(Game1.random.Next(40, mapSize.X - 40), 0, Game1.random.Next(40, mapSize.Y - 40));

                    foreach (Obstacle obstacle in obstacles)
                        if (Vector3.Distance(rockPosition, obstacle.Position) <= 20)
                            regenerateRock = true;

                    if ((Math.Abs(rockPosition.X - mapSize.X / 2) <= 20 && Game1.gameType.type == Type.Battle) ||
                        ((Math.Abs(rockPosition.Z - 50) <= 20 || Math.Abs(rockPosition.Z - (mapSize.Y - 50)) <= 20) && Game1.gameType.type == Type.Railroad) ||
                        ((Math.Abs(rockPosition.X - mapSize.X / 2) <= 60 && Math.Abs(rockPosition.Z - mapSize.Y / 2) <= 60) && Game1.gameType.type == Type.Survival))
                        regenerateRock = true;

                    if (!regenerateRock)
                        createRock = true;
                }

                obstacles.Add(new Obstacle(this, rockPosition, ObstacleType.Rock));
            }

            // Tipis are fewer: 1 to 3 outside Battle, 0 or 1 in Battle.
            if (Game1.gameType.type != Type.Battle)
                obstacleCount = Game1.random.Next(1, 4);
            else
                obstacleCount = Game1.random.Next(0, 2);

            for (int i = 0; i < obstacleCount; i++)
            {
                // Tipi candidates come from 80..419, keeping them 80 units from the edge.
                Vector3 tipiPosition = new Vector3(Game1.random.Next(80, mapSize.X - 80), 0, Game1.random.Next(80, mapSize.Y - 80));

                bool createTipi = false;
                bool regenerateTipi = false;

                while (!createTipi)
                {
                    regenerateTipi = false;

                    tipiPosition = new Vector3(Game1.random.Next(80, mapSize.X - 80), 0, Game1.random.Next(80, mapSize.Y - 80));

                    foreach (Obstacle obstacle in obstacles)
                        if (Vector3.Distance(tipiPosition, obstacle.Position) <= 20)
                            regenerateTipi = true;

                    if ((Math.Abs(tipiPosition.X - mapSize.X / 2) <= 20 && Game1.gameType.type == Type.Battle) ||
                        ((Math.Abs(tipiPosition.Z - 50) <= 20 || Math.Abs(tipiPosition.Z - (mapSize.Y - 50)) <= 20) && Game1.gameType.type == Type.Railroad) ||
                        ((Math.Abs(tipiPosition.X - mapSize.X / 2) <= 60 && Math.Abs(tipiPosition.Z - mapSize.Y / 2) <= 60) && Game1.gameType.type == Type.Survival))
                        regenerateTipi = true;

                    if (!regenerateTipi)
                        createTipi = true;
                }

                obstacles.Add(new Obstacle(this, tipiPosition, ObstacleType.Tipi));
            }

            // Four 10-unit-thick walls straddle the map edges; fillGrid is false, so they leave
            // the grid untouched, have no model, and act only through their Bounds.
            obstacles.Add(new Obstacle(this, new Vector3(0, 0, mapSize.Y / 2), new Point(10, mapSize.Y), false));
            obstacles.Add(new Obstacle(this, new Vector3(mapSize.X, 0, mapSize.Y / 2), new Point(10, mapSize.Y), false));
            obstacles.Add(new Obstacle(this, new Vector3(mapSize.X / 2, 0, 0), new Point(mapSize.X, 10), false));
            obstacles.Add(new Obstacle(this, new Vector3(mapSize.X / 2, 0, mapSize.Y), new Point(mapSize.X, 10), false));

            // The Battle fence spans the full map height at X = 250 and blocks grid column 9,
            // since its X range 240..260 gives 240 / 25 = 9 up to 260 / 25 = 10 exclusive.
            if (Game1.gameType.type == Type.Battle)
                obstacles.Add(new Obstacle(this, new Vector3(mapSize.X / 2, 0, mapSize.Y / 2), ObstacleType.Fence));

            units = new List<Unit>();
        }

        public void Draw()
        {
            // The ground is drawn before obstacles and units.
            model.Draw(Game1.camera.View, Game1.camera.Projection);

            foreach (Obstacle obstacle in obstacles)
                obstacle.Draw();

            foreach (Unit unit in units)
            {
                if (unit.Active)
                    unit.Draw();
            }
        }

        public void Update(GameTime gameTime)
        {
            // Inactive units stay in the list but are neither updated nor drawn.
            foreach (Unit unit in units)
            {
                if (unit.Active)
                    unit.Update(gameTime);
            }
        }
    }
}

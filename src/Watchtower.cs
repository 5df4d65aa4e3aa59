/*
 * Implements a stationary watchtower unit that spawns at a random free spot, registers itself as a
 * map obstacle, turns its cannon toward a target in range and fires pooled cannonballs at a fixed
 * cadence. Each Update positions the models, picks a target through LookForTarget, fires through
 * AttackTarget, then moves active projectiles and resolves hits against the enemy player, units
 * and obstacles. The target lives in targetIndex: -1 for none, -2 for the enemy player, otherwise
 * an index into player.Map.Units. Aiming, firing and removal after death only proceed while
 * Game1.gameManager.currentPlayerTurn is -1; on death the tower explodes, frees its obstacle and
 * grid cells and, in Railroad games, rewards the enemy player.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Cowbots
{
    class Watchtower : Unit
    {
        enum Animations
        {
            Idle = 0,
            Attack = 1,
            Die = 2
        }

        /// <summary>
        /// Idle and Attack both draw the tower and cannon models; only Die switches Draw to the
        /// death animation.
        /// </summary>
        Animations currentAnimation;
        /// <summary>
        /// Index of the last projectile fired; it is advanced before each shot and wrapped to 0, so
        /// with 5 projectiles the shots use slots 1, 2, 3, 4, 0, and a slot is reused whether or
        /// not its ball is still flying.
        /// </summary>
        int nextProjectile;

        TextureModel idleTower;
        TextureModel idleCannon;

        AnimationModel die;

        /// <summary>
        /// Fixed pool of cannonballs built in the constructor; shots recycle these instead of
        /// creating new ones.
        /// </summary>
        List<Projectile> projectiles;

        /// <summary>
        /// Obstacle this tower added to the map in Spawn; kept so the death path can remove it and
        /// reopen the grid cells it covered.
        /// </summary>
        Obstacle obstacle;

        /// <summary>
        /// Yaw of the cannon model, kept apart from rotation so the cannon can turn toward a target
        /// while the tower base keeps its random facing.
        /// </summary>
        float cannonRotation;

        public Watchtower(Player player, UnitType unitType) : base(player, unitType)
        {
            currentAnimation = Animations.Idle;

            // All three models start with the map's light and ambient colors; RecieveDamage
            // overwrites these for a flash and restores them later.
            die = new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Gold/Watchtower/Watchtower_Die"), Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(), 0, 16);
            idleTower = new TextureModel(Game1.gameManager.content.Load<Model>("Models/Gold/Watchtower/Watchtower_Tower_Idle"), Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(), 0, 16);
            idleCannon = new TextureModel(Game1.gameManager.content.Load<Model>("Models/Gold/Watchtower/Watchtower_Cannon_Idle"), Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(), 0, 16);

            scale = 1f;
            targetIndex = -1;
            // Frame at which the death animation counts as finished; Update waits for
            // die.CurrentKeyFrame to reach it before removing the tower.
            deathAnimationLastFrame = 556;

            projectiles = new List<Projectile>();

            for (int i = 0; i < 5; i++)
            {
                projectiles.Add(new Projectile(Game1.gameManager.content.Load<Model>("Models/Particles/Projectiles/CannonBall"), 3f, false));
                projectiles[projectiles.Count - 1].LookAtCamera = true;
            }

            maxHitpoints = player.watchtowerHitpoints;

            circle.Scale = new Vector3(1.2f);

            // The death animation runs from the start and keeps advancing in Update; when
            // hitpoints reach zero its keyframe is reset to 0 so the death plays from the
            // beginning.
            die.Play();

            hitpointsBarHeight = 50f;

            // AttackTarget fires once every 15 calls while a target is held.
            minAttackIterations = 15;

            damage = player.watchtowerDamage;

            // Range used both to pick a target and to drop it again.
            attackDistance = 150;
        }

        public override void Update(GameTime gameTime)
        {
            // Tower and cannon share scale and position but use different yaw values.
            idleTower.World = Matrix.CreateScale(scale) * Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(position);
            idleCannon.World = Matrix.CreateScale(scale) * Matrix.CreateRotationY(cannonRotation) * Matrix.CreateTranslation(position);

            die.Update(gameTime);
            die.World = Matrix.CreateScale(scale) * Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(position);

            // A dying tower stops acquiring targets; AttackTarget is still called but does nothing
            // once hitpoints are 0 or below.
            if (currentAnimation != Animations.Die)
                this.LookForTarget();

            // While a turn index is set the tower drops its target every frame, so it only aims
            // and fires when currentPlayerTurn is -1.
            if (Game1.gameManager.currentPlayerTurn != -1)
            {
                currentAnimation = Animations.Idle;
                targetIndex = -1;
            }

            this.AttackTarget();

            foreach (Projectile projectile in projectiles)
            {
                if (projectile.Active)
                {
                    projectile.Update();

                    // Hits on the enemy player use a 20-unit radius. For an indexed enemy player
                    // the check is skipped in co-op; when this side's EnemyPlayerIndex is -2 the
                    // base class's targetPlayer is checked instead, if it is set.
                    if (player.EnemyPlayerIndex != -2 && Game1.gameType.battleType != BattleType.PlayersCoop)
                    {
                        if (Vector3.Distance(projectile.Position, Game1.gameManager.players[player.EnemyPlayerIndex].Position) <= 20)
                        {
                            Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints -= damage;
                            new Player.RecieveDamage(Game1.gameManager.players[player.EnemyPlayerIndex], Color.Red);

                            projectile.Active = false;
                        }                    
                    }
                    else if (player.EnemyPlayerIndex == -2 && targetPlayer != null)
                    {
                        if (Vector3.Distance(projectile.Position, targetPlayer.Position) <= 20)
                        {
                            targetPlayer.Hitpoints -= damage;
                            new Player.RecieveDamage(targetPlayer, Color.Red);

                            projectile.Active = false;
                        }
                    }

                    // A unit counts as hostile when its side's EnemyPlayerIndex differs from this
                    // one; in co-op only pairs where either side is -2 can hit. A ball deactivates
                    // on its first hit, so later units in the loop are passed over.
                    foreach (Unit unit in player.Map.Units)
                    {
                        if (projectile.Active && unit.Player.EnemyPlayerIndex != player.EnemyPlayerIndex && unit.Hitpoints > 0 && (unit.Player.EnemyPlayerIndex == -2 || player.EnemyPlayerIndex == -2 || Game1.gameType.battleType != BattleType.PlayersCoop) && Vector3.Distance(projectile.Position, unit.Position) <= 20)
                        {
                            unit.Hitpoints -= damage;

                            if (unit.Type == UnitType.Cannon)
                                new Cannon.RecieveDamage((Cannon)unit, Color.Red);

                            else if (unit.Type == UnitType.MineShaft)
                            {
                                // Mine shafts flash gray and get the damage added straight back,
                                // so their hitpoints end unchanged.
                                new MineShaft.RecieveDamage((MineShaft)unit, new Color(130, 130, 130));
                                unit.Hitpoints += damage;
                            }

                            else if (unit.Type == UnitType.Watchtower)
                                new Watchtower.RecieveDamage((Watchtower)unit, Color.Red);

                            else
                                new Robot.RecieveDamage((Robot)unit, Color.Red);

                            projectile.Active = false;
                        }
                    }

                    // Obstacles other than buildings and fences stop a ball within 20 units of
                    // their position. A fence is treated as the line X equals half the map width:
                    // with a width of 800 a ball is stopped when X is between 390 and 410 and Z
                    // lies strictly inside the map depth.
                    foreach (Obstacle obstacle in player.Map.Obstacles)
                    {
                        if ((projectile.Active && Vector3.Distance(projectile.Position, obstacle.Position) <= 20 && (obstacle.Type != ObstacleType.Building && obstacle.Type != ObstacleType.Fence)) ||
                            (obstacle.Type == ObstacleType.Fence && projectile.Active && Math.Abs(projectile.Position.X - player.Map.MapSize.X / 2) <= 10 && projectile.Position.Z > 0 && projectile.Position.Z < player.Map.MapSize.Y))
                        {
                            new Obstacle.RecieveDamage(obstacle);
                            projectile.Active = false;
                        }
                    }
                }
            }

            // Entering Die resets the death animation to frame 0 once; the check on
            // currentAnimation keeps later frames from restarting it.
            if (hitpoints <= 0 && currentAnimation != Animations.Die)
            {
                currentAnimation = Animations.Die;
                die.CurrentKeyFrame = 0;
            }

            // Removal waits until the death animation has reached deathAnimationLastFrame and no
            // turn is in progress.
            if (hitpoints <= 0 && die.CurrentKeyFrame >= deathAnimationLastFrame && Game1.gameManager.currentPlayerTurn == -1)
            {
                List<Particle> particles = new List<Particle>();

                foreach (Model model in Game1.gameManager.explosion)
                    particles.Add(new Particle(model, position + new Vector3(0f, 20f, 10f), Vector3.Zero, Vector3.Zero, Vector3.Zero, true, .8f, 100, true));

                new ParticleAnimation(particles, 8, new Vector3(1.2f));

                active = false;

                player.Map.Obstacles.Remove(obstacle);

                // Cell size per axis is map size divided by grid size, all in integer math. For a
                // map width of 800 and a grid width of 40 cells are 20 wide, so bounds Left 380
                // and Right 400 clear column 19 only, since the upper bound is exclusive.
                for (int i = obstacle.Bounds.Left / (player.Map.MapSize.X / player.Map.GridSize.X); i < obstacle.Bounds.Right / (player.Map.MapSize.X / player.Map.GridSize.X); i++)
                {
                    for (int j = obstacle.Bounds.Top / (player.Map.MapSize.Y / player.Map.GridSize.Y); j < obstacle.Bounds.Bottom / (player.Map.MapSize.Y / player.Map.GridSize.Y); j++)
                        player.Map.Grid[i, j].Walkable = true;
                }

                Game1.soundBank.PlayCue("Explosion");

                // In Railroad games the enemy player gets 5 of one random resource (0 gold, 1
                // guns, 2 icons), shown by a matching icon rising above that player.
                if (Game1.gameType.type == Cowbots.Type.Railroad)
                {
                    int choice = Game1.random.Next(3);

                    if (choice == 0)
                    {
                        new Particle(Game1.gameManager.caravanGold, Game1.gameManager.players[player.EnemyPlayerIndex].Position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0), Vector3.Zero, true, 1f, 70, true);
                        Game1.gameManager.players[player.EnemyPlayerIndex].Gold += 5;
                    }
                    else if (choice == 1)
                    {
                        new Particle(Game1.gameManager.caravanGuns, Game1.gameManager.players[player.EnemyPlayerIndex].Position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0), Vector3.Zero, true, 1f, 70, true);
                        Game1.gameManager.players[player.EnemyPlayerIndex].Guns += 5;
                    }
                    else
                    {
                        new Particle(Game1.gameManager.caravanIcons, Game1.gameManager.players[player.EnemyPlayerIndex].Position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0), Vector3.Zero, true, 1f, 70, true);
                        Game1.gameManager.players[player.EnemyPlayerIndex].Icons += 5;
                    }
                }
            }

            base.Update(gameTime);
        }

        public override void Draw()
        {
            if (currentAnimation == Animations.Idle || currentAnimation == Animations.Attack)
            {
                idleTower.Draw(Game1.camera.View, Game1.camera.Projection);
                idleCannon.Draw(Game1.camera.View, Game1.camera.Projection);
            }
            else
                die.Draw(Game1.camera.View, Game1.camera.Projection);

            base.Draw();
        }

        protected override void LookForTarget()
        { 
            // Only a tower without a target searches; a held target is kept until AttackTarget
            // drops it.
            if (targetIndex == -1)
            {
                if (Game1.gameType.type == Cowbots.Type.Railroad)
                {
                    // Human sides and Easy CPUs go for the enemy player when it is alive and
                    // within attackDistance, and otherwise fall back to a random unit.
                    if (player.PlayerType == PlayerType.Player || (player.PlayerType == PlayerType.CPU && player.Difficulty == GameDifficulty.Easy))
                    {
                        if (Vector3.Distance(position, Game1.gameManager.players[player.EnemyPlayerIndex].Position) <= attackDistance && Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints > 0)
                            targetIndex = -2;

                        else
                            this.ChooseRandomTarget();
                    }

                    else
                    {
                        // Harder CPUs scan all units: caravanIndex ends as the last hostile living
                        // caravan in range, and playerCaravanExists records whether this side
                        // still has a living caravan.
                        int caravanIndex = -1;
                        bool playerCaravanExists = false;

                        for (int i = 0; i < player.Map.Units.Count; i++)
                        {
                            if (player.Map.Units[i].Active && player.Map.Units[i].Player.EnemyPlayerIndex != player.EnemyPlayerIndex && player.Map.Units[i].Hitpoints > 0 && 
                                player.Map.Units[i].Type == UnitType.Caravan && Vector3.Distance(position, player.Map.Units[i].Position) <= attackDistance)

                                caravanIndex = i;

                            else if (player.Map.Units[i].Active && player.Map.Units[i].Player.EnemyPlayerIndex == player.EnemyPlayerIndex && player.Map.Units[i].Hitpoints > 0 && player.Map.Units[i].Type == UnitType.Caravan)
                                playerCaravanExists = true;
                        }

                        // The enemy caravan is preferred only while this side has none of its own;
                        // otherwise the enemy player and then a random unit are tried, as above.
                        if (!playerCaravanExists && caravanIndex != -1)
                            targetIndex = caravanIndex;
                        else
                        {
                            if (Vector3.Distance(position, Game1.gameManager.players[player.EnemyPlayerIndex].Position) <= attackDistance && Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints > 0)
                                targetIndex = -2;

                            else
                                this.ChooseRandomTarget();
                        }
                    }
                }
                else if (Game1.gameType.type == Cowbots.Type.Survival)
                    this.ChooseRandomTarget();

                else if (Game1.gameType.type == Cowbots.Type.Battle)
                    this.ChooseRandomTarget();

            }

            base.LookForTarget();
        }

        public override void SetIdle()
        {
            currentAnimation = Animations.Idle;
            targetIndex = -1;

            base.SetIdle();
        }

        public override void Spawn()
        {
            bool validPosition = false;

            // Stats are reloaded from the owning player on every spawn, so hitpoints return to
            // full and new watchtowerHitpoints or watchtowerDamage values take effect.
            currentAnimation = Animations.Idle;
            targetIndex = -1;
            maxHitpoints = player.watchtowerHitpoints;
            hitpoints = maxHitpoints;
            damage = player.watchtowerDamage;

            // A tower that is still active keeps its position, obstacle and base rotation; only an
            // inactive one is placed anew.
            if (!active)
            {
                Vector3 randomPosition = Vector3.Zero;
            
                // Rejection sampling: positions at least 50 units inside the map edges are drawn
                // until one passes every check.
                while (!validPosition)
                {
                    if (Game1.gameType.type != Cowbots.Type.Battle)
                        randomPosition = new Vector3(Game1.random.Next(50, player.Map.MapSize.X - 50), 0, Game1.random.Next(50, player.Map.MapSize.Y - 50));
                    else
                    {
                        // In Battle, a side whose EnemyPlayerIndex is 0 spawns in the right half,
                        // X from half width plus 50, and index 1 in the left half.
                        if (player.EnemyPlayerIndex == 0)
                            randomPosition = new Vector3(Game1.random.Next(player.Map.MapSize.X / 2 + 50, player.Map.MapSize.X - 50), 0, Game1.random.Next(50, player.Map.MapSize.Y - 50));
                        else if (player.EnemyPlayerIndex == 1)
                            randomPosition = new Vector3(Game1.random.Next(50, player.Map.MapSize.X / 2 - 50), 0, Game1.random.Next(50, player.Map.MapSize.Y - 50));  
                    }

                    validPosition = true;

                    // A sample fails if it lies within 30 of any obstacle, in co-op if it is 100
                    // or more from the map center, or in Battle if it is within 30 of the center
                    // line. These tests run inside the obstacle loop, so with no obstacles the
                    // first sample is accepted.
                    foreach (Obstacle obstacle in player.Map.Obstacles)
                    {
                        if (Vector3.Distance(randomPosition, obstacle.Position) <= 30 || (Game1.gameType.battleType == BattleType.PlayersCoop && Vector3.Distance(randomPosition, new Vector3(player.Map.MapSize.X / 2, 0, player.Map.MapSize.Y / 2)) >= 100) || (Game1.gameType.type == Cowbots.Type.Battle && Math.Abs(randomPosition.X - player.Map.MapSize.X / 2) <= 30))
                            validPosition = false;
                    }
                }

                position = randomPosition;

                // Registers a 20 by 20 obstacle at the tower; taking the last list entry relies on
                // Add appending to the end.
                player.Map.Obstacles.Add(new Obstacle(player.Map, position, new Point(20, 20), false));
                obstacle = player.Map.Obstacles[player.Map.Obstacles.Count - 1];

                rotation = (float)Game1.random.NextDouble() * MathHelper.TwoPi;
                active = true;
            }

            // The cannon gets a fresh random yaw on every spawn, even for a tower that stays
            // active.
            cannonRotation = (float)Game1.random.NextDouble() * MathHelper.TwoPi;

            base.Spawn();
        }

        protected override void AttackTarget()
        {
            // Does nothing when there is no target or the tower is dead.
            if (targetIndex != -1 && hitpoints > 0)
            {
                Vector3 targetPosition;

                if (targetIndex == -2)
                {
                    // The cannon yaw comes from Game1.GetAngle applied to the (Z, X) coordinates
                    // of tower and target.
                    cannonRotation = Game1.GetAngle(new Vector2(position.Z, position.X), new Vector2(Game1.gameManager.players[player.EnemyPlayerIndex].Position.Z, Game1.gameManager.players[player.EnemyPlayerIndex].Position.X));
                    targetPosition = Game1.gameManager.players[player.EnemyPlayerIndex].Position;
                }
                else
                {
                    cannonRotation = Game1.GetAngle(new Vector2(position.Z, position.X), new Vector2(player.Map.Units[targetIndex].Position.Z, player.Map.Units[targetIndex].Position.X));
                    targetPosition = player.Map.Units[targetIndex].Position;
                }

                // Counts calls while a target is held; a shot fires on the 15th, 30th and so on,
                // with the counter reset to 0 after each. Switching targets does not reset it.
                attackIterations++;

                if (attackIterations == minAttackIterations)
                {
                    attackIterations = 0;
                    currentAnimation = Animations.Attack;

                    nextProjectile++;

                    if (nextProjectile == projectiles.Count)
                        nextProjectile = 0;

                    // Launches at height 38 with the cannon's yaw; the pitch comes from
                    // Game1.GetAngle on the launch height and the distance from a point 50 above
                    // the tower to the target.
                    projectiles[nextProjectile].Shoot(new Vector3(position.X, 38, position.Z), cannonRotation,
                        Game1.GetAngle(new Vector2(position.Y + 38, 0), new Vector2(0, Vector3.Distance(new Vector3(position.X, 50, position.Z), targetPosition))));

                    // Two steps forward place the ball, and the muzzle flash spawned at its
                    // position, ahead of the tower.
                    for (int i = 0; i < 2; i++)
                        projectiles[nextProjectile].MoveProjectile();

                    new Particle(Game1.gameManager.gunshot_01, projectiles[nextProjectile].Position, new Vector3(0, .2f, 0), Vector3.Zero, Vector3.Zero, true, 1f, 6);
                    Game1.soundBank.PlayCue("Pistol");
                }

                // The target is dropped once it leaves attackDistance or dies, so LookForTarget
                // can choose again on the next Update.
                if (targetIndex == -2 && (Vector3.Distance(position, Game1.gameManager.players[player.EnemyPlayerIndex].Position) > attackDistance || Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints <= 0))
                    targetIndex = -1;

                else if (targetIndex != -2 && (Vector3.Distance(position, player.Map.Units[targetIndex].Position) > attackDistance || player.Map.Units[targetIndex].Hitpoints <= 0))
                    targetIndex = -1;
            }

            base.AttackTarget();
        }

        /// <summary>
        /// Stores a random qualifying unit index in targetIndex and leaves targetIndex unchanged
        /// when no unit qualifies.
        /// </summary>
        private void ChooseRandomTarget()
        {
            int index = Game1.random.Next(player.Map.Units.Count);

            bool hasTarget = false;

            // A first pass checks that at least one unit qualifies: active, on another side,
            // alive, not a mine shaft, within attackDistance, allowed by the co-op rule and, in
            // Battle, on this tower's half (index 0 takes only X at or above half width). This
            // lets the random search below end.
            foreach (Unit unit in player.Map.Units)
            {
                if (!hasTarget && unit.Active && unit.Player.EnemyPlayerIndex != player.EnemyPlayerIndex && unit.Hitpoints > 0 && unit.Type != UnitType.MineShaft && 
                    Vector3.Distance(position, unit.Position) <= attackDistance && (Game1.gameType.battleType != BattleType.PlayersCoop || unit.Player.EnemyPlayerIndex == -2 || player.EnemyPlayerIndex == -2)
                    && !(Game1.gameType.type == Cowbots.Type.Battle && ((player.EnemyPlayerIndex == 0 && unit.Position.X < player.Map.MapSize.X / 2) || (player.EnemyPlayerIndex == 1 && unit.Position.X > player.Map.MapSize.X / 2))))
                    hasTarget = true;
            }

            if (hasTarget)
            {
                // Redraws random indices until one meets the same conditions; indices may repeat
                // between draws.
                while (!(player.Map.Units[index].Player.EnemyPlayerIndex != player.EnemyPlayerIndex && player.Map.Units[index].Hitpoints > 0 && player.Map.Units[index].Active && player.Map.Units[index].Type != UnitType.MineShaft && 
                    Vector3.Distance(position, player.Map.Units[index].Position) <= attackDistance && (Game1.gameType.battleType != BattleType.PlayersCoop || player.Map.Units[index].Player.EnemyPlayerIndex == -2 || player.EnemyPlayerIndex == -2)
                    && !(Game1.gameType.type == Cowbots.Type.Battle && ((player.EnemyPlayerIndex == 0 && player.Map.Units[index].Position.X < player.Map.MapSize.X / 2) || (player.EnemyPlayerIndex == 1 && player.Map.Units[index].Position.X > player.Map.MapSize.X / 2)))))
                    index = Game1.random.Next(player.Map.Units.Count);

                targetIndex = index;
            }
        }

        /// <summary>
        /// Tints all three tower models with a flash color while the action exists, and restores
        /// the stored lighting when Delete is called.
        /// </summary>
        internal class RecieveDamage : Action
        {
            Watchtower unit;

            /// <summary>
            /// Shared by every watchtower: filled once from the first damaged tower's death model,
            /// while still a zero vector, and then used to restore every tower.
            /// </summary>
            static Vector4 lightColor;
            static Vector4 ambientLightColor;

            public RecieveDamage(Watchtower unit, Color color)
                : base(3)
            {
                this.unit = unit;

                if (lightColor.Length() == 0)
                {
                    lightColor = unit.die.LightColor;
                    ambientLightColor = unit.die.AmbientLightColor;
                }

                // All three models are tinted, so the flash shows on whichever one Draw is
                // rendering.
                unit.idleTower.LightColor = color.ToVector4();
                unit.idleTower.AmbientLightColor = color.ToVector4();

                unit.idleCannon.LightColor = color.ToVector4();
                unit.idleCannon.AmbientLightColor = color.ToVector4();

                unit.die.LightColor = color.ToVector4();
                unit.die.AmbientLightColor = color.ToVector4();
            }

            public override void Delete()
            {
                unit.idleTower.LightColor = lightColor;
                unit.idleTower.AmbientLightColor = ambientLightColor;

                unit.idleCannon.LightColor = lightColor;
                unit.idleCannon.AmbientLightColor = ambientLightColor;

                unit.die.LightColor = lightColor;
                unit.die.AmbientLightColor = ambientLightColor;

                base.Delete();
            }
        }
    }  
}

/*
 * A stationary cannon unit that spawns at a random clear map spot, picks targets, fires pooled
 * cannonballs on a fixed frame count and explodes after its death animation. Update places the
 * models at the unit's transform, then calls LookForTarget and AttackTarget, and then tests each
 * flying ball against the player at EnemyPlayerIndex, map units and obstacles. On death it waits
 * for the last death keyframe, then spawns an explosion, deactivates, removes the obstacle it
 * added in Spawn and marks those grid cells walkable again. Spawn must run before death handling,
 * because it creates that obstacle. RecieveDamage tints every model for a while and restores
 * shared static colors on Delete.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;
namespace Cowbots
{
    class Cannon : Unit
    {
        /// <summary>
        /// Idle has no entry in the animations list. Attack (1) and Die (2) map to list slots by
        /// subtracting one, so Attack uses slot 0 and Die uses slot 1, which matches the order the
        /// constructor adds them.
        /// </summary>
        private enum Animations
        {
            Idle,
            Attack,
            Die
        }

        private Animations currentAnimation;
        /// <summary>
        /// Index into cannonBalls of the ball fired last. It is incremented before use and wraps at
        /// the pool size, so with five balls the shots use slots 1, 2, 3, 4, 0, 1 and so on.
        /// </summary>
        private int nextProjectile;
        /// <summary>
        /// Drawn whenever the state is Idle, in place of an AnimationModel.
        /// </summary>
        private TextureModel idle;
        private List<AnimationModel> animations;
        private List<Projectile> cannonBalls;
        /// <summary>
        /// The 20x20 obstacle registered by Spawn. It is removed and its grid cells freed when the
        /// cannon finally dies.
        /// </summary>
        private Obstacle obstacle;

        public Cannon(Player player, UnitType unitType) : base(player, unitType)
        {
            currentAnimation = Animations.Idle;

            animations = new List<AnimationModel>();
            // The last two arguments are the same for every model here, so the attack, die and
            // idle models share one setup.
            animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Gold/Cannon/Cannon_Attack"), Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(), 0, 16));
            animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Gold/Cannon/Cannon_Die"), Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(), 0, 16));
            idle = new TextureModel(Game1.gameManager.content.Load<Model>("Models/Gold/Cannon/Cannon_Idle"), Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(), 0, 16);

            scale = 4;
            targetIndex = -1;
            // Keyframe the Die animation must reach before the final explosion runs.
            deathAnimationLastFrame = 153;

            cannonBalls = new List<Projectile>();
            // Fixed pool of five balls that are reused in turn. A sixth shot reuses the first
            // ball, even if it is still in flight.
            for (int c = 0; c < 5; c++)
            {
                cannonBalls.Add(new Projectile(Game1.gameManager.content.Load<Model>("Models/Particles/Projectiles/CannonBall"), 3, true));
                cannonBalls[cannonBalls.Count - 1].LookAtCamera = true;
            }

            maxHitpoints = player.cannonHitpoints;

            circle.Scale = new Vector3(1.4f);

            // Both animations start playing at once. The Draw and Update code chooses which one
            // shows by resetting CurrentKeyFrame to 0 when a state begins.
            foreach (AnimationModel animation in animations)
                animation.Play();

            hitpointsBarHeight = 26;
            // AttackTarget fires once each time its counter reaches this value, so one shot per 59
            // calls while a target is held.
            minAttackIterations = 59;

            damage = player.cannonDamage;
        }

        public override void Update(GameTime gameTime)
        {
            foreach (AnimationModel animation in animations)
            {
                animation.Update(gameTime);
                // Scale, then yaw, then translation, so each model turns about its own origin
                // before it is moved to the unit's position.
                animation.World = Matrix.CreateScale(scale) * Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(position);

            }

            idle.World = Matrix.CreateScale(scale) * Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(position);

            if (currentAnimation != Animations.Die)
                LookForTarget();
            // While currentPlayerTurn is not -1, the cannon is forced idle and its target is
            // cleared every frame, so AttackTarget below does nothing and attacks happen only when
            // it is -1.
            if (Game1.gameManager.currentPlayerTurn != -1)
            {
                currentAnimation = Animations.Idle;
                targetIndex = -1;
            }

            AttackTarget();

            foreach (Projectile cannonBall in cannonBalls)
            {
                if (cannonBall.Active)
                {
                    cannonBall.Update();
                    // The ball is tested against the player at EnemyPlayerIndex only outside
                    // PlayersCoop. A cannon whose EnemyPlayerIndex is -2 instead tests against
                    // targetPlayer.
                    if (player.EnemyPlayerIndex != -2 && Game1.gameType.battleType != BattleType.PlayersCoop)
                    {
                        // The ball's height is replaced by 12 before measuring, but the player's
                        // full 3D position is used, so the player's height still counts toward the
                        // 16-unit hit radius.
                        if (Vector3.Distance(new Vector3(cannonBall.Position.X, 12, cannonBall.Position.Z),
                            Game1.gameManager.players[player.EnemyPlayerIndex].Position) <= 16)
                        {
                            Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints -= damage;
                            new Player.RecieveDamage(Game1.gameManager.players[player.EnemyPlayerIndex], Color.Red);
                            cannonBall.Active = false;

                            new Particle(Game1.gameManager.rocketExplosion, cannonBall.Position,
                                Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 0.9f, 8);
                            Particle.Particles[Particle.Particles.Count - 1].ScaleVelocity = new Vector3(0.1f);
                            Particle.Particles[Particle.Particles.Count - 1].RandomRotation = true;

                            Game1.soundBank.PlayCue("RocketExplosion");
                        }
                    }
                    else if (player.EnemyPlayerIndex == -2 && targetPlayer != null)
                    {
                        if (Vector3.Distance(new Vector3(cannonBall.Position.X, 12, cannonBall.Position.Z), targetPlayer.Position) <= 16)
                        {
                            targetPlayer.Hitpoints -= damage;
                            new Player.RecieveDamage(targetPlayer, Color.Red);
                            cannonBall.Active = false;

                            new Particle(Game1.gameManager.rocketExplosion, cannonBall.Position,
                                Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 0.9f, 8);
                            Particle.Particles[Particle.Particles.Count - 1].ScaleVelocity = new Vector3(0.1f);
                            Particle.Particles[Particle.Particles.Count - 1].RandomRotation = true;

                            Game1.soundBank.PlayCue("RocketExplosion");
                        }
                    }

                    // A ball already spent on a player hit stays in this loop, but the Active
                    // check in the condition makes it skip every unit, so one ball damages at most
                    // one thing.
                    foreach (Unit unit in player.Map.Units)
                    {
                        // Units with the same EnemyPlayerIndex as this cannon's owner are never
                        // hit. In PlayersCoop a unit is hit only if one of the two sides has index
                        // -2.
                        if (cannonBall.Active && unit.Player.EnemyPlayerIndex != player.EnemyPlayerIndex && unit.Hitpoints > 0 && (unit.Player.EnemyPlayerIndex == -2
                            || player.EnemyPlayerIndex == -2 || Game1.gameType.battleType != BattleType.PlayersCoop))
                        {
                            if (Vector3.Distance(new Vector3(cannonBall.Position.X, 12, cannonBall.Position.Z), unit.Position) <= 16)
                            {
                                unit.Hitpoints -= damage;
                                if (unit.Type == UnitType.Cannon)
                                    new Cannon.RecieveDamage((Cannon)unit, Color.Red);
                                else if (unit.Type == UnitType.MineShaft)
                                {
                                    // A mine shaft gets a grey flash, and its damage is added
                                    // straight back, so its hitpoints end unchanged.
                                    new MineShaft.RecieveDamage((MineShaft)unit, new Color(130, 130, 130));
                                    unit.Hitpoints += damage;
                                }
                                else if (unit.Type == UnitType.Watchtower)
                                    new Watchtower.RecieveDamage((Watchtower)unit, Color.Red);
                                else
                                    new Robot.RecieveDamage((Robot)unit, Color.Red);
                                cannonBall.Active = false;

                                new Particle(Game1.gameManager.rocketExplosion, cannonBall.Position,
                                    Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 0.9f, 8);
                                Particle.Particles[Particle.Particles.Count - 1].ScaleVelocity = new Vector3(0.1f);
                                Particle.Particles[Particle.Particles.Count - 1].RandomRotation = true;

                                Game1.soundBank.PlayCue("RocketExplosion");
                            }
                        }

                    }
                    foreach (Obstacle o in player.Map.Obstacles)
                    {
                        // && binds tighter than ||, so there are two cases. Non-building,
                        // non-fence obstacles are hit within 16 units. Fences are hit whenever the
                        // ball is within 10 units of the map's centre X line and inside the map's
                        // Z range, however far the fence's own position is.
                        if (cannonBall.Active && Vector3.Distance(new Vector3(cannonBall.Position.X, 12, cannonBall.Position.Z), o.Position) <= 16
                            && o.Type != ObstacleType.Building && o.Type != ObstacleType.Fence ||
                            o.Type == ObstacleType.Fence && cannonBall.Active && Math.Abs(cannonBall.Position.X - player.Map.MapSize.X / 2) <= 10
                            && cannonBall.Position.Z > 0 && cannonBall.Position.Z < player.Map.MapSize.Y)
                        {
                            new Obstacle.RecieveDamage(o);
                            cannonBall.Active = false;

                            new Particle(Game1.gameManager.rocketExplosion, cannonBall.Position,
                                Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 0.9f, 8);
                            Particle.Particles[Particle.Particles.Count - 1].ScaleVelocity = new Vector3(0.1f);
                            Particle.Particles[Particle.Particles.Count - 1].RandomRotation = true;

                            Game1.soundBank.PlayCue("RocketExplosion");
                        }
                    }
                }
            }

            if (hitpoints <= 0 && currentAnimation != Animations.Die)
            {
                // Entering Die restarts its animation from keyframe 0. The check on Die keeps the
                // restart from running on every later frame.
                currentAnimation = Animations.Die;
                animations[((int)currentAnimation) - 1].CurrentKeyFrame = 0;
            }

            // Here currentAnimation is already Die, so the index is slot 1. The explosion waits
            // until keyframe 153 and also until currentPlayerTurn is -1.
            if (hitpoints <= 0 && animations[((int)currentAnimation) - 1].CurrentKeyFrame >= deathAnimationLastFrame &&
                Game1.gameManager.currentPlayerTurn == -1)
            {
                List<Particle> explosion = new List<Particle>();
                foreach (Model explosionModel in Game1.gameManager.explosion)
                    explosion.Add(new Particle(explosionModel, position + new Vector3(0, 20, 10), Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 0.8f, 100, true));
                new ParticleAnimation(explosion, 8, new Vector3(1.2f));

                active = false;

                player.Map.Obstacles.Remove(obstacle);
                // Cell index is pixel bound divided by cell size, using integer division. With
                // MapSize.X 1000 and GridSize.X 50, cells are 20 wide, and bounds 490 to 510 give
                // i from 24 up to but not including 25.
                for (int i = obstacle.Bounds.Left / (player.Map.MapSize.X / player.Map.GridSize.X); i < obstacle.Bounds.Right / (player.Map.MapSize.X / player.Map.GridSize.X);
                    i++)
                {
                    for (int j = obstacle.Bounds.Top / (player.Map.MapSize.Y / player.Map.GridSize.Y);
                        j < obstacle.Bounds.Bottom / (player.Map.MapSize.Y / player.Map.GridSize.Y); j++)
                        player.Map.Grid[i, j].Walkable = true;
                }

                Game1.soundBank.PlayCue("Explosion");

                if (Game1.gameType.type == Cowbots.Type.Railroad)
                {
                    // Next(3) returns 0, 1 or 2, so each of gold, guns and icons has a
                    // one-in-three chance of adding 5 to the player at EnemyPlayerIndex.
                    int random = Game1.random.Next(3);
                    if (random == 0)
                    {
                        new Particle(Game1.gameManager.caravanGold, Game1.gameManager.players[player.EnemyPlayerIndex].Position + new Vector3(0, 30, 0),
                            Vector3.Zero, new Vector3(0, 0.005f, 0), Vector3.Zero, true, 1, 70, true);
                        Game1.gameManager.players[player.EnemyPlayerIndex].Gold += 5;
                    }
                    else if (random == 1)
                    {
                        new Particle(Game1.gameManager.caravanGuns, Game1.gameManager.players[player.EnemyPlayerIndex].Position + new Vector3(0, 30, 0),
                            Vector3.Zero, new Vector3(0, 0.005f, 0), Vector3.Zero, true, 1, 70, true);
                        Game1.gameManager.players[player.EnemyPlayerIndex].Guns += 5;
                    }
                    else
                    {
                        new Particle(Game1.gameManager.caravanIcons, Game1.gameManager.players[player.EnemyPlayerIndex].Position + new Vector3(0, 30, 0),
                            Vector3.Zero, new Vector3(0, 0.005f, 0), Vector3.Zero, true, 1, 70, true);
                        Game1.gameManager.players[player.EnemyPlayerIndex].Icons += 5;
                    }
                }
            }
            base.Update(gameTime);
        }

        public override void Draw()
        {
            if (currentAnimation == Animations.Idle)
                idle.Draw(Game1.camera.View, Game1.camera.Projection);
            else
                animations[((int)currentAnimation) - 1].Draw(Game1.camera.View, Game1.camera.Projection);
            base.Draw();
        }

        protected override void LookForTarget()
        {
            // A new target is chosen only when none is held. AttackTarget clears the target
            // through SetIdle once the target's hitpoints reach zero.
            if (targetIndex == -1)
            {
                switch (Game1.gameType.type)
                {
                    case Cowbots.Type.Railroad:
                        // Human players and easy CPUs target the player at EnemyPlayerIndex
                        // (targetIndex -2) with a 1-in-5 chance if that player is alive. Otherwise
                        // they pick a random unit.
                        if (player.PlayerType == PlayerType.Player || (player.PlayerType == PlayerType.CPU && player.Difficulty == GameDifficulty.Easy))
                        {
                            if (Game1.random.Next(5) == 0 && Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints > 0)
                                targetIndex = -2;
                            else
                                ChooseRandomTarget();
                        }
                        else
                        {
                            // caravanIndex ends up as the last living active caravan on the other
                            // side. hasCaravan records whether this side still has one of its own.
                            int caravanIndex = -1;
                            bool hasCaravan = false;
                            for (int i = 0; i < player.Map.Units.Count; i++)
                            {
                                if (player.Map.Units[i].Active && player.Map.Units[i].Player.EnemyPlayerIndex != player.EnemyPlayerIndex &&
                                    player.Map.Units[i].Hitpoints > 0 && player.Map.Units[i].Type == UnitType.Caravan)
                                    caravanIndex = i;
                                else if (player.Map.Units[i].Active && player.Map.Units[i].Player.EnemyPlayerIndex == player.EnemyPlayerIndex &&
                                    player.Map.Units[i].Hitpoints > 0 && player.Map.Units[i].Type == UnitType.Caravan)
                                    hasCaravan = true;
                            }
                            // Other CPUs go after an opposing caravan only while their own side
                            // has none. Otherwise they use a 1-in-4 chance of targeting the
                            // player.
                            if (!hasCaravan && caravanIndex != -1)
                                targetIndex = caravanIndex;
                            else
                            {
                                if (Game1.random.Next(4) == 0 && Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints > 0)
                                    targetIndex = -2;
                                else
                                    ChooseRandomTarget();
                            }
                        }
                        break;

                    // Survival and Battle always pick a random unit. Any other game type leaves
                    // the target at -1.
                    case Cowbots.Type.Survival:
                        ChooseRandomTarget();
                        break;

                    case Cowbots.Type.Battle:
                        ChooseRandomTarget();
                        break;
                }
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
            // Hitpoints and damage are reloaded from the player's current cannon stats on every
            // Spawn. The position and obstacle are set only when the cannon is inactive.
            bool correctPosition = false;
            currentAnimation = Animations.Idle;
            targetIndex = -1;

            maxHitpoints = player.cannonHitpoints;
            hitpoints = maxHitpoints;

            damage = player.cannonDamage;

            if (!active)
            {
                Vector3 randomPosition = Vector3.Zero;
                // Rejection sampling repeats until a candidate passes every check.
                while (!correctPosition)
                {
                    // Random.Next excludes its upper bound, so with MapSize.X 1000 the X range is
                    // 50 to 949.
                    if (Game1.gameType.type != Cowbots.Type.Battle)
                        randomPosition = new Vector3(Game1.random.Next(50, player.Map.MapSize.X - 50), 0, Game1.random.Next(50, player.Map.MapSize.Y - 50));
                    else
                    {
                        // In Battle, index 0 spawns on the right half (from width/2 + 50) and
                        // index 1 spawns on the left half (up to width/2 - 50).
                        if (player.EnemyPlayerIndex == 0)
                            randomPosition = new Vector3(Game1.random.Next(player.Map.MapSize.X / 2 + 50, player.Map.MapSize.X - 50), 0, Game1.random.Next(50, player.Map.MapSize.Y - 50));
                        else if (player.EnemyPlayerIndex == 1)
                            randomPosition = new Vector3(Game1.random.Next(50, player.Map.MapSize.X / 2 - 50), 0, Game1.random.Next(50, player.Map.MapSize.Y - 50));
                    }
                    correctPosition = true;
                    foreach (Obstacle o in player.Map.Obstacles)
                    {
                        // A candidate is rejected if it is within 50 of any obstacle. It is also
                        // rejected in PlayersCoop if it is 100 or more from the map centre, or in
                        // Battle if it is within 30 of the centre X line. Those last two checks
                        // sit inside the obstacle loop, so they apply only when the map has at
                        // least one obstacle.
                        if (Vector3.Distance(randomPosition, o.Position) <= 50 ||
                            Game1.gameType.battleType == BattleType.PlayersCoop && Vector3.Distance(randomPosition, new Vector3(player.Map.MapSize.X / 2, 
                            0, player.Map.MapSize.Y / 2)) >= 100 || Game1.gameType.type == Cowbots.Type.Battle && Math.Abs(randomPosition.X - player.Map.MapSize.X / 2) <= 30)
                            correctPosition = false;
                    }
                }

                position = randomPosition;
                // Blocks the spot so later spawns keep 50 units away. It is removed again when the
                // cannon dies.
                player.Map.Obstacles.Add(new Obstacle(player.Map, position, new Point(20, 20), false));
                obstacle = player.Map.Obstacles[player.Map.Obstacles.Count - 1];
                active = true;
            }

            // Each side's idle facing: index 0 faces PI and index 1 faces 0.
            if (player.EnemyPlayerIndex == 0)
                rotation = (float)Math.PI;
            else if (player.EnemyPlayerIndex == 1)
                rotation = 0;
            base.Spawn();
        }

        protected override void AttackTarget()
        {
            if (targetIndex != -1 && hitpoints > 0)
            {
                // GetAngle takes (Z, X) pairs for both points, which gives the yaw used by
                // Matrix.CreateRotationY in Update.
                if (targetIndex == -2 && player.EnemyPlayerIndex != -2 && Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints > 0)
                    rotation = Game1.GetAngle(new Vector2(position.Z, position.X), new Vector2(Game1.gameManager.players[player.EnemyPlayerIndex].Position.Z,
                        Game1.gameManager.players[player.EnemyPlayerIndex].Position.X));
                else if(targetIndex != -2 && player.Map.Units[targetIndex].Hitpoints > 0)
                    rotation = Game1.GetAngle(new Vector2(position.Z, position.X), new Vector2(player.Map.Units[targetIndex].Position.Z, player.Map.Units[targetIndex].Position.X));
                else
                    SetIdle();

                // The counter keeps running from call to call and is reset only when a shot is
                // fired.
                attackIterations++;
                if (attackIterations == minAttackIterations)
                {
                    attackIterations = 0;
                    currentAnimation = Animations.Attack;
                    animations[((int)currentAnimation) - 1].CurrentKeyFrame = 0;
                    nextProjectile++;
                    if (nextProjectile == cannonBalls.Count)
                        nextProjectile = 0;
                    // The ball leaves from height 10 at the cannon's current yaw.
                    cannonBalls[nextProjectile].Shoot(new Vector3(position.X, 10, position.Z), rotation);
                    // The ball is stepped four times at once, so it starts a little along its
                    // path, and the muzzle particle below is placed at that advanced position.
                    for (int i = 0; i < 4; i++)
                        cannonBalls[nextProjectile].MoveProjectile();

                    new Particle(Game1.gameManager.gunshot_01, cannonBalls[nextProjectile].Position,
                        new Vector3(0, 0.2f, 0), Vector3.Zero, Vector3.Zero, true, 1, 6);
                    Particle.Particles[Particle.Particles.Count - 1].Scale = new Vector3(1.1f);

                    Game1.soundBank.PlayCue("Cannonball");
                }
            }
            base.AttackTarget();
        }

        private void ChooseRandomTarget()
        {
            // A random index is drawn first and used only if the scan below finds at least one
            // valid target.
            int randomTargetIndex = Game1.random.Next(player.Map.Units.Count);
            bool hasTarget = false;
            foreach (Unit unit in player.Map.Units)
            {
                // The scan confirms a valid unit exists, so the retry loop below always has
                // something to land on. A valid unit is active, alive, on the other side and not a
                // mine shaft. In PlayersCoop one side must be -2. In Battle the unit must not be
                // on this side's own half.
                if (!hasTarget && unit.Active && unit.Player.EnemyPlayerIndex != player.EnemyPlayerIndex && unit.Hitpoints > 0 && unit.Type != UnitType.MineShaft &&
                    (Game1.gameType.battleType != BattleType.PlayersCoop || unit.Player.EnemyPlayerIndex == -2 || player.EnemyPlayerIndex == -2) &&
                    (Game1.gameType.type != Cowbots.Type.Battle || !(player.EnemyPlayerIndex == 0 && unit.Position.X < player.Map.MapSize.X / 2 ||
                    player.EnemyPlayerIndex == 1 && unit.Position.X > player.Map.MapSize.X / 2)))
                    hasTarget = true;
            }

            if (hasTarget)
            {
                // Random indices are redrawn until one meets the same rules as the scan. If the
                // scan found nothing, targetIndex keeps its old value.
                while (player.Map.Units[randomTargetIndex].Player.EnemyPlayerIndex == player.EnemyPlayerIndex || player.Map.Units[randomTargetIndex].Hitpoints <= 0 ||
                    !player.Map.Units[randomTargetIndex].Active || player.Map.Units[randomTargetIndex].Type == UnitType.MineShaft ||
                    (Game1.gameType.battleType == BattleType.PlayersCoop && player.Map.Units[randomTargetIndex].Player.EnemyPlayerIndex != -2 && player.EnemyPlayerIndex != -2) ||
                    (Game1.gameType.type == Cowbots.Type.Battle && (player.EnemyPlayerIndex == 0 && player.Map.Units[randomTargetIndex].Position.X < player.Map.MapSize.X / 2 ||
                    player.EnemyPlayerIndex == 1 && player.Map.Units[randomTargetIndex].Position.X > player.Map.MapSize.X / 2)))
                    randomTargetIndex = Game1.random.Next(player.Map.Units.Count);
                targetIndex = randomTargetIndex;
            }
        }

        internal class RecieveDamage : Action
        {
            private Cannon unit;
            /// <summary>
            /// The light colors are static, so they are shared by every cannon. They are captured
            /// from the first cannon that is hit and later used to restore all cannons.
            /// </summary>
            private static Vector4 lightColor;
            private static Vector4 ambientLightColor;

            public RecieveDamage(Cannon unit, Color color) : base(3)
            {
                this.unit = unit;
                // A zero-length vector means the colors have not been captured yet.
                if (lightColor.Length() == 0)
                {
                    lightColor = unit.animations[0].LightColor;
                    ambientLightColor = unit.animations[0].AmbientLightColor;
                }

                foreach (AnimationModel animation in unit.animations)
                {
                    animation.LightColor = color.ToVector4();
                    animation.AmbientLightColor = color.ToVector4();
                }
                unit.idle.LightColor = color.ToVector4();
                unit.idle.AmbientLightColor = color.ToVector4();
            }

            /// <summary>
            /// Restores the captured colors to every animation and the idle model of this cannon.
            /// </summary>
            public override void Delete()
            {
                foreach (AnimationModel animation in unit.animations)
                {
                    animation.LightColor = lightColor;
                    animation.AmbientLightColor = ambientLightColor;
                }
                unit.idle.LightColor = lightColor;
                unit.idle.AmbientLightColor = ambientLightColor;

                base.Delete();
            }
        }
    }
}

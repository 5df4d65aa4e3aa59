/*
 * Drives one mobile combat unit of the game: the constructor fixes per-type stats, four animation
 * models and a pool of bullets or rockets, and Spawn resets those stats and places the unit on the
 * map. Each frame, Update calls LookForTarget to fill targetIndex and lets GoToTarget walk toward
 * destination, calling AttackTarget once the target is within attackDistance. It then steps
 * destination along the cell path that UpdatePathFinding builds with an A* search over the map's
 * Node grid. Update also moves every live projectile, resolves its hits against players, units and
 * obstacles, and plays the death explosion and rewards. Because the Node grid is shared by all
 * units, each search first clears every node's Parent. RecieveDamage tints a robot's models while
 * its Action lives and restores the colors in Delete.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Cowbots
{
    /// <summary>
    /// targetIndex is read with a fixed encoding throughout this class: -1 means no target, -2
    /// means a player (the enemy player, or targetPlayer when this unit's side has EnemyPlayerIndex
    /// -2), -3 is what Spawn gives a Caravan, and any other value indexes player.Map.Units.
    /// </summary>
    class Robot : Unit
    {
        /// <summary>
        /// Indexed by (int)currentAnimation, so it must hold Idle, Walk, Attack and Die in that
        /// order; every case of the constructor's switch adds exactly four models in that order.
        /// </summary>
        List<AnimationModel> animations;
        /// <summary>
        /// The numeric values of these members are used as list indices into animations, so
        /// reordering them changes which model is drawn.
        /// </summary>
        enum Animations
        {
            Idle,
            Walk,
            Attack,
            Die
        }
        /// <summary>
        /// Selects the one model Draw renders; once it is Die, Update stops targeting and moving
        /// the unit.
        /// </summary>
        Animations currentAnimation;

        /// <summary>
        /// Fixed projectile pools that are reused round-robin rather than allocated per shot.
        /// Bandito and Outlaw fill bullets with GameManager.MAX_PROJECTILES entries, Sheriff and
        /// Undertaker fill rockets with 5, and the other types leave both lists empty.
        /// </summary>
        List<Projectile> bullets, rockets;
        /// <summary>
        /// A single cursor shared by whichever pool this unit uses. It is advanced before each shot
        /// and wraps at Count, so with 5 rockets the shots use indices 1, 2, 3, 4, 0, 1 and so on.
        /// </summary>
        int nextProjectile;

        /// <summary>
        /// Cells of the last A* result, ordered from the target cell back to the start cell, as
        /// GetParents returns them.
        /// </summary>
        List<Node> pathParents;
        /// <summary>
        /// Index of the path cell that destination currently points at; it counts down toward 0
        /// (the target cell). -1 means there is no path to follow.
        /// </summary>
        int parentIndex;

        /// <summary>
        /// World distance moved per GoToTarget call; GoToTarget halves it temporarily while the
        /// owning player's Calumet flag is set.
        /// </summary>
        float speed;
        /// <summary>
        /// World position of the current waypoint. GoToTarget only moves the unit while it is more
        /// than 15 units away, so setting destination = position makes the unit stand still.
        /// </summary>
        Vector3 destination;

        /// <summary>
        /// A particle kept above the unit whose Alpha Update raises only while the unit is active
        /// and its player's Calumet flag is set.
        /// </summary>
        Particle calumetCloud;

        /// <summary>
        /// Loads every asset for the given type once and sets the per-type constants; Spawn later
        /// re-reads the hitpoints and damage values, which can change on the player between spawns.
        /// </summary>
        public Robot(UnitType unitType, Player player)
            : base(player, unitType)
        {
            currentAnimation = Animations.Idle;
            nextProjectile = 0;
            pathParents = new List<Node>();
            parentIndex = -1;
            // Starts with no waypoint, so the unit will not walk until a path is found.
            destination = position;

            animations = new List<AnimationModel>();
            targetIndex = -1;
            bullets = new List<Projectile>();
            rockets = new List<Projectile>();

            // Created once per robot with zero vectors; Update moves it to the unit every frame
            // and drives its Alpha.
            calumetCloud = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Calumet"),
                                             Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, false, 0, -1);

            // Each case sets scale, per-frame speed, attack range, the number of AttackTarget
            // calls between attacks, the hitpoints bar height, the damage, four animations and the
            // last keyframe of the death animation.
            switch (unitType)
            {
                case UnitType.Bandito:
                    scale = 1.1f;
                    speed = .4f;
                    // Taken from the owning player's per-type field, so a player-side change takes
                    // effect the next time Spawn runs.
                    maxHitpoints = player.banditoHitpoints;
                    attackDistance = 100;
                    // AttackTarget counts calls while in range and attacks on the call where the
                    // count equals this value. For example, a Bandito in range fires on every 10th
                    // call.
                    minAttackIterations = 10;
                    hitpointsBarHeight = 27;
                    damage = player.banditoDamage;

                    // Each model is lit with the map's light and ambient colors; RecieveDamage
                    // temporarily overwrites these colors and restores them later.
                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Bandito/Bandito_Idle"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Bandito/Bandito_Walk"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Bandito/Bandito_Attack"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Bandito/Bandito_Die"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    // One bullet per pool slot; since Bandito fires two bullets per attack, this
                    // pool cycles twice as fast as the Outlaw's does per shot fired.
                    for (int i = 0; i < GameManager.MAX_PROJECTILES; i++)
                        bullets.Add(new Projectile(Game1.gameManager.content.Load<Model>("Models/Particles/Projectiles/Bullet_Small"), 3.5f, false));

                    // Update waits until the Die model's CurrentKeyFrame reaches this value before
                    // it spawns the explosion and deactivates the unit.
                    deathAnimationLastFrame = 363;
                    break;
                case UnitType.Banker:
                    scale = 1.1f;
                    speed = .45f;
                    maxHitpoints = player.bankerHitpoints;
                    attackDistance = 30;
                    minAttackIterations = 55;
                    hitpointsBarHeight = 26;
                    damage = player.bankerDamage;

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Banker/Banker_Idle"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Banker/Banker_Walk"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Banker/Banker_Attack"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Banker/Banker_Die"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    deathAnimationLastFrame = 404;
                    break;
                case UnitType.Outlaw:
                    scale = 1.3f;
                    speed = .3f;
                    maxHitpoints = player.outlawHitpoints;
                    attackDistance = 80;
                    minAttackIterations = 55;
                    hitpointsBarHeight = 27;
                    damage = player.outlawDamage;

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Outlaw/Outlaw_Idle"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Outlaw/Outlaw_Walk"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Outlaw/Outlaw_Attack"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Outlaw/Outlaw_Die"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    for (int i = 0; i < GameManager.MAX_PROJECTILES; i++)
                        bullets.Add(new Projectile(Game1.gameManager.content.Load<Model>("Models/Particles/Projectiles/Bullet_Small"), 3.5f, false));
                    deathAnimationLastFrame = 796;
                    break;
                case UnitType.Ranger:
                    scale = 1.2f;
                    speed = 1.1f;
                    maxHitpoints = player.rangerHitpoints;
                    attackDistance = 40;
                    minAttackIterations = 10;
                    hitpointsBarHeight = 26;
                    damage = player.rangerDamage;

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Ranger/Ranger_Idle"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Ranger/Ranger_Walk"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    // Ranger has no separate attack or death model here, so the Idle model fills
                    // the Attack and Die slots to keep four entries.
                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Ranger/Ranger_Idle"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Ranger/Ranger_Idle"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    // With 0 here, the explosion check in Update passes in the same frame the Die
                    // animation is reset to keyframe 0, so a dying Ranger explodes at once.
                    deathAnimationLastFrame = 0;
                    break;
                case UnitType.Sheriff:
                    scale = 1.1f;
                    speed = .35f;
                    maxHitpoints = player.sheriffHitpoints;
                    attackDistance = 200;
                    minAttackIterations = 80;
                    hitpointsBarHeight = 27;
                    damage = player.sheriffDamage;

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Sheriff/Sheriff_Idle"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Sheriff/Sheriff_Walk"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Sheriff/Sheriff_Attack"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Sheriff/Sheriff_Die"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    // Five rockets per unit, used round-robin through nextProjectile.
                    for (int i = 0; i < 5; i++)
                        rockets.Add(new Projectile(Game1.gameManager.content.Load<Model>("Models/Particles/Projectiles/Rocket"), 2.5f, true));
                    deathAnimationLastFrame = 365;
                    break;
                case UnitType.Undertaker:
                    scale = 1.25f;
                    speed = .5f;
                    maxHitpoints = player.undertakerHitpoints;
                    attackDistance = 150;
                    minAttackIterations = 20;
                    hitpointsBarHeight = 27;
                    damage = player.undertakerDamage;

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Undertaker/Undertaker_Idle"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Undertaker/Undertaker_Walk"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Undertaker/Undertaker_Attack"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Undertaker/Undertaker_Die"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    for (int i = 0; i < 5; i++)
                        rockets.Add(new Projectile(Game1.gameManager.content.Load<Model>("Models/Particles/Projectiles/Rocket"), 2.5f, true));
                    deathAnimationLastFrame = 495;
                    break;
                case UnitType.Caravan:
                    scale = 4.5f;
                    speed = .3f;
                    maxHitpoints = player.caravanHitpoints;
                    attackDistance = 30;
                    minAttackIterations = 20;
                    hitpointsBarHeight = 27;
                    // A Caravan's AttackTarget branch delivers resources instead of dealing
                    // damage, so this value is not used by its attacks.
                    damage = -1;

                    // The Walk model is reused for the Idle and Attack slots, so a Caravan always
                    // shows its walk cycle except when dying.
                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Gold/Caravan/Caravan_Walk"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Gold/Caravan/Caravan_Walk"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Gold/Caravan/Caravan_Walk"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Gold/Caravan/Caravan_Die"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    deathAnimationLastFrame = 180;
                    // Enlarges the selection circle to match the much larger Caravan scale.
                    circle.Scale = new Vector3(1.7f);
                    break;
                case UnitType.Chief:
                    scale = 1.1f;
                    speed = .45f;
                    maxHitpoints = player.chiefHitpoints;
                    attackDistance = 30;
                    minAttackIterations = 55;
                    hitpointsBarHeight = 28;
                    damage = player.chiefDamage;

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Chief/Chief_Idle"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Chief/Chief_Walk"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Chief/Chief_Attack"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    animations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Chief/Chief_Die"),
                                                        Matrix.Identity, player.Map.LightColor.ToVector4(), player.Map.AmbientColor.ToVector4(),
                                                        0, 16));

                    deathAnimationLastFrame = 865;
                    break;
            }
            // Starts at full health after the switch has set maxHitpoints for the type.
            hitpoints = maxHitpoints;

            // All four models are started and, in Update, advanced every frame, so switching
            // currentAnimation shows a model that is already running.
            foreach (AnimationModel animation in animations)
                animation.Play();
        }
        /// <summary>
        /// Per-frame order: place the cloud, advance animations, pick and chase a target, advance
        /// the path waypoint, update projectiles and their hits, then handle death. GoToTarget runs
        /// before the death checks, so hitpoints zeroed inside an attack start the death sequence
        /// in the same call.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            calumetCloud.Position = position + new Vector3(0, randomCircleHeight + .1f, 0);
            // NextDouble()/8 + .5 gives an alpha in [0.5, 0.625), which makes the cloud flicker
            // slightly each frame.
            if (active && player.Calumet)
                calumetCloud.Alpha = (float)Game1.random.NextDouble() / 8 + .5f;
            else 
                calumetCloud.Alpha = 0;

            foreach (AnimationModel animation in animations)
            {
                animation.Update(gameTime);
                // World is rebuilt for every model as scale, then rotation about Y, then
                // translation, so the models stay aligned when currentAnimation switches.
                animation.World = Matrix.CreateScale(scale) * Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(position);
            }

            if (currentAnimation != Animations.Die)
            {
                LookForTarget();
                // Units only move and attack during the phase where currentPlayerTurn is -1, and
                // not before round 1.
                if (Game1.gameManager.currentPlayerTurn == -1 && Game1.gameManager.currentRound > 0)
                    GoToTarget();
                // Once the unit is within 20 units of the current waypoint, it switches to the
                // next cell toward the target. At index 0 the index stays put, and destination
                // keeps being reset to the target cell's center.
                if (Vector3.Distance(position, destination) <= 20)
                {
                    if (parentIndex > 0)
                        parentIndex--;
                    // Converts a grid cell to the world position of its center. For example, with
                    // MapSize.X 800 and GridSize.X 40 the cell is 20 wide, so column 3 maps to
                    // 3*20 + 10 = 70.
                    if (parentIndex >= 0)
                        destination = new Vector3(pathParents[parentIndex].Position.X * (player.Map.MapSize.X / player.Map.GridSize.X), 0,
                                                   pathParents[parentIndex].Position.Y * (player.Map.MapSize.Y / player.Map.GridSize.Y)) +
                                                   new Vector3(player.Map.MapSize.X / player.Map.GridSize.X, 0, player.Map.MapSize.Y / player.Map.GridSize.Y) / 2f;
                }
            }

            // Outside the shared action phase every unit is forced idle and loses its target, so
            // LookForTarget chooses a fresh one when the phase starts again.
            if (Game1.gameManager.currentPlayerTurn != -1)
            {
                currentAnimation = Animations.Idle;
                targetIndex = -1;
            }

            // Each active bullet is moved, then tested against the enemy player, every unit and
            // every obstacle. The first hit deactivates it, and the later tests check Active, so a
            // bullet damages at most one unit and one obstacle.
            foreach (Projectile current in bullets)
            {
                if (current.Active)
                {
                    current.Update();

                    // Hits on the enemy player count only when this side has a fixed enemy (not
                    // -2) and the battle is not cooperative; -2 sides hit the player stored in
                    // targetPlayer instead.
                    if (player.EnemyPlayerIndex != -2 && Game1.gameType.battleType != BattleType.PlayersCoop)
                    {
                        // Hit test: the bullet is flattened to height 12 and must be within 16
                        // units. For example, a bullet at (100, 17, 50) is tested as (100, 12,
                        // 50).
                        if (Vector3.Distance(new Vector3(current.Position.X, 12, current.Position.Z),
                            Game1.gameManager.players[player.EnemyPlayerIndex].Position) <= 16)
                        {
                            Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints -= damage;
                            new Player.RecieveDamage(Game1.gameManager.players[player.EnemyPlayerIndex], Color.Red);
                            current.Active = false;
                        }
                    }
                    else if (player.EnemyPlayerIndex == -2 && targetPlayer != null)
                    {
                        // For a -2 side, only the player chosen by LookForTarget can be hit.
                        if (Vector3.Distance(new Vector3(current.Position.X, 12, current.Position.Z),
                            targetPlayer.Position) <= 16)
                        {
                            targetPlayer.Hitpoints -= damage;
                            new Player.RecieveDamage(targetPlayer, Color.Red);
                            current.Active = false;
                        }
                    }
                    // Every unit on the map is tested, not only the target, so a stray bullet can
                    // hit any opposing unit it passes.
                    foreach (Unit u in player.Map.Units)
                    {
                        // Opposing means a different EnemyPlayerIndex and positive hitpoints. In a
                        // cooperative battle, two player sides cannot hit each other, and only
                        // hits involving a -2 side count.
                        if (current.Active && u.Player.EnemyPlayerIndex != player.EnemyPlayerIndex && u.Hitpoints > 0 &&
                            (u.Player.EnemyPlayerIndex == -2 || player.EnemyPlayerIndex == -2 || (Game1.gameType.battleType != BattleType.PlayersCoop)))
                        {
                            if (Vector3.Distance(new Vector3(current.Position.X, 12, current.Position.Z),
                                u.Position) <= 16)
                            {
                                u.Hitpoints -= damage;
                                // Chooses the RecieveDamage flash by the unit's Type; the casts
                                // depend on each Type value belonging to the matching class.
                                if (u.Type == UnitType.Cannon)
                                    new Cannon.RecieveDamage((Cannon)u, Color.Red);
                                else if (u.Type == UnitType.MineShaft)
                                {
                                    // A mine shaft only flashes gray: the damage subtracted above
                                    // is added back, so its hitpoints end unchanged.
                                    new MineShaft.RecieveDamage((MineShaft)u, new Color(130, 130, 130));
                                    u.Hitpoints += damage;
                                }
                                else if (u.Type == UnitType.Watchtower)
                                    new Watchtower.RecieveDamage((Watchtower)u, Color.Red);
                                else
                                    new Robot.RecieveDamage((Robot)u, Color.Red);
                                // Deactivating here makes the current.Active check stop further
                                // unit and obstacle hits for this bullet.
                                current.Active = false;
                            }
                        }
                    }

                    // Ordinary obstacles are hit within 16 units, while buildings never are.
                    // Fences are hit whenever the bullet is within 10 units of the map's vertical
                    // middle line X = MapSize.X/2 and inside the map in Z. With MapSize.X 800,
                    // that band is X 390 to 410.
                    foreach (Obstacle o in player.Map.Obstacles)
                    {
                        if ((current.Active && Vector3.Distance(new Vector3(current.Position.X, 12, current.Position.Z),
                            o.Position) <= 16 && o.Type != ObstacleType.Building && o.Type != ObstacleType.Fence) ||
                            (o.Type == ObstacleType.Fence && current.Active && Math.Abs(current.Position.X - player.Map.MapSize.X / 2) <= 10 &&
                                                           current.Position.Z > 0 && current.Position.Z < player.Map.MapSize.Y))
                        {
                            // The obstacle reacts through its own RecieveDamage action; no
                            // hitpoints are changed here.
                            new Obstacle.RecieveDamage(o);
                            current.Active = false;
                        }
                    }
                }
            }

            // Same hit rules as the bullets, but every rocket hit also spawns an explosion
            // particle and, except for obstacles, plays the explosion sound. Sheriff rockets add
            // Guns to the owner on kills.
            foreach (Projectile current in rockets)
            {
                if (current.Active)
                {
                    current.Update();

                    if (player.EnemyPlayerIndex != -2 && Game1.gameType.battleType != BattleType.PlayersCoop)
                    {
                        if (Vector3.Distance(new Vector3(current.Position.X, 12, current.Position.Z),
                            Game1.gameManager.players[player.EnemyPlayerIndex].Position) <= 16)
                        {
                            Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints -= damage;
                            new Player.RecieveDamage(Game1.gameManager.players[player.EnemyPlayerIndex], Color.Red);
                            current.Active = false;

                            // The constructor's object is not kept; the next two lines reach the
                            // new particle as the last entry of Particle.Particles.
                            new Particle(Game1.gameManager.rocketExplosion, current.Position,
                                       Vector3.Zero, Vector3.Zero, Vector3.Zero,
                                       true, .9f, 8);
                            Particle.Particles[Particle.Particles.Count - 1].ScaleVelocity = new Vector3(.1f);
                            Particle.Particles[Particle.Particles.Count - 1].RandomRotation = true;

                            // Each Sheriff rocket that lands while the enemy player's hitpoints
                            // are at or below 0 adds one Guns and shows the guns icon above the
                            // Sheriff.
                            if (unitType == UnitType.Sheriff && Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints <= 0)
                            {
                                new Particle(Game1.gameManager.sheriffGuns, position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0),
                                                                                                Vector3.Zero, true, 1, 70, true);
                                player.Guns += 1;
                            }

                            Game1.soundBank.PlayCue("RocketExplosion");
                        }
                    }
                    else if (player.EnemyPlayerIndex == -2 && targetPlayer != null)
                    {
                        if (Vector3.Distance(new Vector3(current.Position.X, 12, current.Position.Z),
                            targetPlayer.Position) <= 16)
                        {
                            targetPlayer.Hitpoints -= damage;
                            new Player.RecieveDamage(targetPlayer, Color.Red);
                            current.Active = false;

                            new Particle(Game1.gameManager.rocketExplosion, current.Position,
                                       Vector3.Zero, Vector3.Zero, Vector3.Zero,
                                       true, .9f, 8);
                            Particle.Particles[Particle.Particles.Count - 1].ScaleVelocity = new Vector3(.1f);
                            Particle.Particles[Particle.Particles.Count - 1].RandomRotation = true;

                            Game1.soundBank.PlayCue("RocketExplosion");
                        }
                    }
                    foreach (Unit u in player.Map.Units)
                    {
                        if (current.Active && u.Player.EnemyPlayerIndex != player.EnemyPlayerIndex && u.Hitpoints > 0 &&
                             (u.Player.EnemyPlayerIndex == -2 || player.EnemyPlayerIndex == -2 || (Game1.gameType.battleType != BattleType.PlayersCoop)))
                        {
                            if (Vector3.Distance(new Vector3(current.Position.X, 12, current.Position.Z),
                                u.Position) <= 16)
                            {
                                u.Hitpoints -= damage;
                                if (u.Type == UnitType.Cannon)
                                    new Cannon.RecieveDamage((Cannon)u, Color.Red);
                                else if (u.Type == UnitType.MineShaft)
                                {
                                    new MineShaft.RecieveDamage((MineShaft)u, new Color(130, 130, 130));
                                    u.Hitpoints += damage;
                                }
                                else if (u.Type == UnitType.Watchtower)
                                    new Watchtower.RecieveDamage((Watchtower)u, Color.Red);
                                else
                                    new Robot.RecieveDamage((Robot)u, Color.Red);
                                current.Active = false;

                                new Particle(Game1.gameManager.rocketExplosion, current.Position,
                                       Vector3.Zero, Vector3.Zero, Vector3.Zero,
                                       true, .9f, 8);
                                Particle.Particles[Particle.Particles.Count - 1].ScaleVelocity = new Vector3(.1f);
                                Particle.Particles[Particle.Particles.Count - 1].RandomRotation = true;

                                // The unit-kill reward applies only to Sheriffs on a side with a
                                // fixed enemy; a -2 side gains nothing.
                                if (unitType == UnitType.Sheriff && player.EnemyPlayerIndex != -2)
                                {
                                    if (u.Hitpoints <= 0)
                                    {
                                        player.Guns += 1;
                                        new Particle(Game1.gameManager.sheriffGuns, position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0),
                                                                                                        Vector3.Zero, true, 1, 70, true);
                                    }
                                }

                                Game1.soundBank.PlayCue("RocketExplosion");
                            }
                        }
                    }

                    foreach (Obstacle o in player.Map.Obstacles)
                    {
                        if ((current.Active && Vector3.Distance(new Vector3(current.Position.X, 12, current.Position.Z),
                            o.Position) <= 16 && o.Type != ObstacleType.Building && o.Type != ObstacleType.Fence) ||
                            (o.Type == ObstacleType.Fence && current.Active && Math.Abs(current.Position.X - player.Map.MapSize.X / 2) <= 10 &&
                                                           current.Position.Z > 0 && current.Position.Z < player.Map.MapSize.Y))
                        {
                            new Obstacle.RecieveDamage(o);
                            current.Active = false;

                            new Particle(Game1.gameManager.rocketExplosion, current.Position,
                                       Vector3.Zero, Vector3.Zero, Vector3.Zero,
                                       true, .9f, 8);
                            Particle.Particles[Particle.Particles.Count - 1].ScaleVelocity = new Vector3(.1f);
                            Particle.Particles[Particle.Particles.Count - 1].RandomRotation = true;

                            Game1.soundBank.PlayCue("RocketExplosion");
                        }
                    }
                }
            }

            // Enters the death state once and restarts the Die model from keyframe 0, so the
            // deathAnimationLastFrame comparison below starts counting from the beginning.
            if (hitpoints <= 0 && currentAnimation != Animations.Die)
            {
                currentAnimation = Animations.Die;
                animations[(int)currentAnimation].CurrentKeyFrame = 0;
            }
            // The explosion waits until the Die model has played to deathAnimationLastFrame, and
            // only during the action phase.
            if (hitpoints <= 0 && animations[(int)currentAnimation].CurrentKeyFrame >= deathAnimationLastFrame &&
                Game1.gameManager.currentPlayerTurn == -1)
            {
                List<Particle> explosions = new List<Particle>();


                // One particle is created per model in the explosion list; together they are
                // handed to a ParticleAnimation with a uniform scale of 1.5.
                foreach (Model model in Game1.gameManager.explosion)
                    explosions.Add(new Particle(model, position + new Vector3(0, 20, 10),
                                                Vector3.Zero, Vector3.Zero, Vector3.Zero,
                                                true, .8f, 100, true));

                new ParticleAnimation(explosions, 8, new Vector3(1.5f));


                // In Railroad, a unit that was still active, is not a Caravan, and whose owner has
                // fewer than 5 queued unit types is returned to the owner's Units list. This must
                // run before active is cleared on the next line.
                if (Game1.gameType.type == Cowbots.Type.Railroad && unitType != UnitType.Caravan &&
                                                            active && player.Units.Count < 5)
                    player.Units.Add(unitType);
                // Deactivating the unit, and hiding its cloud in the next line, keeps the unit
                // from being targeted as alive; LookForTarget and ChooseRandomTarget test Active.
                active = false;
                calumetCloud.Alpha = 0;

                Game1.soundBank.PlayCue("Explosion");

                // In Railroad, the death of any unit except a Ranger rewards the enemy player with
                // 5 of one resource, shown as an icon above that player.
                if (Game1.gameType.type == Cowbots.Type.Railroad &&
                    unitType != UnitType.Ranger)
                {
                    // Next(3) returns 0, 1 or 2, giving Gold, Guns or Icons with equal chance.
                    int choice = Game1.random.Next(3);
                    if (choice == 0)
                    {
                        new Particle(Game1.gameManager.caravanGold, Game1.gameManager.players[player.EnemyPlayerIndex].Position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0),
                                                                                            Vector3.Zero, true, 1, 70, true);
                        Game1.gameManager.players[player.EnemyPlayerIndex].Gold += 5;
                    }
                    else if (choice == 1)
                    {
                        new Particle(Game1.gameManager.caravanGuns, Game1.gameManager.players[player.EnemyPlayerIndex].Position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0),
                                                                                            Vector3.Zero, true, 1, 70, true);
                        Game1.gameManager.players[player.EnemyPlayerIndex].Guns += 5;
                    }
                    else
                    {
                        new Particle(Game1.gameManager.caravanIcons, Game1.gameManager.players[player.EnemyPlayerIndex].Position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0),
                                                                                      Vector3.Zero, true, 1, 70, true);
                        Game1.gameManager.players[player.EnemyPlayerIndex].Icons += 5;
                    }
                }
            }

            base.Update(gameTime);
        }
        /// <summary>
        /// Only the selected model is drawn, although all four are updated every frame; base.Draw
        /// runs afterwards.
        /// </summary>
        public override void Draw()
        {
            animations[(int)currentAnimation].Draw(Game1.camera.View, Game1.camera.Projection);

            base.Draw();
        }

        /// <summary>
        /// Reactivates the unit as fresh: the target is cleared, hitpoints and damage are re-read
        /// from the player, the path is dropped, and the unit is placed on a spawn edge for its
        /// side. A Caravan gets -3, which LookForTarget leaves alone (it acts only on -1) and
        /// AttackTarget accepts as a valid target.
        /// </summary>
        public override void Spawn()
        {
            active = true;
            if (unitType != UnitType.Caravan)
                targetIndex = -1;
            else
                targetIndex = -3;
            currentAnimation = Animations.Idle;
            switch (unitType)
            {
                case UnitType.Bandito:
                    maxHitpoints = player.banditoHitpoints;
                    damage = player.banditoDamage;
                    break;
                case UnitType.Banker:
                    maxHitpoints = player.bankerHitpoints;
                    damage = player.bankerDamage;
                    break;
                case UnitType.Outlaw:
                    maxHitpoints = player.outlawHitpoints;
                    damage = player.outlawDamage;
                    break;
                case UnitType.Ranger:
                    maxHitpoints = player.rangerHitpoints;
                    damage = player.rangerDamage;
                    break;
                case UnitType.Sheriff:
                    maxHitpoints = player.sheriffHitpoints;
                    damage = player.sheriffDamage;
                    break;
                case UnitType.Undertaker:
                    maxHitpoints = player.undertakerHitpoints;
                    damage = player.undertakerDamage;
                    break;
                case UnitType.Caravan:
                    maxHitpoints = player.caravanHitpoints;
                    // Picks the cargo from the first three CardType values; when the caravan
                    // arrives, AttackTarget pays 5 Gold, 5 Guns or otherwise 5 Icons.
                    caravanType = (CardType)Game1.random.Next(3);
                    break;
                case UnitType.Chief:
                    maxHitpoints = player.chiefHitpoints;
                    damage = player.chiefDamage;
                    break;
            }
            hitpoints = maxHitpoints;

            // Any path from a previous life is discarded so Update doesn't walk toward old
            // waypoints.
            pathParents.Clear();
            parentIndex = -1;

            // Side 0 spawns on the right edge (X = MapSize.X - 30) facing Pi, and side 1 on the
            // left edge (X = 30) facing 0. Z is drawn from [30, MapSize.Y - 30), since Random.Next
            // excludes the upper bound.
            if (player.EnemyPlayerIndex == 0 && Game1.gameType.battleType != BattleType.PlayersCoop)
            {
                position = new Vector3(player.Map.MapSize.X - 30, 0, Game1.random.Next(30, player.Map.MapSize.Y - 30));
                rotation = MathHelper.Pi;
            }
            else if (player.EnemyPlayerIndex == 1 && Game1.gameType.battleType != BattleType.PlayersCoop)
            {
                position = new Vector3(30, 0, Game1.random.Next(30, player.Map.MapSize.Y - 30));
                rotation = 0;
            }
            else if (Game1.gameType.battleType == BattleType.PlayersCoop && player.EnemyPlayerIndex != -2)
            {
                // Cooperative player units appear on a circle of radius 40 around the map center.
                // For example, angle 0 gives (0, 0, 40) plus the center.
                float angle = (float)Game1.random.NextDouble() * MathHelper.TwoPi;
                position = new Vector3((float)(Math.Sin(angle) * 40), 0, (float)(Math.Cos(angle) * 40)) +
                                    new Vector3(player.Map.MapSize.X / 2, 0, player.Map.MapSize.Y / 2);
                rotation = (float)Game1.random.NextDouble() * MathHelper.TwoPi;
            }
            else
            {
                // Every remaining case, such as a -2 side, picks one of the four edges with equal
                // chance: left or right at a random Z, or top or bottom at a random X, each 30
                // units in from the border.
                if (Game1.random.Next(2) == 0)
                {
                    if (Game1.random.Next(2) == 0)
                    {
                        position = new Vector3(30, 0, Game1.random.Next(30, player.Map.MapSize.Y - 30));
                        rotation = 0;
                    }
                    else
                    {
                        position = new Vector3(player.Map.MapSize.X - 30, 0, Game1.random.Next(30, player.Map.MapSize.Y - 30));
                        rotation = MathHelper.Pi;
                    }
                }
                else
                {
                    if (Game1.random.Next(2) == 0)
                    {
                        position = new Vector3(Game1.random.Next(30, player.Map.MapSize.X - 30), 0, 30);
                        rotation = 3 * MathHelper.PiOver2;
                    }
                    else
                    {
                        position = new Vector3(Game1.random.Next(30, player.Map.MapSize.X - 30), 0, player.Map.MapSize.Y - 30);
                        rotation = MathHelper.PiOver2;
                    }
                }
            }
            // A quarter-turn offset is added in every branch, including the random cooperative
            // rotation, to convert the chosen facing into the model's rotation.
            rotation += MathHelper.PiOver2;
            // Standing still until a path is found; Update only advances waypoints from here.
            destination = position;
        }
        /// <summary>
        /// Runs the full Spawn for stats and state, then overrides the position to a random point
        /// 45 units from the mine shaft. destination is reset again because Spawn set it to the
        /// position it chose.
        /// </summary>
        public override void SpawnMineShaft(Unit mineShaft)
        {
            Spawn();
            float angle = (float)Game1.random.NextDouble() * MathHelper.TwoPi;
            position = new Vector3((float)(Math.Sin(angle) * 45), 0, (float)(Math.Cos(angle) * 45)) + mineShaft.Position;
            rotation = (float)Game1.random.NextDouble() * MathHelper.TwoPi;
            destination = position;
        }

        /// <summary>
        /// Drops the target and the path and stops the unit where it stands; LookForTarget will
        /// choose a new target on the next Update.
        /// </summary>
        public override void SetIdle()
        {
            targetIndex = -1;
            currentAnimation = Animations.Idle;
            pathParents.Clear();
            parentIndex = -1;
            destination = position;
        }

        /// <summary>
        /// Moves toward destination at most speed per call and calls AttackTarget when the current
        /// target is within attackDistance. speed is halved at the start under Calumet and doubled
        /// back at the end, so a return added between the two would leave speed permanently halved.
        /// </summary>
        void GoToTarget()
        {
            if (player.Calumet)
                speed /= 2;

            if (targetIndex != -1)
            {
                // The branches follow the targetIndex encoding: the enemy player, a map unit, a
                // Caravan's delivery point, and targetPlayer for -2 sides. A target that is dead
                // or missing falls through to the idle branch.
                if (targetIndex == -2 && player.EnemyPlayerIndex != -2 && Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints > 0)
                {
                    // In range, the unit attacks and collapses destination and path onto its own
                    // position, so the distance check below is 0 and it stops walking.
                    if (Vector3.Distance(position, Game1.gameManager.players[player.EnemyPlayerIndex].Position) <= attackDistance)
                    {
                        AttackTarget();
                        destination = position;
                        pathParents.Clear();
                        parentIndex = -1;
                    }
                    if (Vector3.Distance(position, destination) > 15)
                    {
                        currentAnimation = Animations.Walk;
                        // The movement heading uses (X, Z) pairs so that Cos feeds X and Sin feeds
                        // Z. For example, speed 0.4 with angle 0 moves the unit +0.4 in X per
                        // call.
                        float angle = Game1.GetAngle(new Vector2(position.X, position.Z), new Vector2(destination.X, destination.Z));
                        position += new Vector3((float)(Math.Cos(angle)), 0, (float)(Math.Sin(angle))) * speed;
                    }
                    // Facing is computed with (Z, X) pairs instead, matching the Sin-to-X and
                    // Cos-to-Z convention that AttackTarget uses for muzzle offsets.
                    rotation = Game1.GetAngle(new Vector2(position.Z, position.X), new Vector2(Game1.gameManager.players[player.EnemyPlayerIndex].Position.Z,
                                                                                    Game1.gameManager.players[player.EnemyPlayerIndex].Position.X));
                }
                else if (targetIndex != -2 && unitType != UnitType.Caravan && player.Map.Units[targetIndex].Hitpoints > 0)
                {
                    // Same approach-and-attack pattern for a unit target; its Position is read
                    // fresh each call, so facing tracks a moving target.
                    if (Vector3.Distance(position, player.Map.Units[targetIndex].Position) <= attackDistance)
                    {
                        AttackTarget();
                        destination = position;
                        pathParents.Clear();
                        parentIndex = -1;
                    }
                    if (Vector3.Distance(position, destination) > 15)
                    {
                        currentAnimation = Animations.Walk;
                        float angle = Game1.GetAngle(new Vector2(position.X, position.Z), new Vector2(destination.X, destination.Z));
                        position += new Vector3((float)(Math.Cos(angle)), 0, (float)(Math.Sin(angle))) * speed;
                    }
                    rotation = Game1.GetAngle(new Vector2(position.Z, position.X), new Vector2(player.Map.Units[targetIndex].Position.Z,
                                                                                    player.Map.Units[targetIndex].Position.X));
                }
                else if (unitType == UnitType.Caravan)
                {
                    // A Caravan's goal is fixed by side: side 0 drives to (10, MapSize.Y/3) on the
                    // left and side 1 to (MapSize.X - 10, MapSize.Y - MapSize.Y/3) on the right.
                    // With MapSize.Y 600 these are Z = 200 and Z = 400.
                    if ((player.EnemyPlayerIndex == 0 && Vector3.Distance(position, new Vector3(10, 0, player.Map.MapSize.Y / 3)) <= attackDistance) ||
                         (player.EnemyPlayerIndex == 1 && Vector3.Distance(position, new Vector3(player.Map.MapSize.X - 10, 0, player.Map.MapSize.Y - player.Map.MapSize.Y / 3)) <= attackDistance))
                    {
                        AttackTarget();
                        destination = position;
                        pathParents.Clear();
                        parentIndex = -1;
                    }
                    if (Vector3.Distance(position, destination) > 15)
                    {
                        currentAnimation = Animations.Walk;
                        float angle = Game1.GetAngle(new Vector2(position.X, position.Z), new Vector2(destination.X, destination.Z));
                        position += new Vector3((float)(Math.Cos(angle)), 0, (float)(Math.Sin(angle))) * speed;
                    }
                    if (player.EnemyPlayerIndex == 0)
                        rotation = Game1.GetAngle(new Vector2(position.Z, position.X), new Vector2(player.Map.MapSize.Y / 3, 10));
                    else
                        rotation = Game1.GetAngle(new Vector2(position.Z, position.X), new Vector2(player.Map.MapSize.Y -
                                                  player.Map.MapSize.Y / 3, player.Map.MapSize.X - 10));
                }
                else if (targetIndex == -2 && player.EnemyPlayerIndex == -2 && targetPlayer.Hitpoints > 0)
                {
                    // For a -2 side the chased player is targetPlayer, which LookForTarget sets in
                    // Survival.
                    if (Vector3.Distance(position, targetPlayer.Position) <= attackDistance)
                    {
                        AttackTarget();
                        destination = position;
                        pathParents.Clear();
                        parentIndex = -1;
                    }
                    if (Vector3.Distance(position, destination) > 15)
                    {
                        currentAnimation = Animations.Walk;
                        float angle = Game1.GetAngle(new Vector2(position.X, position.Z), new Vector2(destination.X, destination.Z));
                        position += new Vector3((float)(Math.Cos(angle)), 0, (float)(Math.Sin(angle))) * speed;
                    }
                    rotation = Game1.GetAngle(new Vector2(position.Z, position.X), new Vector2(targetPlayer.Position.Z,
                                                                                    targetPlayer.Position.X));
                }
                else
                {
                    // A target that is dead or does not match any branch is dropped, and
                    // LookForTarget chooses again on the next Update.
                    currentAnimation = Animations.Idle;
                    targetIndex = -1;
                }
            }

            if (player.Calumet)
                speed *= 2;
        }
        /// <summary>
        /// Chooses a target only when none is set, with rules per game type; a value set here stays
        /// until the target dies or the phase ends.
        /// </summary>
        protected override void LookForTarget()
        {
            if (targetIndex == -1)
            {
                switch (Game1.gameType.type)
                {
                    case Cowbots.Type.Railroad:
                        // Human players and easy CPUs target the enemy player 1 time in 5 and
                        // otherwise pick a random opposing unit.
                        if (player.PlayerType == PlayerType.Player || (player.PlayerType == PlayerType.CPU && player.Difficulty == GameDifficulty.Easy))
                        {
                            if (Game1.random.Next(5) == 0)
                                targetIndex = -2;
                            else
                                ChooseRandomTarget();
                        }
                        else
                        {
                            // Harder CPUs scan all units. index ends at the last live opposing
                            // Caravan found, and friendlyCaravan records whether this side has a
                            // live Caravan of its own.
                            int index = -1;
                            bool friendlyCaravan = false;
                            for (int i = 0; i < player.Map.Units.Count; i++)
                            {
                                if (player.Map.Units[i].Active && player.Map.Units[i].Player.EnemyPlayerIndex != player.EnemyPlayerIndex &&
                                    player.Map.Units[i].Hitpoints > 0 && player.Map.Units[i].Type == UnitType.Caravan)
                                    index = i;
                                else if (player.Map.Units[i].Active && player.Map.Units[i].Player.EnemyPlayerIndex == player.EnemyPlayerIndex &&
                                    player.Map.Units[i].Hitpoints > 0 && player.Map.Units[i].Type == UnitType.Caravan)
                                    friendlyCaravan = true;
                            }
                            // The enemy Caravan is chased only while this side has none; otherwise
                            // the unit targets the enemy player 1 time in 4 and otherwise a random
                            // unit.
                            if (!friendlyCaravan && index != -1)
                                targetIndex = index;
                            else
                            {
                                if (Game1.random.Next(4) == 0)
                                    targetIndex = -2;
                                else
                                    ChooseRandomTarget();
                            }
                        }
                        break;
                    case Cowbots.Type.Survival:
                        // -2 side units go after a player 1 time in 4. With one player it is that
                        // player; otherwise it is one of the first two players, chosen at random.
                        if (player.EnemyPlayerIndex == -2)
                        {
                            if (Game1.random.Next(4) == 0)
                            {
                                targetIndex = -2;
                                if (Game1.gameManager.players.Count == 1)
                                    targetPlayer = Game1.gameManager.players[0];
                                else
                                    targetPlayer = Game1.gameManager.players[Game1.random.Next(2)];
                            }
                            else
                                ChooseRandomTarget();
                        }
                        else
                            ChooseRandomTarget();
                        break;
                    case Cowbots.Type.Battle:
                        // Humans and easy CPUs pick a random opposing unit and fall back to the
                        // enemy player when ChooseRandomTarget finds none, leaving -1. Other CPUs
                        // go straight for the player.
                        if (player.PlayerType == PlayerType.Player || player.Difficulty == GameDifficulty.Easy)
                        {
                            ChooseRandomTarget();
                            if (targetIndex == -1)
                                targetIndex = -2;
                        }
                        else
                            targetIndex = -2;
                        break;
                }
            }

            base.LookForTarget();
        }
        /// <summary>
        /// Attacks only while the target is still valid; a -3 target always counts as valid.
        /// attackIterations rises by one per call and the attack fires when it equals
        /// minAttackIterations, then resets to 0. For example, a Sheriff (80) fires one rocket per
        /// 80 calls in range.
        /// </summary>
        protected override void AttackTarget()
        {
            if ((targetIndex == -2 && player.EnemyPlayerIndex != -2 && Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints > 0) ||
                (targetIndex == -2 && player.EnemyPlayerIndex == -2 && targetPlayer.Hitpoints > 0) ||
                targetIndex == -3 || (targetIndex != -2 && player.Map.Units[targetIndex].Hitpoints > 0))
            {
                attackIterations++;
                if (attackIterations == minAttackIterations)
                {
                    attackIterations = 0;
                    currentAnimation = Animations.Attack;
                    // Restarts the Attack model from its first keyframe for every attack.
                    animations[(int)currentAnimation].CurrentKeyFrame = 0;

                    switch (unitType)
                    {
                        // The Bandito fires two bullets per attack, one from each side of its
                        // body, each aimed separately at the target and advanced three steps so it
                        // starts clear of the model. A muzzle flash appears where each bullet now
                        // sits.
                        case UnitType.Bandito:
                            if (targetIndex == -2 && player.EnemyPlayerIndex != -2)
                            {
                                nextProjectile++;
                                if (nextProjectile == bullets.Count)
                                    nextProjectile = 0;
                                // The muzzle sits 7 units to the side at height 17. With rotation
                                // 0, Sin(Pi/2)*7 and Cos(Pi/2)*7 give an offset of (7, 17, 0), and
                                // the second bullet, using -Pi/2, gets (-7, 17, 0).
                                bullets[nextProjectile].Shoot(position + new Vector3((float)(Math.Sin(rotation + MathHelper.PiOver2) * 7), 17,
                                    (float)(Math.Cos(rotation + MathHelper.PiOver2) * 7)), Game1.GetAngle(new Vector2(position.Z + (float)(Math.Cos(rotation + MathHelper.PiOver2) * 7),
                                    position.X + (float)(Math.Sin(rotation + MathHelper.PiOver2) * 7)),
                                        new Vector2(Game1.gameManager.players[player.EnemyPlayerIndex].Position.Z, Game1.gameManager.players[player.EnemyPlayerIndex].Position.X)));
                                for (int i = 0; i < 3; i++)
                                    bullets[nextProjectile].MoveProjectile();
                                new Particle(Game1.gameManager.gunshot_01, bullets[nextProjectile].Position, new Vector3(0, .2f, 0),
                                             Vector3.Zero, Vector3.Zero, true, 1, 6);


                                nextProjectile++;
                                if (nextProjectile == bullets.Count)
                                    nextProjectile = 0;
                                bullets[nextProjectile].Shoot(position + new Vector3((float)(Math.Sin(rotation - MathHelper.PiOver2) * 7), 17,
                                    (float)(Math.Cos(rotation - MathHelper.PiOver2) * 7)), Game1.GetAngle(new Vector2(position.Z + (float)(Math.Cos(rotation - MathHelper.PiOver2) * 7),
                                    position.X + (float)(Math.Sin(rotation - MathHelper.PiOver2) * 7)),
                                        new Vector2(Game1.gameManager.players[player.EnemyPlayerIndex].Position.Z, Game1.gameManager.players[player.EnemyPlayerIndex].Position.X)));
                                for (int i = 0; i < 3; i++)
                                    bullets[nextProjectile].MoveProjectile();
                                new Particle(Game1.gameManager.gunshot_01, bullets[nextProjectile].Position, new Vector3(0, .2f, 0),
                                             Vector3.Zero, Vector3.Zero, true, 1, 6);


                                Game1.soundBank.PlayCue("MachineGun");
                            }
                            else if (targetIndex == -2 && player.EnemyPlayerIndex == -2)
                            {

                                // Same two-bullet volley, aimed at targetPlayer for a -2 side.
                                nextProjectile++;
                                if (nextProjectile == bullets.Count)
                                    nextProjectile = 0;
                                bullets[nextProjectile].Shoot(position + new Vector3((float)(Math.Sin(rotation + MathHelper.PiOver2) * 7), 17,
                                    (float)(Math.Cos(rotation + MathHelper.PiOver2) * 7)), Game1.GetAngle(new Vector2(position.Z + (float)(Math.Cos(rotation + MathHelper.PiOver2) * 7),
                                    position.X + (float)(Math.Sin(rotation + MathHelper.PiOver2) * 7)),
                                        new Vector2(targetPlayer.Position.Z, targetPlayer.Position.X)));
                                for (int i = 0; i < 3; i++)
                                    bullets[nextProjectile].MoveProjectile();
                                new Particle(Game1.gameManager.gunshot_01, bullets[nextProjectile].Position, new Vector3(0, .2f, 0),
                                             Vector3.Zero, Vector3.Zero, true, 1, 6);


                                nextProjectile++;
                                if (nextProjectile == bullets.Count)
                                    nextProjectile = 0;
                                bullets[nextProjectile].Shoot(position + new Vector3((float)(Math.Sin(rotation - MathHelper.PiOver2) * 7), 17,
                                    (float)(Math.Cos(rotation - MathHelper.PiOver2) * 7)), Game1.GetAngle(new Vector2(position.Z + (float)(Math.Cos(rotation - MathHelper.PiOver2) * 7),
                                    position.X + (float)(Math.Sin(rotation - MathHelper.PiOver2) * 7)),
                                        new Vector2(targetPlayer.Position.Z, targetPlayer.Position.X)));
                                for (int i = 0; i < 3; i++)
                                    bullets[nextProjectile].MoveProjectile();
                                new Particle(Game1.gameManager.gunshot_01, bullets[nextProjectile].Position, new Vector3(0, .2f, 0),
                                             Vector3.Zero, Vector3.Zero, true, 1, 6);

                                Game1.soundBank.PlayCue("MachineGun");
                            }
                            else
                            {
                                // Same two-bullet volley, aimed at the map unit at targetIndex.
                                nextProjectile++;
                                if (nextProjectile == bullets.Count)
                                    nextProjectile = 0;
                                bullets[nextProjectile].Shoot(position + new Vector3((float)(Math.Sin(rotation + MathHelper.PiOver2) * 7), 17,
                                                            (float)(Math.Cos(rotation + MathHelper.PiOver2) * 7)), Game1.GetAngle(new Vector2(position.Z + (float)(Math.Cos(rotation + MathHelper.PiOver2) * 7), position.X + (float)(Math.Sin(rotation + MathHelper.PiOver2) * 7)),
                                                            new Vector2(player.Map.Units[targetIndex].Position.Z, player.Map.Units[targetIndex].Position.X)));
                                for (int i = 0; i < 3; i++)
                                    bullets[nextProjectile].MoveProjectile();
                                new Particle(Game1.gameManager.gunshot_01, bullets[nextProjectile].Position, new Vector3(0, .2f, 0),
                                             Vector3.Zero, Vector3.Zero, true, 1, 6);

                                nextProjectile++;
                                if (nextProjectile == bullets.Count)
                                    nextProjectile = 0;
                                bullets[nextProjectile].Shoot(position + new Vector3((float)(Math.Sin(rotation - MathHelper.PiOver2) * 7), 17,
                                                            (float)(Math.Cos(rotation - MathHelper.PiOver2) * 7)), Game1.GetAngle(new Vector2(position.Z + (float)(Math.Cos(rotation - MathHelper.PiOver2) * 7), position.X + (float)(Math.Sin(rotation - MathHelper.PiOver2) * 7)),
                                                            new Vector2(player.Map.Units[targetIndex].Position.Z, player.Map.Units[targetIndex].Position.X)));
                                for (int i = 0; i < 3; i++)
                                    bullets[nextProjectile].MoveProjectile();
                                new Particle(Game1.gameManager.gunshot_01, bullets[nextProjectile].Position, new Vector3(0, .2f, 0),
                                             Vector3.Zero, Vector3.Zero, true, 1, 6);

                                Game1.soundBank.PlayCue("MachineGun");
                            }
                            break;
                        // The Banker hits in melee with no projectile. The owner gains 1 Gold each
                        // time a hit leaves the enemy player at or below 0 hitpoints, or kills a
                        // unit, except on a -2 side.
                        case UnitType.Banker:
                            if (targetIndex == -2 && player.EnemyPlayerIndex != -2)
                            {
                                Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints -= damage;
                                new Player.RecieveDamage(Game1.gameManager.players[player.EnemyPlayerIndex], Color.Red);
                                
                                if (Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints <= 0)
                                {
                                    new Particle(Game1.gameManager.bankerGold, position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0),
                                                                                                    Vector3.Zero, true, 1, 70, true);
                                    player.Gold += 1;
                                }
                            }
                            else if (targetIndex == -2 && player.EnemyPlayerIndex == -2)
                            {
                                targetPlayer.Hitpoints -= damage;
                                new Player.RecieveDamage(targetPlayer, Color.Red);
                            }
                            else
                            {
                                // Damage is applied directly. The flash is chosen by Type, with
                                // the Robot cast covering every type other than Cannon and
                                // Watchtower.
                                player.Map.Units[targetIndex].Hitpoints -= damage;

                                if (player.Map.Units[targetIndex].Type == UnitType.Cannon)
                                    new Cannon.RecieveDamage((Cannon)player.Map.Units[targetIndex], Color.Red);
                                else if (player.Map.Units[targetIndex].Type == UnitType.Watchtower)
                                    new Watchtower.RecieveDamage((Watchtower)player.Map.Units[targetIndex], Color.Red);
                                else
                                    new Robot.RecieveDamage((Robot)player.Map.Units[targetIndex], Color.Red);

                                if (player.Map.Units[targetIndex].Hitpoints <= 0 && player.EnemyPlayerIndex != -2)
                                {
                                    new Particle(Game1.gameManager.bankerGold, position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0),
                                                                                                    Vector3.Zero, true, 1, 70, true);
                                    player.Gold += 1;
                                }
                            }

                            Game1.soundBank.PlayCue("Knife");
                            break;
                        // The Outlaw fires a five-bullet fan along its facing rather than at the
                        // target. i = 0 gives rotation + 16 degrees and i = 4 gives rotation - 16
                        // degrees, in 8-degree steps.
                        case UnitType.Outlaw:
                            for (int i = 0; i < 5; i++)
                            {
                                nextProjectile++;
                                if (nextProjectile == bullets.Count)
                                    nextProjectile = 0;
                                bullets[nextProjectile].Shoot(position + new Vector3(0, 15, 0), rotation - i * MathHelper.ToRadians(8) + MathHelper.ToRadians(16));
                            }

                            // The muzzle flash is placed 10 units ahead of the unit at height 15
                            // and enlarged to 1.1.
                            new Particle(Game1.gameManager.gunshot_01, position + new Vector3((float)(Math.Sin(rotation) * 10), 15, (float)(Math.Cos(rotation) * 10)),
                                         new Vector3(0, .2f, 0), Vector3.Zero, Vector3.Zero, true, 1, 6);
                            Particle.Particles[Particle.Particles.Count - 1].Scale = new Vector3(1.1f);
                            Game1.soundBank.PlayCue("Shotgun");
                            break;
                        // The Ranger deals its damage once and then zeroes its own hitpoints.
                        // Update sees this in the same frame and starts the death sequence, and
                        // with deathAnimationLastFrame 0 the explosion follows immediately.
                        case UnitType.Ranger:
                            if (targetIndex == -2 && player.EnemyPlayerIndex != -2)
                            {
                                Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints -= damage;
                                new Player.RecieveDamage(Game1.gameManager.players[player.EnemyPlayerIndex], Color.Red);
                                
                                hitpoints = 0;
                            }
                            else if (targetIndex == -2 && player.EnemyPlayerIndex == -2)
                            {
                                targetPlayer.Hitpoints -= damage;
                                new Player.RecieveDamage(targetPlayer, Color.Red);

                                hitpoints = 0;
                            }
                            else
                            {
                                player.Map.Units[targetIndex].Hitpoints -= damage;

                                if (player.Map.Units[targetIndex].Type == UnitType.Cannon)
                                    new Cannon.RecieveDamage((Cannon)player.Map.Units[targetIndex], Color.Red);
                                else if (player.Map.Units[targetIndex].Type == UnitType.Watchtower)
                                    new Watchtower.RecieveDamage((Watchtower)player.Map.Units[targetIndex], Color.Red);
                                else
                                    new Robot.RecieveDamage((Robot)player.Map.Units[targetIndex], Color.Red);
                                hitpoints = 0;
                            }
                            break;
                        // The Sheriff fires a single rocket straight along its facing; hits are
                        // resolved later by the rocket loop in Update.
                        case UnitType.Sheriff:
                            nextProjectile++;
                            if (nextProjectile == rockets.Count)
                                nextProjectile = 0;
                            rockets[nextProjectile].Shoot(position + new Vector3(0, 15, 0), rotation);

                            new Particle(Game1.gameManager.gunshot_01, position + new Vector3((float)(Math.Sin(rotation) * 10), 15, (float)(Math.Cos(rotation) * 10)),
                                         new Vector3(0, .2f, 0), Vector3.Zero, Vector3.Zero, true, 1, 6);
                            Particle.Particles[Particle.Particles.Count - 1].Scale = new Vector3(1.1f);
                            Game1.soundBank.PlayCue("Rocket");
                            break;
                        // Same single rocket as the Sheriff, without the launch sound; Undertaker
                        // kills give no Guns reward in Update.
                        case UnitType.Undertaker:
                            nextProjectile++;
                            if (nextProjectile == rockets.Count)
                                nextProjectile = 0;
                            rockets[nextProjectile].Shoot(position + new Vector3(0, 15, 0), rotation);

                            new Particle(Game1.gameManager.gunshot_01, position + new Vector3((float)(Math.Sin(rotation) * 10), 15, (float)(Math.Cos(rotation) * 10)),
                                         new Vector3(0, .2f, 0), Vector3.Zero, Vector3.Zero, true, 1, 6);
                            Particle.Particles[Particle.Particles.Count - 1].Scale = new Vector3(1.1f);
                            break;
                        // Reaching the goal ends the Caravan: it is deactivated, pays its cargo of
                        // 5 to its own player, and has its hitpoints zeroed so Update plays its
                        // death sequence.
                        case UnitType.Caravan:
                            active = false;
                            if (caravanType == CardType.Gold)
                            {
                                new Particle(Game1.gameManager.caravanGold, position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0),
                                                                                                Vector3.Zero, true, 1, 70, true);
                                player.Gold += 5;
                            }
                            else if (caravanType == CardType.Guns)
                            {
                                new Particle(Game1.gameManager.caravanGuns, position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0),
                                                                                                Vector3.Zero, true, 1, 70, true);
                                player.Guns += 5;
                            }
                            else
                            {
                                new Particle(Game1.gameManager.caravanIcons, position + new Vector3(0, 30, 0), Vector3.Zero, new Vector3(0, .005f, 0),
                                                                                              Vector3.Zero, true, 1, 70, true);
                                player.Icons += 5;
                            }
                            hitpoints = 0;

                            Game1.soundBank.PlayCue("Rocket");
                            break;
                        // The Chief works like the Banker but rewards 1 Icons, shown slightly
                        // higher above the unit.
                        case UnitType.Chief:
                            if (targetIndex == -2 && player.EnemyPlayerIndex != -2)
                            {
                                Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints -= damage;
                                new Player.RecieveDamage(Game1.gameManager.players[player.EnemyPlayerIndex], Color.Red);
                                
                                if (Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints <= 0)
                                {
                                    new Particle(Game1.gameManager.chiefIcons, position + new Vector3(0, 35, 0), Vector3.Zero, new Vector3(0, .005f, 0),
                                                                                                    Vector3.Zero, true, 1, 70, true);
                                    player.Icons += 1;
                                }
                            }
                            else if (targetIndex == -2 && player.EnemyPlayerIndex == -2)
                            {
                                targetPlayer.Hitpoints -= damage;
                                new Player.RecieveDamage(targetPlayer, Color.Red);
                            }
                            else
                            {
                                player.Map.Units[targetIndex].Hitpoints -= damage;

                                if (player.Map.Units[targetIndex].Type == UnitType.Cannon)
                                    new Cannon.RecieveDamage((Cannon)player.Map.Units[targetIndex], Color.Red);
                                else if (player.Map.Units[targetIndex].Type == UnitType.Watchtower)
                                    new Watchtower.RecieveDamage((Watchtower)player.Map.Units[targetIndex], Color.Red);
                                else
                                    new Robot.RecieveDamage((Robot)player.Map.Units[targetIndex], Color.Red);

                                if (player.Map.Units[targetIndex].Hitpoints <= 0 && player.EnemyPlayerIndex != -2)
                                {
                                    new Particle(Game1.gameManager.chiefIcons, position + new Vector3(0, 35, 0), Vector3.Zero, new Vector3(0, .005f, 0),
                                                                                                    Vector3.Zero, true, 1, 70, true);
                                    player.Icons += 1;
                                }
                            }

                            Game1.soundBank.PlayCue("Knife");
                            break;
                    }
                }
            }
            else
            {
                // The target died or became invalid, so the unit idles and LookForTarget picks
                // again.
                currentAnimation = Animations.Idle;
                targetIndex = -1;
            }

            base.AttackTarget();
        }

        /// <summary>
        /// Converts both world positions to grid cells by dividing by the cell size and truncating.
        /// For example, with an 800-wide map and 40 columns, X = 125 gives 125/20 = 6.25, which is
        /// cell 6.
        /// </summary>
        void SetDestination(Vector3 destination)
        {
            PathFinding(new Point((int)(destination.X / (player.Map.MapSize.X / (float)player.Map.GridSize.X)),
                            (int)(destination.Z / (player.Map.MapSize.Y / (float)player.Map.GridSize.Y))),
                      player.Map.GridSize, player.Map.Grid,
                      new Point((int)(position.X / (player.Map.MapSize.X / (float)player.Map.GridSize.X)),
                      (int)(position.Z / (player.Map.MapSize.Y / (float)player.Map.GridSize.Y))));
        }

        /// <summary>
        /// An A* search over an 8-connected grid, with step costs of 10 for straight moves and 14
        /// for diagonals. The open list is scanned linearly for the lowest F. G, F and Parent are
        /// stored on the shared Node objects, so two searches must not run at once. On success the
        /// path is stored in pathParents; otherwise no path is set.
        /// </summary>
        void PathFinding(Point target, Point gridSize, Node[,] grid, Point start)
        {
            pathParents.Clear();
            parentIndex = -1;

            // A start or target outside the grid leaves the unit with no path, and its existing
            // destination stays unchanged.
            if (start.X < 0 || start.Y < 0 || start.X >= gridSize.X || start.Y >= gridSize.Y ||
                target.X < 0 || target.Y < 0 || target.X >= gridSize.X || target.Y >= gridSize.Y)
                return;

            //The grid is shared by every unit: clear the parents of the last search
            foreach (Node node in grid)
                node.Parent = null;

            Node startNode = grid[start.X, start.Y];
            Node targetNode = grid[target.X, target.Y];
            List<Node> open = new List<Node>();
            List<Node> closed = new List<Node>();

            // The start node's cost is reset because stale G values from earlier searches remain
            // on the shared nodes.
            startNode.G = 0;
            startNode.CalculateH(target);
            startNode.CalculateF();
            open.Add(startNode);

            while (open.Count > 0)
            {
                // Picks the open node with the lowest F; ties keep the earliest one in the list.
                Node current = open[0];
                foreach (Node node in open)
                    if (node.F < current.F)
                        current = node;

                // GetParents returns the target first and the start last, so parentIndex starts at
                // the start cell and Update counts down from there. If start and target are the
                // same cell, the list is empty and parentIndex becomes -1.
                if (current == targetNode)
                {
                    pathParents = GetParents(targetNode);
                    parentIndex = pathParents.Count - 1;
                    return;
                }

                // A node moved to closed is never revisited, so the start node never receives a
                // Parent.
                open.Remove(current);
                closed.Add(current);

                // Visits the 3x3 block around the current cell; the current cell itself is skipped
                // because it is already closed.
                for (int x = current.Position.X - 1; x <= current.Position.X + 1; x++)
                {
                    for (int y = current.Position.Y - 1; y <= current.Position.Y + 1; y++)
                    {
                        if (x < 0 || y < 0 || x >= gridSize.X || y >= gridSize.Y)
                            continue;

                        Node neighbour = grid[x, y];
                        // If the target cell is not Walkable it is never opened, so the loop
                        // empties the open list without finding a path.
                        if (!neighbour.Walkable || closed.Contains(neighbour))
                            continue;

                        // Tentative cost through the current node. For example, from a node with G
                        // 10, a diagonal neighbour costs 10 + 14 = 24.
                        int g = current.G + CalculateG(current, neighbour);
                        // A new neighbour is always opened and scored. An already open one is
                        // re-parented only when this route is strictly cheaper.
                        if (!open.Contains(neighbour))
                            open.Add(neighbour);
                        else if (g >= neighbour.G)
                            continue;

                        neighbour.Parent = current;
                        neighbour.G = g;
                        neighbour.CalculateH(target);
                        neighbour.CalculateF();
                    }
                }
            }
        }

        /// <summary>
        /// Static, so one value is shared by all Robot instances.
        /// </summary>
        public static int currentPathfindingRobot = 0;
        /// <summary>
        /// Recomputes the path toward the current target only while the target is outside
        /// attackDistance, using the same branches as GoToTarget. Each call runs a full A* search.
        /// </summary>
        public override void UpdatePathFinding()
        {
            if (targetIndex != -1)
            {
                if (targetIndex == -2 && player.EnemyPlayerIndex != -2 && Game1.gameManager.players[player.EnemyPlayerIndex].Hitpoints > 0)
                {
                    if (Vector3.Distance(position, Game1.gameManager.players[player.EnemyPlayerIndex].Position) > attackDistance)
                        SetDestination(Game1.gameManager.players[player.EnemyPlayerIndex].Position);
                }
                else if (targetIndex != -2 && unitType != UnitType.Caravan && player.Map.Units[targetIndex].Hitpoints > 0)
                {
                    if (Vector3.Distance(position, player.Map.Units[targetIndex].Position) > attackDistance)
                        SetDestination(player.Map.Units[targetIndex].Position);
                }
                else if (unitType == UnitType.Caravan)
                {
                    // Uses the same two delivery points as GoToTarget for the Caravan's side.
                    if (player.EnemyPlayerIndex == 0 && Vector3.Distance(position, new Vector3(10, 0, player.Map.MapSize.Y / 3)) > attackDistance)
                        SetDestination(new Vector3(10, 0, player.Map.MapSize.Y / 3));
                    else if (player.EnemyPlayerIndex == 1 && Vector3.Distance(position, new Vector3(player.Map.MapSize.X - 10, 0, player.Map.MapSize.Y - player.Map.MapSize.Y / 3)) > attackDistance)
                        SetDestination(new Vector3(player.Map.MapSize.X - 10, 0, player.Map.MapSize.Y - player.Map.MapSize.Y / 3));
                }
                else if (targetIndex == -2 && player.EnemyPlayerIndex == -2 && targetPlayer.Hitpoints > 0)
                {
                    if (Vector3.Distance(position, targetPlayer.Position) > attackDistance)
                        SetDestination(targetPlayer.Position);
                }
            }
        }

        /// <summary>
        /// First checks whether any valid opposing unit exists, then draws random indices until one
        /// passes. The loop condition is the exact negation of the existence test; if the two ever
        /// differ, the loop could run forever. When no candidate exists, targetIndex is left
        /// unchanged.
        /// </summary>
        void ChooseRandomTarget()
        {
            // With an empty unit list, Next(0) returns 0, but the list is never indexed because
            // existsEnemies stays false.
            int i = Game1.random.Next(player.Map.Units.Count);
            bool existsEnemies = false;
            foreach (Unit u in player.Map.Units)
            {
                // In Battle, side 1 ignores units left of the map's middle (X < MapSize.X/2) and
                // side 0 ignores units right of it. With an 800-wide map, side 0 only picks units
                // at X up to 400.
                if (!existsEnemies && u.Active &&
                    u.Player.EnemyPlayerIndex != player.EnemyPlayerIndex && u.Hitpoints > 0 && u.Type != UnitType.MineShaft &&
                    (Game1.gameType.battleType != BattleType.PlayersCoop || u.Player.EnemyPlayerIndex == -2 || player.EnemyPlayerIndex == -2) &&
                    !((Game1.gameType.type == Cowbots.Type.Battle) &&
                    ((player.EnemyPlayerIndex == 1 && u.Position.X < player.Map.MapSize.X / 2) ||
                    (player.EnemyPlayerIndex == 0 && u.Position.X > player.Map.MapSize.X / 2))))
                    existsEnemies = true;
            }
            if (existsEnemies)
            {
                while (player.Map.Units[i].Player.EnemyPlayerIndex == player.EnemyPlayerIndex || player.Map.Units[i].Hitpoints <= 0 || !player.Map.Units[i].Active || player.Map.Units[i].Type == UnitType.MineShaft ||
                       (Game1.gameType.battleType == BattleType.PlayersCoop && player.Map.Units[i].Player.EnemyPlayerIndex != -2 && player.EnemyPlayerIndex != -2) ||
                       ((Game1.gameType.type == Cowbots.Type.Battle) &&
                       ((player.EnemyPlayerIndex == 1 && player.Map.Units[i].Position.X < player.Map.MapSize.X / 2) ||
                       (player.EnemyPlayerIndex == 0 && player.Map.Units[i].Position.X > player.Map.MapSize.X / 2))))
                {
                    i = Game1.random.Next(player.Map.Units.Count);
                }
                targetIndex = i;
            }
        }

        /// <summary>
        /// Returns the chain of nodes from node through its Parent links, node first; a node
        /// without a Parent yields an empty list.
        /// </summary>
        List<Node> GetParents(Node node)
        {
            List<Node> parents = new List<Node>();

            GetParents(node, ref parents);
            return parents;
        }

        /// <summary>
        /// Recurses once per link, so the depth equals the path length. The Contains checks keep
        /// each node only once, since every node after the first was already added as the previous
        /// node's Parent.
        /// </summary>
        void GetParents(Node node, ref List<Node> parents)
        {
            if (node.Parent != null)
            {
                if (!parents.Contains(node))
                    parents.Add(node);
                if (!parents.Contains(node.Parent))
                    parents.Add(node.Parent);
                GetParents(node.Parent, ref parents);
            }
        }

        /// <summary>
        /// Adjacency is not checked; callers pass neighbouring cells. For example, (4,4) to (5,4)
        /// costs 10, while (4,4) to (5,5) costs 14.
        /// </summary>
        int CalculateG(Node node1, Node node2)
        {
            //Если узел node2 находтся точно сверху, снизу, слева или справа,
            //то для него G будет на 10 больше. На 14 - если узел находится по диагонали
            if ((node1.Position.X == node2.Position.X) || (node1.Position.Y == node2.Position.Y))
                return 10;
            return 14;
        }
        /// <summary>
        /// Sums the step costs along the node's Parent chain, returning -1 for a node without a
        /// Parent. For example, one straight step then one diagonal step totals 10 + 14 = 24.
        /// </summary>
        int CalculateG(Node node)
        {
            if (node.Parent != null)
            {
                List<Node> parents = GetParents(node);
                int g = 0;
                for (int i = 0; i < parents.Count - 1; i++)
                    g += CalculateG(parents[i], parents[i + 1]);
                return g;
            }
            return -1;
        }

        /// <summary>
        /// An Action, constructed with 3, that tints every model of one robot with the given color
        /// until Delete restores it. The saved colors are static, so they are shared by every
        /// robot.
        /// </summary>
        internal class RecieveDamage : Action
        {
            Robot unit;
            static Vector4 lightColor;
            static Vector4 ambientLightColor;

            public RecieveDamage(Robot unit, Color color)
                : base(3)
            {
                this.unit = unit;
                // A zero-length lightColor means nothing has been saved yet. The first robot ever
                // damaged supplies the colors that Delete restores on all robots.
                if (lightColor.Length() == 0)
                {
                    lightColor = unit.animations[0].LightColor;
                    ambientLightColor = unit.animations[0].AmbientLightColor;
                }
                // Light and ambient are both set to the flash color on all four models, so the
                // tint shows whichever animation is current.
                foreach (AnimationModel animation in unit.animations)
                {
                    animation.LightColor = color.ToVector4();
                    animation.AmbientLightColor = color.ToVector4();
                }
            }
            /// <summary>
            /// Puts the saved colors back on all four models before the base Action is deleted.
            /// </summary>
            public override void Delete()
            {
                foreach (AnimationModel animation in unit.animations)
                {
                    animation.LightColor = lightColor;
                    animation.AmbientLightColor = ambientLightColor;
                }
                base.Delete();
            }
        }
    }
}

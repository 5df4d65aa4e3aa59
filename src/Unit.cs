/*
 * Base class for game units, holding position, hitpoints, owner and attack data, plus three
 * particles shown over each unit: a circle, a hitpoints bar and the bar's background. The
 * constructor picks circle and bar models by the owner's EnemyPlayerIndex and hides all three;
 * Update places them over the unit, sizes the bar by remaining hitpoints, shows or hides them by
 * the active flag and then calls ApplyRules. A caravan gives the enemy player 5 of its cargo
 * resource when its hitpoints drop to zero. The remaining virtual methods are empty hooks for
 * subclasses.
 */
#region using statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace Cowbots
{
    abstract class Unit
    {
        protected Vector3 position;

        /// <summary>
        /// Null when the owner's EnemyPlayerIndex is neither One nor Two; every use below checks
        /// for that.
        /// </summary>
        protected Particle circle;
        private Particle hitpointsBar;
        private Particle hitpointsBackBar;

        protected int hitpoints;
        protected int maxHitpoints;
        protected float randomCircleHeight;
        protected Player player;
        protected float rotation;

        /// <summary>
        /// Starts at 23; the bar's vertical offset in Update is worked out relative to that value.
        /// </summary>
        protected float hitpointsBarHeight;

        protected UnitType unitType;

        protected bool active;

        protected Player targetPlayer;
        protected int deathAnimationLastFrame;

        protected float scale;

        protected int targetIndex;

        protected int attackIterations;
        protected int minAttackIterations;
        protected int damage;
        protected int attackDistance;

        /// <summary>
        /// Read only for caravans, to choose which resource the enemy receives when the caravan is
        /// destroyed.
        /// </summary>
        protected CardType caravanType;


        public Vector3 Position
        {
            get { return position; }
        }

        public int Hitpoints
        {
            get { return hitpoints; }
            set 
            {
                // The old value is tested before it is overwritten, so the reward comes only on
                // the set that crosses from positive to zero or below. Example: a gold caravan set
                // from 3 to -2 credits the enemy 5 gold; a later set from -2 to -5 credits
                // nothing.
                if (unitType == UnitType.Caravan && hitpoints > 0 && value <= 0)
                {
                    if (caravanType == CardType.Gold)
                    {
                        Game1.gameManager.players[player.EnemyPlayerIndex].Gold += 5;
                        // A particle showing the reward is spawned 30 units above the caravan.
                        new Particle(Game1.gameManager.caravanGold, position + new Vector3(0, 30, 0),
                            Vector3.Zero,
                            new Vector3(0, 0.005f, 0), Vector3.Zero,
                            true, 1, 70, true);
                    }
                    else if (caravanType == CardType.Guns)
                    {
                        Game1.gameManager.players[player.EnemyPlayerIndex].Guns += 5;
                        new Particle(Game1.gameManager.caravanGuns, position + new Vector3(0, 30, 0),
                            Vector3.Zero,
                            new Vector3(0, 0.005f, 0), Vector3.Zero,
                            true, 1, 70, true);
                    }
                    else
                    {
                        // Any type other than Gold or Guns is paid out as Icons.
                        Game1.gameManager.players[player.EnemyPlayerIndex].Icons += 5;
                        new Particle(Game1.gameManager.caravanIcons, position + new Vector3(0, 30, 0),
                            Vector3.Zero,
                            new Vector3(0, 0.005f, 0), Vector3.Zero,
                            true, 1, 70, true);
                    }
                }

                hitpoints = value; 
            }
        }

        public UnitType Type
        {
            get { return unitType; }
        }
        public Player Player
        {
            get { return player; }
        }
        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
            }
        }
        public Particle Circle
        {
            get { return circle; }
        }
        public Particle HitpointsBar
        {
            get { return hitpointsBar; }
        }
        public Particle HitpointsBackBar
        {
            get { return hitpointsBackBar; }
        }
        public int MaxHitpoints
        {
            get { return maxHitpoints; }
            set { maxHitpoints = value; }
        }
        internal CardType CaravanType
        {
            get { return caravanType; }
        }

        public Unit(Player player, UnitType unitType)
        {
            this.unitType = unitType;

            this.position = Vector3.Zero;
            this.player = player;

            // The circle colour follows the enemy's index, not the owner's; any other index leaves
            // circle null.
            if ((PlayerIndex)player.EnemyPlayerIndex == PlayerIndex.One)
                this.circle = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Circle_Red"),
                    Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, false, 1, -1);
            else if ((PlayerIndex)player.EnemyPlayerIndex == PlayerIndex.Two)
                this.circle = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Circle_Blue"),
                    Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, false, 1, -1);

            switch ((PlayerIndex)player.EnemyPlayerIndex)
            {
                case PlayerIndex.One:
                    this.hitpointsBar = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Hitpoints_Red"),
                        Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 1, -1);
                    break;
                case PlayerIndex.Two:
                    this.hitpointsBar = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Hitpoints_Blue"),
                        Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 1, -1);
                    break;
                // A white bar is used for the index -2, cast into PlayerIndex.
                case (PlayerIndex)(-2):
                    this.hitpointsBar = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Hitpoints_White"),
                        Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 1, -1);
                    break;
            }

            this.hitpointsBackBar = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/HitpointsBar"),
                Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 1, -1);

            // NextDouble is in [0, 1), so this lies in [0.5, 0.75) and usually differs from unit
            // to unit.
            this.randomCircleHeight = (float)(Game1.random.NextDouble() / 4) + 0.5f;

            this.hitpointsBarHeight = 23;

            // All three particles start hidden until Update sees the unit active.
            hitpointsBackBar.Alpha = 0;
            if(circle != null)
                circle.Alpha = 0;
            hitpointsBar.Alpha = 0;

            attackIterations = 0;
        }
        public virtual void Update(GameTime gameTime)
        {
            if (circle != null)
                this.circle.Position = position + new Vector3(0, randomCircleHeight, 0);

            hitpointsBackBar.Position = position + new Vector3(0, hitpointsBarHeight, 0);

            // For non-watchtowers the bar drifts against its back bar as hitpointsBarHeight
            // changes: at 23 it sits 0.5 above, at 28 level with it, at 33 at 32.5, 0.5 below.
            // Watchtowers use a fixed 0.2 above.
            if(unitType != UnitType.Watchtower)
                hitpointsBar.Position = position + new Vector3(-4.6f, hitpointsBarHeight + (0.5f - (hitpointsBarHeight - 23) / 10) , 0.1f);
            else
                hitpointsBar.Position = position + new Vector3(-4.6f, hitpointsBarHeight + 0.2f, 0.05f);

            // The bar narrows with health: 30 of 120 hitpoints gives an x scale of 0.25; at zero
            // or below it is hidden just after.
            hitpointsBar.Scale = new Vector3((float)hitpoints / (float)maxHitpoints, 1, 1);

            if (hitpoints <= 0)
                hitpointsBar.Alpha = 0;
            else
                hitpointsBar.Alpha = 1;

            // Runs after the hitpoints test, so an inactive unit hides the bar whatever its
            // health, while an active one hides it only at zero hitpoints or below.
            if (active)
            {
                hitpointsBackBar.Alpha = 1;

                if (circle != null)
                    circle.Alpha = 1;
            }
            else
            {
                hitpointsBackBar.Alpha = 0;
                if (circle != null)
                    circle.Alpha = 0;
                hitpointsBar.Alpha = 0;
            }

            // Called last so subclass rules run after this call's particle placement.
            ApplyRules();
        }
        /// <summary>
        /// These empty virtual methods are hooks; on a unit that does not override them, calling
        /// them does nothing.
        /// </summary>
        public virtual void Draw()
        {
        }
        protected virtual void ApplyRules()
        {
        }
        protected virtual void LookForTarget()
        {
        }
        protected virtual void AttackTarget()
        {
        }
        public virtual void Spawn()
        {
        }
        public virtual void SetIdle()
        {
        }
        public virtual void UpdatePathFinding()
        {
        }
        public virtual void SpawnMineShaft(Unit mineShaft)
        {
        }
    }
}

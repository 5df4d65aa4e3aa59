/*
 * Models one combatant, human or CPU, through both the card phase and the real-time fight. It
 * holds resource counts and a hand of cards, moves and aims a two-part animated body, and fires
 * pooled bullets and rockets whose hits it applies to the opposing player, map units and
 * obstacles. Update runs once per frame; only while the game manager reports turn -1 and a round
 * above zero does it read the gamepad or run the CPU target logic, then move and resolve
 * collisions, while projectiles and death handling run every frame. Draw renders the body, target
 * circle, hitpoint bars and laid railroad track from the state Update left. Players reach each
 * other through Game1.gameManager.players indexed by enemyPlayerIndex, and they share the map's
 * unit and obstacle lists.
 */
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
    /// Use the int-index constructor for a gamepad player and the GameDifficulty constructor for a
    /// CPU. Both load every model through Game1.gameManager.content and read Game1.gameType, so the
    /// content manager, the map and the game type must be ready before either runs.
    /// </summary>
    class Player
    {
        #region Fields
        /// <summary>
        /// Current resources tested by ChooseCard: a card's CardType picks which of the three its
        /// Cost is compared against, and a card is affordable when that count is at least the Cost.
        /// </summary>
        private int gold, guns, icons;
        /// <summary>
        /// Per-round amounts that the constructors pick by game mode; this class only stores and
        /// exposes them.
        /// </summary>
        private int roundGold, roundGuns, roundIcons;
        private string name;
        private List<Card> cards;
        private GameDifficulty difficulty;
        private int playerIndex;
        private PlayerType playerType;
        /// <summary>
        /// Frames since the card cursor last moved; SelectCard increments it and compares it with
        /// Screen.CHANGE_SELECTION_TIME.
        /// </summary>
        private int gamePadIterations;
        /// <summary>
        /// For a CPU these are set by ChooseCard: hasPassed when nothing was affordable,
        /// hasChosenCard when a card was actually picked.
        /// </summary>
        private bool hasChosenCard, hasPassed;
        private int roundCards;
        /// <summary>
        /// Indexed by the TopAnimations and BottomAnimations values, so the order in which the
        /// constructors add clips must stay Idle, Attack or Walk, then Die.
        /// </summary>
        private List<AnimationModel> topAnimations, bottomAnimations;
        private Vector3 position;
        /// <summary>
        /// topRotation aims the upper body and every shot; bottomRotation is the heading that
        /// movement follows. Both are angles about the Y axis.
        /// </summary>
        private float topRotation, bottomRotation;
        /// <summary>
        /// Last frame's movement step, with the Z part stored in Y; ApplyCollisions reads only its
        /// signs to decide which obstacle sides to test.
        /// </summary>
        private Vector2 velocity;
        /// <summary>
        /// speed ramps toward maxSpeed (1.0) and is multiplied into the sin and cos of the heading
        /// each frame.
        /// </summary>
        private float maxSpeed, speed;
        private TopAnimations currentTopAnimation;
        private BottomAnimations currentBottomAnimation;
        private Map map;
        private WeaponType currentWeapon;
        /// <summary>
        /// Frames since the last shot. Update increments it every frame, and ShootWeapon fires only
        /// once it reaches the current weapon's cooldown, then sets it back to zero.
        /// </summary>
        private int weaponIterations;
        /// <summary>
        /// Weapon cooldowns in frames: a human's pistol waits 10 and a CPU's 12, while the shotgun
        /// waits 30 and the rocket 40 for both.
        /// </summary>
        private int pistolIterations, shotgunIterations, rocketIterations;
        private List<Projectile> bullets;
        /// <summary>
        /// Ring index into bullets. ShootWeapon advances it before using the slot, so the first
        /// shot uses slot 1 and the index wraps to 0 after the last slot.
        /// </summary>
        private int nextBullet;
        private List<Projectile> rockets;
        private int nextRocket;
        private int bulletDamage, rocketDamage;
        /// <summary>
        /// Plays two roles. It indexes Game1.gameManager.players for the opposing player, and it
        /// serves as the side tag compared against unit owners, where equal tags mean friendly. A
        /// value of -2 marks a side that is not drawn and whose units stay hittable in co-op.
        /// </summary>
        private int enemyPlayerIndex;
        private Particle circle;
        private Particle hitpointsBackBar, hitpointsBar;
        private int hitpoints, maxHitpoints;
        /// <summary>
        /// Random height in [0.5, 1.0) at which the target circle floats above the feet.
        /// </summary>
        private float randomCircleHeight;
        private List<TextureModel> railroad;
        /// <summary>
        /// Number of the eight railroad segments that Draw shows, counted from this side's starting
        /// end.
        /// </summary>
        private int railroadProgress;
        /// <summary>
        /// Per-player unit statistics, kept as public fields. Upgrade raises each of them by a
        /// fixed step.
        /// </summary>
        public int banditoHitpoints, banditoDamage, bankerHitpoints, bankerDamage, outlawHitpoints, outlawDamage, rangerHitpoints, rangerDamage, sheriffHitpoints, sheriffDamage, undertakerHitpoints, undertakerDamage, cannonHitpoints, cannonDamage, watchtowerHitpoints, watchtowerDamage, caravanHitpoints, chiefHitpoints, chiefDamage;
        /// <summary>
        /// instaKill multiplies both damages by 500 for the length of each Update; calumet halves
        /// the movement step and shows the smoke cloud.
        /// </summary>
        private bool instaKill, calumet;
        private Particle calumetCloud;
        /// <summary>
        /// targetIndex is -1 for no target, -2 for the enemy player, and otherwise an index into
        /// map.Units. targetIterations counts frames toward the next re-aim in GoToTarget.
        /// </summary>
        private int targetIndex, targetIterations;
        private List<UnitType> units;
        #endregion

        #region Properties
        public int Gold
        {
            get { return gold; }
            set { gold = value; }
        }
        public int Guns
        {
            get { return guns; }
            set { guns = value; }
        }
        public int Icons
        {
            get { return icons; }
            set { icons = value; }
        }
        public int RoundGold
        {
            get { return roundGold; }
            set { roundGold = value; }
        }
        public int RoundGuns
        {
            get { return roundGuns; }
            set { roundGuns = value; }
        }
        public int RoundIcons
        {
            get { return roundIcons; }
            set { roundIcons = value; }
        }
        public string Name
        {
            get { return name; }
        }
        /// <summary>
        /// Returns the live list rather than a copy, so callers that change it change what
        /// GiveCard, SelectCard and ChooseCard see.
        /// </summary>
        public List<Card> Cards
        {
            get { return cards; }
        }
        public int PlayerIndex
        {
            get { return playerIndex; }
        }
        public PlayerType PlayerType
        {
            get { return playerType; }
        }
        public bool HasChosenCard
        {
            get { return hasChosenCard; }
            set { hasChosenCard = value; }
        }
        public bool HasPassed
        {
            get { return hasPassed; }
            set { hasPassed = value; }
        }
        public int RoundCards
        {
            get { return roundCards; }
            set { roundCards = value; }
        }
        public Map Map
        {
            get { return map; }
            set { map = value; }
        }
        public int Hitpoints
        {
            get { return hitpoints; }
            set
            {
                // Raising hitpoints above the current value returns both body halves to Idle,
                // which is how a revived player leaves the Die clip; lowering them leaves the
                // animation alone. Hits resolved in this class write the hitpoints field directly,
                // so they never pass through this setter.
                if (hitpoints < value)
                {
                    currentTopAnimation = TopAnimations.Idle;
                    currentBottomAnimation = BottomAnimations.Idle;
                }

                hitpoints = value;
            }
        }
        public int MaxHitpoints
        {
            get { return maxHitpoints; }
            set { maxHitpoints = value; }
        }
        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }
        public float TopRotation
        {
            get { return topRotation; }
            set { topRotation = value; }
        }
        public float BottomRotation
        {
            get { return bottomRotation; }
            set { bottomRotation = value; }
        }
        public Particle Circle
        {
            get { return circle; }
            set { circle = value; }
        }
        public Particle HitpointsBackBar
        {
            get { return hitpointsBackBar; }
            set { hitpointsBackBar = value; }
        }
        public Particle HitpointsBar
        {
            get { return hitpointsBar; }
            set { hitpointsBar = value; }
        }
        public int EnemyPlayerIndex
        {
            get { return enemyPlayerIndex; }
            set { enemyPlayerIndex = value; }
        }
        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        public int RailroadProgress
        {
            get { return railroadProgress; }
            set { railroadProgress = value; }
        }
        public int BulletDamage
        {
            get { return bulletDamage; }
            set { bulletDamage = value; }
        }
        public int RocketDamage
        {
            get { return rocketDamage; }
            set { rocketDamage = value; }
        }
        public bool InstaKill
        {
            get { return instaKill; }
            set { instaKill = value; }
        }
        public bool Calumet
        {
            get { return calumet; }
            set { calumet = value; }
        }
        public GameDifficulty Difficulty
        {
            get { return difficulty; }
        }
        internal List<UnitType> Units
        {
            get { return units; }
            set { units = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Player.
        /// </summary>
        /// <param name="playerIndex">Player index</param>
        /// <param name="map">Game map</param>
        public Player(int playerIndex, Map map, int enemyPlayerIndex)
        {
            // The string "null" is a marker meaning no gamertag matched, and it is tested below. A
            // player built with enemyPlayerIndex -2 skips naming entirely and keeps this value.
            name = "null";

            // Determine name
            if (enemyPlayerIndex != -2)
            {
                if (Gamer.SignedInGamers.Count > 0)
                {
                    foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                    {
                        // A signed-in gamer is used only when its controller index equals
                        // playerIndex; if several match, the last one in the collection wins.
                        if ((int)gamer.PlayerIndex == playerIndex)
                            name = gamer.Gamertag;
                    }

                    if (name == "null")
                    {
                        // Solo survival and player-versus-CPU always name the human Player 1.
                        // Otherwise the name depends on how many players the game manager already
                        // holds, so the first Player constructed becomes Player 1 and the next one
                        // Player 2.
                        if ((Game1.gameType.type == Type.Survival && Game1.screenManager.secondPlayer == -1) ||
                            Game1.gameType.battleType == BattleType.PlayerVsCPU)
                            name = "Player 1";
                        else
                        {
                            if (Game1.gameManager.players.Count == 0)
                                name = "Player 1";
                            else
                                name = "Player 2";
                        }
                    }
                }
                else
                {
                    // Same naming rule as above, used when no gamer is signed in.
                    if ((Game1.gameType.type == Type.Survival && Game1.screenManager.secondPlayer == -1) ||
                            Game1.gameType.battleType == BattleType.PlayerVsCPU)
                        name = "Player 1";
                    else
                    {
                        if (Game1.gameManager.players.Count == 0)
                            name = "Player 1";
                        else
                            name = "Player 2";
                    }
                }
            } 

            // Determine cards
            cards = new List<Card>();
            // GiveCard reads cards, so the list must exist before the five starting cards are
            // drawn. In Railroad mode, once a Railroad card is in the hand, later draws lose their
            // extra Railroad chance.
            for (int i = 0; i < 5; i++)
                cards.Add(GiveCard());
            // Miscellaneous
            this.playerIndex = playerIndex;
            // Defaults first, then game-mode overrides in order. Railroad sets 20 of each resource
            // with no round income, and Battle gives 1000 of each plus 10 per round. Survival
            // gives 16 each plus 4 per round when solo, and 8 each plus 2 per round with two
            // players.
            this.gold = 12; this.guns = 16; this.icons = 16;
            this.roundGuns = 4; this.roundIcons = 4;
            if (Game1.gameType.type != Type.Railroad)
                this.roundGold = 4;
            else
            {
                this.roundGold = 0;
                this.roundGuns = 0;
                this.roundIcons = 0;
                this.guns = 20;
                this.icons = 20;
                this.gold = 20;
            }

            // Survival is tested after the Railroad branch and sets every value, so it wins
            // outright. A secondPlayer value of -1 is the solo case.
            if (Game1.gameType.type == Type.Survival)
            {
                if (Game1.screenManager.secondPlayer == -1)
                {
                    this.roundGold = 4;
                    this.roundGuns = 4;
                    this.roundIcons = 4;
                    this.gold = 16;
                    this.guns = 16;
                    this.icons = 16;
                }
                else
                {
                    this.roundGold = 2;
                    this.roundGuns = 2;
                    this.roundIcons = 2;
                    this.gold = 8;
                    this.guns = 8;
                    this.icons = 8;
                }
            }
            else if (Game1.gameType.type == Type.Battle)
            {
                this.roundGold = 10;
                this.roundGuns = 10;
                this.roundIcons = 10;
                this.gold = 1000;
                this.guns = 1000;
                this.icons = 1000;
            }


            this.playerType = PlayerType.Player;
            this.map = map;
            this.hasChosenCard = false;
            this.hasPassed = false;
            this.roundCards = 1;

            // Playing field
            position = Vector3.Zero;
            velocity = Vector2.Zero;
            topRotation = 0.0f; bottomRotation = 0.0f;
            this.maxSpeed = 1.0f; this.speed = 0.0f;

            // Animation models
            topAnimations = new List<AnimationModel>(); bottomAnimations = new List<AnimationModel>();
            // Every clip is started below, so changing currentTopAnimation or
            // currentBottomAnimation only switches which running clip Draw shows.
            currentTopAnimation = TopAnimations.Idle; currentBottomAnimation = BottomAnimations.Idle;

            // Top animations
            topAnimations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Player/Top_Idle"), Matrix.Identity, map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));
            topAnimations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Player/Top_Attack"), Matrix.Identity, map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));
            topAnimations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Player/Top_Die"), Matrix.Identity, map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));

            // Bottom animations
            bottomAnimations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Player/Bottom_Idle"), Matrix.Identity, map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));
            bottomAnimations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Player/Bottom_Walk"), Matrix.Identity, map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));
            bottomAnimations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Player/Bottom_Die"), Matrix.Identity, map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));

            foreach (AnimationModel animation in topAnimations)
                animation.Play();
            foreach (AnimationModel animation in bottomAnimations)
                animation.Play();
            
            // Weapon
            currentWeapon = WeaponType.Pistol;
            weaponIterations = 0;

            // Bullets
            bullets = new List<Projectile>();
            // Bullet pool sized by GameManager.MAX_PROJECTILES. Shots reuse its entries
            // round-robin instead of allocating. A human's bullets pass 3.5f where a CPU's pass
            // 3.0f.
            for (int i = 0; i < GameManager.MAX_PROJECTILES; i++)
                bullets.Add(new Projectile(Game1.gameManager.content.Load<Model>("Models/Particles/Projectiles/Bullet"), 3.5f, false));
            nextBullet = 0;

            // Pistol
            pistolIterations = 10;
            
            // Shotgun
            shotgunIterations = 30;

            // Rocket
            rocketIterations = 40;
            rockets = new List<Projectile>();
            // Only five rockets exist, so the sixth launch takes the first rocket's slot again.
            for (int i = 0; i < 5; i++)
                rockets.Add(new Projectile(Game1.gameManager.content.Load<Model>("Models/Particles/Projectiles/Rocket"), 3.0f, true));
            nextRocket = 0;

            bulletDamage = 3;
            rocketDamage = 10;

            // Other player
            this.enemyPlayerIndex = enemyPlayerIndex;

            // Target location
            if (enemyPlayerIndex == 0)
                circle = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Circle_Red"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, false, 1.0f, -1);
            else
                circle = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Circle_Blue"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, false, 1.0f, -1);

            // Hitpoints bar
            switch (enemyPlayerIndex)
            {
                // enemyPlayerIndex must be 0, 1 or -2 here, because only those values assign
                // hitpointsBar, which Update and Draw use every frame.
                case 0:
                    hitpointsBar = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Hitpoints_Red"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 1.0f, -1);
                    break;
                case 1:
                    hitpointsBar = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Hitpoints_Blue"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 1.0f, -1);
                    break;
                case -2:
                    hitpointsBar = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Hitpoints_White"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 1.0f, -1);
                    break;
            }
            hitpointsBackBar = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/HitpointsBar"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 1.0f, -1);

            // A -2 player is hidden by zero scale on its circle and bars; Draw also sets their
            // alphas to 0.
            if (enemyPlayerIndex == -2)
            {
                circle.Scale = Vector3.Zero;
                hitpointsBar.Scale = Vector3.Zero;
                hitpointsBackBar.Scale = Vector3.Zero;
            }
            else
                circle.Scale = new Vector3(1.1f);

            // Example: NextDouble returning 0.6 gives 0.6 / 2 + 0.5 = 0.8. The calumet cloud sits
            // 0.1 above this height.
            randomCircleHeight = (float)Game1.random.NextDouble() / 2.0f + 0.5f;

            // Hitpoints
            maxHitpoints = 150;
            // Both constructors start at 150 hitpoints; Upgrade raises only the maximum
            // afterwards.
            hitpoints = maxHitpoints;

            // Railroad
            if (Game1.gameType.type == Type.Railroad)
            {
                railroadProgress = 0;
                railroad = new List<TextureModel>();
                // Eight segments spaced an eighth of the map width apart, laid from opposite ends.
                // With MapSize.X of 800, side 1 gets X = -7, 93, …, 693 at Z 50, while the other
                // side gets X = 693, 593, …, -7 at MapSize.Y - 50. As a result, railroadProgress
                // reveals track from the left for side 1 and from the right for the other side.
                for (int i = 0; i < 8; i++)
                {
                    if (enemyPlayerIndex == 1)
                        railroad.Add(new TextureModel(Game1.gameManager.content.Load<Model>("Models/Environment/Railroad/Railroad"), Matrix.CreateTranslation(new Vector3(i * map.MapSize.X / 8 - 7, 0, 50)), map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));
                    else
                        railroad.Add(new TextureModel(Game1.gameManager.content.Load<Model>("Models/Environment/Railroad/Railroad"), Matrix.CreateTranslation(new Vector3(map.MapSize.X - (i + 1) * map.MapSize.X / 8 - 7, 0, map.MapSize.Y - 50)), map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));
                }
            }

            // Unit attributes
            banditoHitpoints = 50; banditoDamage = 2;
            // Base unit statistics before any Upgrade. The caravan has hitpoints but no damage
            // value.
            bankerHitpoints = 40; bankerDamage = 18;
            outlawHitpoints = 40; outlawDamage = 2;
            rangerHitpoints = 15; rangerDamage = 50;
            sheriffHitpoints = 70; sheriffDamage = 40;
            undertakerHitpoints = 110; undertakerDamage = 40;
            caravanHitpoints = 120;
            cannonHitpoints = 110; cannonDamage = 20;
            watchtowerHitpoints = 170; watchtowerDamage = 6;
            chiefHitpoints = 90; chiefDamage = 18;

            // Special abilities
            instaKill = false;
            calumet = false;
            // The cloud is created at alpha 0; Draw gives it a flicker only while calumet is set.
            calumetCloud = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Calumet"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, false, 0.0f, -1);

            // AI
            targetIndex = -1; targetIterations = 0;
            units = new List<UnitType>();
        }
        /// <summary>
        /// CPU player.
        /// </summary>
        /// <param name="difficulty">CPU difficulty</param>
        /// <param name="map">Game map</param>
        public Player(GameDifficulty difficulty, Map map, int enemyPlayerIndex)
        {
            // A CPU is named by the text of its difficulty value, so GameDifficulty.Hard gives
            // "Hard".
            name = difficulty.ToString();
            this.difficulty = difficulty;

            // Determine cards
            cards = new List<Card>();
            for (int i = 0; i < 5; i++)
                cards.Add(GiveCard());
            // Miscellaneous
            this.gold = 12; this.guns = 16; this.icons = 16;
            this.roundGuns = 4; this.roundIcons = 4;
            if (Game1.gameType.type != Type.Railroad)
                this.roundGold = 4;
            else
            {
                this.roundGold = 0;
                this.roundGuns = 0;
                this.roundIcons = 0;
                this.guns = 20;
                this.icons = 20;
                this.gold = 20;
            }

            if (Game1.gameType.type == Type.Survival)
            {
                if (Game1.screenManager.secondPlayer == -1)
                {
                    this.roundGold = 4;
                    this.roundGuns = 4;
                    this.roundIcons = 4;
                    this.gold = 16;
                    this.guns = 16;
                    this.icons = 16;
                }
                else
                {
                    this.roundGold = 2;
                    this.roundGuns = 2;
                    this.roundIcons = 2;
                    this.gold = 8;
                    this.guns = 8;
                    this.icons = 8;
                }
            }
            else if (Game1.gameType.type == Type.Battle)
            {
                this.roundGold = 10;
                this.roundGuns = 10;
                this.roundIcons = 10;
                this.gold = 1000;
                this.guns = 1000;
                this.icons = 1000;
            }

            // A CPU always reads playerIndex 0. Update uses it only for PlayerType.Player, where
            // it indexes gamepad states.
            this.playerType = PlayerType.CPU;
            this.map = map;
            this.hasChosenCard = false;
            this.hasPassed = false;
            this.playerIndex = 0;
            this.roundCards = 1;

            // Playing field
            position = Vector3.Zero;
            velocity = Vector2.Zero;
            topRotation = 0.0f; bottomRotation = 0.0f;
            this.maxSpeed = 1.0f; this.speed = 0.0f;

            // Animation models
            topAnimations = new List<AnimationModel>(); bottomAnimations = new List<AnimationModel>();
            currentTopAnimation = TopAnimations.Idle; currentBottomAnimation = BottomAnimations.Idle;

            // Top animations
            topAnimations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Player/Top_Idle"), Matrix.Identity, map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));
            topAnimations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Player/Top_Attack"), Matrix.Identity, map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));
            topAnimations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Player/Top_Die"), Matrix.Identity, map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));

            // Bottom animations
            bottomAnimations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Player/Bottom_Idle"), Matrix.Identity, map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));
            bottomAnimations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Player/Bottom_Walk"), Matrix.Identity, map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));
            bottomAnimations.Add(new AnimationModel(Game1.gameManager.content.Load<Model>("Models/Characters/Player/Bottom_Die"), Matrix.Identity, map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));

            foreach (AnimationModel animation in topAnimations)
                animation.Play();
            foreach (AnimationModel animation in bottomAnimations)
                animation.Play();

            // Weapon
            currentWeapon = WeaponType.Pistol;
            weaponIterations = 0;

            // Bullets
            bullets = new List<Projectile>();
            // A CPU passes 3.0f for bullets and 2.5f for rockets, against a human's 3.5f and 3.0f,
            // and its pistol cooldown below is 12 frames rather than 10.
            for (int i = 0; i < GameManager.MAX_PROJECTILES; i++)
                bullets.Add(new Projectile(Game1.gameManager.content.Load<Model>("Models/Particles/Projectiles/Bullet"), 3.0f, false));
            nextBullet = 0;

            // Pistol
            pistolIterations = 12;

            // Shotgun
            shotgunIterations = 30;

            // Rocket
            rocketIterations = 40;
            rockets = new List<Projectile>();
            for (int i = 0; i < 5; i++)
                rockets.Add(new Projectile(Game1.gameManager.content.Load<Model>("Models/Particles/Projectiles/Rocket"), 2.5f, true));
            nextRocket = 0;

            bulletDamage = 3;
            rocketDamage = 10;

            // Other player
            this.enemyPlayerIndex = enemyPlayerIndex;

            // Target location
            if (enemyPlayerIndex == 0)
                circle = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Circle_Red"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, false, 1.0f, -1);
            else
                circle = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Circle_Blue"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, false, 1.0f, -1);
            // Unlike the human constructor, this one never hides the circle or bars for -2, and it
            // sets hitpoints before building the bars.
            circle.Scale = new Vector3(1.1f);

            randomCircleHeight = (float)Game1.random.NextDouble() / 2.0f + 0.5f;

            // Hitpoints
            maxHitpoints = 150;
            hitpoints = maxHitpoints;

            // Hitpoints bar
            switch (enemyPlayerIndex)
            {
                case 0:
                    hitpointsBar = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Hitpoints_Red"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 1.0f, -1);
                    break;
                case 1:
                    hitpointsBar = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Hitpoints_Blue"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 1.0f, -1);
                    break;
                case -2:
                    hitpointsBar = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Hitpoints_White"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 1.0f, -1);
                    break;
            }
            hitpointsBackBar = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/HitpointsBar"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 1.0f, -1);

            // Railroad
            if (Game1.gameType.type == Type.Railroad)
            {
                railroadProgress = 0;
                railroad = new List<TextureModel>();
                for (int i = 0; i < 8; i++)
                {
                    if(enemyPlayerIndex == 1)
                        railroad.Add(new TextureModel(Game1.gameManager.content.Load<Model>("Models/Environment/Railroad/Railroad"), Matrix.CreateTranslation(new Vector3(i * map.MapSize.X / 8 - 7, 0, 50)), map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));
                    else
                        railroad.Add(new TextureModel(Game1.gameManager.content.Load<Model>("Models/Environment/Railroad/Railroad"), Matrix.CreateTranslation(new Vector3(map.MapSize.X - (i + 1) * map.MapSize.X / 8 - 7, 0, map.MapSize.Y - 50)), map.LightColor.ToVector4(), map.AmbientColor.ToVector4(), 0.0f, 16.0f));
                }
            }

            // Unit attributes
            banditoHitpoints = 50; banditoDamage = 2;
            bankerHitpoints = 40; bankerDamage = 18;
            outlawHitpoints = 40; outlawDamage = 2;
            rangerHitpoints = 15; rangerDamage = 50;
            sheriffHitpoints = 70; sheriffDamage = 40;
            undertakerHitpoints = 110; undertakerDamage = 40;
            caravanHitpoints = 120;
            cannonHitpoints = 110; cannonDamage = 20;
            watchtowerHitpoints = 170; watchtowerDamage = 6;
            chiefHitpoints = 90; chiefDamage = 18;

            // Special abilities
            instaKill = false;
            calumet = false;
            calumetCloud = new Particle(Game1.gameManager.content.Load<Model>("Models/Particles/Calumet"), Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero, false, 0.0f, -1);

            // AI
            targetIndex = -1; targetIterations = 0;

            units = new List<UnitType>();

            // Upgrade runs after every base value is set: once for Normal, twice for Hard.
            // hitpoints was already fixed at 150 above, so only the maximum rises. A Hard CPU
            // starts at 150 of 210, its bar shows about 0.71 of full width, bullet damage is 5 and
            // rocket damage is 14.
            if (difficulty == GameDifficulty.Normal)
                Upgrade();
            else if (difficulty == GameDifficulty.Hard)
            {
                for (int i = 0; i < 2; i++)
                    Upgrade();
            }
        }
        #endregion

        #region Methods
        public void Draw()
        {
            // The body and overlays show unless the player belongs to the hidden -2 side, or is
            // dying outside the real-time phase (currentPlayerTurn -1). During the fight a dying
            // player stays visible so its Die clip can play out.
            if ((Game1.gameManager.currentPlayerTurn == -1 ||
                currentTopAnimation != TopAnimations.Die) &&
                enemyPlayerIndex != -2)
            {
                topAnimations[(int)currentTopAnimation].Draw(Game1.camera.View, Game1.camera.Projection);
                bottomAnimations[(int)currentBottomAnimation].Draw(Game1.camera.View, Game1.camera.Projection);

                circle.Alpha = 1.0f;
                hitpointsBackBar.Alpha = 1.0f;
                // The bar is only re-shown while hitpoints remain; at zero, Update also keeps it
                // hidden.
                if (hitpoints > 0)
                    hitpointsBar.Alpha = 1.0f;

                // While calumet is set and the game is not paused, the cloud's alpha flickers in
                // [0.5, 0.625). While paused, the last alpha stays.
                if (calumet && Game1.gameManager.gameState != GameState.Paused)
                    calumetCloud.Alpha = (float)Game1.random.NextDouble() / 8.0f + 0.5f;
                else if (!calumet)
                    calumetCloud.Alpha = 0.0f;
            }
            else
            {
                circle.Alpha = 0.0f;
                hitpointsBackBar.Alpha = 0.0f;
                hitpointsBar.Alpha = 0.0f;
                calumetCloud.Alpha = 0.0f;
            }

            // railroad exists only in Railroad games. Only the first railroadProgress segments are
            // drawn, so progress must stay between 0 and 8.
            if (railroad != null)
            {
                for (int i = 0; i < railroadProgress; i++)
                    railroad[i].Draw(Game1.camera.View, Game1.camera.Projection);
            }
        }
        public void Update(GameTime gameTime)
        {
            // Damage is multiplied by 500 here and divided by 500 at the end of Update, so every
            // hit resolved in between, including HitRocket splash, uses the boosted value. With
            // integer math, 3 becomes 1500 and returns to 3. Any change to the damages between the
            // two points is divided by 500 as well.
            if (instaKill)
            {
                bulletDamage *= 500;
                rocketDamage *= 500;
            }

            // Configure animations
            foreach (AnimationModel animation in topAnimations)
            {
                // Every clip advances each frame, not only the visible one. ShootWeapon and the
                // death code therefore set CurrentKeyFrame to 0 whenever they switch a clip in.
                animation.Update(gameTime);
                // Each half rotates about Y by its own angle and then moves to the shared
                // position.
                animation.World = Matrix.CreateRotationY(topRotation) * Matrix.CreateTranslation(position);
            }
            foreach (AnimationModel animation in bottomAnimations)
            {
                animation.Update(gameTime);
                animation.World = Matrix.CreateRotationY(bottomRotation) * Matrix.CreateTranslation(position);
            }
            // The attack clip is cut back to Idle once it reaches keyframe 7, so each shot shows
            // only a short upper-body motion.
            if (topAnimations[(int)TopAnimations.Attack].CurrentKeyFrame == 7 &&
                currentTopAnimation == TopAnimations.Attack)
                currentTopAnimation = TopAnimations.Idle;

            // Counts in every phase, so a weapon whose cooldown has passed is ready as soon as the
            // fight resumes.
            weaponIterations++;

            // Configure CPU/player
            if (Game1.gameManager.currentPlayerTurn == -1 &&
                Game1.gameManager.currentRound > 0 &&
                currentTopAnimation != TopAnimations.Die)
            {
                // Choose player type
                if (playerType == PlayerType.Player)
                    HandleInput(Game1.gameManager.gamePadStates[playerIndex], Game1.gameManager.previousGamePadStates[playerIndex]);
                else
                {
                    // A CPU picks a target only while it holds none, then steers, aims and fires
                    // toward that target in the same frame.
                    LookForTarget();
                    GoToTarget();
                }

                // Move
                if (speed > 0)
                    currentBottomAnimation = BottomAnimations.Walk;
                else
                {
                    // A dying player's legs stay on Die; only a living player that is not moving
                    // drops to Idle.
                    if (currentBottomAnimation != BottomAnimations.Die)
                        currentBottomAnimation = BottomAnimations.Idle;
                }

                // Calumet halves speed only for this frame's displacement and restores it
                // afterwards, so acceleration in HandleInput and GoToTarget works on the full
                // value. For example, speed 1.0 moves 0.5 per frame.
                if (calumet)
                    speed /= 2.0f;

                // Heading 0 moves along +Z and a quarter turn moves along +X; bottomRotation π/2
                // gives sin 1 and cos 0, so only X grows.
                velocity.X = (float)Math.Sin(bottomRotation) * speed;
                velocity.Y = (float)Math.Cos(bottomRotation) * speed;
                position.Z += (float)Math.Cos(bottomRotation) * speed;
                position.X += (float)Math.Sin(bottomRotation) * speed;

                if (calumet)
                    speed *= 2.0f;

                // Check for collisions
                ApplyCollisions();
            }
            else
                targetIndex = -1;

            // Update bullets
            foreach (Projectile bullet in bullets)
            {
                // Only active pool entries are simulated. A hit clears Active, and every later
                // test also requires Active, so one projectile damages at most one direct target.
                if (bullet.Active)
                {
                    bullet.Update();

                    // Check for hits against other player
                    if (Game1.gameManager.players.Count == 2)
                    {
                        // A direct hit lands within 16 units of the enemy player's position. It
                        // never counts in co-op or against a player already on the Die clip.
                        if (Vector3.Distance(bullet.Position, Game1.gameManager.players[enemyPlayerIndex].position) <= 16.0f &&
                            Game1.gameType.battleType != BattleType.PlayersCoop &&
                            Game1.gameManager.players[enemyPlayerIndex].currentTopAnimation != TopAnimations.Die)
                        {
                            // The shooter's own hitpoints gate the damage: bullets still flying
                            // after the shooter dies are spent on contact and still trigger the
                            // red tint, but subtract nothing.
                            if (hitpoints > 0)
                                Game1.gameManager.players[enemyPlayerIndex].hitpoints -= bulletDamage;
                            // Constructing RecieveDamage is the whole effect; its constructor
                            // tints the victim's models red straight away.
                            new RecieveDamage(Game1.gameManager.players[enemyPlayerIndex], Color.Red);
                            bullet.Active = false;
                        }
                    }

                    // Check for hits against units
                    foreach (Unit unit in map.Units)
                    {
                        // A unit is hittable when it is active, alive and owned by a different
                        // side tag. In co-op, only units owned by the -2 side qualify.
                        if (bullet.Active && Vector3.Distance(bullet.Position, unit.Position) <= 16.0f &&
                            unit.Player.enemyPlayerIndex != enemyPlayerIndex &&
                            (unit.Player.enemyPlayerIndex == -2 || Game1.gameType.battleType != BattleType.PlayersCoop) &&
                            unit.Active && unit.Hitpoints > 0)
                        {
                            unit.Hitpoints -= bulletDamage;

                            // The unit's Type decides which damage flash runs. Any type not listed
                            // is cast to Robot, so a new unit type must be a Robot or get its own
                            // branch here and in HitRocket.
                            if (unit.Type == UnitType.Cannon)
                                new Cannon.RecieveDamage((Cannon)unit, Color.Red);
                            else if (unit.Type == UnitType.MineShaft)
                            {
                                new MineShaft.RecieveDamage((MineShaft)unit, new Color(130, 130, 130));
                                // A mine shaft gets the damage added straight back, so a hit only
                                // flashes it grey and never lowers its hitpoints.
                                unit.Hitpoints += bulletDamage;
                            }
                            else if (unit.Type == UnitType.Watchtower)
                                new Watchtower.RecieveDamage((Watchtower)unit, Color.Red);
                            else
                                new Robot.RecieveDamage((Robot)unit, Color.Red);
                            bullet.Active = false;

                            // In Railroad, a bullet that kills a ranger pays 5 of one resource
                            // chosen with equal odds, and a matching icon floats up 30 units above
                            // the shooter.
                            if (unit.Type == UnitType.Ranger && unit.Hitpoints <= 0 && Game1.gameType.type == Type.Railroad)
                            {
                                int choice = Game1.random.Next(3);
                                if (choice == 0)
                                {
                                    new Particle(Game1.gameManager.caravanGold, position + new Vector3(0.0f, 30.0f, 0), Vector3.Zero, new Vector3(0.0f, 0.005f, 0), Vector3.Zero, true, 1.0f, 70, true);
                                    gold += 5;
                                }
                                else if (choice == 1)
                                {
                                    new Particle(Game1.gameManager.caravanGuns, position + new Vector3(0.0f, 30.0f, 0), Vector3.Zero, new Vector3(0.0f, 0.005f, 0), Vector3.Zero, true, 1.0f, 70, true);
                                    guns += 5;
                                }
                                else
                                {
                                    new Particle(Game1.gameManager.caravanIcons, position + new Vector3(0.0f, 30.0f, 0), Vector3.Zero, new Vector3(0.0f, 0.005f, 0), Vector3.Zero, true, 1.0f, 70, true);
                                    icons += 5;
                                }
                            }
                        }
                    }

                    // Check for hits against obstacles
                    foreach (Obstacle obstacle in map.Obstacles)
                    {
                        // Buildings never stop a projectile. Fences are not tested by distance:
                        // any fence obstacle stops the shot while it is within 10 units of the
                        // map's centre line in X and inside the map's depth. On an 800-wide map
                        // that band is X from 390 to 410.
                        if ((bullet.Active && Vector3.Distance(bullet.Position, obstacle.Position) <= 16.0f &&
                            obstacle.Type != ObstacleType.Building &&
                            obstacle.Type != ObstacleType.Fence) ||
                            (obstacle.Type == ObstacleType.Fence &&
                            bullet.Active &&
                            Math.Abs(bullet.Position.X - map.MapSize.X / 2) <= 10 &&
                            bullet.Position.Z > 0 && bullet.Position.Z < map.MapSize.Y))
                        {
                            new Obstacle.RecieveDamage(obstacle);
                            bullet.Active = false;
                        }
                    }
                }
            }

            // Update rockets
            foreach (Projectile rocket in rockets)
            {
                if (rocket.Active)
                {
                    rocket.Update();

                    // Check for hits against other player
                    if (Game1.gameManager.players.Count == 2)
                    {
                        if (Vector3.Distance(rocket.Position, Game1.gameManager.players[enemyPlayerIndex].position) <= 16.0f &&
                            Game1.gameType.battleType != BattleType.PlayersCoop &&
                            Game1.gameManager.players[enemyPlayerIndex].currentTopAnimation != TopAnimations.Die)
                        {
                            if (hitpoints > 0)
                                Game1.gameManager.players[enemyPlayerIndex].hitpoints -= rocketDamage;
                            new RecieveDamage(Game1.gameManager.players[enemyPlayerIndex], Color.Red);
                            rocket.Active = false;

                            // Each rocket impact spawns an explosion. The code treats the last
                            // entry of Particle.Particles as the one just created, and sets its
                            // growth and random spin on that entry.
                            new Particle(Game1.gameManager.rocketExplosion, rocket.Position, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 0.9f, 8);
                            Particle.Particles[Particle.Particles.Count - 1].ScaleVelocity = new Vector3(0.1f);
                            Particle.Particles[Particle.Particles.Count - 1].RandomRotation = true;
                            Game1.soundBank.PlayCue("RocketExplosion");
                            // HitRocket adds splash around the impact point. A directly hit target
                            // still within 50 units takes the splash on top of the direct damage,
                            // as long as its hitpoint or animation check still passes.
                            HitRocket(rocket);
                        }
                    }

                    // Check for hits against units
                    foreach (Unit unit in map.Units)
                    {
                        if (rocket.Active && Vector3.Distance(rocket.Position, unit.Position) <= 16.0f &&
                            unit.Player.enemyPlayerIndex != enemyPlayerIndex &&
                            (unit.Player.enemyPlayerIndex == -2 || Game1.gameType.battleType != BattleType.PlayersCoop) &&
                            unit.Active && unit.Hitpoints > 0)
                        {
                            unit.Hitpoints -= rocketDamage;

                            if (unit.Type == UnitType.Cannon)
                                new Cannon.RecieveDamage((Cannon)unit, Color.Red);
                            else if (unit.Type == UnitType.MineShaft)
                            {
                                new MineShaft.RecieveDamage((MineShaft)unit, new Color(130, 130, 130));
                                unit.Hitpoints += rocketDamage;
                            }
                            else if (unit.Type == UnitType.Watchtower)
                                new Watchtower.RecieveDamage((Watchtower)unit, Color.Red);
                            else
                                new Robot.RecieveDamage((Robot)unit, Color.Red);
                            rocket.Active = false;

                            new Particle(Game1.gameManager.rocketExplosion, rocket.Position, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 0.9f, 8);
                            Particle.Particles[Particle.Particles.Count - 1].ScaleVelocity = new Vector3(0.1f);
                            Particle.Particles[Particle.Particles.Count - 1].RandomRotation = true;
                            Game1.soundBank.PlayCue("RocketExplosion");
                            HitRocket(rocket);

                            // Only the directly hit ranger is checked for the reward, and only
                            // after the splash; rangers killed by the splash alone pay nothing.
                            if (unit.Type == UnitType.Ranger && unit.Hitpoints <= 0 && Game1.gameType.type == Type.Railroad)
                            {
                                int choice = Game1.random.Next(3);
                                if (choice == 0)
                                {
                                    new Particle(Game1.gameManager.caravanGold, position + new Vector3(0.0f, 30.0f, 0), Vector3.Zero, new Vector3(0.0f, 0.005f, 0), Vector3.Zero, true, 1.0f, 70, true);
                                    gold += 5;
                                }
                                else if (choice == 1)
                                {
                                    new Particle(Game1.gameManager.caravanGuns, position + new Vector3(0.0f, 30.0f, 0), Vector3.Zero, new Vector3(0.0f, 0.005f, 0), Vector3.Zero, true, 1.0f, 70, true);
                                    guns += 5;
                                }
                                else
                                {
                                    new Particle(Game1.gameManager.caravanIcons, position + new Vector3(0.0f, 30.0f, 0), Vector3.Zero, new Vector3(0.0f, 0.005f, 0), Vector3.Zero, true, 1.0f, 70, true);
                                    icons += 5;
                                }
                            }
                        }
                    }

                    // Check for hits against obstacles
                    foreach (Obstacle obstacle in map.Obstacles)
                    {
                        // Same building and fence rules as for bullets; here the rocket also
                        // explodes and splashes.
                        if ((rocket.Active && Vector3.Distance(rocket.Position, obstacle.Position) <= 16.0f &&
                            obstacle.Type != ObstacleType.Building &&
                            obstacle.Type != ObstacleType.Fence) ||
                            (obstacle.Type == ObstacleType.Fence &&
                            rocket.Active &&
                            Math.Abs(rocket.Position.X - map.MapSize.X / 2) <= 10 &&
                            rocket.Position.Z > 0 && rocket.Position.Z < map.MapSize.Y))
                        {
                            new Obstacle.RecieveDamage(obstacle);
                            rocket.Active = false;

                            new Particle(Game1.gameManager.rocketExplosion, rocket.Position, Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 0.9f, 8);
                            Particle.Particles[Particle.Particles.Count - 1].ScaleVelocity = new Vector3(0.1f);
                            Particle.Particles[Particle.Particles.Count - 1].RandomRotation = true;
                            Game1.soundBank.PlayCue("RocketExplosion");
                            HitRocket(rocket);
                        }
                    }
                }
            }

            // Update particles
            circle.Position = position + new Vector3(0.0f, randomCircleHeight, 0.0f);
            // The overlays follow position each frame. The cloud sits just above the circle, the
            // bars sit 23 units up, and the coloured bar is shifted -4.6 in X and slightly forward
            // to lie on the back bar.
            calumetCloud.Position = position + new Vector3(0.0f, randomCircleHeight + 0.1f, 0.0f);
            hitpointsBackBar.Position = position + new Vector3(0.0f, 23.0f, 0.0f);
            hitpointsBar.Position = position + new Vector3(-4.6f, 23.05f, 0.1f);
            // Bar width is the hitpoint fraction, so 75 of 150 gives 0.5. Below zero the bar is
            // hidden instead.
            hitpointsBar.Scale = new Vector3((float)hitpoints / (float)maxHitpoints, 1.0f, 1.0f);

            // Update certain misc. things
            if (hitpoints <= 0)
                hitpointsBar.Alpha = 0.0f;
            else
            {
                hitpointsBar.Alpha = 1.0f;
                if (topAnimations[(int)TopAnimations.Die].Paused)
                {
                    topAnimations[(int)TopAnimations.Die].Pause();
                    bottomAnimations[(int)BottomAnimations.Die].Pause();
                }
            }

            // Entering death restarts both Die clips at keyframe 0. The Die test makes this happen
            // once per death.
            if (hitpoints <= 0 && currentTopAnimation != TopAnimations.Die)
            {
                currentTopAnimation = TopAnimations.Die;
                currentBottomAnimation = BottomAnimations.Die;
                topAnimations[(int)currentTopAnimation].CurrentKeyFrame = 0;
                bottomAnimations[(int)currentBottomAnimation].CurrentKeyFrame = 0;
            }
            // At keyframe 493 of the Die clip, in the real-time phase, both clips pause and an
            // explosion plays with one particle per model in gameManager.explosion, plus its
            // sound. The !Paused test keeps this from repeating on later frames.
            if (hitpoints <= 0 &&
                topAnimations[(int)currentTopAnimation].CurrentKeyFrame == 493 &&
                Game1.gameManager.currentPlayerTurn == -1 &&
                !topAnimations[(int)currentTopAnimation].Paused)
            {
                topAnimations[(int)currentTopAnimation].Pause();
                bottomAnimations[(int)currentBottomAnimation].Pause();
                List<Particle> particles = new List<Particle>();
                foreach (Model model in Game1.gameManager.explosion)
                    particles.Add(new Particle(model, position + new Vector3(0, 20.0f, 10.0f), Vector3.Zero, Vector3.Zero, Vector3.Zero, true, 0.8f, 100, true));
                new ParticleAnimation(particles, 8, Vector3.One);
                Game1.soundBank.PlayCue("Explosion");
            }

            if (instaKill)
            {
                bulletDamage /= 500;
                rocketDamage /= 500;
            }
        }
        /// <summary>
        /// Splash falls off with distance as rocketDamage × 5 / distance, truncated to int, for
        /// targets within 50 units. With rocketDamage 10, a unit 25 away loses 2, one 10 away loses
        /// 5 and one 60 away loses nothing. Targets are chosen by the same rules as direct hits.
        /// </summary>
        private void HitRocket(Projectile projectile)
        {
            foreach (Unit unit in map.Units)
            {
                if (Vector3.Distance(projectile.Position, unit.Position) <= 50.0f &&
                            unit.Player.enemyPlayerIndex != enemyPlayerIndex &&
                            (unit.Player.enemyPlayerIndex == -2 || Game1.gameType.battleType != BattleType.PlayersCoop) &&
                            unit.Active && unit.Hitpoints > 0)
                {
                    unit.Hitpoints -= (int)((rocketDamage * 5.0f) / Vector3.Distance(projectile.Position, unit.Position));

                    if (unit.Type == UnitType.Cannon)
                        new Cannon.RecieveDamage((Cannon)unit, Color.Red);
                    else if (unit.Type == UnitType.MineShaft)
                    {
                        new MineShaft.RecieveDamage((MineShaft)unit, new Color(130, 130, 130));
                        // Mine shafts get the same amount back, so splash only flashes them too.
                        unit.Hitpoints += (int)((rocketDamage * 5.0f) / Vector3.Distance(projectile.Position, unit.Position));
                    }
                    else if (unit.Type == UnitType.Watchtower)
                        new Watchtower.RecieveDamage((Watchtower)unit, Color.Red);
                    else
                        new Robot.RecieveDamage((Robot)unit, Color.Red);
                }
            }

            // The enemy player takes the same falloff. Unlike direct hits, this damage does not
            // depend on the shooter's own hitpoints.
            if (Game1.gameManager.players.Count == 2 &&
                        Vector3.Distance(projectile.Position, Game1.gameManager.players[enemyPlayerIndex].position) <= 50.0f &&
                        Game1.gameType.battleType != BattleType.PlayersCoop &&
                        Game1.gameManager.players[enemyPlayerIndex].currentTopAnimation != TopAnimations.Die)
            {
                Game1.gameManager.players[enemyPlayerIndex].hitpoints -= (int)((rocketDamage * 5.0f) / Vector3.Distance(projectile.Position, Game1.gameManager.players[enemyPlayerIndex].position));
                new RecieveDamage(Game1.gameManager.players[enemyPlayerIndex], Color.Red);
            } 
        }
        /// <summary>
        /// Returns a new card. In Railroad mode, while the hand holds no Railroad card, one draw in
        /// four is a Railroad card; every other draw copies the name of a uniformly random
        /// Card.Deck entry. It reads cards, so the list must already exist.
        /// </summary>
        public Card GiveCard()
        {
            // Determine if another railroad card is allowed
            bool allowRailroadCard = false;
            if (Game1.gameType.type == Type.Railroad)
            {
                foreach (Card heldCard in cards)
                {
                    if (heldCard.Name == "Railroad")
                        allowRailroadCard = true;
                }
            }

            Card card;
            if (!allowRailroadCard && Game1.gameType.type == Type.Railroad && Game1.random.Next(4) == 0)
                card = new Card("Railroad");
            else
                card = new Card(Card.Deck[Game1.random.Next(Card.Deck.Count)].Name);
            return card;
        }
        /// <summary>
        /// Moves the caller's cursor by one card per CHANGE_SELECTION_TIME frames of held input,
        /// wrapping both ways. With five cards, right from 4 gives 0 and left from 0 gives 4. Right
        /// is checked first, so holding both moves right.
        /// </summary>
        public void SelectCard(GamePadState gamePadState, ref int selectedCardIndex)
        {
            gamePadIterations++;

            // The thumbstick must pass 0.5 in either direction; the D-pad works the same way and
            // shares the counter.
            if ((gamePadState.ThumbSticks.Left.X >= 0.5f || gamePadState.DPad.Right == ButtonState.Pressed) &&
                    gamePadIterations >= Screen.CHANGE_SELECTION_TIME)
            {
                if (selectedCardIndex == cards.Count - 1)
                    selectedCardIndex = 0;
                else
                    selectedCardIndex += 1;
                gamePadIterations = 0;
                Game1.soundBank.PlayCue("SelectSound");
            }
            else if ((gamePadState.ThumbSticks.Left.X <= -0.5f || gamePadState.DPad.Left == ButtonState.Pressed) &&
                    gamePadIterations >= Screen.CHANGE_SELECTION_TIME)
            {
                if (selectedCardIndex == 0)
                    selectedCardIndex = cards.Count - 1;
                else
                    selectedCardIndex -= 1;
                gamePadIterations = 0;
                Game1.soundBank.PlayCue("SelectSound");
            }
        }
        /// <summary>
        /// CPU card choice, attempted on one call in 50. Every other call returns 2 without setting
        /// hasChosenCard or hasPassed, so callers must look at those flags rather than trust the
        /// index alone.
        /// </summary>
        public int ChooseCard()
        {
            bool cardTaken = false;
            int chosenCardIndex = -1;
            if (Game1.random.Next(50) == 0)
            {
                switch (difficulty)
                {
                    case GameDifficulty.Easy:
                        // Check if computer has any cards available
                        foreach (Card card in cards)
                        {
                            // Easy: a card counts as affordable when the resource named by its
                            // CardType covers its Cost. Cards of any other type never count.
                            if ((card.CardType == CardType.Gold && gold >= card.Cost) ||
                                (card.CardType == CardType.Guns && guns >= card.Cost) ||
                                (card.CardType == CardType.Icons && icons >= card.Cost))
                                cardTaken = true;
                        }
                        if (!cardTaken)
                        {
                            hasPassed = true;
                            Game1.soundBank.PlayCue("SelectCardSound");
                            // With nothing affordable, an Easy CPU passes and returns a random
                            // index.
                            return Game1.random.Next(cards.Count);
                        }
                        
                        // Choose card
                        cardTaken = false;
                        hasChosenCard = true;
                        Game1.soundBank.PlayCue("SelectCardSound");
                        chosenCardIndex = Game1.random.Next(cards.Count);
                        // Redraws random indexes until it lands on an affordable card; the check
                        // above guarantees one exists, so the loop ends.
                        while (!cardTaken)
                        {
                            if ((cards[chosenCardIndex].CardType == CardType.Gold && gold >= cards[chosenCardIndex].Cost) ||
                                (cards[chosenCardIndex].CardType == CardType.Guns && guns >= cards[chosenCardIndex].Cost) ||
                                (cards[chosenCardIndex].CardType == CardType.Icons && icons >= cards[chosenCardIndex].Cost))
                                cardTaken = true;
                            else
                                chosenCardIndex = Game1.random.Next(cards.Count);
                        }
                        return chosenCardIndex;
                    case GameDifficulty.Normal:
                    case GameDifficulty.Hard:
                        // Check if computer has any cards available

                        List<Card> availableCards = new List<Card>();
                        foreach (Card card in cards)
                        {
                            if ((card.CardType == CardType.Gold && gold >= card.Cost) ||
                                (card.CardType == CardType.Guns && guns >= card.Cost) ||
                                (card.CardType == CardType.Icons && icons >= card.Cost))
                                availableCards.Add(card);
                        }
                        // With nothing affordable, Normal and Hard still pass but return the
                        // cheapest card costing under 100 that is not Railroad, Gold, Guns, Icons,
                        // MineShaft or Jinx. For example, costs 8 and 5 pick the 5; on equal costs
                        // the earlier card wins.
                        if (availableCards.Count == 0)
                        {
                            // Include low cost units and abilities first
                            hasPassed = true;
                            Game1.soundBank.PlayCue("SelectCardSound");
                            int lowestCost = 100;
                            int cheapestCardIndex = -1;
                            for (int i = 0; i < cards.Count; i++)
                            {
                                if (cards[i].Cost < lowestCost &&
                                    cards[i].Name != "Railroad" &&
                                    cards[i].Name != "Gold" &&
                                    cards[i].Name != "Guns" &&
                                    cards[i].Name != "Icons" &&
                                    cards[i].Name != "MineShaft" &&
                                    cards[i].Name != "Jinx")
                                {
                                    lowestCost = cards[i].Cost;
                                    cheapestCardIndex = i;
                                }
                            }
                            if (cheapestCardIndex == -1)
                                return Game1.random.Next(cards.Count);
                            else
                                return cheapestCardIndex;
                        }

                        // Choose card
                        hasChosenCard = true;
                        Game1.soundBank.PlayCue("SelectCardSound");

                        // Include important units and abilities first
                        int index = -1;
                        // Priority cards come first: the last affordable Railroad, Gold, Guns,
                        // Icons, MineShaft or Jinx card in the list is taken.
                        for (int i = 0; i < availableCards.Count; i++)
                        {
                            if (availableCards[i].Name == "Railroad" ||
                                availableCards[i].Name == "Gold" ||
                                availableCards[i].Name == "Guns" ||
                                availableCards[i].Name == "Icons" ||
                                availableCards[i].Name == "MineShaft" ||
                                availableCards[i].Name == "Jinx")
                                index = i;
                        }
                        if (index != -1)
                        {
                            // The choice is mapped back to the hand by name, taking the last card
                            // of that name, which may be a different card with the same name.
                            for (int i = 0; i < cards.Count; i++)
                            {
                                if (cards[i].Name == availableCards[index].Name)
                                    chosenCardIndex = i;
                            }
                            return chosenCardIndex;
                        }

                        // Include random assortment next
                        index = Game1.random.Next(availableCards.Count);
                        for (int i = 0; i < cards.Count; i++)
                        {
                            if (cards[i].Name == availableCards[index].Name)
                                chosenCardIndex = i;
                        }
                        return chosenCardIndex;
                }
            }

            return 2;
        }
        /// <summary>
        /// Past a 0.2 dead zone, the left stick adds its length / 100 to speed each frame while
        /// below maxSpeed and sets the heading. A full push from rest takes about 100 frames and
        /// can overshoot by less than 0.01. With the stick released, speed decays 3% per frame,
        /// halving in about 23 frames.
        /// </summary>
        private void HandleInput(GamePadState gamePadState, GamePadState previousGamePadState)
        {
            // Rotate player (movement direction)
            if (gamePadState.ThumbSticks.Left.Length() > 0.2f)
            {
                if (speed < maxSpeed)
                        speed += gamePadState.ThumbSticks.Left.Length() / 100.0f;

                // GetAngle's result is offset by a quarter turn to line up with the sin/cos
                // heading convention Update moves by.
                bottomRotation = Game1.GetAngle(Vector2.Zero, gamePadState.ThumbSticks.Left) + (float)Math.PI / 2.0f;
            }
            else
                speed *= 0.97f;

            // Rotate player (angle)
            if (gamePadState.ThumbSticks.Right.Length() > 0.2f)
                topRotation = Game1.GetAngle(Vector2.Zero, gamePadState.ThumbSticks.Right) + (float)Math.PI / 2.0f;

            // Shoot weapons
            if (gamePadState.Triggers.Right >= 0.1f)
                ShootWeapon();
            // The right trigger fires every frame it is held, and ShootWeapon's cooldown limits
            // the rate. The left trigger changes weapon only on the frame it crosses 0.1, so
            // holding it changes weapon once.
            if (gamePadState.Triggers.Left >= 0.1f &&
                previousGamePadState.Triggers.Left < 0.1f)
            {
                ChangeWeapon();
                Game1.soundBank.PlayCue("SelectSound");
            }
        }
        /// <summary>
        /// Chooses a new target only when none is held; it never replaces a current target.
        /// </summary>
        private void LookForTarget()
        {
            if (targetIndex == -1)
            {
                switch (Game1.gameType.type)
                {
                    case Type.Railroad:
                        // On Easy in Railroad, the CPU goes for the enemy player one time in five
                        // and for a random unit otherwise.
                        if (difficulty == GameDifficulty.Easy)
                        {
                            if (Game1.random.Next(5) == 0)
                                targetIndex = -2;
                            else
                                ChooseRandomTarget();
                        }
                        else
                        {
                            int index = -1;
                            bool friendlyCaravan = false;
                            // On harder settings, the CPU looks for a living hostile caravan,
                            // where the last one in the list wins. It attacks that caravan only
                            // while it has no living caravan of its own; otherwise it goes for the
                            // enemy player one time in four.
                            for (int i = 0; i < map.Units.Count; i++)
                            {
                                if (map.Units[i].Active &&
                                    map.Units[i].Player.EnemyPlayerIndex != enemyPlayerIndex &&
                                    map.Units[i].Hitpoints > 0 &&
                                    map.Units[i].Type == UnitType.Caravan)
                                    index = i;
                                else if (map.Units[i].Active &&
                                    map.Units[i].Player.EnemyPlayerIndex == enemyPlayerIndex &&
                                    map.Units[i].Hitpoints > 0 &&
                                    map.Units[i].Type == UnitType.Caravan)
                                    friendlyCaravan = true;
                            }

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
                    // Survival and Battle always pick a random unit. If none qualifies,
                    // targetIndex stays -1 and the search repeats next frame.
                    case Type.Survival:
                        ChooseRandomTarget();
                        break;
                    case Type.Battle:
                        ChooseRandomTarget();
                        break;
                }
            }
        }
        /// <summary>
        /// Steers toward the target. Every 150 frames the heading is reset straight at it and the
        /// weapon cycles one time in five; between resets the heading holds while the aim tracks
        /// the target every frame. With no target, speed just decays by 3% per frame.
        /// </summary>
        private void GoToTarget()
        {
            if (targetIndex != -1)
            {
                if (targetIndex == -2)
                {
                    targetIterations++;
                    if (targetIterations >= 150)
                    {
                        targetIterations = 0;
                        // The angle is taken between (Z, X) pairs, with no quarter-turn offset,
                        // unlike the stick angle in HandleInput.
                        bottomRotation = Game1.GetAngle(new Vector2(position.Z, position.X),
                            new Vector2(Game1.gameManager.players[enemyPlayerIndex].position.Z, Game1.gameManager.players[enemyPlayerIndex].position.X));
                    
                        // Within 100 units the heading is turned half a circle, so a CPU facing a
                        // target 80 units away walks straight away from it until the next reset.
                        if (Vector3.Distance(position, Game1.gameManager.players[enemyPlayerIndex].position) < 100.0f)
                            bottomRotation += (float)Math.PI;
                        if (Game1.random.Next(5) == 0)
                            ChangeWeapon();
                    }

                    // Speed rises by 0.01 per frame, reaching maxSpeed 1.0 after about 100 frames.
                    if (speed < maxSpeed)
                        speed += 0.01f;

                    topRotation = Game1.GetAngle(new Vector2(position.Z, position.X),
                            new Vector2(Game1.gameManager.players[enemyPlayerIndex].position.Z, Game1.gameManager.players[enemyPlayerIndex].position.X));

                    // The CPU fires while closer than the map width minus 150, which is 650 on an
                    // 800-wide map. Once the target has no hitpoints, targetIndex is cleared so
                    // LookForTarget picks again.
                    if (Vector3.Distance(position, Game1.gameManager.players[enemyPlayerIndex].position) < (map.MapSize.X - 150))
                    {
                        if (Game1.gameManager.players[enemyPlayerIndex].hitpoints > 0) 
                            ShootWeapon();
                        else
                            targetIndex = -1;
                    }
                }
                else
                {
                    // Same steering for a unit target. targetIndex is read straight into
                    // map.Units, so it must still refer to the intended unit for as long as it is
                    // held.
                    targetIterations++;
                    if (targetIterations >= 150)
                    {
                        targetIterations = 0;
                        bottomRotation = Game1.GetAngle(new Vector2(position.Z, position.X),
                        new Vector2(map.Units[targetIndex].Position.Z, map.Units[targetIndex].Position.X));

                        if (Vector3.Distance(position, map.Units[targetIndex].Position) < 100.0f)
                            bottomRotation += (float)Math.PI;
                        if (Game1.random.Next(5) == 0)
                            ChangeWeapon();
                    }

                    if (speed < maxSpeed)
                        speed += 0.01f;

                    topRotation = Game1.GetAngle(new Vector2(position.Z, position.X),
                            new Vector2(map.Units[targetIndex].Position.Z, map.Units[targetIndex].Position.X));

                    if (Vector3.Distance(position, map.Units[targetIndex].Position) < (map.MapSize.X - 150))
                    {
                        if (map.Units[targetIndex].Hitpoints > 0) 
                            ShootWeapon();
                        else
                            targetIndex = -1;
                    }
                }
            }
            else
                speed *= 0.97f;
        }
        /// <summary>
        /// Pushes the player out of overlapping obstacles using a 10 by 10 box centred on the
        /// player in the X/Z plane, with Z as the rectangle's Y. A side is tested only when
        /// velocity points toward it, so a player moving away from an overlap is not pushed.
        /// Results gather in vector and are written to position after the loop.
        /// </summary>
        private void ApplyCollisions()
        {
            bool left = false, right = false, top = false, bottom = false;
            Vector2 vector = new Vector2(position.X, position.Z);
            // Built once, before any push, so every obstacle is tested against the unmoved box;
            // the (int) casts truncate the position.
            Rectangle bounds = new Rectangle((int)(position.X - 5), (int)(position.Z - 5), 10, 10);
            foreach (Obstacle obstacle in map.Obstacles)
            {
                // Flags are reset for each obstacle. Left and right exclude each other, as do top
                // and bottom, with left and top checked first.
                left = false;
                right = false;
                top = false;
                bottom = false;

                // Detect left obstacle
                if ((bounds.Left <= obstacle.Bounds.Right && bounds.Right >= obstacle.Bounds.Right &&
                    ((bounds.Bottom <= obstacle.Bounds.Bottom && bounds.Bottom >= obstacle.Bounds.Top) ||
                    (bounds.Top >= obstacle.Bounds.Top && bounds.Top <= obstacle.Bounds.Bottom))) &&
                    (velocity.X < 0))
                    left = true;
                // Detect right obstacle
                else if ((bounds.Right >= obstacle.Bounds.Left && bounds.Left <= obstacle.Bounds.Left &&
                    ((bounds.Bottom >= obstacle.Bounds.Top && bounds.Bottom <= obstacle.Bounds.Bottom) ||
                    (bounds.Top >= obstacle.Bounds.Top && bounds.Top <= obstacle.Bounds.Bottom))) &&
                    (velocity.X > 0))
                    right = true;

                // Detect top obstacle
                if ((bounds.Top <= obstacle.Bounds.Bottom && bounds.Bottom >= obstacle.Bounds.Bottom &&
                    ((bounds.Right >= obstacle.Bounds.Left && bounds.Right <= obstacle.Bounds.Right) ||
                    (bounds.Left <= obstacle.Bounds.Right && bounds.Left >= obstacle.Bounds.Left))) &&
                    (velocity.Y < 0))
                    top = true;
                // Detect bottom obstacle
                else if ((bounds.Bottom >= obstacle.Bounds.Top && bounds.Top <= obstacle.Bounds.Bottom &&
                    ((bounds.Right >= obstacle.Bounds.Left && bounds.Right <= obstacle.Bounds.Right) ||
                    (bounds.Left <= obstacle.Bounds.Right && bounds.Left >= obstacle.Bounds.Left))) &&
                    (velocity.Y > 0))
                    bottom = true;

                // Apply changes
                if (left && top)
                {
                    // When two sides touch, only the axis with the smaller overlap is corrected
                    // for this obstacle.
                    if (obstacle.Bounds.Right - bounds.Left < obstacle.Bounds.Bottom - bounds.Top)
                        vector.X = obstacle.Bounds.Right + (bounds.Width / 2);
                    else
                        vector.Y = obstacle.Bounds.Bottom + (bounds.Height / 2);
                }
                else if (right && top)
                {
                    if (bounds.Right - obstacle.Bounds.Left < obstacle.Bounds.Bottom - bounds.Top)
                        vector.X = obstacle.Bounds.Left - (bounds.Width / 2);
                    else
                        vector.Y = obstacle.Bounds.Bottom + (bounds.Height / 2);
                }
                else if (left && bottom)
                {
                    // A bottom correction places the centre at Top - 10 + 5, which is 5 units
                    // before the obstacle's top edge, mirroring the +5 past Bottom.
                    if (obstacle.Bounds.Right - bounds.Left < bounds.Bottom - obstacle.Bounds.Top)
                        vector.X = obstacle.Bounds.Right + (bounds.Width / 2);
                    else
                        vector.Y = obstacle.Bounds.Top - bounds.Height + bounds.Height / 2;
                }
                else if (right && bottom)
                {
                    if (bounds.Right - obstacle.Bounds.Left < bounds.Bottom - obstacle.Bounds.Top)
                        vector.X = obstacle.Bounds.Left - (bounds.Width / 2);
                    else
                        vector.Y = obstacle.Bounds.Top - bounds.Height + bounds.Height / 2;
                }
                else
                {
                    if (left)
                    {
                        // A single-side touch moves the player out only when the overlap is under
                        // maxSpeed × 10 = 10 units. For example, with an obstacle Right of 100 and
                        // the player at X 103 moving left, the box's left edge is 98, the overlap
                        // is 2, and X becomes 105. Deeper overlaps are left alone.
                        if (obstacle.Bounds.Right - bounds.Left < maxSpeed * 10)
                            vector.X = obstacle.Bounds.Right + bounds.Width / 2;
                    }
                    else if (top)
                    {
                        if (obstacle.Bounds.Bottom - bounds.Top < maxSpeed * 10)
                            vector.Y = obstacle.Bounds.Bottom + bounds.Height / 2;
                    }
                    else if (right)
                    {
                        if (bounds.Right - obstacle.Bounds.Left < maxSpeed * 10)
                            vector.X = obstacle.Bounds.Left - bounds.Width / 2;
                    }
                    else if (bottom)
                    {
                        if (bounds.Bottom - obstacle.Bounds.Top < maxSpeed * 10)
                            vector.Y = obstacle.Bounds.Top - bounds.Height + bounds.Height / 2;
                    }
                }
            }
            position.X = vector.X;
            position.Z = vector.Y;
        }
        /// <summary>
        /// Fires the current weapon once its cooldown has passed, restarts the attack clip at
        /// keyframe 0 and zeroes weaponIterations. Below the cooldown it does nothing, so calling
        /// it every frame is expected.
        /// </summary>
        private void ShootWeapon()
        {
            switch (currentWeapon)
            {
                case WeaponType.Pistol:
                    if (weaponIterations >= pistolIterations)
                    {
                        currentTopAnimation = TopAnimations.Attack;
                        topAnimations[(int)currentTopAnimation].CurrentKeyFrame = 0;
                        weaponIterations = 0;

                        nextBullet++;
                        if (nextBullet == bullets.Count)
                            nextBullet = 0;
                        // Shots leave 12 units above the feet along topRotation and are stepped
                        // three times so they start clear of the body. The muzzle flash appears 10
                        // units out along the same angle.
                        bullets[nextBullet].Shoot(position + new Vector3(0, 12.0f, 0), topRotation);

                        // Move bullet out of gun
                        for (int i = 0; i < 3; i++)
                            bullets[nextBullet].MoveProjectile();

                        new Particle(Game1.gameManager.gunshot_01, position + new Vector3(0.0f, 12.0f, 0) + 
                            new Vector3((float)Math.Sin(topRotation) * 10, 0, (float)Math.Cos(topRotation) * 10),
                            new Vector3(0.0f, 0.2f, 0), Vector3.Zero, Vector3.Zero, true, 1.0f, 7);

                        Game1.soundBank.PlayCue("Pistol");
                    }
                    break;
                case WeaponType.Shotgun:
                    if (weaponIterations >= shotgunIterations)
                    {
                        currentTopAnimation = TopAnimations.Attack;
                        topAnimations[(int)currentTopAnimation].CurrentKeyFrame = 0;
                        weaponIterations = 0;

                        for (int i = 0; i < 5; i++)
                        {
                            nextBullet++;
                            if (nextBullet == bullets.Count)
                                nextBullet = 0;
                            // Five pellets fan out from +20° to -20° in 10° steps around
                            // topRotation: i 0 gives +20°, i 2 straight ahead and i 4 -20°. They
                            // use five consecutive pool slots.
                            bullets[nextBullet].Shoot(position + new Vector3(0, 12.0f, 0), topRotation - i * MathHelper.ToRadians(10.0f) + MathHelper.ToRadians(20.0f));

                            // Move bullet out of gun
                            for (int j = 0; j < 3; j++)
                                bullets[nextBullet].MoveProjectile();
                        }

                        new Particle(Game1.gameManager.gunshot_01, position + new Vector3(0.0f, 12.0f, 0) +
                            new Vector3((float)Math.Sin(topRotation) * 10, 0, (float)Math.Cos(topRotation) * 10),
                            new Vector3(0.0f, 0.2f, 0), Vector3.Zero, Vector3.Zero, true, 1.0f, 7);

                        Game1.soundBank.PlayCue("Shotgun");
                    }
                    break;
                case WeaponType.Rocket:
                    if (weaponIterations >= rocketIterations)
                    {
                        currentTopAnimation = TopAnimations.Attack;
                        topAnimations[(int)currentTopAnimation].CurrentKeyFrame = 0;
                        weaponIterations = 0;

                        nextRocket++;
                        if (nextRocket == rockets.Count)
                            nextRocket = 0;
                        rockets[nextRocket].Shoot(position + new Vector3(0, 12.0f, 0), topRotation);

                        // Move bullet out of gun
                        for (int i = 0; i < 3; i++)
                            rockets[nextRocket].MoveProjectile();

                        new Particle(Game1.gameManager.gunshot_01, position + new Vector3(0.0f, 12.0f, 0) +
                            new Vector3((float)Math.Sin(topRotation) * 10, 0, (float)Math.Cos(topRotation) * 10),
                            new Vector3(0.0f, 0.2f, 0), Vector3.Zero, Vector3.Zero, true, 1.0f, 7);

                        Game1.soundBank.PlayCue("Rocket");
                    }
                    break;
            }
        }
        /// <summary>
        /// Cycles Pistol, Shotgun, Rocket, then back to Pistol. 3 is the number of WeaponType
        /// values, so adding a weapon needs this bound changed and a ShootWeapon case added.
        /// </summary>
        private void ChangeWeapon()
        {
            currentWeapon = (WeaponType)((int)currentWeapon + 1);
            if ((int)currentWeapon == 3)
                currentWeapon = WeaponType.Pistol;
        }
        /// <summary>
        /// Picks a target by random redraws. The foreach first confirms that at least one unit is
        /// eligible, and only then does the while loop redraw indexes until it hits one. The loop
        /// condition must stay the exact negation of the foreach test, or the loop can spin
        /// forever. Eligible means active, alive, not a mine shaft, and on another side. In co-op
        /// either this side or the unit's must be -2, and in Battle the unit must be on the target
        /// half of the map.
        /// </summary>
        private void ChooseRandomTarget()
        {
            // Random.Next(0) returns 0 for an empty unit list; canRun then stays false, and
            // targetIndex is left unchanged.
            int index = Game1.random.Next(map.Units.Count);
            bool canRun = false;
            foreach (Unit unit in map.Units)
            {
                if (!canRun &&
                    unit.Active &&
                    unit.Player.EnemyPlayerIndex != enemyPlayerIndex &&
                    unit.Hitpoints > 0 &&
                    unit.Type != UnitType.MineShaft &&
                    (Game1.gameType.battleType != BattleType.PlayersCoop ||
                    unit.Player.EnemyPlayerIndex == -2 ||
                    enemyPlayerIndex == -2) &&
                    !(Game1.gameType.type == Type.Battle &&
                    ((enemyPlayerIndex == 0 && unit.Position.X < (map.MapSize.X / 2)) ||
                    (enemyPlayerIndex == 1 && unit.Position.X > (map.MapSize.X / 2)))))
                    canRun = true;
            }

            if (canRun)
            {
                while (map.Units[index].Player.EnemyPlayerIndex == enemyPlayerIndex ||
                    map.Units[index].Hitpoints <= 0 ||
                    !map.Units[index].Active ||
                    map.Units[index].Type == UnitType.MineShaft ||
                    (Game1.gameType.battleType == BattleType.PlayersCoop &&
                    map.Units[index].Player.EnemyPlayerIndex != -2 &&
                    enemyPlayerIndex != -2) ||
                    (Game1.gameType.type == Type.Battle &&
                    ((enemyPlayerIndex == 0 && map.Units[index].Position.X < (map.MapSize.X / 2)) ||
                    (enemyPlayerIndex == 1 && map.Units[index].Position.X > (map.MapSize.X / 2)))))
                    index = Game1.random.Next(map.Units.Count);
                targetIndex = index;
            }
        }
        /// <summary>
        /// Adds one fixed step to every unit statistic and to this player's maximum hitpoints and
        /// weapon damages; current hitpoints are untouched. Calls stack, so two calls raise
        /// rangerDamage from 50 to 70 and MaxHitpoints from 150 to 210.
        /// </summary>
        public void Upgrade()
        {
            banditoHitpoints += 10;
            banditoDamage += 1;

            bankerHitpoints += 8;
            bankerDamage += 2;

            outlawHitpoints += 8;
            outlawDamage += 1;

            rangerHitpoints += 2;
            rangerDamage += 10;

            sheriffHitpoints += 14;
            sheriffDamage += 8;

            undertakerHitpoints += 20;
            undertakerDamage += 8;

            caravanHitpoints += 25;

            cannonHitpoints += 22;
            cannonDamage += 4;

            // Uses the property, which only stores the value, so no animation change follows.
            MaxHitpoints += 30;

            BulletDamage += 1;
            RocketDamage += 2;

            watchtowerDamage += 2;
            watchtowerHitpoints += 25;

            chiefHitpoints += 15;
            chiefDamage += 2;
        }
        #endregion

        /// <summary>
        /// An Action that tints every top and bottom clip of the given player in one colour when
        /// constructed, passing 3 to the Action base constructor, and restores the lighting in
        /// Delete.
        /// </summary>
        internal class RecieveDamage : Action
        {
            private Player player;
            private static Vector4 lightColor;
            private static Vector4 ambientLightColor;

            public RecieveDamage(Player player, Color color)
                : base(3)
            {
                this.player = player;

                // The colours to restore are static and captured once, from the first player ever
                // hit, while the stored light colour is still the zero vector. Every later
                // instance restores that same pair, so all players must share one map lighting.
                if (lightColor.Length() == 0)
                {
                    lightColor = player.bottomAnimations[0].LightColor;
                    ambientLightColor = player.bottomAnimations[0].AmbientLightColor;
                }

                foreach (AnimationModel animation in player.topAnimations)
                {
                    animation.LightColor = color.ToVector4();
                    animation.AmbientLightColor = color.ToVector4();
                }
                foreach (AnimationModel animation in player.bottomAnimations)
                {
                    animation.LightColor = color.ToVector4();
                    animation.AmbientLightColor = color.ToVector4();
                }
            }
            /// <summary>
            /// Restores the captured colours on every clip before the base Delete runs. Overlapping
            /// hits on one player all restore the same values.
            /// </summary>
            public override void Delete()
            {
                foreach (AnimationModel animation in player.topAnimations)
                {
                    animation.LightColor = lightColor;
                    animation.AmbientLightColor = ambientLightColor;
                }
                foreach (AnimationModel animation in player.bottomAnimations)
                {
                    animation.LightColor = lightColor;
                    animation.AmbientLightColor = ambientLightColor;
                }
                base.Delete();
            }
        }

        /// <summary>
        /// The enum order must match the order in which clips are added to the animation lists,
        /// because these values are used as list indexes.
        /// </summary>
        private enum BottomAnimations { Idle, Walk, Die }
        private enum TopAnimations { Idle, Attack, Die }
        /// <summary>
        /// Rocket is the last value; ChangeWeapon wraps back to Pistol when the cast value reaches
        /// 3.
        /// </summary>
        private enum WeaponType { Pistol, Shotgun, Rocket }
    }
}

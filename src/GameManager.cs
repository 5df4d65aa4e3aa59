using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
namespace Cowbots
{
    /// <summary>
    /// Runs a match: loading in steps, card turns for each player, and the round phase where units
    /// act (currentPlayerTurn == −1). It also draws the HUD.
    /// </summary>
    public class GameManager : DrawableGameComponent
    {
        public GameManager(Game game)
            : base(game)
        {
        }
        /// <summary>
        /// Number of robots of each type created for each player during loading. SpawnUnit adds
        /// more when none of a type is inactive.
        /// </summary>
        private const int UNIT_POOL_SIZE = 1;
        public const int MAX_PROJECTILES = 10;
        SpriteBatch spriteBatch;
		
		//we determine the progress with these variables
        public int loadingProgress;
        /// <summary>
        /// Reset sets this to 16, matching loading cases 0 to 15.
        /// </summary>
        public int loadingSteps;
        
        //for reading input
        internal GameState gameState;
        private GameType gameType;
        public GamePadState[] gamePadStates;
        public GamePadState[] previousGamePadStates;
        
        //game objects and variables
        internal List<Player> players;

        //interface objects and variables
        private Picture arms;
        internal List<Picture> resourcesPanels;
        public ContentManager content;

        private List<Picture> goldIcon, gunIcon, iconIcon;
        private List<InteractiveText> gold;
        private List<InteractiveText> guns;
        private List<InteractiveText> icons;
        private List<InteractiveText> roundGold;
        private List<InteractiveText> roundGuns;
        private List<InteractiveText> roundIcons;
        private Picture cardDescription;
        private List<InteractiveText> playerNames;
        /// <summary>
        /// −1 means the round phase. 0 up to players.Count − 1 is the player whose cards are
        /// showing.
        /// </summary>
        public int currentPlayerTurn;
        /// <summary>
        /// −1 means no card is selected. ShowArms sets it to 2 once the hand has slid in.
        /// </summary>
        private int selectedCardIndex;
        public bool gameActive;

        public int currentRound;
        private List<InteractiveText> descriptionLines;
        private bool cardsActive;
        private InteractiveText roundText;
        private Picture selectPass;
        /// <summary>
        /// Counts both plays and passes in the current turn. The turn ends when this equals the
        /// player's RoundCards.
        /// </summary>
        private int cardsPlayed;
        private Map map;

        internal Player survivalPlayer;

        private int pathFindingIterations;

        public bool gameWon;

        /// <summary>
        /// Frames spent in the round phase. The end-of-round checks fire once this reaches 80, and
        /// ChangeTurn resets it.
        /// </summary>
        private int roundIterations;
        /// <summary>
        /// Set when the 80-frame caravan check did not end the round. Survival then keeps spawning
        /// only while allDied is true.
        /// </summary>
        private bool hasTriedToStopRoundBecauseOfNoCaravanButFailed;

        private List<Level> levels;

        public Model gunshot_01;
        public Model smoke;
        public Model rocketExplosion;
        public List<Model> explosion;

        public Model bankerGold;
        public Model sheriffGuns;
        public Model caravanGold;
        public Model caravanGuns;
        public Model caravanIcons;
        public Model chiefIcons;

        public override void Initialize()
        {
            players = new List<Player>();

            levels = new List<Level>();

            Card.Initialize();

            // One slot per pad. The previous states start from pad one's state so the first
            // frame's edge checks compare against something.
            gamePadStates = new GamePadState[4];
            previousGamePadStates = new GamePadState[4];
            for (int i = 0; i < 4; i++)
                previousGamePadStates[i] = GamePad.GetState(PlayerIndex.One);

            base.Initialize();
        }
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            gunshot_01 = content.Load<Model>("Models/Particles/Projectiles/Gunshot_01");
            smoke = content.Load<Model>("Models/Particles/Projectiles/Smoke");
            rocketExplosion = content.Load<Model>("Models/Particles/Projectiles/RocketExplosion");

            explosion = new List<Model>();
            // Loads Explosion_01 to Explosion_03.
            for (int i = 0; i < 3; i++)
                explosion.Add(
                    content.Load<Model>("Models/Particles/Explosion_0" + (i+1)));

            bankerGold = content.Load<Model>("Models/Particles/Banker_Gold");
            sheriffGuns = content.Load<Model>("Models/Particles/Sheriff_Guns");
            caravanGold = content.Load<Model>("Models/Particles/Caravan_Gold");
            caravanGuns = content.Load<Model>("Models/Particles/Caravan_Guns");
            caravanIcons = content.Load<Model>("Models/Particles/Caravan_Icons");
            chiefIcons = content.Load<Model>("Models/Particles/Chief_Icons");

            // Reset sets bounds and opacity on the pictures LoadInterface creates, so
            // LoadInterface has to run first.
            LoadInterface();
            Reset();
            base.LoadContent();
        }
        public override void Update(GameTime gameTime)
        {
            // All four pads are read every frame. The previous states are copied only at the end
            // of Update, so every edge check in between compares against last frame.
            gamePadStates[0] = GamePad.GetState(PlayerIndex.One);
            gamePadStates[1] = GamePad.GetState(PlayerIndex.Two);
            gamePadStates[2] = GamePad.GetState(PlayerIndex.Three);
            gamePadStates[3] = GamePad.GetState(PlayerIndex.Four);

            switch (gameState)
            {
                case GameState.Loading:
                    UpdateLoading();
                    break;
                case GameState.Playing:
                    // With one human, the camera follows player 0 from a fixed offset, pulled
                    // twice as far back in Battle.
                    if (Game1.gameType.battleType == BattleType.PlayerVsCPU ||
                        players.Count == 1)
                    {
                        if (Game1.gameType.type == Type.Battle)
                            Game1.camera.Position = new Vector3(0, 200, 240) + players[0].Position;
                        else
                            Game1.camera.Position = new Vector3(0, 100, 120) + players[0].Position;
                    }
                    else
                    {
                        // Aims at the midpoint of both players and pulls back by (distance / (0.65
                        // × map width))² of (0,100,150). For example, at exactly that distance the
                        // full offset is added, and at half of it a quarter, (0,25,37.5).
                        Game1.camera.Position = 
                            new Vector3(0, 100, 150) *
                            (float)Math.Pow(Vector3.Distance(players[0].Position, players[1].Position), 2) /
                            (float)Math.Pow(map.MapSize.X * 0.65, 2) +
                            ((players[0].Position + players[1].Position) / 2) +
                            new Vector3(0, 100, 120);
                    }
					
					//pausing
                    if (Game1.screenManager.screens[(int)Screens.EmptyScreen].ScreenState == ScreenState.Active)
                    {
						// Start on any pad pauses, but only while the game screen is Active,
						// GamePause and GameEnd are Hidden, and the pad belongs to a human player.
						for(int i = 0; i < 4; i++)
						if (gamePadStates[i].Buttons.Start == ButtonState.Pressed &&
                            previousGamePadStates[i].Buttons.Start == ButtonState.Released &&
                            Game1.screenManager.screens[(int)Screens.GamePause].ScreenState == ScreenState.Hidden &&
                            Game1.screenManager.screens[(int)Screens.GameEnd].ScreenState == ScreenState.Hidden)
						{			
								foreach (Player player in players)
								if(player.PlayerIndex == i)
								if (player.PlayerType == PlayerType.Player)
								{
										Game1.screenManager.screens[(int)Screens.GamePause].Show(Transition.Fade, 30);
										Game1.screenManager.playerIndexPause = i;
										
										// With a single player, the menus follow whichever pad
										// paused.
										if(players.Count == 1)
											Game1.screenManager.playerIndex = i;
										gameState = GameState.Paused;
										Game1.soundBank.PlayCue("YesSound");
										
										// Paused rather than stopped, so the same cue can resume.
										Game1.gameMusic.Pause();
								}
						}
						
						// Round phase: no card turn is open and units play out the round.
						if (currentPlayerTurn == -1)
                        {
							roundIterations++;
							
							#region Check Survival Gameover
                            // Stays true only while every player has Hitpoints above 0. One player
                            // at 0 or below makes it false.
                            bool allDied = true;
                            foreach (Player player in players)
                                if (!(player.Hitpoints > 0))
                                    allDied = false;

                            // Two-player Survival: after 80 frames, each player at 0 Hitpoints
                            // gives the other player, players[EnemyPlayerIndex], +5 of a random
                            // resource, and the round ends.
                            if (!allDied && Game1.gameType.type == Type.Survival &&
                                currentRound > 0 && players.Count == 2 &&
                                roundIterations >= 80)
                            {
                                foreach (Player player in players)
								if(!(player.Hitpoints > 0))
                                    {
                                        // Next(3) yields 0, 1 or 2, one for each resource.
                                        int random = Game1.random.Next(3);
                                        if (random == 0)
                                        {
                                            new Particle(Game1.gameManager.caravanGold,
                                            (players[player.EnemyPlayerIndex].Position + new Vector3(0, 30, 0)),
                                                Vector3.Zero, new Vector3(0, 0.005f, 0), Vector3.Zero,
                                            true, 1, 70, true);

                                            players[player.EnemyPlayerIndex].Gold += 5;
                                        }
                                        else if (random == 1)
                                        {
                                            new Particle(Game1.gameManager.caravanGuns,
                                            (players[player.EnemyPlayerIndex].Position + new Vector3(0, 30, 0)),
                                                Vector3.Zero, new Vector3(0, 0.005f, 0), Vector3.Zero,
                                            true, 1, 70, true);

                                            players[player.EnemyPlayerIndex].Guns += 5;
                                        }
                                        else
                                        {
                                            new Particle(Game1.gameManager.caravanIcons,
                                            (players[player.EnemyPlayerIndex].Position + new Vector3(0, 30, 0)),
                                                Vector3.Zero, new Vector3(0, 0.005f, 0), Vector3.Zero,
                                            true, 1, 70, true);

                                            players[player.EnemyPlayerIndex].Icons += 5;
                                        }
                                    }
                                // ChangeTurn resets roundIterations to 0, so the checks below
                                // still run this frame with the new turn and round values.
                                ChangeTurn();
                            }

                            // Survival spawning window: the first 80 frames of a round, or later
                            // once the caravan check has set the flag while allDied is true.
                            if (Game1.gameType.type == Type.Survival &&
                                currentRound > 0 &&
                                (roundIterations < 80 ||
                                (hasTriedToStopRoundBecauseOfNoCaravanButFailed && allDied)))
                            {
                                // A co-op player at 0 Hitpoints is removed together with their
                                // units and their circle and hitpoint-bar particles. The loops run
                                // backwards because they remove items.
                                if (!allDied && players.Count == 2)
                                {
                                    for (int i = players.Count - 1; i >= 0 ; i--)
                                        if (!(players[i].Hitpoints > 0))
                                        {
                                            for (int j = map.Units.Count - 1; j >= 0; j--)
                                                if (map.Units[j].Player.EnemyPlayerIndex == players[i].EnemyPlayerIndex)
                                                {
                                                    Particle.Particles.Remove(map.Units[j].Circle);
                                                    Particle.Particles.Remove(map.Units[j].HitpointsBackBar);
                                                    Particle.Particles.Remove(map.Units[j].HitpointsBar);
                                                    map.Units.Remove(map.Units[j]);
                                                }

                                            foreach (Unit unit in map.Units)
                                                unit.SetIdle();

                                            Particle.Particles.Remove(players[i].Circle);
                                            Particle.Particles.Remove(players[i].HitpointsBackBar);
                                            Particle.Particles.Remove(players[i].HitpointsBar);

                                            resourcesPanels[1].Opacity = 0;
                                            players.Remove(players[i]);

                                            // map.Units just shrank, and the round-robin below
                                            // only wraps on an exact match with Count, so the
                                            // index must restart at 0.
                                            Robot.currentPathfindingRobot = 0;
                                        }
                                }
                                else if (!allDied && players.Count == 1)
                                {
                                    gameWon = false;
                                    Game1.screenManager.screens[(int)Screens.GameEnd].Show(Transition.Fade, 100);
                                    gameState = GameState.Paused;
                                }

                                // Round 1 uses levels[0]. While the level is not done it spawns
                                // every frame. Once it is done, the round ends when no active unit
                                // belongs to the side with EnemyPlayerIndex −2.
                                if (levels[currentRound - 1].Done)
                                {
                                    bool unitsAreAlive = false;
                                    foreach (Unit unit in map.Units)
                                        if (unit.Active && unit.Player.EnemyPlayerIndex == -2)
                                            unitsAreAlive = true;
                                    if (!unitsAreAlive)
                                        ChangeTurn();
                                }
                                else
                                    levels[currentRound - 1].Spawn();
                            }
							#endregion

                            #region Check Caravans
                            // Railroad and Survival are checked every 80 frames. Railroad ends the
                            // round when no caravan is active, and every other outcome sets the
                            // flag instead.
                            if (Game1.gameType.type != Type.Battle &&
                                currentRound > 0 &&
                                roundIterations >= 80)
                            {
                                roundIterations = 0;

                                bool caravansAreAlive = false;
                                foreach (Unit unit in map.Units)
                                    if (unit.Active && unit.Type == UnitType.Caravan)
                                        caravansAreAlive = true;
                                if (!caravansAreAlive && Game1.gameType.type == Type.Railroad)
                                    ChangeTurn();
                                else
                                    hasTriedToStopRoundBecauseOfNoCaravanButFailed = true;
                            }
                            #endregion
							
							#region Check Battle Gameover
                            // Battle ends the round once no active unit is left other than mine
                            // shafts, cannons and watchtowers.
                            if (Game1.gameType.type == Type.Battle &&
                                currentRound > 0 &&
                                roundIterations >= 80)
                            {
                                roundIterations = 0;

                                bool unitsAreAlive = false;
                                foreach (Unit unit in map.Units)
                                    if (unit.Active && unit.Type != UnitType.MineShaft && unit.Type != UnitType.Cannon && unit.Type != UnitType.Watchtower)
                                        unitsAreAlive = true;
                                if (!unitsAreAlive)
                                    ChangeTurn();

                                // A player at 0 Hitpoints ends the match. It counts as won when
                                // players[1] is human, or when it is the CPU and player 0 is still
                                // alive.
                                if (allDied == false)
                                    if (players[1].PlayerType == PlayerType.Player ||
                                        (players[1].PlayerType == PlayerType.CPU && players[0].Hitpoints > 0))
                                    {
                                        gameWon = true;
                                        Game1.screenManager.screens[(int)Screens.GameEnd].Show(Transition.Fade, 100);
                                        gameState = GameState.Paused;
                                    }
                                    else
                                    {
                                        gameWon = false;
                                        Game1.screenManager.screens[(int)Screens.GameEnd].Show(Transition.Fade, 100);
                                        gameState = GameState.Paused;
                                    }
                            }
                            #endregion
							
							#region Unit Updates
                            // Path finding runs for one unit every fifth frame, round-robin. For
                            // example, with 10 units each one is re-pathed every 50 frames.
                            // map.Units must not be empty here.
                            pathFindingIterations++;
                            if (pathFindingIterations == 5)
                            {
                                pathFindingIterations = 0;
                                Robot.currentPathfindingRobot++;
                                if (Robot.currentPathfindingRobot == map.Units.Count)
                                    Robot.currentPathfindingRobot = 0;
                                if (map.Units[Robot.currentPathfindingRobot].Active)
                                    map.Units[Robot.currentPathfindingRobot].UpdatePathFinding();
                            }
							#endregion
                        }
                        // First Playing frame: ChangeTurn moves from −1 to 0 and opens round 1's
                        // card turn. A fresh GameMusic cue is fetched because a stopped cue cannot
                        // play again.
                        if (gameActive == false)
                        {

                            gameActive = true;
                            ChangeTurn();

                            Game1.gameMusic = Game1.soundBank.GetCue("GameMusic");
                            Game1.gameMusic.Play();
                        }
                    }

                    // Particles, HUD, players and map update on every Playing frame, during card
                    // turns as well as the round phase.
                    Particle.UpdateAll();
                    UpdateInterface();

                    foreach (Player player in players)
                        player.Update(gameTime);
                    map.Update(gameTime);

                    break;
                case GameState.Paused:

                    // While paused, every player's name is drawn at full opacity.
                    for (int i = 0; i < players.Count; i++)
                        playerNames[i].Opacity = 255;
                    break;
            }

            // Must stay last so the next frame's edge checks see this frame's buttons.
            for (int i = 0; i < 4; i++)
                previousGamePadStates[i] = gamePadStates[i];

            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);

            GraphicsDevice.RasterizerState = Game1.screenManager.gameRasterizerState;
            GraphicsDevice.BlendState = BlendState.NonPremultiplied;
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            if (map != null)
            {
                map.Draw();

                foreach (Player player in players)
                    player.Draw();

                Particle.DrawAll();
            }

            DrawInterface();

            spriteBatch.End();

            base.Draw(gameTime);
        }
        /// <summary>
        /// Stores a copy of the type and restarts loading. Loading itself reads Game1.gameType, not
        /// this field.
        /// </summary>
        internal void Load(GameType gameType)
        {
            this.gameType = gameType;
            this.gameState = GameState.Loading;
            loadingProgress = 0;
        }
        /// <summary>
        /// Runs one loading step per frame. After case 15 nothing more happens, but loadingProgress
        /// keeps counting up.
        /// </summary>
        private void UpdateLoading()
        {
            switch (loadingProgress)
            {
                // Step 0 builds the deck, map, players and HUD texts. Later steps depend on
                // players[0] existing.
                case 0:
                    Card.LoadDeck();

                    map = new Map();

                    switch (Game1.gameType.battleType)
                    {
                        case BattleType.PlayerVsCPU: 
                           players.Add(new Player(Game1.screenManager.playerIndex, map, 1));
                            players.Add(new Player(Game1.gameType.gameDifficulty, map, 0));
                            break;
                        case BattleType.PlayerVsPlayer:
                        case BattleType.PlayersCoop:
                            players.Add(new Player(Game1.screenManager.playerIndex, map, 1));
                            players.Add(new Player(Game1.screenManager.secondPlayer, map, 0));
                            break;
                    }

                    // Versus places the players 30 in from opposite edges, facing each other.
                    // Co-op places them 30 either side of the centre. ChangeTurn repeats these
                    // positions every round, so both places must stay in sync.
                    if (Game1.gameType.battleType != BattleType.PlayersCoop)
                    {
                        players[0].Position = new Vector3(30, 0, map.MapSize.Y / 2);
                        players[0].TopRotation = MathHelper.PiOver2;
                        players[0].BottomRotation = MathHelper.PiOver2;
                        players[1].Position = new Vector3(map.MapSize.X - 30, 0, map.MapSize.Y / 2);
                        players[1].TopRotation = -MathHelper.PiOver2;
                        players[1].BottomRotation = -MathHelper.PiOver2;
                    }
                    else
                    {
                        players[0].Position = new Vector3(map.MapSize.X / 2 - 30, 0, map.MapSize.Y / 2);
                        players[0].TopRotation = -MathHelper.PiOver2;
                        players[0].BottomRotation = -MathHelper.PiOver2;
                        players[1].Position = new Vector3(map.MapSize.X / 2 + 30, 0, map.MapSize.Y / 2);
                        players[1].TopRotation = MathHelper.PiOver2;
                        players[1].BottomRotation = MathHelper.PiOver2;
                        // The Survival checks look for units whose player's EnemyPlayerIndex is
                        // −2.
                        survivalPlayer = new Player(-1, map, -2);
                    }

                    // HUD texts are always created for two slots, even when slot 1 is removed
                    // below. UpdateInterface and the fixed two-line description loop rely on that.
                    for (int i = 0; i < 2; i++)
                    {
                        // Interface texts
                        gold.Add(new InteractiveText(players[i].Gold.ToString(), content.Load<SpriteFont>("Fonts/Ghosttown"), Vector2.Zero,
                            0.920f, Color.Red, false, 0.4f, Color.White));
                        guns.Add(new InteractiveText(players[i].Guns.ToString(), content.Load<SpriteFont>("Fonts/Ghosttown"), Vector2.Zero,
                            0.920f, Color.Red, false, 0.4f, Color.White));
                        icons.Add(new InteractiveText(players[i].Icons.ToString(), content.Load<SpriteFont>("Fonts/Ghosttown"), Vector2.Zero,
                            0.920f, Color.Red, false, 0.4f, Color.White));
                        roundGold.Add(new InteractiveText(players[i].RoundGold.ToString(), content.Load<SpriteFont>("Fonts/Ghosttown"), Vector2.Zero,
                            0.920f, Color.Red, false, 0.4f, Color.Yellow));
                        roundGuns.Add(new InteractiveText(players[i].RoundGuns.ToString(), content.Load<SpriteFont>("Fonts/Ghosttown"), Vector2.Zero,
                            0.920f, Color.Red, false, 0.4f, Color.Yellow));
                        roundIcons.Add(new InteractiveText(players[i].RoundIcons.ToString(), content.Load<SpriteFont>("Fonts/Ghosttown"), Vector2.Zero,
                            0.920f, Color.Red, false, 0.4f, Color.Yellow));
                        descriptionLines.Add(new InteractiveText("", content.Load<SpriteFont>("Fonts/Ghosttown"), Vector2.Zero,
                            0.910f, -1, true, 0.4f));
                        // Scales the name to fit: 0.4 × (400 / width) / 2 + 0.2. For example, a
                        // 400-wide name gets 0.4 and a 200-wide one 0.6. An empty name measures 0
                        // and gives an infinite scale.
                        playerNames.Add(new InteractiveText(players[i].Name, content.Load<SpriteFont>("Fonts/Ghosttown"), Vector2.Zero,
                            0.920f, 40, true, 0.4f * (1 / (content.Load<SpriteFont>("Fonts/Ghosttown").MeasureString(players[i].Name).X / 400f)) / 2 + 0.2f));
                        playerNames[playerNames.Count - 1].Screen = new Screen(GraphicsDevice.Viewport, null);
                        playerNames[playerNames.Count - 1].Screen.ScreenState = ScreenState.Active;
                    }

                    // With no second pad, the player at PlayerIndex −1 is removed and slot 1 of
                    // the HUD is hidden. List entries stay in place so indexes remain valid.
                    if (Game1.screenManager.secondPlayer == -1)
                    {
                        for (int i = players.Count - 1; i >= 0; i--)
                            if (players[i].PlayerIndex == -1)
                            {
                                Particle.Particles.Remove(players[i].Circle);
                                Particle.Particles.Remove(players[i].HitpointsBackBar);
                                Particle.Particles.Remove(players[i].HitpointsBar);

                                resourcesPanels[1].Opacity = 0;
                                players.Remove(players[i]);

                                gold[1].Opacity = 0;
                                guns[1].Opacity = 0;
                                icons[1].Opacity = 0;
                                goldIcon[1].Opacity = 0;
                                gunIcon[1].Opacity = 0;
                                iconIcon[1].Opacity = 0;
                                roundGold[1].Opacity = 0;
                                roundGuns[1].Opacity = 0;
                                roundIcons[1].Opacity = 0;
                                playerNames[1].Opacity = 0;
                            }
                    }

                    break;
                // Steps 1 to 15 each add one unit type per frame, alternating player 0 and player
                // 1. Player 1's steps do nothing with a single player.
                case 1:
                    for (int i = 0; i < UNIT_POOL_SIZE; i++)
                        map.Units.Add(new Robot(UnitType.Bandito, players[0]));
                    break;
                case 2:
                    if (players.Count == 2)
                        for (int i = 0; i < UNIT_POOL_SIZE; i++)
                            map.Units.Add(new Robot(UnitType.Bandito, players[1]));
                    break;
                // Survival builds 30 levels, and the final-round check in ChangeTurn compares
                // against that count. Battle gives each of the two players one mine shaft.
                case 3:
                    if (Game1.gameType.type == Type.Survival)
                        for (int i = 0; i < 30; i++)
                            levels.Add(new Level(i));
                    else if (Game1.gameType.type == Type.Battle)
                        for (int i = 0; i < 2; i++)
                            SpawnUnit(UnitType.MineShaft, players[i]);
                    break;
                case 4:
                    for (int i = 0; i < UNIT_POOL_SIZE; i++)
                        map.Units.Add(new Robot(UnitType.Banker, players[0]));
                    break;
                case 5:
                    if (players.Count == 2)
                        for (int i = 0; i < UNIT_POOL_SIZE; i++)
                            map.Units.Add(new Robot(UnitType.Banker, players[1]));
                    break;
                case 6:
                    for (int i = 0; i < UNIT_POOL_SIZE; i++)
                        map.Units.Add(new Robot(UnitType.Outlaw, players[0]));
                    break;
                case 7:
                    if (players.Count == 2)
                        for (int i = 0; i < UNIT_POOL_SIZE; i++)
                            map.Units.Add(new Robot(UnitType.Outlaw, players[1]));
                    break;
                case 8:
                    for (int i = 0; i < UNIT_POOL_SIZE; i++)
                        map.Units.Add(new Robot(UnitType.Ranger, players[0]));
                    break;
                case 9:
                    if (players.Count == 2)
                        for (int i = 0; i < UNIT_POOL_SIZE; i++)
                            map.Units.Add(new Robot(UnitType.Ranger, players[1]));
                    break;
                case 10:
                    for (int i = 0; i < UNIT_POOL_SIZE; i++)
                        map.Units.Add(new Robot(UnitType.Sheriff, players[0]));
                    break;
                case 11:
                    if (players.Count == 2)
                        for (int i = 0; i < UNIT_POOL_SIZE; i++)
                            map.Units.Add(new Robot(UnitType.Sheriff, players[1]));
                    break;
                case 12:
                    for (int i = 0; i < UNIT_POOL_SIZE; i++)
                        map.Units.Add(new Robot(UnitType.Undertaker, players[0]));
                    break;
                case 13:
                    if (players.Count == 2)
                        for (int i = 0; i < UNIT_POOL_SIZE; i++)
                            map.Units.Add(new Robot(UnitType.Undertaker, players[1]));
                    break;
                case 14:
                    for (int i = 0; i < UNIT_POOL_SIZE; i++)
                        map.Units.Add(new Robot(UnitType.Chief, players[0]));
                    break;
                case 15:
                    if (players.Count == 2)
                        for (int i = 0; i < UNIT_POOL_SIZE; i++)
                            map.Units.Add(new Robot(UnitType.Chief, players[1]));
                    break;
            }
            loadingProgress++;
        }
        /// <summary>
        /// HUD pieces start off screen: the arms one card height below the bottom, the description
        /// above the top, and the panels beyond the left and right edges. The slide actions bring
        /// them in.
        /// </summary>
        private void LoadInterface()
        {
            arms = new Picture(content.Load<Texture2D>("Sprites/Interface/Arms"),
            new Vector2(0, GraphicsDevice.Viewport.Bounds.Bottom), 0.910f, 255);
            // Arm height scales with viewport width against 1920. For example, at 1280 wide it is
            // two thirds of the texture height.
            arms.Bounds = new Rectangle(0, GraphicsDevice.Viewport.Bounds.Bottom + Card.Deck[0].Picture.Texture.Height,
                GraphicsDevice.Viewport.Width, (int)(arms.Texture.Height * (float)GraphicsDevice.Viewport.Width / 1920));

            cardDescription = new Picture(content.Load<Texture2D>("Sprites/Interface/CardDescription"),
                Vector2.Zero, 0.905f, 255);
            cardDescription.Bounds = new Rectangle(GraphicsDevice.Viewport.TitleSafeArea.Center.X - cardDescription.Texture.Width / 2, GraphicsDevice.Viewport.Bounds.Top - cardDescription.Texture.Height,
                cardDescription.Texture.Width, cardDescription.Texture.Height);

            resourcesPanels = new List<Picture>();
            resourcesPanels.Add(new Picture(content.Load<Texture2D>("Sprites/Interface/Resources"),
                Vector2.Zero, 0.910f, 255));
            resourcesPanels[0].Bounds = new Rectangle(GraphicsDevice.Viewport.Bounds.Left - resourcesPanels[0].Texture.Width,
                GraphicsDevice.Viewport.TitleSafeArea.Top,
                resourcesPanels[0].Texture.Width, resourcesPanels[0].Texture.Height);
            resourcesPanels.Add(new Picture(content.Load<Texture2D>("Sprites/Interface/Resources"),
                Vector2.Zero, 0.910f, 255));
            resourcesPanels[1].Bounds = new Rectangle(GraphicsDevice.Viewport.Bounds.Right,
                GraphicsDevice.Viewport.TitleSafeArea.Top,
                resourcesPanels[1].Texture.Width, resourcesPanels[1].Texture.Height);

            goldIcon = new List<Picture>();
            goldIcon.Add(new Picture(content.Load<Texture2D>("Sprites/Interface/Gold"),
                Vector2.Zero, 0.920f, 255));
            goldIcon.Add(new Picture(content.Load<Texture2D>("Sprites/Interface/Gold"),
                Vector2.Zero, 0.920f, 255));
            gunIcon = new List<Picture>();
            gunIcon.Add(new Picture(content.Load<Texture2D>("Sprites/Interface/Gun"),
                Vector2.Zero, 0.920f, 255));
            gunIcon.Add(new Picture(content.Load<Texture2D>("Sprites/Interface/Gun"),
                Vector2.Zero, 0.920f, 255));
            iconIcon = new List<Picture>();
            iconIcon.Add(new Picture(content.Load<Texture2D>("Sprites/Interface/Icon"),
                Vector2.Zero, 0.920f, 255));
            iconIcon.Add(new Picture(content.Load<Texture2D>("Sprites/Interface/Icon"),
                Vector2.Zero, 0.920f, 255));

            gold = new List<InteractiveText>();
            guns = new List<InteractiveText>();
            icons = new List<InteractiveText>();
            roundGold = new List<InteractiveText>();
            roundGuns = new List<InteractiveText>();
            roundIcons = new List<InteractiveText>();
            playerNames = new List<InteractiveText>();
            descriptionLines = new List<InteractiveText>();
            roundText = new InteractiveText("", content.Load<SpriteFont>("Fonts/Ghosttown"),
                new Vector2(GraphicsDevice.Viewport.TitleSafeArea.Center.X,
                    GraphicsDevice.Viewport.TitleSafeArea.Top + 100), 0.901f, Color.White, true, 0.5f, Color.White);

            selectPass = new Picture(content.Load<Texture2D>("Sprites/Interface/Select_Pass"),
                Vector2.Zero, 0.9010f, 0);
        }
        /// <summary>
        /// Starts the hand sliding in or out. Input stays blocked, because ShowArms clears
        /// cardsActive until it finishes. The current player's name is highlighted and the other
        /// one is cleared.
        /// </summary>
        private void ShowCards(bool show)
        {
            new ShowArms(arms, cardDescription, show, GraphicsDevice.Viewport);

            if (currentPlayerTurn != -1)
                playerNames[currentPlayerTurn].Selected = true;

            if (show)
            {
                // Makes every card visible again, since ChooseCard fades out the card that was
                // played.
                foreach (Card card in players[currentPlayerTurn].Cards)
                    card.Picture.Opacity = 255;
            }

            if (currentPlayerTurn == 1)
                playerNames[0].Selected = false;
            else
                playerNames[1].Selected = false;
        }
        private void ShowResourcesPanels(bool show)
        {
            new ShowResources(resourcesPanels, show, GraphicsDevice.Viewport);
        }
        /// <summary>
        /// The batch is begun FrontToBack in Draw, so sorting by layer depth, not call order,
        /// decides what overlaps.
        /// </summary>
        private void DrawInterface()
        {
            arms.Draw(spriteBatch);
            cardDescription.Draw(spriteBatch);
            foreach (Picture panel in resourcesPanels)
                panel.Draw(spriteBatch);
            foreach (Picture icon in goldIcon)
                icon.Draw(spriteBatch);
            foreach (Picture icon in gunIcon)
                icon.Draw(spriteBatch);
            foreach (Picture icon in iconIcon)
                icon.Draw(spriteBatch);
            foreach (InteractiveText goldText in gold)
                goldText.Draw(spriteBatch);
            foreach (InteractiveText gunsText in guns)
                gunsText.Draw(spriteBatch);
            foreach (InteractiveText iconsText in icons)
                iconsText.Draw(spriteBatch);
            foreach (InteractiveText goldText in roundGold)
                goldText.Draw(spriteBatch);
            foreach (InteractiveText gunsText in roundGuns)
                gunsText.Draw(spriteBatch);
            foreach (InteractiveText iconsText in roundIcons)
                iconsText.Draw(spriteBatch);
            foreach (InteractiveText nameText in playerNames)
                nameText.Draw(spriteBatch);
            foreach (InteractiveText line in descriptionLines)
                line.Draw(spriteBatch);
            roundText.Draw(spriteBatch);
            selectPass.Draw(spriteBatch);

            if (currentPlayerTurn != -1)
            {
                foreach (Card card in players[currentPlayerTurn].Cards)
                    card.Picture.Draw(spriteBatch);
            }
        }
        /// <summary>
        /// Recomputed every frame so that icons, totals and names move with the panels while they
        /// slide.
        /// </summary>
        private void UpdateInterface()
        {
            for (int i = 0; i < players.Count; i++)
            {
                // The gold icon sits 70 below the panel top, and guns and icons follow with a
                // 10-pixel gap each.
                goldIcon[i].Bounds = new Rectangle(resourcesPanels[i].Bounds.Left + 20,
                    resourcesPanels[i].Bounds.Top + 70,
                    goldIcon[i].Texture.Width, goldIcon[i].Texture.Height);
                gunIcon[i].Bounds = new Rectangle(resourcesPanels[i].Bounds.Left + 20,
                    resourcesPanels[i].Bounds.Top + 70 + goldIcon[i].Bounds.Height + 10,
                    gunIcon[i].Texture.Width, gunIcon[i].Texture.Height);
                iconIcon[i].Bounds = new Rectangle(resourcesPanels[i].Bounds.Left + 20,
                    resourcesPanels[i].Bounds.Top + 70 + goldIcon[i].Bounds.Height + 10 +
                        gunIcon[i].Bounds.Height + 10,
                    iconIcon[i].Texture.Width, iconIcon[i].Texture.Height);

                gold[i].Position = new Vector2(goldIcon[i].Bounds.Right + 15, goldIcon[i].Bounds.Top - 5);
                guns[i].Position = new Vector2(gunIcon[i].Bounds.Right + 15, gunIcon[i].Bounds.Top - 5);
                icons[i].Position = new Vector2(iconIcon[i].Bounds.Right + 15, iconIcon[i].Bounds.Top - 5);

                // This round's income is shown 55 to the right of each total.
                roundGold[i].Position = new Vector2(gold[i].Position.X + 55, gold[i].Position.Y);
                roundGuns[i].Position = new Vector2(guns[i].Position.X + 55, guns[i].Position.Y);
                roundIcons[i].Position = new Vector2(icons[i].Position.X + 55, icons[i].Position.Y);

                // Battle has no resource economy on screen: totals read "inf." and round income is
                // blank.
                if (Game1.gameType.type == Type.Battle)
                {
                    gold[i].Text = "inf.";
                    guns[i].Text = "inf.";
                    icons[i].Text = "inf.";

                    roundGold[i].Text = "";
                    roundGuns[i].Text = "";
                    roundIcons[i].Text = "";
                }
                else
                {
                    gold[i].Text = players[i].Gold.ToString();
                    guns[i].Text = players[i].Guns.ToString();
                    icons[i].Text = players[i].Icons.ToString();

                    roundGold[i].Text = players[i].RoundGold.ToString();
                    roundGuns[i].Text = players[i].RoundGuns.ToString();
                    roundIcons[i].Text = players[i].RoundIcons.ToString();
                }

                playerNames[i].Position = new Vector2(resourcesPanels[i].Bounds.Center.X, resourcesPanels[i].Bounds.Top + 50);

                // Centres the hand: x = centreX + j·w − w·n/2. For example, three cards 100 wide
                // about 640 start at 490, 590 and 690.
                for (int j = 0; j < players[i].Cards.Count; j++)
                {
                    // First card starts at x = pic.Bounds.Width * index
                    players[i].Cards[j].Picture.Position =
                        new Vector2(
                            j * players[i].Cards[j].Picture.Texture.Width +
                            GraphicsDevice.Viewport.TitleSafeArea.Center.X -
                            players[i].Cards[j].Picture.Texture.Width * players[i].Cards.Count / 2,
                            arms.Bounds.Bottom - players[i].Cards[j].Picture.Texture.Height);

                    // Raises the selected card by a fifth of its height. The same index is applied
                    // to every player's hand.
                    if (selectedCardIndex == j)
                        players[i].Cards[j].Picture.Position -= new Vector2(0, players[i].Cards[j].Picture.Texture.Height / 5);
                }
            }

            // descriptionLines always holds exactly two entries, one per description line.
            for (int i = 0; i < 2; i++)
            {
                descriptionLines[i].Update();
                descriptionLines[i].Position = new Vector2(cardDescription.Bounds.Center.X,
                    cardDescription.Bounds.Top + 90 + i * 35);
            }

            if (currentPlayerTurn != -1)
            {
                if (cardsActive)
                {


                    // Marks the resource total that the selected card costs more of than the
                    // player has.
                    if (selectedCardIndex != -1)
                    {
                        descriptionLines[0].Text = players[currentPlayerTurn].Cards[selectedCardIndex].DescriptionFirstLine;
                        descriptionLines[1].Text = players[currentPlayerTurn].Cards[selectedCardIndex].DescriptionSecondLine;

                        gold[currentPlayerTurn].Selected = false;
                        guns[currentPlayerTurn].Selected = false;
                        icons[currentPlayerTurn].Selected = false;

                        if (players[currentPlayerTurn].Cards[selectedCardIndex].CardType == CardType.Gold &&
                            players[currentPlayerTurn].Gold < players[currentPlayerTurn].Cards[selectedCardIndex].Cost)
                            gold[currentPlayerTurn].Selected = true;
                        else if (players[currentPlayerTurn].Cards[selectedCardIndex].CardType == CardType.Guns &&
                            players[currentPlayerTurn].Guns < players[currentPlayerTurn].Cards[selectedCardIndex].Cost)
                            guns[currentPlayerTurn].Selected = true;
                        else if (players[currentPlayerTurn].Cards[selectedCardIndex].CardType == CardType.Icons &&
                            players[currentPlayerTurn].Icons < players[currentPlayerTurn].Cards[selectedCardIndex].Cost)
                            icons[currentPlayerTurn].Selected = true;
                    }

                    // A human moves the selection by pad through the ref argument. The CPU's
                    // choice is taken again on every frame.
                    if (players[currentPlayerTurn].PlayerType == PlayerType.Player)
                        players[currentPlayerTurn].SelectCard(gamePadStates[players[currentPlayerTurn].PlayerIndex],
                            ref selectedCardIndex);
                    else
                    {
                        selectedCardIndex = players[currentPlayerTurn].ChooseCard();
                    }

                    // Plays a card on a human's A press or once the CPU has chosen. The cost is
                    // paid only if affordable, and the sound plays either way.
                    if ((gamePadStates[players[currentPlayerTurn].PlayerIndex].Buttons.A == ButtonState.Pressed &&
                        previousGamePadStates[players[currentPlayerTurn].PlayerIndex].Buttons.A == ButtonState.Released &&
                        players[currentPlayerTurn].PlayerType == PlayerType.Player) ||
                        (players[currentPlayerTurn].PlayerType == PlayerType.CPU &&
                        players[currentPlayerTurn].HasChosenCard))
                    {
                        // selectedCardIndex must be a valid hand index here. ShowArms sets it to 2
                        // before enabling input.
                        switch (players[currentPlayerTurn].Cards[selectedCardIndex].CardType)
                        {
                            case CardType.Gold:
                                if (players[currentPlayerTurn].Gold >= players[currentPlayerTurn].Cards[selectedCardIndex].Cost)
                                {
                                    players[currentPlayerTurn].Gold -= players[currentPlayerTurn].Cards[selectedCardIndex].Cost;
                                    // Starts the chain: ChooseCard fades the card, its Delete
                                    // hides the hand, and ShowArms.Delete replaces the card and
                                    // opens the next choice or ends the turn.
                                    new ChooseCard(players[currentPlayerTurn].Cards[selectedCardIndex].Picture);
                                    gold[currentPlayerTurn].Selected = false;
                                    guns[currentPlayerTurn].Selected = false;
                                    icons[currentPlayerTurn].Selected = false;
                                    players[currentPlayerTurn].HasChosenCard = true;
                                    cardsPlayed++;
                                }
                                break;
                            case CardType.Guns:
                                if (players[currentPlayerTurn].Guns >= players[currentPlayerTurn].Cards[selectedCardIndex].Cost)
                                {
                                    players[currentPlayerTurn].Guns -= players[currentPlayerTurn].Cards[selectedCardIndex].Cost;
                                    new ChooseCard(players[currentPlayerTurn].Cards[selectedCardIndex].Picture);
                                    gold[currentPlayerTurn].Selected = false;
                                    guns[currentPlayerTurn].Selected = false;
                                    icons[currentPlayerTurn].Selected = false;
                                    players[currentPlayerTurn].HasChosenCard = true;
                                    cardsPlayed++;
                                }
                                break;
                            case CardType.Icons:
                                if (players[currentPlayerTurn].Icons >= players[currentPlayerTurn].Cards[selectedCardIndex].Cost)
                                {
                                    players[currentPlayerTurn].Icons -= players[currentPlayerTurn].Cards[selectedCardIndex].Cost;
                                    new ChooseCard(players[currentPlayerTurn].Cards[selectedCardIndex].Picture);
                                    gold[currentPlayerTurn].Selected = false;
                                    guns[currentPlayerTurn].Selected = false;
                                    icons[currentPlayerTurn].Selected = false;
                                    players[currentPlayerTurn].HasChosenCard = true;
                                    cardsPlayed++;
                                }
                                break;
                        }
                        Game1.soundBank.PlayCue("SelectCardSound");
                    }
                    else if ((gamePadStates[players[currentPlayerTurn].PlayerIndex].Buttons.X == ButtonState.Pressed &&
                        previousGamePadStates[players[currentPlayerTurn].PlayerIndex].Buttons.X == ButtonState.Released &&
                        players[currentPlayerTurn].PlayerType == PlayerType.Player) ||
                        (players[currentPlayerTurn].PlayerType == PlayerType.CPU &&
                        players[currentPlayerTurn].HasPassed))
                    {
                        // A pass (X, or HasPassed for the CPU) counts toward cardsPlayed without
                        // paying. HasChosenCard stays false, so the card's effect is not run.
                        new ChooseCard(players[currentPlayerTurn].Cards[selectedCardIndex].Picture);
                        gold[currentPlayerTurn].Selected = false;
                        guns[currentPlayerTurn].Selected = false;
                        icons[currentPlayerTurn].Selected = false;
                        cardsPlayed++;
                        Game1.soundBank.PlayCue("SelectCardSound");
                    }

                    selectPass.Opacity = 255;
                }
                // Every card the current player cannot afford is flagged Selected on every frame.
                foreach (Card card in players[currentPlayerTurn].Cards)
                {
                    if (card.CardType == CardType.Gold &&
                        players[currentPlayerTurn].Gold < card.Cost)
                        card.Picture.Selected = true;
                    else if (card.CardType == CardType.Guns &&
                        players[currentPlayerTurn].Guns < card.Cost)
                        card.Picture.Selected = true;
                    else if (card.CardType == CardType.Icons &&
                        players[currentPlayerTurn].Icons < card.Cost)
                        card.Picture.Selected = true;
                    else
                        card.Picture.Selected = false;
                }

                roundText.Opacity = 0;

                selectPass.Bounds = new Rectangle(
                    GraphicsDevice.Viewport.TitleSafeArea.Center.X - selectPass.Bounds.Width / 2,
                    cardDescription.Bounds.Bottom + 10, selectPass.Bounds.Width, selectPass.Bounds.Height);
            }
            else
            {
                // The round banner appears only once round 1 has started.
                if (currentRound > 0)
                {
                    roundText.Text = "Round " + currentRound.ToString();
                    roundText.Opacity = 255;
                    roundText.Update();
                }
            }
        }
        /// <summary>
        /// Moves to the next player's card turn. After the last player it enters the round phase
        /// (−1), and the step from −1 to 0 opens a new round.
        /// </summary>
        public void ChangeTurn()
        {
            currentPlayerTurn++;
            cardsPlayed = 0;

            // Resetting here makes the 80-frame checks count from the start of each phase.
            roundIterations = 0;
            hasTriedToStopRoundBecauseOfNoCaravanButFailed = false;

            // Entering the round phase restores Hitpoints and starting positions and respawns
            // units.
            if (currentPlayerTurn == players.Count)
            {
                currentPlayerTurn = -1;

                ShowResourcesPanels(false);

                foreach (Player player in players)
                    player.Hitpoints = player.MaxHitpoints;

                // Must match the starting positions in UpdateLoading.
                if (Game1.gameType.battleType != BattleType.PlayersCoop)
                {
                    players[0].Position = new Vector3(30, 0, map.MapSize.Y / 2);
                    players[0].TopRotation = MathHelper.PiOver2;
                    players[0].BottomRotation = MathHelper.PiOver2;
                    players[0].Speed = 0;
                    players[1].Position = new Vector3(map.MapSize.X - 30, 0, map.MapSize.Y / 2);
                    players[1].TopRotation = -MathHelper.PiOver2;
                    players[1].BottomRotation = -MathHelper.PiOver2;
                    players[1].Speed = 0;
                }
                else
                {
                    players[0].Position = new Vector3(map.MapSize.X / 2 - 30, 0, map.MapSize.Y / 2);
                    players[0].TopRotation = -MathHelper.PiOver2;
                    players[0].BottomRotation = -MathHelper.PiOver2;
                    players[0].Speed = 0;
                    // Co-op can be down to one player after a removal.
                    if (players.Count == 2)
                    {
                        players[1].Position = new Vector3(map.MapSize.X / 2 + 30, 0, map.MapSize.Y / 2);
                        players[1].TopRotation = MathHelper.PiOver2;
                        players[1].BottomRotation = MathHelper.PiOver2;
                        players[1].Speed = 0;
                    }
                }

                // Battle keeps its units between rounds. The other modes respawn every active
                // unit.
                if (Game1.gameType.type != Type.Battle)
                {
                    foreach (Unit unit in map.Units)
                        if (unit.Active)
                            unit.Spawn();

                    if (Game1.gameType.type == Type.Railroad)
                    foreach (Player player in players)
                    {
                        // Railroad units bought during the card turns come onto the field now, and
                        // the queue is emptied.
                        foreach (UnitType unitType in player.Units)
                            SpawnUnit(unitType, player);
                        player.Units.Clear();
                    }
                }
            }
            else
                ShowCards(true);

            // Start of a new round, reached right after the round phase ends.
            if (currentPlayerTurn == 0)
            {
                // Checked before currentRound is incremented, so Survival is won once round 30
                // ends.
                if (Game1.gameType.type == Type.Survival &&
                    currentRound == levels.Count)
                {
                    gameState = GameState.Paused;
                    gameWon = true;
                    Game1.screenManager.screens[(int)Screens.GameEnd].Show(Transition.Fade, 100);
                }

                // When the panels finish sliding in, ShowResources adds each player's round income
                // to the totals, once per round.
                ShowResourcesPanels(true);
                currentRound++;

                foreach (Player player in players)
                {
                    player.InstaKill = false;
                    player.Calumet = false;
                }
            }
        }
        /// <summary>
        /// Returns to the pre-match state. With map null, Draw skips the world, and the cleared
        /// player and HUD lists are refilled by loading step 0.
        /// </summary>
        public void Reset()
        {
            loadingSteps = 16;
            loadingProgress = 0;

            currentPlayerTurn = -1;
            selectedCardIndex = -1;

            currentRound = 0;
            gameActive = false;
            cardsActive = false;

            // Stays Paused until Load switches to Loading.
            gameState = GameState.Paused;

            arms.Bounds = new Rectangle(0, GraphicsDevice.Viewport.Bounds.Bottom + Card.Deck[0].Picture.Texture.Height,
                GraphicsDevice.Viewport.Width, (int)(arms.Texture.Height * (float)GraphicsDevice.Viewport.Width / 1920));
            cardDescription.Bounds = new Rectangle(GraphicsDevice.Viewport.TitleSafeArea.Center.X - cardDescription.Texture.Width / 2, GraphicsDevice.Viewport.Bounds.Top - cardDescription.Texture.Height,
                cardDescription.Texture.Width, cardDescription.Texture.Height);

            resourcesPanels[0].Bounds = new Rectangle(GraphicsDevice.Viewport.Bounds.Left - resourcesPanels[0].Texture.Width,
                GraphicsDevice.Viewport.TitleSafeArea.Top,
                resourcesPanels[0].Texture.Width, resourcesPanels[0].Texture.Height);
            resourcesPanels[1].Bounds = new Rectangle(GraphicsDevice.Viewport.Bounds.Right,
                GraphicsDevice.Viewport.TitleSafeArea.Top,
                resourcesPanels[1].Texture.Width, resourcesPanels[1].Texture.Height);
            resourcesPanels[1].Opacity = 255;

            players.Clear();
            gold.Clear();
            guns.Clear();
            icons.Clear();
            roundGold.Clear();
            roundGuns.Clear();
            roundIcons.Clear();
            descriptionLines.Clear();
            playerNames.Clear();

            selectPass.Opacity = 0;
            roundText.Opacity = 0;

            cardsPlayed = 0;

            Particle.Particles.Clear();

            // Slot 1's icons are shown again because a previous single-player match may have
            // hidden them.
            goldIcon[1].Opacity = 255;
            gunIcon[1].Opacity = 255;
            iconIcon[1].Opacity = 255;

            map = null;
            pathFindingIterations = 0;
            Robot.currentPathfindingRobot = 0;

            roundIterations = 0;
            hasTriedToStopRoundBecauseOfNoCaravanButFailed = false;

            levels.Clear();
            // The first Reset runs from this component's LoadContent, before Game1.LoadContent has
            // fetched the cue, so gameMusic can still be null.
            if (Game1.gameMusic != null)
                Game1.gameMusic.Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        /// Spawns one unit by reusing an inactive one of the same type and player when possible. In
        /// Battle, fighting units come out of each of the player's active mine shafts.
        /// </summary>
        internal void SpawnUnit(UnitType unitType, Player player)
        {
            bool spawned = false;

            // True outside Battle, and in Battle for mine shafts, watchtowers and cannons.
            if ((Game1.gameType.type == Type.Battle &&
                (unitType != UnitType.MineShaft && unitType != UnitType.Watchtower && unitType != UnitType.Cannon)) == false)
            {
                // Only the first matching inactive unit is spawned.
                foreach (Unit unit in map.Units)
                    if (unit.Active == false &&
                        unit.Type == unitType &&
                        spawned == false &&
                        unit.Player == player)
                    {
                        unit.Spawn();
                        spawned = true;
                    }
            }
            else
            {
                // Reuse in Battle needs one inactive unit for every active mine shaft. With no
                // mine shafts both counts are 0, and nothing spawns.
                List<Unit> allMineShafts = new List<Unit>();
                List<Unit> inactiveMineShafts = new List<Unit>();

                foreach (Unit unit in map.Units)
                    if (unit.Type == UnitType.MineShaft && unit.Player.EnemyPlayerIndex == player.EnemyPlayerIndex &&
                        unit.Active)
                        allMineShafts.Add(unit);

                // Stops collecting once there is one unit per mine shaft.
                foreach (Unit unit in map.Units)
                    if (unit.Active == false &&
                        unit.Type == unitType &&
                        unit.Player.EnemyPlayerIndex == player.EnemyPlayerIndex &&
                        inactiveMineShafts.Count < allMineShafts.Count)
                        inactiveMineShafts.Add(unit);

                if (inactiveMineShafts.Count == allMineShafts.Count)
                {
                    spawned = true;
                    for (int i = 0; i < allMineShafts.Count; i++)
                        inactiveMineShafts[i].SpawnMineShaft(allMineShafts[i]);
                }
            }

            if (spawned == false)
            {
                switch (unitType)
                {
                    case UnitType.Bandito:
                    case UnitType.Banker:
                    case UnitType.Outlaw:
                    case UnitType.Ranger:
                    case UnitType.Sheriff:
                    case UnitType.Undertaker:
                    case UnitType.Caravan:
                    case UnitType.Chief:
                        if (Game1.gameType.type != Type.Battle)
                            map.Units.Add(new Robot(unitType, player));
                        else
                        {
                            // One new robot for each active mine shaft on the player's side,
                            // placed at that shaft.
                            for (int i = 0; i < map.Units.Count; i++)
                            {
                                if (map.Units[i].Type == UnitType.MineShaft &&
                                    map.Units[i].Player.EnemyPlayerIndex == player.EnemyPlayerIndex &&
                                    map.Units[i].Active)
                                {
                                    map.Units.Add(new Robot(unitType, player));
                                    map.Units[map.Units.Count - 1].SpawnMineShaft(map.Units[i]);
                                }
                            }
                        }
                        break;
                    case UnitType.Cannon:
                        map.Units.Add(new Cannon(player, unitType));
                        break;
                    case UnitType.MineShaft:
                        map.Units.Add(new MineShaft(player, unitType));
                        break;
                    case UnitType.Watchtower:
                        map.Units.Add(new Watchtower(player, unitType));
                        break;
                }

                // Spawns the last added unit only if it is still inactive.
                if (map.Units[map.Units.Count - 1].Active == false)
                    map.Units[map.Units.Count - 1].Spawn();
            }
        }

        #region Actions
        /// <summary>
        /// Slides the card arms and description in or out. Its Delete then continues the turn:
        /// replacing the card and either ending the turn or offering the next card.
        /// </summary>
        private class ShowArms : Action
        {
            private Picture arms;
            private Picture cardDescription;
            private Viewport viewport;
            private bool show;
            private float iteration, descriptionIteration;

            public ShowArms(Picture arms, Picture cardDescription, bool show, Viewport viewport)
            {
                this.arms = arms;
                this.cardDescription = cardDescription;
                this.viewport = viewport;
                this.show = show;

                // The arms start one card height below their bounds, and the description starts
                // one width above the top.
                if (show)
                {
                    startValue = arms.Bounds.Bottom + Card.Deck[0].Picture.Texture.Height;
                    iteration = startValue;
                    descriptionIteration = -cardDescription.Bounds.Width;
                }
                else
                {
                    startValue = viewport.TitleSafeArea.Bottom;
                    iteration = startValue;
                    descriptionIteration = cardDescription.Bounds.Top;
                }
                // Card input is blocked until the slide finishes.
                Game1.gameManager.cardsActive = false;
            }
            public override void Update()
            {
                if (Game1.gameManager.gameState != GameState.Paused)
                {
                    if (show)
                    {
                        // Each step is a fraction of the remaining gap, 1/50 for the arms and 1/10
                        // for the description, so both slow as they arrive.
                        iteration -= (arms.Bounds.Bottom + Card.Deck[0].Picture.Texture.Height - viewport.TitleSafeArea.Bottom) / 50f;
                        descriptionIteration += (viewport.TitleSafeArea.Top - cardDescription.Bounds.Top) / 10f;
                    }
                    else
                    {
                        iteration += (arms.Bounds.Bottom + Card.Deck[0].Picture.Texture.Height - viewport.TitleSafeArea.Bottom) / 50f;
                        descriptionIteration -= (viewport.TitleSafeArea.Top - cardDescription.Bounds.Top + 10) / 10f;
                    }


                    // Fractional steps never land exactly, so the slide in ends within 2 pixels of
                    // the safe bottom. The slide out ends once the arms are a card height past the
                    // screen bottom.
                    if ((arms.Bounds.Bottom < viewport.TitleSafeArea.Bottom + 2 && show) ||
                        (arms.Bounds.Bottom - Card.Deck[0].Picture.Texture.Height > viewport.Bounds.Bottom && show == false))
                        Delete();

                    if (show)
                    {
                        arms.Bounds = new Rectangle(0, (int)iteration,
                            arms.Bounds.Width, arms.Bounds.Height);
                        cardDescription.Bounds = new Rectangle(cardDescription.Bounds.X, (int)descriptionIteration,
                            cardDescription.Bounds.Width, cardDescription.Bounds.Height);
                    }
                    else
                    {
                        arms.Bounds = new Rectangle(0, (int)iteration - (arms.Bounds.Height - 1),
                            arms.Bounds.Width, arms.Bounds.Height);
                        cardDescription.Bounds = new Rectangle(cardDescription.Bounds.X, (int)descriptionIteration,
                            cardDescription.Bounds.Width, cardDescription.Bounds.Height);
                    }

                    base.Update();
                }

                // Reset empties players, which ends the slide.
                if (Game1.gameManager.players.Count == 0)
                    Delete();
            }
            /// <summary>
            /// After hiding, the used card is swapped for a new one from GiveCard. If cardsPlayed
            /// has reached RoundCards the turn changes, and otherwise the hand slides in again.
            /// </summary>
            public override void Delete()
            {
                if (Game1.gameManager.players.Count > 0)
                {
                    if (show == false)
                    {
                        Game1.gameManager.players[Game1.gameManager.currentPlayerTurn].Cards.Remove(
                            Game1.gameManager.players[Game1.gameManager.currentPlayerTurn].Cards[Game1.gameManager.selectedCardIndex]);
                        Game1.gameManager.players[Game1.gameManager.currentPlayerTurn].Cards.Add(
                            Game1.gameManager.players[Game1.gameManager.currentPlayerTurn].GiveCard());
                        Game1.gameManager.players[Game1.gameManager.currentPlayerTurn].HasPassed = false;
                        Game1.gameManager.selectedCardIndex = -1;
                        if (Game1.gameManager.cardsPlayed == Game1.gameManager.players[Game1.gameManager.currentPlayerTurn].RoundCards)
                            Game1.gameManager.ChangeTurn();
                        else
                            Game1.gameManager.ShowCards(true);
                    }
                    else
                    {
                        // The first selection is card 2, so the hand must hold at least three
                        // cards.
                        Game1.gameManager.selectedCardIndex = 2;
                        Game1.gameManager.cardsActive = true;
                    }
                }

                base.Delete();
            }
        }
        /// <summary>
        /// Slides both resource panels. Panel 1 mirrors panel 0 from the right, offset by half its
        /// width when the safe area is narrower than the viewport.
        /// </summary>
        private class ShowResources : Action
        {
            private List<Picture> resources;
            private Viewport viewport;
            private bool show;
            private float iteration;

            public ShowResources(List<Picture> resources, bool show, Viewport viewport)
            {
                this.resources = resources;
                this.viewport = viewport;
                this.show = show;

                if (show)
                {
                    startValue = resources[0].Bounds.Left;
                    iteration = startValue;
                }
                else
                {
                    startValue = viewport.TitleSafeArea.Left;
                    iteration = startValue;
                }
            }
            public override void Update()
            {
                if (Game1.gameManager.gameState != GameState.Paused)
                {
                    if (show)
                        iteration += (viewport.TitleSafeArea.Left - resources[0].Bounds.Left) / 10f;
                    else
                        iteration -= (viewport.TitleSafeArea.Left - resources[0].Bounds.Left) / 10f;

                    // Stops within 3 pixels of the safe left edge, since the steps are fractional.
                    if ((resources[0].Bounds.Left > viewport.TitleSafeArea.Left - 3 && show) ||
                        (resources[0].Bounds.Right < viewport.Bounds.Left && show == false))
                        Delete();

                    if (show)
                    {
                        resources[0].Bounds = new Rectangle((int)iteration, resources[0].Bounds.Y,
                            resources[0].Bounds.Width, resources[0].Bounds.Height);
                        if (viewport.TitleSafeArea.Width == viewport.Bounds.Width)
                            resources[1].Bounds = new Rectangle((int)(-iteration - resources[1].Texture.Width + viewport.TitleSafeArea.Width + viewport.TitleSafeArea.Left), resources[1].Bounds.Y,
                                resources[1].Bounds.Width, resources[1].Bounds.Height);
                        else
                            resources[1].Bounds = new Rectangle((int)(-iteration - resources[1].Texture.Width/2 + viewport.TitleSafeArea.Width + viewport.TitleSafeArea.Left), resources[1].Bounds.Y,
                                resources[1].Bounds.Width, resources[1].Bounds.Height);
                    }
                    else
                    {
                        resources[0].Bounds = new Rectangle((int)iteration - 1, resources[0].Bounds.Y,
                            resources[0].Bounds.Width, resources[0].Bounds.Height);
                        if (viewport.TitleSafeArea.Width == viewport.Bounds.Width)
                            resources[1].Bounds = new Rectangle((int)(-iteration - resources[1].Texture.Width + viewport.TitleSafeArea.Width + viewport.TitleSafeArea.Left), resources[1].Bounds.Y,
                                resources[1].Bounds.Width, resources[1].Bounds.Height);
                        else
                            resources[1].Bounds = new Rectangle((int)(-iteration - resources[1].Texture.Width/2 + viewport.TitleSafeArea.Width + viewport.TitleSafeArea.Left), resources[1].Bounds.Y,
                                resources[1].Bounds.Width, resources[1].Bounds.Height);
                    }

                    base.Update();
                }

                if (Game1.gameManager.players.Count == 0)
                    Delete();
            }
            /// <summary>
            /// Finishing the slide in is where round income joins the totals.
            /// </summary>
            public override void Delete()
            {
                if (Game1.gameManager.players.Count > 0)
                {
                    if (show)
                    {
                        foreach (Player player in Game1.gameManager.players)
                        {
                            player.Gold += player.RoundGold;
                            player.Guns += player.RoundGuns;
                            player.Icons += player.RoundIcons;
                        }
                    }
                }
                base.Delete();
            }
        }
        /// <summary>
        /// Fades the chosen card and the Select/Pass picture together: 255 × iterations / 20. For
        /// example, 20 gives 255, 10 gives 127.5 and 0 gives 0.
        /// </summary>
        private class ChooseCard : Action
        {
            private InteractivePicture card;
            public ChooseCard(InteractivePicture card)
                : base(ActionMode.Backwards, 20, 0)
            {
                this.card = card;
                // Input stays blocked during the fade.
                Game1.gameManager.cardsActive = false;
            }
            public override void Update()
            {
                if (Game1.gameManager.gameState != GameState.Paused)
                {
                    card.Opacity = (float)iterations / 20 * 255;
                    Game1.gameManager.selectPass.Opacity = card.Opacity;

                    base.Update();
                }

                if (Game1.gameManager.players.Count == 0)
                    Delete();
            }
            /// <summary>
            /// Runs the card's effect only if it was played, not passed, then starts hiding the
            /// hand.
            /// </summary>
            public override void Delete()
            {
                if (Game1.gameManager.players.Count > 0)
                {
                    if (Game1.gameManager.currentPlayerTurn == 0)
                    {
                        if (Game1.gameManager.players[Game1.gameManager.currentPlayerTurn].HasChosenCard)
                        {
                            Game1.gameManager.players[Game1.gameManager.currentPlayerTurn].Cards[
                                Game1.gameManager.selectedCardIndex].ExecuteAtChoose(
                                Game1.gameManager.players[Game1.gameManager.currentPlayerTurn]);
                            Game1.gameManager.players[Game1.gameManager.currentPlayerTurn].HasChosenCard = false;
                        }
                    }
                    else
                    {
                        if (Game1.gameManager.players[Game1.gameManager.currentPlayerTurn].HasChosenCard)
                        {
                            Game1.gameManager.players[Game1.gameManager.currentPlayerTurn].Cards[
                                Game1.gameManager.selectedCardIndex].ExecuteAtChoose(
                                Game1.gameManager.players[Game1.gameManager.currentPlayerTurn]);
                            Game1.gameManager.players[Game1.gameManager.currentPlayerTurn].HasChosenCard = false;
                        }
                    }

                    Game1.gameManager.ShowCards(false);
                }
                base.Delete();
            }
        }
        #endregion
    }
}

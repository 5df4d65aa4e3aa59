using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Cowbots
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Exit is deferred. ExitGame only sets this flag, and the next Update calls Exit.
        /// </summary>
        static bool exitPlz = false;

        public static ScreenManager screenManager;
        static GamerServicesComponent gamerServicesComponent;

        public static GameManager gameManager;

        public static Camera camera;

        internal static GameType gameType;
        public static Random random;

        AudioEngine audioEngine;
        WaveBank waveBank;
        public static SoundBank soundBank;

        public static Cue menuMusic;
        public static Cue gameMusic;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Non-widescreen adapters get a 1280×720 back buffer and widescreen ones 1920×1080.
            // The HUD scales the arms image against a 1920 width.
            if (!GraphicsAdapter.DefaultAdapter.IsWideScreen)
            {
                graphics.PreferredBackBufferWidth = 1280;
                graphics.PreferredBackBufferHeight = 720;
            }
            else
            {
                graphics.PreferredBackBufferWidth = 1920;
                graphics.PreferredBackBufferHeight = 1080;
            }
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            screenManager = new ScreenManager(this);
            // Screen manager and game manager each get their own ContentManager on the same root,
            // so each one caches its own copies of loaded assets.
            screenManager.content = new ContentManager(Services, "Content");
            gamerServicesComponent = new GamerServicesComponent(this);
            gameManager = new GameManager(this);
            gameManager.content = new ContentManager(Services, "Content");
            camera = new Camera(this, Vector3.Zero);
            camera.Rotation = new Vector3(0, MathHelper.Pi, MathHelper.ToRadians(-40));


            // All components use the default order, so they update and draw in the order added:
            // the game manager first, then screens drawn over it.
            Components.Add(gameManager);
            Components.Add(screenManager);
            Components.Add(gamerServicesComponent);
            Components.Add(camera);

            random = new Random();

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Audio comes from the XACT project files. Every cue in the game is played through
            // soundBank.
            audioEngine = new AudioEngine("Content/Audio/GameAudio.xgs");
            waveBank = new WaveBank(audioEngine, "Content/Audio/Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content/Audio/Sound Bank.xsb");

            // A cue can be played once. GameManager fetches a new GameMusic cue before each match
            // instead of replaying this one.
            menuMusic = soundBank.GetCue("MenuMusic");
            gameMusic = soundBank.GetCue("GameMusic");
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Updates all actions
            Action.UpdateAll();

            // Checks to see if game should exit
            if (exitPlz)
                this.Exit();

            // The XACT engine needs Update every frame for cues to keep playing and advance.
            audioEngine.Update();

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }

        /// <summary>
        /// Sets boolean exitPlz to true.  Game will exit in next update cycle.
        /// </summary>
        public static void ExitGame()
        {
            exitPlz = true;
        }

        internal static void StartNewGame(Screen currentScreen)
        {
            // The menu scene fades out over 100 while the current screen goes to Loading with a
            // 70-long fade to black both ways.
            screenManager.screens[(int)Screens.MenuScene].Hide(Transition.Fade, 100);
            screenManager.ChangeScreen(currentScreen, screenManager.screens[(int)Screens.Loading], Transition.FadeToBlack, 
                Transition.FadeToBlack, 70, 70);
        }
        
        /// <summary>
        /// Returns the direction from pointA to pointB in [0, 2π), measured from +X toward +Y. For
        /// example, (0,0)→(1,1) gives π/4 and (0,0)→(−1,0) gives π. Equal points divide 0 by 0 and
        /// give NaN.
        /// </summary>
        public static float GetAngle(Vector2 pointA, Vector2 pointB)
        {
            float angle;
            // Each branch covers one quadrant with a non-negative atan ratio plus a quarter-turn
            // offset. The four tests cover every ordered pair, so −1 comes back only when a
            // coordinate is NaN.
            if (pointA.X >= pointB.X && pointA.Y >= pointB.Y)
                angle = (float)Math.Atan((pointA.Y - pointB.Y) / (pointA.X - pointB.X)) + MathHelper.Pi;
            else if (pointA.X <= pointB.X && pointA.Y >= pointB.Y)
                angle = (float)Math.Atan((pointB.X - pointA.X) / (pointA.Y - pointB.Y)) + (3f / 2) * MathHelper.Pi;
            else if (pointA.X <= pointB.X && pointA.Y <= pointB.Y)
                angle = (float)Math.Atan((pointB.Y - pointA.Y) / (pointB.X - pointA.X));
            else if (pointA.X >= pointB.X && pointA.Y <= pointB.Y)
                angle = (float)Math.Atan((pointA.X - pointB.X) / (pointB.Y - pointA.Y)) + (1f / 2) * MathHelper.Pi;
            else
                angle = -1;

            return angle;
        }

    }
}

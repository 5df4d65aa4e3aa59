/*
 * Owns every menu and game screen and polls the four gamepads once per frame. It passes both the
 * current and the previous frame's states to each screen so screens can detect button edges.
 * Screens are created once in a fixed order and looked up by casting a Screens value to a list
 * index. A screen change takes two steps: ChangeScreen hides the old screen and records the new
 * one, then each Update checks whether the old one has finished hiding before showing the new one.
 * Pop-ups are appended to the same list and pause an active game.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Cowbots
{
    public class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// The order must match the Screens enum, because code indexes it as
        /// screens[(int)Screens.X]. Pop-ups are appended at the end.
        /// </summary>
        internal List<Screen> screens;

        public GamePadState[] gamePadStates;
        public GamePadState[] previousGamePadStates;
        public ContentManager content;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Index into the gamepad arrays of the controlling player; 0 selects player one.
        /// </summary>
        public int playerIndex;

        public int playerIndexPause;

        /// <summary>
        /// Culling is off, so both sides of every triangle are drawn. This state is applied to the
        /// device on every Draw.
        /// </summary>
        public RasterizerState gameRasterizerState = new RasterizerState()
        {
            CullMode = CullMode.None,
        };

        //Transition information
        Screen previousScreen, newScreen;
        /// <summary>
        /// Held from ChangeScreen until the frame in which the old screen reports Hidden.
        /// </summary>
        Transition inTransition;
        int inTime;
        bool currentTransition;

        public int secondPlayer;

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            screens = new List<Screen>();

            gamePadStates = new GamePadState[4];
            previousGamePadStates = new GamePadState[4];
            for (int i = 0; i < 4; i++)
                previousGamePadStates[i] = GamePad.GetState(PlayerIndex.One);

            playerIndex = 0;
            

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // The add order fixes each screen's index, so inserting a screen anywhere but the end
            // shifts every later index.
            screens.Add(new MainMenu(GraphicsDevice.Viewport));
            screens.Add(new MenuScene(GraphicsDevice.Viewport));
            screens.Add(new Splash(GraphicsDevice.Viewport));
            screens.Add(new Logo(GraphicsDevice.Viewport));
            screens.Add(new Credits(GraphicsDevice.Viewport));
            screens.Add(new ChooseGame(GraphicsDevice.Viewport));
            screens.Add(new ChooseCPU(GraphicsDevice.Viewport));
            screens.Add(new ChooseDifficulty(GraphicsDevice.Viewport));
            screens.Add(new SelectPlayer(GraphicsDevice.Viewport));
            screens.Add(new Loading(GraphicsDevice.Viewport));
            screens.Add(new Screen(GraphicsDevice.Viewport));
            screens.Add(new GamePause(GraphicsDevice.Viewport));
            screens.Add(new InstructionsA(GraphicsDevice.Viewport));
            screens.Add(new InstructionsB(GraphicsDevice.Viewport));
            screens.Add(new InstructionsC(GraphicsDevice.Viewport));
            screens.Add(new InstructionsD(GraphicsDevice.Viewport));
            screens.Add(new InstructionsE(GraphicsDevice.Viewport));
            screens.Add(new InstructionsF(GraphicsDevice.Viewport));
            screens.Add(new GameEnd(GraphicsDevice.Viewport));

            screens[(int)Screens.Logo].Show(Transition.FadeToBlack, 170);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            gamePadStates[0] = GamePad.GetState(PlayerIndex.One);
            gamePadStates[1] = GamePad.GetState(PlayerIndex.Two);
            gamePadStates[2] = GamePad.GetState(PlayerIndex.Three);
            gamePadStates[3] = GamePad.GetState(PlayerIndex.Four);

            // Walks from the end, so the most recently added screens, such as pop-ups, update
            // before earlier ones.
            for (int i = screens.Count - 1; i >= 0; i--)
                screens[i].Update(gamePadStates, previousGamePadStates, gameTime);

            // Checked after the screens update, so a screen that becomes Hidden this frame lets
            // the next screen appear in the same frame.
            if (currentTransition)
                UpdateTransition();

            // Copied only after every screen has read both arrays. Copying earlier would make
            // current and previous equal, and no press edge would ever be seen.
            for (int i = 0; i < 4; i++)
                previousGamePadStates[i] = gamePadStates[i];

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // FrontToBack sorts sprites by layer depth, so on-screen layering follows each
            // sprite's depth rather than the loop order below.
            spriteBatch.Begin(SpriteSortMode.FrontToBack , BlendState.AlphaBlend);

            // These device states apply to any 3D drawing the screens do during the loop, since
            // batched sprites are deferred until End.
            GraphicsDevice.RasterizerState = gameRasterizerState;
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            for (int i = screens.Count - 1; i >= 0; i--)
                screens[i].Draw(spriteBatch);

            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// A second call before the first transition finishes overwrites the stored target, so only
        /// the latest new screen is shown.
        /// </summary>
        internal void ChangeScreen(Screen previousScreen, Screen newScreen, Transition outTransition, Transition inTransition, int outTime, int inTime)
        {
            this.previousScreen = previousScreen;
            this.newScreen = newScreen;
            this.inTransition = inTransition;
            this.inTime = inTime;
            currentTransition = true;
            previousScreen.Hide(outTransition, outTime);
        }

        private void UpdateTransition()
        {
            // Polled on each Update; nothing is shown until the old screen is Hidden.
            if (previousScreen.ScreenState == ScreenState.Hidden)
            {
                newScreen.Show(inTransition, inTime);
                newScreen = null;
                previousScreen = null;
                currentTransition = false;
            }
        }

        internal void ShowPopUp(string text, bool question)
        {
            // Appending at the end makes the pop-up update first and leaves the indices of the
            // built-in screens unchanged. The game is paused only if one is active.
            screens.Add(new PopUp(GraphicsDevice.Viewport, text, question));

            if (Game1.gameManager.gameActive)
                Game1.gameManager.gameState = GameState.Paused;
        }

        internal void ShowPopUp(string text)
        {
            screens.Add(new PopUp(GraphicsDevice.Viewport, text));

            if (Game1.gameManager.gameActive)
                Game1.gameManager.gameState = GameState.Paused;
        }
    }
}

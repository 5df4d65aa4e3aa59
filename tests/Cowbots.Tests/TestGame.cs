using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Cowbots.Tests
{
    /// <summary>
    /// The real game as Program starts it, stepped one 1/60 s frame at a time and driven
    /// through the controller stand-in's test input.
    /// </summary>
    class TestGame : Game1
    {
        static readonly TimeSpan Frame = TimeSpan.FromTicks(166667);
        TimeSpan total;

        public TestGame()
        {
            typeof(Game1).GetField("exitPlz", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Guide.IsTrialMode = true;
            Game1.gameType = new GameType();
            PopUp.answer = Answer.Null;
            for (int i = 0; i < 4; i++)
                GamePad.TestStates[i] = new GamePadState();
            RunOneFrame();
        }

        public bool Exited { get; private set; }

        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            Exited = true;
            base.OnExiting(sender, args);
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                total += Frame;
                GameTime gameTime = new GameTime(total, Frame);
                FrameworkDispatcher.Update();
                Update(gameTime);
                Draw(gameTime);
            }
        }

        public void Hold(PlayerIndex pad, GamePadState state, int frames)
        {
            GamePad.TestStates[(int)pad] = state;
            Step(frames);
            GamePad.TestStates[(int)pad] = new GamePadState();
        }

        /// <summary>Presses and releases the buttons, then lets the screens settle.</summary>
        public void Press(Buttons buttons, PlayerIndex pad = PlayerIndex.One, int settle = 120)
        {
            Hold(pad, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons), 1);
            Step(settle);
        }

        internal Screen Screen(Screens screen)
        {
            return screenManager.screens[(int)screen];
        }

        internal bool Shows(Screens screen)
        {
            return Screen(screen).ScreenState == ScreenState.Active;
        }

        /// <summary>Start on the Splash, then the main menu.</summary>
        public void ToMainMenu()
        {
            Step(700);
            Press(Buttons.Start);
        }
    }
}

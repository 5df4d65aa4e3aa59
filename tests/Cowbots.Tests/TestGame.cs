using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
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
        /// <summary>
        /// 166667 ticks is 16.6667 ms, 10,000,000 / 60 rounded up, so 60 steps are about one
        /// second.
        /// </summary>
        static readonly TimeSpan Frame = TimeSpan.FromTicks(166667);
        TimeSpan total;

        public TestGame()
        {
            // exitPlz is static and would carry over from the previous test's game.
            typeof(Game1).GetField("exitPlz", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // Every test starts in trial mode. StartVersus clears it for the bought modes.
            Guide.IsTrialMode = true;
            Game1.gameType = new GameType();
            PopUp.answer = Answer.Null;
            for (int i = 0; i < 4; i++)
                GamePad.TestStates[i] = new GamePadState();
            // This initializes the game and runs its first frame, so tests start from loaded
            // screens.
            RunOneFrame();
        }

        /// <summary>Program runs one game a process, the tests one a test: the next game's audio starts anew.</summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // GetField returns null if this private field is renamed, and SetValue then throws.
            FieldInfo audioState = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            audioState.SetValue(null, Enum.ToObject(audioState.FieldType, 0));
        }

        public bool Exited { get; private set; }

        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            Exited = true;
            base.OnExiting(sender, args);
        }

        internal GameManager Manager
        {
            get { return gameManager; }
        }

        internal Player Player(int index)
        {
            return gameManager.players[index];
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                // Time only moves forward here, so total grows across all calls of one game.
                total += Frame;
                GameTime gameTime = new GameTime(total, Frame);
                FrameworkDispatcher.Update();
                Update(gameTime);
                // Only frames 0, 10, 20, … of a call are drawn, so Step(1) always draws and
                // Step(25) draws three times.
                if (i % 10 == 0)
                    Draw(gameTime);
            }
        }

        /// <summary>Steps until the condition holds; false if it did not within the frames.</summary>
        public bool StepUntil(Func<bool> condition, int frames)
        {
            // The condition is checked before each frame. If it already holds, no frame runs, and
            // with 0 frames only the final check happens.
            for (int i = 0; i < frames && !condition(); i++)
                Step();
            return condition();
        }

        public void Hold(PlayerIndex pad, GamePadState state, int frames)
        {
            GamePad.TestStates[(int)pad] = state;
            Step(frames);
            // The pad always ends neutral, so nothing stays held into the next call.
            GamePad.TestStates[(int)pad] = new GamePadState();
        }

        /// <summary>Presses and releases the buttons, then lets the screens settle.</summary>
        public void Press(Buttons buttons, PlayerIndex pad = PlayerIndex.One, int settle = 120)
        {
            Hold(pad, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons), 1);
            Step(settle);
        }

        /// <summary>Moves a menu's selection down (or up), one step at a time.</summary>
        public void Down(int times, Buttons direction = Buttons.DPadDown)
        {
            for (int i = 0; i < times; i++)
            {
                Hold(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, direction), 1);
                // The 15 neutral frames make each move count as its own press.
                Step(15);
            }
        }

        internal Screen Screen(Screens screen)
        {
            // Screens are looked up by the enum value, so the Screens order must match the list
            // order.
            return screenManager.screens[(int)screen];
        }

        internal bool Shows(Screens screen)
        {
            return Screen(screen).ScreenState == ScreenState.Active;
        }

        /// <summary>The text of the pop-up on screen, or null.</summary>
        public string PopUpText()
        {
            foreach (Screen screen in screenManager.screens)
                if (screen is PopUp)
                    return screen.InteractiveTexts[0].Text;
            return null;
        }

        internal static T Field<T>(object instance, string name)
        {
            // Only fields declared on the runtime type or inherited non-private ones are found. A
            // private field of a base class gives null and throws here.
            return (T)instance.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(instance);
        }

        /// <summary>Puts the unit at the position.</summary>
        internal static void Place(Unit unit, Vector3 position)
        {
            // The field is written directly, so anything a Position setter would do is skipped.
            typeof(Unit).GetField("position", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(unit, position);
        }

        /// <summary>The arms are out and the player on turn can pick a card.</summary>
        public bool CardsOut(int turn)
        {
            return gameManager.currentPlayerTurn == turn && Field<bool>(gameManager, "cardsActive");
        }

        /// <summary>Start on the Splash, then the main menu.</summary>
        public void ToMainMenu()
        {
            // 700 frames, about 11.7 s, covers the splash before Start reaches the main menu.
            Step(700);
            Press(Buttons.Start);
        }

        /// <summary>From the start: the main menu, Play Game, the mode at that index of ChooseGame, then A.</summary>
        public void ChooseGame(int mode)
        {
            ToMainMenu();
            Press(Buttons.A);
            // Down(mode) counts from the first entry of ChooseGame.
            Down(mode);
            Press(Buttons.A);
        }

        /// <summary>Survival, alone or with pad Two joined, up to the first card phase.</summary>
        public void StartSurvival(bool twoPlayers = false)
        {
            // Index 1 of ChooseGame is Survival.
            ChooseGame(1);
            if (twoPlayers)
                Press(Buttons.Start, PlayerIndex.Two);
            // Only one settle frame: the wait below covers the rest, up to 900 frames.
            Press(Buttons.A, PlayerIndex.One, 1);
            StepUntil(() => CardsOut(0), 900);
        }

        /// <summary>Bought: Railroad (0) or Battle (2) against the CPU of that difficulty, or against pad Two.</summary>
        public void StartVersus(int mode, int difficulty = -1)
        {
            Guide.IsTrialMode = false;
            ChooseGame(mode);
            if (difficulty >= 0)
            {
                // On ChooseCPU, A leads to ChooseDifficulty, and Down picks the entry at that
                // index.
                Press(Buttons.A);
                Down(difficulty);
            }
            else
            {
                // The second ChooseCPU entry leads to SelectPlayer, where pad Two joins with
                // Start.
                Down(1);
                Press(Buttons.A);
                Press(Buttons.Start, PlayerIndex.Two);
            }
            Press(Buttons.A, PlayerIndex.One, 1);
            StepUntil(() => CardsOut(0), 900);
        }

        /// <summary>Plays (A) or passes (X) the selected card on the human turn and waits for the next turn.</summary>
        public void PlayCard(Buttons button = Buttons.A, PlayerIndex pad = PlayerIndex.One)
        {
            int turn = gameManager.currentPlayerTurn;
            Press(button, pad, 1);
            // The result is not returned; callers assert on the turn themselves.
            StepUntil(() => gameManager.currentPlayerTurn != turn, 600);
        }
    }
}

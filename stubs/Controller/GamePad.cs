// Stand-in for the Xbox 360 controller: a pad connected at an index is read as it is,
// else the keyboard plays the pads of PlayerIndex One and Two (the README lists the keys).
// The game's own files, in the namespace Cowbots, bind to this class.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Cowbots
{
    static class GamePad
    {
        // Start, Back, A, B, X, left stick up/left/down/right, right stick up/left/down/right,
        // DPad up/down/left/right, right trigger, left trigger.
        static readonly Keys[][] keyMaps =
        {
            new Keys[] { Keys.Enter, Keys.Escape, Keys.Space, Keys.Back, Keys.X, Keys.W, Keys.A, Keys.S, Keys.D,
                Keys.I, Keys.J, Keys.K, Keys.L, Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.E, Keys.Q },
            new Keys[] { Keys.P, Keys.O, Keys.M, Keys.N, Keys.B, Keys.T, Keys.F, Keys.G, Keys.H,
                Keys.NumPad8, Keys.NumPad4, Keys.NumPad5, Keys.NumPad6, Keys.Home, Keys.End, Keys.Delete, Keys.PageDown, Keys.R, Keys.Y }
        };

        // A test's own call sets a pad's state here; it holds for the next updates until cleared.
        internal static GamePadState?[] TestStates = new GamePadState?[4];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (TestStates[(int)playerIndex].HasValue)
                return TestStates[(int)playerIndex].Value;

            GamePadState gamePadState = Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex);
            if (gamePadState.IsConnected || (int)playerIndex >= keyMaps.Length)
                return gamePadState;

            KeyboardState keyboard = Keyboard.GetState();
            Keys[] keys = keyMaps[(int)playerIndex];
            Buttons buttons = 0;
            if (keyboard.IsKeyDown(keys[0])) buttons |= Buttons.Start;
            if (keyboard.IsKeyDown(keys[1])) buttons |= Buttons.Back;
            if (keyboard.IsKeyDown(keys[2])) buttons |= Buttons.A;
            if (keyboard.IsKeyDown(keys[3])) buttons |= Buttons.B;
            if (keyboard.IsKeyDown(keys[4])) buttons |= Buttons.X;

            return new GamePadState(
                new GamePadThumbSticks(Stick(keyboard, keys, 5), Stick(keyboard, keys, 9)),
                new GamePadTriggers(keyboard.IsKeyDown(keys[18]) ? 1 : 0, keyboard.IsKeyDown(keys[17]) ? 1 : 0),
                new GamePadButtons(buttons),
                new GamePadDPad(Pressed(keyboard, keys[13]), Pressed(keyboard, keys[14]), Pressed(keyboard, keys[15]), Pressed(keyboard, keys[16])));
        }

        static Vector2 Stick(KeyboardState keyboard, Keys[] keys, int first)
        {
            Vector2 stick = new Vector2(
                (keyboard.IsKeyDown(keys[first + 3]) ? 1 : 0) - (keyboard.IsKeyDown(keys[first + 1]) ? 1 : 0),
                (keyboard.IsKeyDown(keys[first]) ? 1 : 0) - (keyboard.IsKeyDown(keys[first + 2]) ? 1 : 0));
            if (stick != Vector2.Zero)
                stick.Normalize();
            return stick;
        }

        static ButtonState Pressed(KeyboardState keyboard, Keys key)
        {
            return keyboard.IsKeyDown(key) ? ButtonState.Pressed : ButtonState.Released;
        }
    }
}

/*
 * Declares the shared enumerations the game uses for screens and screen transitions, menu answers
 * and selection effects, game setup, units, obstacles and animation playback, plus the GameType
 * struct that bundles the chosen setup. Every member is given an explicit value, counting up from
 * 0.
 */
using Microsoft.Xna.Framework.GamerServices;

namespace Cowbots
{
    enum ActionMode
    {
        Forward = 0,
        Backwards = 1,
        Oscillate = 2,
        LoopForward = 3,
        LoopBackwards = 4,
        None = 5
    }

    enum Answer
    {
        Yes = 0,
        No = 1,
        Null = 2
    }

    enum BattleType
    {
        PlayerVsCPU = 0,
        PlayerVsPlayer = 1,
        PlayersCoop = 2
    }

    enum CardType
    {
        Gold = 0,
        Guns = 1,
        Icons = 2
    }

    enum GameState
    {
        Loading = 0,
        Playing = 1,
        Paused = 2
    }

    enum GameDifficulty
    {
        Easy = 0,
        Normal = 1,
        Hard = 2
    }

    /// <summary>
    /// Groups one game's difficulty, mode and battle type; Watchtower reads Game1.gameType.type and
    /// battleType from it to pick its spawn and targeting rules.
    /// </summary>
    struct GameType
    {
        public GameDifficulty gameDifficulty;
        public Type type;
        public BattleType battleType;
    }

    enum ObstacleType
    {
        Cactus = 0,
        Tipi = 1,
        Rock = 2,
        Fence = 3,
        Building = 4
    }

    enum PlayerType
    {
        Player = 0,
        CPU = 1
    }

    enum ScreenState
    {
        TransitionIn = 0,
        Active = 1,
        TransitionOut = 2,
        Hidden = 3,
        Paused = 4
    }

    enum Screens
    {
        MainMenu = 0,
        MenuScene = 1,
        Splash = 2,
        Logo = 3,
        Credits = 4,
        ChooseGame = 5,
        ChooseCPU = 6,
        ChooseDifficulty = 7,
        SelectPlayer = 8,
        Loading = 9,
        EmptyScreen = 10,
        GamePause = 11,
        InstructionsA = 12,
        InstructionsB = 13,
        InstructionsC = 14,
        InstructionsD = 15,
        InstructionsE = 16,
        InstructionsF = 17,
        GameEnd = 18
    }

    enum SelectionType
    {
        Flash = 0,
        ChangeColor = 1,
        ChangeScale = 2
    }

    enum Transition
    {
        FadeToBlack = 0,
        Fade = 1
    }

    /// <summary>
    /// In files that also import System this name clashes with System.Type, which is why Watchtower
    /// writes it as Cowbots.Type.
    /// </summary>
    enum Type
    {
        Railroad = 0,
        Survival = 1,
        Battle = 2
    }

    /// <summary>
    /// Watchtower checks the Caravan, MineShaft, Cannon and Watchtower values to choose targets and
    /// how a hit unit reacts.
    /// </summary>
    enum UnitType
    {
        Bandito = 0,
        Banker = 1,
        Outlaw = 2,
        Ranger = 3,
        Sheriff = 4,
        Undertaker = 5,
        Caravan = 6,
        Cannon = 7,
        Watchtower = 8,
        MineShaft = 9,
        Chief = 10
    }
}

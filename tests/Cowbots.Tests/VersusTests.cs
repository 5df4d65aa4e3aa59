/*
 * Tests the bought versus modes by driving a fresh TestGame through its menus with pad input, then
 * checking the game's shared static state and the players that GameManager holds. Each test first
 * sets Guide.IsTrialMode to false after the constructor has set it to true, so the menus treat the
 * game as bought. Each game sits in a using block, so its Dispose resets the audio state before
 * the next game starts. SendCaravansHome cuts caravan trips short so that rounds end within the
 * frame limits.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Cowbots.Tests
{
    /// <summary>
    /// xUnit does not run tests of one collection in parallel, which matters here because
    /// Game1.gameType, GamePad.TestStates and Guide.IsTrialMode are static and shared.
    /// </summary>
    [Collection("Game")]
    public class VersusTests
    {
        [Fact]
        public void BoughtBattleLeadsThroughChooseCpuToPlayerVsPlayerOrToTheCpuOfTheChosenDifficulty()
        {
            using (TestGame game = new TestGame())
            {
                Guide.IsTrialMode = false;
                // Index 2 of ChooseGame is Battle, and once the game is bought it leads to
                // ChooseCPU instead of straight into play.
                game.ChooseGame(2);
                Assert.True(game.Shows(Screens.ChooseCPU));
                game.Press(Buttons.B);
                Assert.True(game.Shows(Screens.ChooseGame));
                game.Press(Buttons.A);
                game.Down(1);
                game.Press(Buttons.A);
                Assert.True(game.Shows(Screens.SelectPlayer));
                // Back from SelectPlayer returns to ChooseCPU, just as B returned from ChooseCPU
                // to ChooseGame.
                game.Press(Buttons.Back);
                Assert.True(game.Shows(Screens.ChooseCPU));
                game.Press(Buttons.A);
                game.Press(Buttons.Start, PlayerIndex.Two);
                // A settle of 1 frame makes the wait below count from the moment of the press.
                game.Press(Buttons.A, PlayerIndex.One, 1);
                Assert.True(game.StepUntil(() => game.CardsOut(0), 900));
                Assert.Equal(Type.Battle, Game1.gameType.type);
                Assert.Equal(BattleType.PlayerVsPlayer, Game1.gameType.battleType);
                Assert.Equal(PlayerType.Player, game.Player(1).PlayerType);
                // Pad Two's Start joined it, so player 1 is a human driven by pad index 1.
                Assert.Equal(1, game.Player(1).PlayerIndex);
            }
            using (TestGame game = new TestGame())
            {
                Guide.IsTrialMode = false;
                game.ChooseGame(2);
                game.Press(Buttons.A);
                Assert.True(game.Shows(Screens.ChooseDifficulty));
                game.Press(Buttons.B);
                Assert.True(game.Shows(Screens.ChooseCPU));
                game.Press(Buttons.A);
                // From the first entry, two steps down select the third difficulty, and the Name
                // check below shows it is Hard.
                game.Down(2);
                game.Press(Buttons.A, PlayerIndex.One, 1);
                Assert.True(game.StepUntil(() => game.CardsOut(0), 900));
                Assert.Equal(BattleType.PlayerVsCPU, Game1.gameType.battleType);
                Assert.Equal(PlayerType.CPU, game.Player(1).PlayerType);
                Assert.Equal("Hard", game.Player(1).Name);
            }
        }

        /// <summary>
        /// Moves every active caravan to its destination. A caravan whose owner's enemy is player 1
        /// goes near the far edge, the rest near the near edge. For a 300 by 300 map that is (270,
        /// 0, 200) or (30, 0, 100).
        /// </summary>
        static void SendCaravansHome(TestGame game)
        {
            Map map = game.Player(0).Map;
            foreach (Unit unit in map.Units)
                if (unit.Active && unit.Type == UnitType.Caravan)
                    TestGame.Place(unit,
                        unit.Player.EnemyPlayerIndex == 1 ? new Vector3(map.MapSize.X - 30, 0, map.MapSize.Y - map.MapSize.Y / 3) : new Vector3(30, 0, map.MapSize.Y / 3));
        }

        [Fact]
        public void RailroadLaysTrackCaravansBringResourcesAndTheEighthRailroadWins()
        {
            using (TestGame game = new TestGame())
            {
                game.StartVersus(0, 0);
                Player player = game.Player(0);
                // Slot 2 is the card the A press plays, as the railroad pop-up below confirms.
                player.Cards[2] = new Card("Railroad");
                game.Press(Buttons.A, PlayerIndex.One, 30);
                Assert.True(game.StepUntil(() => game.PopUpText() != null, 60));
                Assert.Equal("1/8 of railroad completed.", game.PopUpText());
                Assert.Equal(15, player.Gold);
                // A currentPlayerTurn of -1 means no player is on turn. The extra 60 frames pass
                // before the caravans are moved.
                Assert.True(game.StepUntil(() => game.Manager.currentPlayerTurn == -1, 2000));
                game.Step(60);
                SendCaravansHome(game);
                Assert.True(game.StepUntil(() => game.CardsOut(0), 1500));
                Assert.Equal(2, game.Manager.currentRound);

                // Gold is topped up so the caravan card can be afforded.
                player.Gold = 20;
                player.Cards[2] = new Card("Caravan");
                game.PlayCard();
                Assert.True(game.StepUntil(() => game.Manager.currentPlayerTurn == -1, 2000));
                Unit caravan = player.Map.Units.Find(unit => unit.Player == player && unit.Type == UnitType.Caravan);
                Assert.True(caravan.Active);
                // The combined total is taken before the caravan reaches home, so its delivery
                // shows up as a gain of exactly 5.
                int resources = player.Gold + player.Guns + player.Icons;
                game.Step(60);
                SendCaravansHome(game);
                Assert.True(game.StepUntil(() => !caravan.Active, 200));
                Assert.Equal(resources + 5, player.Gold + player.Guns + player.Icons);
                Assert.True(game.StepUntil(() => game.CardsOut(0), 1500));

                player.Gold = 20;
                // With 7 of 8 railroads already laid, this railroad is the eighth. The 140 settle
                // frames let the GameEnd screen come up.
                player.RailroadProgress = 7;
                player.Cards[2] = new Card("Railroad");
                game.Press(Buttons.A, PlayerIndex.One, 140);
                Assert.True(game.Shows(Screens.GameEnd));
                Assert.True(game.Manager.gameWon);
            }
        }

        [Fact]
        public void BattleSpawnsUnitsAtMineShaftsWithEndlessResourcesUntilAPlayerDies()
        {
            using (TestGame game = new TestGame())
            {
                game.StartVersus(2, 0);
                Player player = game.Player(0);
                List<Unit> units = player.Map.Units;
                // There is one mine shaft for each of the two players.
                Assert.Equal(2, units.FindAll(unit => unit.Active && unit.Type == UnitType.MineShaft).Count);
                // The gold label reads "inf." because battle resources never run out.
                Assert.Equal("inf.", TestGame.Field<List<InteractiveText>>(game.Manager, "gold")[0].Text);

                player.Cards[2] = new Card("Bandito");
                game.PlayCard();
                Unit mineShaft = units.Find(unit => unit.Type == UnitType.MineShaft && unit.Player == player);
                Unit bandito = units.Find(unit => unit.Type == UnitType.Bandito && unit.Player == player && unit.Active);
                // The bandito spawns about 45 units from its owner's mine shaft.
                Assert.InRange(Vector3.Distance(bandito.Position, mineShaft.Position), 44, 46);

                Assert.True(game.StepUntil(() => game.Manager.currentPlayerTurn == -1, 2000));
                Player enemy = game.Player(1);
                game.Manager.SpawnUnit(UnitType.Outlaw, enemy);
                // The outlaw and the enemy player are set up 20 units apart along z. A rocket is
                // then fired 12 units above the outlaw with an angle of Pi, and one frame must be
                // enough for the enemy to take damage.
                Vector3 spot = new Vector3(100, 0, 100);
                TestGame.Place(units.Find(unit => unit.Active && unit.Player == enemy && unit.Type == UnitType.Outlaw), spot);
                enemy.Position = spot + new Vector3(0, 0, 20);
                enemy.Hitpoints = enemy.MaxHitpoints;
                TestGame.Field<List<Projectile>>(player, "rockets")[0].Shoot(spot + new Vector3(0, 12, 0), MathHelper.Pi);
                game.Step();
                Assert.True(enemy.Hitpoints < enemy.MaxHitpoints);
                // Emptying the enemy's hitpoints is what must bring up GameEnd with gameWon set.
                enemy.Hitpoints = 0;
                Assert.True(game.StepUntil(() => game.Shows(Screens.GameEnd), 300));
                Assert.True(game.Manager.gameWon);
            }
        }

        [Fact]
        public void CpuPlaysOrPassesOnItsTurnAndHardIsUpgradedTwice()
        {
            using (TestGame game = new TestGame())
            {
                game.StartVersus(2, 2);
                Player cpu = game.Player(1);
                // These values are the stats of the Hard CPU, which the test name calls upgraded
                // twice.
                Assert.Equal(70, cpu.banditoHitpoints);
                Assert.Equal(210, cpu.MaxHitpoints);

                // X passes, which hands the turn to the CPU as player 1.
                game.PlayCard(Buttons.X);
                Assert.Equal(1, game.Manager.currentPlayerTurn);
                // The copy of the hand lets the test show that the CPU changed its hand during its
                // turn while still ending with 5 cards.
                List<Card> hand = new List<Card>(cpu.Cards);
                Assert.True(game.StepUntil(() => game.Manager.currentPlayerTurn == -1, 3000));
                Assert.Equal(5, cpu.Cards.Count);
                Assert.NotEqual(hand, cpu.Cards);
            }
        }
    }
}

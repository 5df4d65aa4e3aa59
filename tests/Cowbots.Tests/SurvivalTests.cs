/*
 * Plays survival mode through TestGame: card turns and the fight that follows, stick and trigger
 * input, a lone player's death, a second pad joining and the pause menu. currentPlayerTurn marks
 * the phase in these checks: 0 or 1 while a player picks a card, -1 once the fight runs. Waits go
 * through StepUntil with a step limit, and its result is asserted.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Cowbots.Tests
{
    [Collection("Game")]
    public class SurvivalTests
    {
        static List<Unit> LevelUnits(TestGame game)
        {
            // Includes inactive units, so callers filter on Active where they need to.
            return game.Manager.survivalPlayer.Map.Units.FindAll(unit => unit.Player == game.Manager.survivalPlayer);
        }

        [Fact]
        public void OnePlayerPlaysACardThenFightsTheLevelIntoTheNextRound()
        {
            using (TestGame game = new TestGame())
            {
                game.StartSurvival();
                Player player = game.Player(0);
                Assert.Single(game.Manager.players);
                Assert.Equal(1, game.Manager.currentRound);

                game.Step(15);
                // GamePadState's constructor takes left stick, right stick, left trigger, right
                // trigger and buttons; one frame of DPadRight moves the selection to card 3.
                game.Hold(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.DPadRight), 1);
                Assert.Equal(3, TestGame.Field<int>(game.Manager, "selectedCardIndex"));
                // Slot 3 becomes Gold so the played card is known: it costs 4 guns, adds 1 round
                // gold and ends the card turn.
                player.Cards[3] = new Card("Gold");
                int guns = player.Guns, roundGold = player.RoundGold;
                game.PlayCard();
                Assert.Equal(guns - 4, player.Guns);
                Assert.Equal(roundGold + 1, player.RoundGold);
                Assert.Equal(-1, game.Manager.currentPlayerTurn);
                Assert.Equal("Round 1", TestGame.Field<InteractiveText>(game.Manager, "roundText").Text);

                Level level = TestGame.Field<List<Level>>(game.Manager, "levels")[0];
                // Within 400 steps the level reports Done with 3 active Outlaws, and within 1200
                // more they have hurt the player.
                Assert.True(game.StepUntil(() => level.Done, 400));
                Assert.Equal(3, LevelUnits(game).FindAll(unit => unit.Active && unit.Type == UnitType.Outlaw).Count);
                Assert.True(game.StepUntil(() => player.Hitpoints < player.MaxHitpoints, 1200));

                // Killing every level unit, with the player refilled, ends the round: the turn
                // returns to player 0, round 2 begins and the cards come out again.
                foreach (Unit unit in LevelUnits(game))
                    unit.Hitpoints = 0;
                player.Hitpoints = player.MaxHitpoints;
                Assert.True(game.StepUntil(() => game.Manager.currentPlayerTurn == 0, 1200));
                Assert.Empty(LevelUnits(game).FindAll(unit => unit.Active));
                Assert.Equal(2, game.Manager.currentRound);
                Assert.True(game.StepUntil(() => game.CardsOut(0), 200));
            }
        }

        [Fact]
        public void InTheFightTheSticksWalkAndAimTheTriggersShootAndChangeWeapon()
        {
            using (TestGame game = new TestGame())
            {
                game.StartSurvival();
                game.PlayCard(Buttons.X);
                Player player = game.Player(0);
                Vector3 start = player.Position;

                // Over 60 frames, left stick (1,0) walks along +X only, right stick (0,1) aims the
                // top at Pi, and right trigger 1 fires bullets.
                game.Hold(PlayerIndex.One, new GamePadState(new Vector2(1, 0), new Vector2(0, 1), 0f, 1f, 0), 60);
                Assert.True(player.Position.X > start.X + 5);
                Assert.Equal(start.Z, player.Position.Z, 1);
                Assert.Equal(MathHelper.Pi, player.TopRotation, 3);
                Assert.Contains(TestGame.Field<List<Projectile>>(player, "bullets"), bullet => bullet.Active);

                // Left trigger for one frame switches to Shotgun; with a Step between each press,
                // the third press leaves Pistol.
                game.Hold(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 1f, 0f, 0), 1);
                Assert.Equal("Shotgun", TestGame.Field<object>(player, "currentWeapon").ToString());
                game.Step();
                game.Hold(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 1f, 0f, 0), 1);
                game.Step();
                game.Hold(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 1f, 0f, 0), 1);
                Assert.Equal("Pistol", TestGame.Field<object>(player, "currentWeapon").ToString());
            }
        }

        [Fact]
        public void LonePlayersDeathAfterTheFirst80FramesShowsGameOverAndAReturnsToTheMenu()
        {
            using (TestGame game = new TestGame())
            {
                game.StartSurvival();
                game.PlayCard(Buttons.X);
                // The death comes 150 steps into the fight; 120 steps later GameEnd shows with
                // gameWon false and the game paused, and A returns to the main menu with an empty
                // players list.
                game.Step(150);
                game.Player(0).Hitpoints = 0;
                game.Step(120);
                Assert.True(game.Shows(Screens.GameEnd));
                Assert.False(game.Manager.gameWon);
                Assert.Equal(GameState.Paused, game.Manager.gameState);

                game.Press(Buttons.A, PlayerIndex.One, 220);
                Assert.True(game.Shows(Screens.MainMenu));
                Assert.True(game.Shows(Screens.MenuScene));
                Assert.Empty(game.Manager.players);
            }
        }

        [Fact]
        public void ASecondPadJoinsBothTakeCardTurnsAndADeadPlayerDropsOut()
        {
            using (TestGame game = new TestGame())
            {
                // true adds a second pad, so there are two players named by number.
                game.StartSurvival(true);
                Assert.Equal(2, game.Manager.players.Count);
                Assert.Equal("Player 1", game.Player(0).Name);
                Assert.Equal("Player 2", game.Player(1).Name);

                // The pause menu's second entry is refused with a popup during card mode; A closes
                // the popup and B closes the pause menu.
                game.Press(Buttons.Start);
                game.Down(1);
                game.Press(Buttons.A);
                Assert.Equal("Can't drop out in card mode.", game.PopUpText());
                game.Press(Buttons.A);
                game.Press(Buttons.B);
                Assert.False(game.Shows(Screens.GamePause));

                // Player 1 picks a card, then player 2's cards come out, and after player 2's pick
                // the fight starts (-1).
                game.PlayCard(Buttons.X);
                Assert.True(game.StepUntil(() => game.CardsOut(1), 200));
                game.PlayCard(Buttons.X, PlayerIndex.Two);
                Assert.Equal(-1, game.Manager.currentPlayerTurn);

                Player survivor = game.Player(0);
                game.Manager.SpawnUnit(UnitType.Outlaw, game.Manager.survivalPlayer);
                game.Manager.SpawnUnit(UnitType.Bandito, game.Player(1));
                Vector3 spot = new Vector3(100, 0, 100);
                Unit partnerUnit = survivor.Map.Units.Find(unit => unit.Active && unit.Player == game.Player(1));
                // An enemy unit stands at spot and player 2's Bandito 20 along Z; one step after
                // the survivor's rocket is fired above spot, that Bandito is unhurt.
                TestGame.Place(LevelUnits(game).Find(unit => unit.Active), spot);
                TestGame.Place(partnerUnit, spot + new Vector3(0, 0, 20));
                int hitpoints = partnerUnit.Hitpoints;
                TestGame.Field<List<Projectile>>(survivor, "rockets")[0].Shoot(spot + new Vector3(0, 12, 0), MathHelper.Pi);
                game.Step();
                Assert.Equal(hitpoints, partnerUnit.Hitpoints);
                game.Step(10);
                // Within 2 steps player 2's death removes them while the survivor stays at index
                // 0, and 200 steps later the fight still runs without GameEnd.
                game.Player(1).Hitpoints = 0;
                game.Step(2);
                Assert.Single(game.Manager.players);
                Assert.Same(survivor, game.Player(0));
                game.Step(200);
                Assert.Equal(-1, game.Manager.currentPlayerTurn);
                Assert.False(game.Shows(Screens.GameEnd));
            }
        }

        [Fact]
        public void PauseStopsTheGameUntilContinueAndReturnToMenuAsksFirst()
        {
            using (TestGame game = new TestGame())
            {
                game.StartSurvival();
                game.PlayCard(Buttons.X);
                // Start pauses the game, and A on the first entry resumes it.
                game.Press(Buttons.Start);
                Assert.True(game.Shows(Screens.GamePause));
                Assert.Equal(GameState.Paused, game.Manager.gameState);
                game.Press(Buttons.A);
                Assert.False(game.Shows(Screens.GamePause));
                Assert.Equal(GameState.Playing, game.Manager.gameState);

                game.Press(Buttons.Start);
                // The second entry asks "Are you sure?"; B returns to the pause menu, and a later
                // A on the same question goes to the main menu.
                game.Down(1);
                game.Press(Buttons.A);
                Assert.Equal("Are you sure?", game.PopUpText());
                game.Press(Buttons.B);
                Assert.True(game.Shows(Screens.GamePause));

                game.Down(1);
                game.Press(Buttons.A);
                Assert.Equal("Are you sure?", game.PopUpText());
                game.Press(Buttons.A, PlayerIndex.One, 320);
                Assert.True(game.Shows(Screens.MainMenu));
            }
        }
    }
}

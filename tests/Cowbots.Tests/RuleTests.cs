/*
 * Checks game rules against a started game: each card's effect on players and the map, the cards
 * in each game type's deck, refusal of a card the player cannot pay for, the Upgrade card and the
 * caravan payout, grid pathfinding, bullet hits and death explosions. Cards run through
 * ExecuteAtChoose, and their results are read as before-and-after counts. Private members such as
 * PathFinding, pathParents, levels and bullets are reached by reflection, so renaming them breaks
 * these tests. Loading a deck writes Game1.gameType, which is static state shared with the other
 * test classes.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Cowbots.Tests
{
    [Collection("Game")]
    public class RuleTests
    {
        /// <summary>
        /// Counts only active units of this type that the player owns; tests compare before and
        /// after a card because the map may already hold such units.
        /// </summary>
        static int Active(Player player, UnitType type)
        {
            return player.Map.Units.FindAll(unit => unit.Active && unit.Player == player && unit.Type == type).Count;
        }

        [Fact]
        public void EachCardRunsItsEffectAndEachModeHasItsDeck()
        {
            using (TestGame game = new TestGame())
            {
                game.StartVersus(0);
                Player player = game.Player(0), enemy = game.Player(1);

                // One card each of Gold, Guns and Icons leaves all three round counters at 1.
                new Card("Gold").ExecuteAtChoose(player);
                new Card("Guns").ExecuteAtChoose(player);
                new Card("Icons").ExecuteAtChoose(player);
                Assert.Equal(new[] { 1, 1, 1 }, new[] { player.RoundGold, player.RoundGuns, player.RoundIcons });

                foreach (string name in new[] { "Bandito", "Banker", "Outlaw", "Ranger", "Sheriff", "Undertaker", "Chief", "Caravan", "Cannon", "Watchtower" })
                {
                    // Enum.Parse throws if a card name is not also a UnitType name, so each unit
                    // card must share its unit's name.
                    UnitType type = (UnitType)System.Enum.Parse(typeof(UnitType), name);
                    int before = Active(player, type);
                    // Each unit card adds exactly one active unit of its type.
                    new Card(name).ExecuteAtChoose(player);
                    Assert.Equal(before + 1, Active(player, type));
                }

                // RoundGold, 1 after the Gold card, reads 2 after Railroad, and the popup reports
                // one of eight railroad steps.
                new Card("Railroad").ExecuteAtChoose(player);
                Assert.Equal(1, player.RailroadProgress);
                Assert.Equal(2, player.RoundGold);
                Assert.Equal("1/8 of railroad completed.", game.PopUpText());

                new Card("Blessing").ExecuteAtChoose(player);
                Assert.True(player.InstaKill);
                // Calumet sets the flag on the enemy and leaves the player's own flag false.
                new Card("Calumet").ExecuteAtChoose(player);
                Assert.True(enemy.Calumet);
                Assert.False(player.Calumet);
                new Card("Prayer").ExecuteAtChoose(player);
                Assert.Equal(2, player.RoundCards);

                enemy.RoundGold = 5; enemy.RoundGuns = 2; enemy.RoundIcons = 1;
                // The enemy's 5/2/1 round gold, guns and icons become 3/1/1, while the player's
                // round gold goes from the 2 asserted above to 4.
                new Card("Jinx").ExecuteAtChoose(player);
                Assert.Equal(new[] { 3, 1, 1 }, new[] { enemy.RoundGold, enemy.RoundGuns, enemy.RoundIcons });
                Assert.Equal(new[] { 4, 3, 2 }, new[] { player.RoundGold, player.RoundGuns, player.RoundIcons });

                enemy.Gold = 20; enemy.Guns = 4; enemy.Icons = 0;
                int gold = player.Gold, guns = player.Guns, icons = player.Icons;
                // The enemy's 20 gold, 4 guns and 0 icons become 14, 0 and 0, and the player gains
                // exactly what was taken: 6 gold, 4 guns, no icons; a resource already at 0 stays
                // at 0.
                new Card("Steal").ExecuteAtChoose(player);
                Assert.Equal(new[] { 14, 0, 0 }, new[] { enemy.Gold, enemy.Guns, enemy.Icons });
                Assert.Equal(new[] { gold + 6, guns + 4, icons }, new[] { player.Gold, player.Guns, player.Icons });

                // Sets the static game type, reloads Card.Deck and counts each card name; Type
                // here is the game's own enum with Survival, Railroad and Battle, since this file
                // does not import System.
                Dictionary<string, int> Deck(Type type)
                {
                    Game1.gameType.type = type;
                    Card.LoadDeck();
                    Dictionary<string, int> count = new Dictionary<string, int>();
                    foreach (Card card in Card.Deck)
                        count[card.Name] = count.GetValueOrDefault(card.Name) + 1;
                    return count;
                }
                Dictionary<string, int> survival = Deck(Type.Survival), railroad = Deck(Type.Railroad), battle = Deck(Type.Battle);
                foreach (string name in new[] { "Caravan", "MineShaft", "Railroad", "Jinx", "Steal", "Calumet" })
                    Assert.False(survival.ContainsKey(name), name);
                foreach (string name in new[] { "MineShaft", "Gold", "Guns", "Icons", "Jinx" })
                    Assert.False(railroad.ContainsKey(name), name);
                // The railroad deck holds Prayer three times; battle holds twice as many Outlaws
                // as survival and the same number of Banditos.
                Assert.Equal(3, railroad["Prayer"]);
                foreach (string name in new[] { "Caravan", "Railroad", "Jinx", "Gold", "Guns", "Icons", "Steal" })
                    Assert.False(battle.ContainsKey(name), name);
                Assert.Equal(2 * survival["Outlaw"], battle["Outlaw"]);
                Assert.Equal(survival["Bandito"], battle["Bandito"]);

                // The hand is emptied before drawing; 400 draws from the survival deck must never
                // give Railroad, while the railroad deck must give one within 400 draws, and that
                // loop stops at the first.
                Deck(Type.Survival);
                player.Cards.Clear();
                for (int i = 0; i < 400; i++)
                    Assert.NotEqual("Railroad", player.GiveCard().Name);
                Deck(Type.Railroad);
                bool dealt = false;
                for (int i = 0; i < 400 && !dealt; i++)
                    dealt = player.GiveCard().Name == "Railroad";
                Assert.True(dealt);
            }
        }

        [Fact]
        public void ACardThatCostsMoreThanThePlayerHasIsRefusedAndCostsNothing()
        {
            using (TestGame game = new TestGame())
            {
                game.StartSurvival();
                Player player = game.Player(0);
                // With 7 guns, pressing A leaves guns, hand and map unchanged and the cards still
                // out, so the refused card is neither paid for nor played.
                Card undertaker = new Card("Undertaker");
                player.Cards[2] = undertaker;
                player.Guns = 7;
                game.Press(Buttons.A, PlayerIndex.One, 60);
                Assert.Equal(7, player.Guns);
                Assert.True(game.CardsOut(0));
                Assert.Same(undertaker, player.Cards[2]);
                Assert.Equal(0, Active(player, UnitType.Undertaker));

                // X ends the card turn (currentPlayerTurn -1), and the Undertaker leaves the hand
                // still without costing any guns.
                game.PlayCard(Buttons.X);
                Assert.Equal(-1, game.Manager.currentPlayerTurn);
                Assert.Equal(7, player.Guns);
                Assert.DoesNotContain(undertaker, player.Cards);
            }
        }

        [Fact]
        public void UpgradeRaisesEveryUnitsValuesAndCaravansPayTheEnemyWhenKilled()
        {
            using (TestGame game = new TestGame())
            {
                game.StartVersus(0);
                Player player = game.Player(0), enemy = game.Player(1);
                // Reads every public instance field of Player as int, so each such field must be
                // an int or the cast throws; Upgrade must raise every one of them.
                FieldInfo[] values = typeof(Player).GetFields(BindingFlags.Public | BindingFlags.Instance);
                Dictionary<string, int> before = new Dictionary<string, int>();
                foreach (FieldInfo value in values)
                    before[value.Name] = (int)value.GetValue(player);
                // These three are read separately because GetFields does not return properties.
                int maxHitpoints = player.MaxHitpoints, bulletDamage = player.BulletDamage, rocketDamage = player.RocketDamage;
                new Card("Upgrade").ExecuteAtChoose(player);
                foreach (FieldInfo value in values)
                    Assert.True((int)value.GetValue(player) > before[value.Name], value.Name);
                Assert.True(player.MaxHitpoints > maxHitpoints && player.BulletDamage > bulletDamage && player.RocketDamage > rocketDamage);
                // A sheriff spawned after the upgrade starts with the raised sheriffHitpoints.
                game.Manager.SpawnUnit(UnitType.Sheriff, player);
                Assert.Equal(player.sheriffHitpoints, player.Map.Units.Find(unit => unit.Type == UnitType.Sheriff).Hitpoints);

                game.Manager.SpawnUnit(UnitType.Caravan, player);
                Unit caravan = player.Map.Units.Find(unit => unit.Type == UnitType.Caravan);
                int resources = enemy.Gold + enemy.Guns + enemy.Icons, own = player.Gold + player.Guns + player.Icons;
                // No step runs between setting Hitpoints to 0 and the checks, so the enemy's total
                // gold, guns and icons rise by 5 at that assignment, and the owner loses nothing.
                caravan.Hitpoints = 0;
                Assert.Equal(resources + 5, enemy.Gold + enemy.Guns + enemy.Icons);
                Assert.Equal(own, player.Gold + player.Guns + player.Icons);
            }
        }

        /// <summary>
        /// Passes target, grid size 20 by 20, grid and start to the private PathFinding in that
        /// order, then returns the pathParents list it fills; if the method is renamed, GetMethod
        /// gives null and the call throws.
        /// </summary>
        static List<Node> Path(Robot robot, Node[,] grid, Point start, Point target)
        {
            typeof(Robot).GetMethod("PathFinding", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(robot, new object[] { target, new Point(20, 20), grid, start });
            return TestGame.Field<List<Node>>(robot, "pathParents");
        }

        [Fact]
        public void UnitsFindAPathAroundObstaclesAndDieWithAnExplosion()
        {
            using (TestGame game = new TestGame())
            {
                game.StartSurvival();
                Robot robot = new Robot(UnitType.Bandito, game.Manager.survivalPlayer);
                // Builds a wall along x = 10 from y = 0 to 18, leaving (10,19) as the only
                // crossing.
                Node[,] grid = new Node[20, 20];
                for (int x = 0; x < 20; x++)
                    for (int y = 0; y < 20; y++)
                        grid[x, y] = new Node(new Point(x, y), Point.Zero, Point.Zero, !(x == 10 && y < 19));

                List<Node> path = Path(robot, grid, new Point(5, 5), new Point(15, 5));
                // The path is stored from target (index 0) back to start (last index), and
                // parentIndex starts at that last index.
                Assert.Equal(new Point(15, 5), path[0].Position);
                Assert.Equal(new Point(5, 5), path[path.Count - 1].Position);
                Assert.Equal(path.Count - 1, TestGame.Field<int>(robot, "parentIndex"));
                Assert.Contains(path, node => node.Position == new Point(10, 19));
                // Each node after the first is walkable and one king move (Chebyshev distance 1)
                // from the node before it.
                for (int i = 1; i < path.Count; i++)
                {
                    Assert.True(path[i].Walkable);
                    Assert.Equal(1, System.Math.Max(System.Math.Abs(path[i].Position.X - path[i - 1].Position.X), System.Math.Abs(path[i].Position.Y - path[i - 1].Position.Y)));
                }

                // With the gap closed, the result is an empty list and parentIndex -1.
                grid[10, 19].Walkable = false;
                Assert.Empty(Path(robot, grid, new Point(5, 5), new Point(15, 5)));
                Assert.Equal(-1, TestGame.Field<int>(robot, "parentIndex"));
                grid[10, 0].Walkable = grid[10, 19].Walkable = true;
                // Counted in king moves, the bottom gap is shorter (5 + 17 = 22 against 15 + 8 =
                // 23), so choosing (10,0) rests on how PathFinding scores steps, not on step
                // count.
                Assert.Contains(Path(robot, grid, new Point(5, 15), new Point(18, 2)), node => node.Position == new Point(10, 0));

                game.PlayCard(Buttons.X);
                Level level = TestGame.Field<List<Level>>(game.Manager, "levels")[0];
                Unit outlaw = null;
                // Waits up to 200 steps for any active Outlaw on the player's map, whose bullets
                // are then used for a controlled shot.
                Assert.True(game.StepUntil(() => (outlaw = game.Player(0).Map.Units.Find(unit => unit.Active && unit.Type == UnitType.Outlaw)) != null, 200));
                game.Manager.SpawnUnit(UnitType.Bandito, game.Player(0));
                game.Manager.SpawnUnit(UnitType.Bandito, game.Player(0));
                // The first two of the player's active units are placed 4 apart along X; a bullet
                // aimed 2 along X from the first, at angle Pi, lowers the hitpoints of exactly one
                // of them in a single step.
                List<Unit> crowd = game.Player(0).Map.Units.FindAll(unit => unit.Active && unit.Player == game.Player(0));
                Vector3 spot = new Vector3(100, 0, 100);
                TestGame.Place(crowd[0], spot);
                TestGame.Place(crowd[1], spot + new Vector3(4, 0, 0));
                int hitpoints = crowd[0].Hitpoints;
                TestGame.Field<List<Projectile>>(outlaw, "bullets")[0].Shoot(spot + new Vector3(2, 17, 0), MathHelper.Pi);
                game.Step();
                Assert.Single(crowd, unit => unit.Hitpoints < hitpoints);
                int particles = Particle.Particles.Count;
                outlaw.Hitpoints = 0;
                // The player is refilled because the survival tests show a lone player's death
                // ending the game; up to 1200 steps then wait for the Outlaw to go inactive,
                // leaving at least three new particles.
                game.Player(0).Hitpoints = game.Player(0).MaxHitpoints;
                Assert.True(game.StepUntil(() => !outlaw.Active, 1200));
                Assert.True(Particle.Particles.Count >= particles + 3);
            }
        }
    }
}

/*
 * Builds the ordered list of enemy unit types for one level and releases them one at a time. The
 * constructor picks a fixed mix for an index from 0 to 29. It widens each group by one unit for
 * every player beyond the first, reading the player count only once, here. Spawn counts its calls,
 * and every 60th call hands the next type to gameManager.SpawnUnit for survivalPlayer. Done turns
 * true once the whole list has been handed out. Callers must stop calling Spawn at that point,
 * because Spawn reads units[nextUnit] and List throws when nextUnit equals the count.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cowbots
{
    class Level
    {
        /// <summary>
        /// The spawn queue, in the order the units appear. Types are added group by group, so all
        /// units of the first type listed in a case come out before the next type.
        /// </summary>
        List<UnitType> units;

        /// <summary>
        /// Counts Spawn calls since the last unit came out. It runs from 1 to 60 and is reset to 0
        /// on the 60th.
        /// </summary>
        int spawnIterations;
        /// <summary>
        /// Index of the next entry in units, which also equals how many units have been spawned so
        /// far.
        /// </summary>
        int nextUnit;

        /// <summary>
        /// True once nextUnit has reached units.Count. For an index outside 0 to 29 the list stays
        /// empty, so a new Level is Done at once.
        /// </summary>
        public bool Done
        {
            get
            {
                if (nextUnit == units.Count)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Each loop bound is a base count plus players.Count - 1, so one player gets the base
        /// count and every added player adds one more unit to each group. For index 2 with two
        /// players, that is 2 + 1 = 3 Outlaws and 3 Rangers, six units. A player count that changes
        /// later does not affect a Level already built.
        /// </summary>
        public Level(int index)
        {
            spawnIterations = 0;
            nextUnit = 0;

            units = new List<UnitType>();

            switch (index)
            {
                // Index 0 is Outlaws only: 3 with one player, 4 with two.
                case 0:
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    break;
                case 1:
                    for (int c = 0; c < 4 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    // This lone Ranger is added outside any loop, so it stays at one whatever the
                    // player count. With one player, index 1 totals 5 units.
                    units.Add(UnitType.Ranger);
                    break;
                // Indexes 2 and 3 mix Outlaws and Rangers, and both groups grow with the player
                // count. With one player they total 4 and 5 units.
                case 2:
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Ranger);
                    break;
                case 3:
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    for (int c = 0; c < 4 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Ranger);
                    break;
                // Index 4 is the first to add Banditos. With one player it has 1 Outlaw, 3 Rangers
                // and 1 Bandito, 5 units, and every extra player adds three, one per group.
                case 4:
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Ranger);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    break;
                case 5:
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Ranger);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    break;
                case 6:
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Ranger);
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    break;
                // Index 7 drops Outlaws and is the first with Bankers. With one player it is 1
                // Ranger, 3 Banditos and 3 Bankers, 7 units.
                case 7:
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Ranger);
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    break;
                // Index 8 is the largest of the three-type mixes: 10 units with one player and 13
                // with two.
                case 8:
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 4 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    break;
                // Indexes 9 to 12 bring in Sheriffs at 10 and Undertakers at 12 but keep each
                // group small. With one player, index 9 has 5 units, 10 has 3, 11 has 4 and 12 has
                // 3.
                case 9:
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    break;
                case 10:
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    break;
                case 11:
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    break;
                case 12:
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                // Indexes 13 to 16 each hold 6 units with one player, as 3, 2 and 1 of three
                // types, and 9 units with two players.
                case 13:
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    break;
                case 14:
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    break;
                case 15:
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    break;
                case 16:
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                // Index 17 holds 3 Sheriffs and 2 Undertakers and index 18 holds five Undertakers,
                // so both have 5 units with one player.
                case 17:
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                case 18:
                    for (int c = 0; c < 5 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                // Index 19 is the first with all seven types, one of each, so every added player
                // adds seven units here.
                case 19:
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Ranger);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                // Index 20 has two each of the first four types and one each of the last three: 11
                // units with one player, 18 with two.
                case 20:
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Ranger);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 1 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                // Indexes 21 to 23 use the same count for all seven types, 2, 3 and 4, giving 14,
                // 21 and 28 units with one player and 7 more per added player.
                case 21:
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Ranger);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 2 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                case 22:
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Ranger);
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 3 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                case 23:
                    for (int c = 0; c < 4 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Outlaw);
                    for (int c = 0; c < 4 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Ranger);
                    for (int c = 0; c < 4 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 4 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    for (int c = 0; c < 4 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 4 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 4 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                // From 24 to 28, the earliest remaining type is dropped at each step while the
                // per-type count rises. That gives 6 types of 5 (30 units), 5 of 6 (30), 4 of 7
                // (28), 3 of 8 (24) and 2 of 9 (18).
                case 24:
                    for (int c = 0; c < 5 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Ranger);
                    for (int c = 0; c < 5 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 5 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    for (int c = 0; c < 5 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 5 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 5 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                case 25:
                    for (int c = 0; c < 6 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Bandito);
                    for (int c = 0; c < 6 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    for (int c = 0; c < 6 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 6 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 6 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                case 26:
                    for (int c = 0; c < 7 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Banker);
                    for (int c = 0; c < 7 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 7 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 7 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                case 27:
                    for (int c = 0; c < 8 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Chief);
                    for (int c = 0; c < 8 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 8 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                case 28:
                    for (int c = 0; c < 9 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Sheriff);
                    for (int c = 0; c < 9 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
                // Index 29 is a single group of Undertakers: 20 with one player, 21 with two.
                case 29:
                    for (int c = 0; c < 20 + (Game1.gameManager.players.Count - 1); c++)
                        units.Add(UnitType.Undertaker);
                    break;
            }
        }

        /// <summary>
        /// One unit comes out per 60 calls, so a level with 6 units needs 360 calls before Done is
        /// true.
        /// </summary>
        public void Spawn()
        {
            spawnIterations++;

            // The counter is reset before spawning, so the next unit needs another full 60 calls.
            if (spawnIterations == 60)
            {
                spawnIterations = 0;
                // Every unit is spawned for gameManager.survivalPlayer, whatever the player count.
                Game1.gameManager.SpawnUnit(units[nextUnit], Game1.gameManager.survivalPlayer);
                nextUnit++;
            }
        }
    }
}

/*
 * Defines cards read from text files under Content/Cards and the shared static deck they are dealt
 * from. Each card file gives, line by line, its type, cost, two description lines and how many
 * copies it gets. LoadDeck reads the list of card names, adjusts those counts for the current game
 * type and adds that many references to the deck. When a card is chosen, ExecuteAtChoose applies
 * its effect, keyed on the card name, to the choosing player, the enemy player or the game
 * manager.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Globalization;
using System.IO;

namespace Cowbots
{
    class Card
    {
        //Fields//
        CardType cardType;
        int cost;
        string descriptionFirstLine;
        string descriptionSecondLine;
        string name;
        InteractivePicture picture;
        int numberInDeck;

        /// <summary>
        /// Holds repeated references to the same Card object, one per copy, so a change to one
        /// entry's Picture shows on every copy of that card.
        /// </summary>
        static List<Card> deck;

        //Accessors//
        public static List<Card> Deck
        {
            get { return deck; }
        }

        public InteractivePicture Picture
        {
            get { return picture; }
            set { picture = value; }
        }

        public string Name { get { return name; } }
        public string DescriptionFirstLine { get { return descriptionFirstLine; } }
        public string DescriptionSecondLine { get { return descriptionSecondLine; } }

        public CardType CardType
        {
            get { return cardType; }
        }

        public int Cost
        {
            get { return cost; }
        }

        //Constructor//
        public Card(string name)
        {
            //Save Name//
            this.name = name;

            //Import Values & create Picture//
            StreamReader reader = new StreamReader("Content/Cards/" + name + ".txt");

            // A first line matching none of the three cases leaves cardType at the enum's default
            // value.
            switch (reader.ReadLine())
            {
                case "Gold":
                    cardType = CardType.Gold;
                    break;
                case "Guns":
                    cardType = CardType.Guns;
                    break;
                case "Icons":
                    cardType = CardType.Icons;
                    break;
            }
            // int.Parse throws if the cost or copy-count line is missing or not a whole number, so
            // each card file needs all five lines in this order.
            cost = int.Parse(reader.ReadLine());
            descriptionFirstLine = reader.ReadLine();
            descriptionSecondLine = reader.ReadLine();
            numberInDeck = int.Parse(reader.ReadLine());

            reader.Close();

            // The sprite is loaded under the same name as the text file, so each card name needs
            // both a Content/Cards text file and a Sprites/Cards texture.
            picture = new InteractivePicture(Game1.gameManager.content.Load<Texture2D>("Sprites/Cards/" + name), Vector2.Zero,
                0.93f, new Color(150, 150, 150), false, Color.White);
            picture.Scale = 1;
        }

        //Static methods//
        static Card()
        {
            // Runs on first use of Card and already needs Game1.gameManager's content manager to
            // load this card; LoadDeck clears it again.
            deck = new List<Card>();
            deck.Add(new Card("Bandito"));
        }

        public static void LoadDeck()
        {
            deck.Clear();

            // Cards.txt lists one card name per line, each naming a file read by the constructor.
            StreamReader reader = new StreamReader("Content/Cards/Cards.txt");
            while (!reader.EndOfStream)
            {
                Card card = new Card(reader.ReadLine());
                // Per-mode overrides replace the copy count from the card file; a game type not
                // listed keeps the file counts.
                switch (Game1.gameType.type)
                {
                    case Type.Battle:
                        if (card.name == "Caravan") card.numberInDeck = 0;
                        else if (card.name == "Railroad") card.numberInDeck = 0;
                        else if (card.name == "Jinx") card.numberInDeck = 0;
                        else if (card.name == "Gold") card.numberInDeck = 0;
                        else if (card.name == "Guns") card.numberInDeck = 0;
                        else if (card.name == "Icons") card.numberInDeck = 0;
                        else if (card.name == "Steal") card.numberInDeck = 0;

                        // Doubling comes after the name checks, so a Guns-type card with 2 copies
                        // gets 4, while one already set to 0 stays 0.
                        if (card.cardType == CardType.Guns) card.numberInDeck *= 2;
                        break;
                    case Type.Railroad:
                        // In Railroad mode Prayer is forced to 3 copies whatever its file says;
                        // the other listed cards are removed.
                        if (card.name == "MineShaft") card.numberInDeck = 0;
                        else if (card.name == "Gold") card.numberInDeck = 0;
                        else if (card.name == "Guns") card.numberInDeck = 0;
                        else if (card.name == "Icons") card.numberInDeck = 0;
                        else if (card.name == "Jinx") card.numberInDeck = 0;
                        else if (card.name == "Prayer") card.numberInDeck = 3;
                        break;
                    case Type.Survival:
                        if (card.name == "Caravan") card.numberInDeck = 0;
                        else if (card.name == "MineShaft") card.numberInDeck = 0;
                        else if (card.name == "Railroad") card.numberInDeck = 0;
                        else if (card.name == "Jinx") card.numberInDeck = 0;
                        else if (card.name == "Steal") card.numberInDeck = 0;
                        else if (card.name == "Calumet") card.numberInDeck = 0;
                        break;
                }

                // A count of zero or less adds nothing, which is how the overrides above drop a
                // card from the deck.
                for (int i = 0; i < card.numberInDeck; i++) deck.Add(card);
            }
            reader.Close();
        }

        public static void Initialize()
        {

        }

        //Methods//
        public void ExecuteAtChoose(Player currentPlayer)
        {
            // A name with no case here has no effect when chosen.
            switch (name)
            {
                case "Gold":
                    currentPlayer.RoundGold++;
                    break;
                case "Guns":
                    currentPlayer.RoundGuns++;
                    break;
                case "Bandito":
                    Game1.gameManager.SpawnUnit(UnitType.Bandito, currentPlayer);
                    break;
                case "Banker":
                    Game1.gameManager.SpawnUnit(UnitType.Banker, currentPlayer);
                    break;
                case "Outlaw":
                    Game1.gameManager.SpawnUnit(UnitType.Outlaw, currentPlayer);
                    break;
                case "Ranger":
                    Game1.gameManager.SpawnUnit(UnitType.Ranger, currentPlayer);
                    break;
                case "Sheriff":
                    Game1.gameManager.SpawnUnit(UnitType.Sheriff, currentPlayer);
                    break;
                case "Undertaker":
                    Game1.gameManager.SpawnUnit(UnitType.Undertaker, currentPlayer);
                    break;
                case "Cannon":
                    Game1.gameManager.SpawnUnit(UnitType.Cannon, currentPlayer);
                    break;
                case "Caravan":
                    Game1.gameManager.SpawnUnit(UnitType.Caravan, currentPlayer);
                    break;
                case "MineShaft":
                    Game1.gameManager.SpawnUnit(UnitType.MineShaft, currentPlayer);
                    break;
                case "Railroad":
                    currentPlayer.RailroadProgress++;
                    currentPlayer.RoundGold++;
                    currentPlayer.RoundGuns++;
                    currentPlayer.RoundIcons++;

                    // Exact comparison: the game ends on the eighth railroad card; before that a
                    // popup shows progress, for example "3/8 of railroad completed."
                    if (currentPlayer.RailroadProgress == 8)
                    {
                        // gameWon is true only when the player completing the railroad is of
                        // PlayerType.Player; any other player completing it records a loss.
                        if (currentPlayer.PlayerType == PlayerType.Player) Game1.gameManager.gameWon = true;
                        else Game1.gameManager.gameWon = false;
                        Game1.screenManager.screens[(int)Screens.GameEnd].Show(Transition.Fade, 100);
                        Game1.gameManager.gameState = GameState.Paused;
                    }
                    else
                        Game1.screenManager.ShowPopUp(currentPlayer.RailroadProgress.ToString(CultureInfo.InvariantCulture) + "/8 of railroad completed.");
                    break;
                case "Upgrade":
                    currentPlayer.Upgrade();
                    break;
                case "Watchtower":
                    Game1.gameManager.SpawnUnit(UnitType.Watchtower, currentPlayer);
                    break;
                case "Blessing":
                    currentPlayer.InstaKill = true;
                    break;
                case "Calumet":
                    // Calumet marks the enemy player, found through EnemyPlayerIndex, not the
                    // player who chose the card.
                    Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].Calumet = true;
                    break;
                case "Chief":
                    Game1.gameManager.SpawnUnit(UnitType.Chief, currentPlayer);
                    break;
                case "Icons":
                    currentPlayer.RoundIcons++;
                    break;
                case "Jinx":
                    // Two passes, each moving at most one of each round resource and only while
                    // the enemy holds more than one, so the enemy keeps at least one: enemy
                    // RoundGold 3 loses one per pass and ends at 1, while RoundGold 2 loses only
                    // one.
                    for (int i = 0; i < 2; i++)
                    {
                        if (Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].RoundGold > 1)
                        {
                            Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].RoundGold--;
                            currentPlayer.RoundGold++;
                        }
                        if (Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].RoundGuns > 1)
                        {
                            Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].RoundGuns--;
                            currentPlayer.RoundGuns++;
                        }
                        if (Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].RoundIcons > 1)
                        {
                            Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].RoundIcons--;
                            currentPlayer.RoundIcons++;
                        }
                    }
                    break;
                case "Prayer":
                    // Adds one to the player's round card count.
                    currentPlayer.RoundCards += 1;
                    break;
                case "Steal":
                    // Takes up to six of each stored resource, Gold, Guns and Icons rather than
                    // the round ones, and can empty them: an enemy with 4 Gold loses all 4 and the
                    // chooser gains 4.
                    for (int i = 0; i < 6; i++)
                    {
                        if (Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].Gold > 0)
                        {
                            Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].Gold--;
                            currentPlayer.Gold++;
                        }
                        if (Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].Guns > 0)
                        {
                            Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].Guns--;
                            currentPlayer.Guns++;
                        }
                        if (Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].Icons > 0)
                        {
                            Game1.gameManager.players[currentPlayer.EnemyPlayerIndex].Icons--;
                            currentPlayer.Icons++;
                        }
                    }
                    break;
            }
        }
    }
}

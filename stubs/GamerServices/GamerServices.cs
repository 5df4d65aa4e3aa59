// Stand-in for Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in and marketplace).
// No package serves it and it is not rebuilt: nobody signs in here, the game is unpaid
// (trial mode), and there is no marketplace to open.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class SignedInGamer
    {
        public PlayerIndex PlayerIndex { get; }
        public string Gamertag { get; }
        public bool IsSignedInToLive { get; }
        public GamerPrivileges Privileges { get; }
    }

    public class Gamer
    {
        static readonly List<SignedInGamer> signedInGamers = new List<SignedInGamer>();

        public static IList<SignedInGamer> SignedInGamers
        {
            get { return signedInGamers.AsReadOnly(); }
        }
    }

    public static class Guide
    {
        // Unpaid: only a test's own call sets it.
        public static bool IsTrialMode { get; internal set; } = true;

        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }
}

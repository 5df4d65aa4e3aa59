using Xunit;

namespace Cowbots.Tests
{
    /// <summary>The game keeps static state: its tests run one game at a time.</summary>
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection
    {
    }
}

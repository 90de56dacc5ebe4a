using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence
{
    /// <summary>
    /// Plugin for creating initial data
    /// </summary>
    [PlugInPoint("Data initialization", "Provides an initialization for initial data.")]
    [Guid("A8124680-8562-456C-9952-567E5A40F6D0")]
    public interface IDataInitializationPlugIn : IStrategyPlugIn<string>
    {
        /// <summary>
        /// Returns the caption of this data initialization.
        /// </summary>
        public string Caption { get; }

        /// <summary>
        /// Creates the initial data for the current <see cref="IPersistenceContextProvider.ActivePersistenceContext"/>.
        /// </summary>
        /// <remarks>
        /// <paramref name="numberOfGameServers"/> is a hint for the number of registered 
        /// game servers which are filling out the game world with life. Every game server needs and owns 
        /// at least one map. One dedicated map must be exist for every special map of every game server. 
        /// The guild server needs a dedicated map called "Guild Lobby". This map is optional if no 
        /// guild battles are used in the game.
        /// </remarks>
        public Task CreateInitialDataAsync(byte numberOfGameServers, bool createTestAccounts);
    }
}

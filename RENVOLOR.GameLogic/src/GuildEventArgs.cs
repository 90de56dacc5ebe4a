using System;

namespace RENVOLOR.GameLogic
{
    /// <summary>EventArgs carrying a guild id.</summary>
    public class GuildEventArgs : EventArgs
    {
        /// <summary>
        /// Set only in the constructor and exposed read-only, so handlers cannot change it.
        /// </summary>
        private readonly uint _guildId;

        public GuildEventArgs(uint guildId)
        {
            _guildId = guildId;
        }

        /// <summary>Id of the guild.</summary>
        public uint GuildId { get { return _guildId; } }
    }
}

using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands
{
    /// <summary>
    /// A command (built on top of <seealso cref="TraceChatCommandPlugIn" />) that moves the Game Master to the map and
    /// coordinates of a target player, e.g: "/goto PlayerName".
    /// </summary>
    [Guid( "C6083F44-AE46-4DB1-A1BD-6AF03751C403" )]
    [PlugIn]
    [Display( Name = "Go To Player Command", Description = "Moves the Game Master to a target player's map and coordinates." )]
    [ChatCommandHelp( Command, typeof( TraceChatCommandArgs ), CharacterStatus.GameMaster )]
    public sealed class GoToPlayerChatCommandPlugIn : TraceChatCommandPlugIn
    {
        /// <summary>
        /// Only the key differs. Argument parsing and handling are inherited unchanged from
        /// TraceChatCommandPlugIn, so "/goto" acts exactly as that command does.
        /// </summary>
        private const string Command = "/goto";

        /// <inheritdoc/>
        public override string Key => Command;
    }
}

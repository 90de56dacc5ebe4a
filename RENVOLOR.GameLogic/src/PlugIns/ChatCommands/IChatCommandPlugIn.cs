using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Plugins which will be executed when a chat message arrives with a slash prefix.
/// </summary>
[PlugInPoint("Chat commands", "Plugins which will be executed when a chat message arrives with a slash prefix.")]
[GuidAttribute("6CABB847-AE91-4F2B-9FD2-296990950EA3")]
public interface IChatCommandPlugIn : IStrategyPlugIn<string>
{
    /// <summary>
    /// Gets the minimum <see cref="CharacterStatus"/> requirement which is needed to execute the command.
    /// CharacterStatus.Normal is not allowed because the lowest configurable super administration is used by default.
    /// </summary>
    CharacterStatus MinCharacterStatusRequirement { get; }

    /// <summary>
    /// Executed when the command was initiated.
    /// </summary>
    /// <param name="player">The player which sent the command message.</param>
    /// <param name="command">The command of the received message without the slash as string.</param>
    ValueTask HandleCommandAsync(Player player, string command);
}

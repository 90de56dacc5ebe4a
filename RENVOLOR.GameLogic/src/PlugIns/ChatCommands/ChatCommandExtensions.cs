using System.Reflection;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Extensions for the chat commands of a player.
/// </summary>
public static class ChatCommandExtensions
{
    /// <summary>
    /// Gets the help of the active chat commands which the player may run, ordered by their command.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The help of the commands.</returns>
    public static IEnumerable<ChatCommandHelpAttribute> GetAvailableChatCommands(this Player player)
    {
        var status = player.SelectedCharacter?.CharacterStatus ?? DataModel.Entities.CharacterStatus.Normal;
        return player.GameContext.PlugInManager.GetActivePlugInsOf<IChatCommandPlugIn>()
            .Where(c => c.MinCharacterStatusRequirement <= status)
            .Select(c => c.GetType().GetCustomAttribute<ChatCommandHelpAttribute>())
            .OfType<ChatCommandHelpAttribute>()
            .OrderBy(h => h.Command, StringComparer.Ordinal);
    }
}

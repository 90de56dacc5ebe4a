using System.Reflection;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// The base class of chat command plug-ins whose arguments are parsed into <typeparamref name="T"/>.
/// A command with wrong arguments is answered with the reason and the usage of the command.
/// </summary>
/// <typeparam name="T">The type of the arguments.</typeparam>
public abstract class ChatCommandPlugInBase<T> : IChatCommandPlugIn
    where T : ArgumentsBase, new()
{
    /// <inheritdoc />
    public abstract string Key { get; }

    /// <inheritdoc />
    public abstract CharacterStatus MinCharacterStatusRequirement { get; }

    /// <inheritdoc />
    public virtual async ValueTask HandleCommandAsync(Player player, string command)
    {
        T arguments;
        try
        {
            arguments = ChatCommandArguments.Parse<T>(command);
        }
        catch (ArgumentException ex)
        {
            await player.ShowBlueMessageAsync(ex.Message).ConfigureAwait(false);
            var help = this.GetType().GetCustomAttribute<ChatCommandHelpAttribute>();
            await player.ShowBlueMessageAsync(help?.Usage ?? ChatCommandArguments.GetUsage(this.Key, typeof(T))).ConfigureAwait(false);
            return;
        }

        await this.DoHandleCommandAsync(player, arguments).ConfigureAwait(false);
    }

    /// <summary>
    /// Handles the command with its parsed arguments.
    /// </summary>
    /// <param name="player">The player who sent the command.</param>
    /// <param name="arguments">The parsed arguments.</param>
    protected abstract ValueTask DoHandleCommandAsync(Player player, T arguments);

    /// <summary>
    /// Gets the player who is online with a character in the game of the player who sent the command.
    /// </summary>
    /// <param name="player">The player who sent the command.</param>
    /// <param name="characterName">The name of the character.</param>
    /// <returns>The player; null when no such character is online.</returns>
    protected ValueTask<Player?> GetPlayerByCharacterNameAsync(Player player, string characterName)
        => ValueTask.FromResult(player.GameContext.GetPlayerByCharacterName(characterName));
}

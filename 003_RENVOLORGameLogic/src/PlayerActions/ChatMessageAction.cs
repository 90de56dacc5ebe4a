using Microsoft.Extensions.Logging;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.PlugIns.GmManager;
using RENVOLOR.GameLogic.Views;

namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// Handles a chat message of a player: a message which starts with a slash is a chat command and goes to the
/// command plug-in of its first word; any other message is shown to the players around.
/// </summary>
public class ChatMessageAction
{
    private const char CommandPrefix = '/';

    /// <summary>
    /// Handles the chat message.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="message">The message.</param>
    public async ValueTask ChatMessageAsync(Player sender, string message)
    {
        if (message.StartsWith(CommandPrefix))
        {
            await this.HandleCommandAsync(sender, message).ConfigureAwait(false);
            await OnMessageSentAsync(sender, message, ChatMessageType.Command).ConfigureAwait(false);
            return;
        }

        await sender.ForEachWorldObserverAsync<IChatViewPlugIn>(p => p.ChatMessageAsync(message, sender.Name, ChatMessageType.Normal), true).ConfigureAwait(false);
        await OnMessageSentAsync(sender, message, ChatMessageType.Normal).ConfigureAwait(false);
    }

    private static async ValueTask OnMessageSentAsync(Player sender, string message, ChatMessageType type)
    {
        foreach (var plugIn in sender.GameContext.PlugInManager.GetActivePlugInsOf<IChatMessageSentPlugIn>())
        {
            await plugIn.ChatMessageSentAsync(sender, message, type, null).ConfigureAwait(false);
        }
    }

    private async ValueTask HandleCommandAsync(Player sender, string command)
    {
        var key = command.Split(' ', 2, StringSplitOptions.TrimEntries)[0].ToLowerInvariant();
        var plugIn = sender.GameContext.PlugInManager.GetStrategy<string, IChatCommandPlugIn>(key);
        if (plugIn is null)
        {
            await sender.ShowLocalizedBlueMessageAsync(nameof(Properties.PlayerMessage.CommandDoesNotExist)).ConfigureAwait(false);
            return;
        }

        var status = sender.SelectedCharacter?.CharacterStatus ?? DataModel.Entities.CharacterStatus.Normal;
        if (status < plugIn.MinCharacterStatusRequirement)
        {
            sender.Logger.LogWarning("{Player} isn't allowed to run the chat command {Command}.", sender.Name, key);
            return;
        }

        // A game master's command needs the permission the panel's GM manager gives him; each attempt is audited.
        if (plugIn.MinCharacterStatusRequirement >= DataModel.Entities.CharacterStatus.GameMaster
            && GmPermissionStore.Default.AuthorizeAndAudit(sender.SelectedCharacter?.Name, sender.Account?.LoginName, key, command) is { Allowed: false } denied)
        {
            await sender.ShowLocalizedBlueMessageAsync(nameof(Properties.PlayerMessage.GmCommandNotPermitted), GmCommandPermissionCatalog.FormatLabel(denied.Required, false)).ConfigureAwait(false);
            return;
        }

        await plugIn.HandleCommandAsync(sender, command).ConfigureAwait(false);
    }
}

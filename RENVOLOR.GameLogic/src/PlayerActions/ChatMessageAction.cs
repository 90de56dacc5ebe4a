using System.ComponentModel;
using Microsoft.Extensions.Logging;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.PlugIns.BannedWords;
using RENVOLOR.GameLogic.PlugIns.Chat;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.PlugIns.GmManager;
using RENVOLOR.GameLogic.Views;

namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// Handles a chat message of a player: a message which starts with a slash is a chat command and goes to the
/// command plug-in of its first word; any other message is shown to the players around, after the spam guard
/// (<see cref="ChatSpamGuardPlugIn.CheckAsync"/>) and the banned-words filter. A whisper goes to one character (see
/// <see cref="WhisperAsync"/>).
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

        if (!await ChatSpamGuardPlugIn.CheckAsync(sender, message).ConfigureAwait(false))
        {
            return;
        }

        (var allowed, message) = await BannedWordsPlugIn.FilterChatAsync(sender, message).ConfigureAwait(false);
        if (!allowed)
        {
            return;
        }

        await sender.ForEachWorldObserverAsync<IChatViewPlugIn>(p => p.ChatMessageAsync(message, sender.Name, ChatMessageType.Normal), true).ConfigureAwait(false);
        await OnMessageSentAsync(sender, message, ChatMessageType.Normal).ConfigureAwait(false);
    }

    /// <summary>
    /// Handles a whisper of a player, after the spam guard and the banned-words filter: a receiver in the world gets it
    /// through its chat view (unless a <see cref="IWhisperMessageReceivedPlugIn"/> cancels it), else it goes to the
    /// receiver playing in another season (<see cref="CrossSeasonFriendsPlugIn.TrySendAsync"/>), else it is kept for
    /// the offline receiver (<see cref="OfflineWhisperPlugIn.StoreAsync"/>), who gets it on entering the world.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="receiverName">The name of the receiving character.</param>
    /// <param name="message">The message.</param>
    public async ValueTask WhisperAsync(Player sender, string receiverName, string message)
    {
        if (!await ChatSpamGuardPlugIn.CheckAsync(sender, message).ConfigureAwait(false))
        {
            return;
        }

        (var allowed, message) = await BannedWordsPlugIn.FilterChatAsync(sender, message).ConfigureAwait(false);
        if (!allowed)
        {
            return;
        }

        var receiver = sender.GameContext.GetPlayerByCharacterName(receiverName);
        if (receiver is not null)
        {
            var cancel = new CancelEventArgs();
            sender.GameContext.PlugInManager.GetPlugInPoint<IWhisperMessageReceivedPlugIn>()?.WhisperMessageReceived(sender, receiver, message, cancel);
            if (cancel.Cancel)
            {
                return;
            }

            await receiver.InvokeViewPlugInAsync<IChatViewPlugIn>(p => p.ChatMessageAsync(message, sender.Name, ChatMessageType.Whisper)).ConfigureAwait(false);
        }
        else if (!await CrossSeasonFriendsPlugIn.TrySendAsync(sender, receiverName, message).ConfigureAwait(false)
            && !(OfflineWhisperPlugIn.Get(sender.GameContext) is { } offline && await offline.StoreAsync(sender, receiverName, message).ConfigureAwait(false)))
        {
            return;
        }

        await OnMessageSentAsync(sender, message, ChatMessageType.Whisper, receiver).ConfigureAwait(false);
    }

    private static async ValueTask OnMessageSentAsync(Player sender, string message, ChatMessageType type, Player? receiver = null)
    {
        foreach (var plugIn in sender.GameContext.PlugInManager.GetActivePlugInsOf<IChatMessageSentPlugIn>())
        {
            await plugIn.ChatMessageSentAsync(sender, message, type, receiver).ConfigureAwait(false);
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

        // The Arena refuses the players' commands; its game master commands (e.g. /startguildwar) work there only.
        if (plugIn.MinCharacterStatusRequirement < DataModel.Entities.CharacterStatus.GameMaster
            && await ArenaRules.RefuseAsync(sender, ArenaRules.Action.Command).ConfigureAwait(false))
        {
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

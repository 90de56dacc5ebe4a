/*
 * Keeps whispers for characters that exist but are not online and shows them to that character
 * after it enters the world. All plug-in instances share one static store, which is rebuilt when
 * the configured file path changes. StoreAsync resolves the receiver to the stored spelling of its
 * character name and adds the message, refusing it when the receiver is full.
 * PlayerStateChangedAsync starts a background task only when messages are pending, and that task
 * calls DeliverAsync after Delay.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.Chat;

/// <summary>One stored offline whisper.</summary>
/// <param name="Sender">Sender character.</param>
/// <param name="Receiver">Receiver character.</param>
/// <param name="Text">Message.</param>
/// <param name="SentUtc">Send time, in UTC.</param>
public sealed record OfflineWhisper(string Sender, string Receiver, string Text, DateTime SentUtc);

/// <summary>Offline whisper plug-in.</summary>
[PlugIn]
[Display(ResourceType = typeof(PlugInResources),
    Name = nameof(PlugInResources.OfflineWhisperPlugIn_Name),
    Description = nameof(PlugInResources.OfflineWhisperPlugIn_Description))]
[Guid("D3A7C915-6E2B-4F80-9B4D-2A61E8C07F53")]
public class OfflineWhisperPlugIn : IPlayerStateChangedPlugIn, ISupportCustomConfiguration<OfflineWhisperConfiguration>, ISupportDefaultCustomConfiguration
{
    private static readonly TimeSpan DeliveryDelay = TimeSpan.FromSeconds(3);
    private static readonly object StoreLock = new();
    /// <summary>
    /// One store for every instance, guarded by StoreLock.
    /// </summary>
    private static OfflineWhisperStore? _store;

    /// <inheritdoc/>
    public OfflineWhisperConfiguration? Configuration { get; set; }

    /// <summary>Gets an enabled instance of the plug-in from the current context.</summary>
    public static OfflineWhisperPlugIn? Get(IGameContext gameContext)
        => gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>()
            .OfType<OfflineWhisperPlugIn>()
            .FirstOrDefault();

    /// <inheritdoc/>
    public object CreateDefaultConfig() => new OfflineWhisperConfiguration();

    /// <summary>Gets the shared message store.</summary>
    public OfflineWhisperStore GetStore()
    {
        var configuration = Configuration ?? new OfflineWhisperConfiguration();
        // A relative name is resolved against the application base directory, so the default ends
        // up in a save folder beside it; a blank name yields a null path.
        var path = string.IsNullOrWhiteSpace(configuration.FileName)
            ? null
            : Path.GetFullPath(configuration.FileName.Trim(), AppContext.BaseDirectory);
        lock (StoreLock)
        {
            // The store is kept while the full path stays the same, so pending messages survive
            // repeated calls; the ordinal comparison means a path differing only in case creates a
            // new store.
            if (_store is null || !string.Equals(_store.FilePath, path, StringComparison.Ordinal))
                _store = new OfflineWhisperStore(path);

            // Limits are copied on every call so configuration changes apply to the existing
            // store; zero or negative values clamp to 1, e.g. MaximumAgeDays 0 gives one day.
            _store.MaximumPerReceiver = Math.Max(1, configuration.MaximumPerReceiver);
            _store.MaximumAge = TimeSpan.FromDays(Math.Max(1, configuration.MaximumAgeDays));
            return _store;
        }
    }

    /// <summary>Stores a message for an existing offline character.</summary>
    public async ValueTask<bool> StoreAsync(Player sender, string receiverName, string message)
    {
        var senderCharacter = sender.SelectedCharacter;
        if (senderCharacter is null || string.IsNullOrWhiteSpace(receiverName))
            return false;

        string? canonicalName;
        using (var persistenceContext = sender.GameContext.PersistenceContextProvider.CreateNewPlayerContext(
            sender.GameContext.Configuration))
        {
            // Finds the account owning the name, then picks its matching character to get the
            // stored spelling, e.g. "bob" becomes "Bob"; no account or no match leaves it null.
            var account = await persistenceContext.GetAccountByCharacterNameAsync(receiverName).ConfigureAwait(false);
            canonicalName = account?.Characters.FirstOrDefault(
                character => string.Equals(character.Name, receiverName, StringComparison.OrdinalIgnoreCase))?.Name;
        }

        if (canonicalName is null)
        {
            await sender.ShowLocalizedBlueMessageAsync("CharacterNotFound", receiverName).ConfigureAwait(false);
            return false;
        }

        var result = GetStore().Add(senderCharacter.Name, canonicalName, message, DateTime.UtcNow);
        // Only ReceiverFull is refused; every other result counts as stored.
        if (result == OfflineWhisperStoreResult.ReceiverFull)
        {
            await sender.ShowLocalizedBlueMessageAsync("OfflineWhisperReceiverFull", canonicalName).ConfigureAwait(false);
            return false;
        }

        await sender.ShowLocalizedBlueMessageAsync("OfflineWhisperStored", canonicalName).ConfigureAwait(false);
        return true;
    }

    /// <inheritdoc/>
    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Reacts only to the step from character selection into the world; other state changes are
        // ignored.
        if (previousState != PlayerState.CharacterSelection || currentState != PlayerState.EnteredWorld ||
            player.SelectedCharacter is not { } character)
        {
            return ValueTask.CompletedTask;
        }

        // Players without pending whispers need no background delivery.
        if (GetStore().Count(character.Name, DateTime.UtcNow) == 0)
            return ValueTask.CompletedTask;

        // Deliver in the background, after a short delay, so the world entry completes first.
        _ = Task.Run(async () =>
        {
            // Nothing awaits the discarded task, so failures are logged here instead of being
            // lost.
            try
            {
                await Task.Delay(Delay).ConfigureAwait(false);
                await DeliverAsync(player, character).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                player.Logger.LogWarning(ex, "The offline whispers of {Character} couldn't be delivered.", character.Name);
            }
        });

        return ValueTask.CompletedTask;
    }

    internal TimeSpan Delay { get; set; } = DeliveryDelay;

    internal async ValueTask DeliverAsync(Player player, DataModel.Entities.Character character)
    {
        // Checked again after the delay: if the player switched character or disconnected, nothing
        // is taken and the messages wait for the next entry.
        if (!ReferenceEquals(player.SelectedCharacter, character) ||
            player.PlayerState.CurrentState == PlayerState.Disconnected)
        {
            return;
        }

        var whispers = GetStore().Take(character.Name, DateTime.UtcNow);
        // The prefix is read once and put before each text, while the original sender goes as the
        // whisper's sender name.
        var prefix = player.GetLocalizedMessage("OfflineWhisperPrefix");
        foreach (var whisper in whispers)
        {
            await player.InvokeViewPlugInAsync<IChatViewPlugIn>(
                p => p.ChatMessageAsync(prefix + whisper.Text, whisper.Sender, ChatMessageType.Whisper))
                .ConfigureAwait(false);
        }
    }
}

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Chat;

public static class ChatMute
{
    /// <summary>Soft-mutes a character by account for the given duration. If they are online it applies to
    /// that character's account (and chat is checked against it anyway); otherwise it looks the account up
    /// and saves. Returns the expiry, or null if no character was found.</summary>
    public static async ValueTask<DateTime?> MuteAsync(IPersistenceContextProvider persistenceContextProvider,
        GameConfiguration configuration, string characterName, TimeSpan duration)
    {
        // Minutes are rounded up for the message, so a 90-second mute is shown as 2 minutes.
        DateTime until = DateTime.UtcNow + duration;
        int minutes = (int)Math.Ceiling(duration.TotalMinutes);
        // An online player's live account object is changed directly, with no persistence context
        // opened here.
        if (OnlineCharacters.Get(characterName) is { Account: { } target } player)
        {
            target.ChatBanUntil = until;
            await player.ShowLocalizedBlueMessageAsync("YouAreChatBanned", minutes).ConfigureAwait(false);
            return until;
        }

        using IPlayerContext context = persistenceContextProvider.CreateNewPlayerContext(configuration);
        Account? account = await context.GetAccountByCharacterNameAsync(characterName).ConfigureAwait(false);
        // An unknown character name changes nothing and yields null.
        if (account is null)
            return null;
        account.ChatBanUntil = until;
        await context.SaveChangesAsync().ConfigureAwait(false);
        return until;
    }
}

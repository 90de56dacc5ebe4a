/*
 * Feature plug-in that throttles chat per player. CheckAsync looks up the plug-in in the game
 * context and asks TryAccept; if the line is dropped, it sends the sender a blue warning.
 * TryAccept exempts gamemasters and keeps one ChatSpamGuard per player.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.Chat;

[PlugIn]
[Display(Name = nameof(PlugInResources.ChatSpamGuardPlugIn_Name), Description = nameof(PlugInResources.ChatSpamGuardPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("A6F03D2B-91C4-4E7A-B85F-0C3E7D14A962")]
public class ChatSpamGuardPlugIn : IFeaturePlugIn, ISupportCustomConfiguration<ChatSpamGuardConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// The table holds keys weakly, so a player's guard lives only as long as the Player object and
    /// needs no cleanup on logout.
    /// </summary>
    private readonly ConditionalWeakTable<Player, ChatSpamGuard> _guards = new();

    public ChatSpamGuardConfiguration? Configuration { get; set; }

    // Returns false if the line should be dropped.
    public static async ValueTask<bool> CheckAsync(Player sender, string message)
    {
        // When the plug-in is not active, every line passes.
        if (sender.GameContext.FeaturePlugIns.GetPlugIn<ChatSpamGuardPlugIn>() is { } spamGuard &&
            !spamGuard.TryAccept(sender, message, DateTime.UtcNow))
        {
            await sender.ShowLocalizedBlueMessageAsync("ChatSpamWarning").ConfigureAwait(false);
            return false;
        }

        return true;
    }

    public bool TryAccept(Player sender, string message, DateTime nowUtc)
    {
        // Gamemasters are exempt.
        if (sender.SelectedCharacter?.CharacterStatus is CharacterStatus.Gamemaster)
            return true;

        // Limits are rebuilt on each call, so configuration edits apply from the next line, and
        // defaults are used when no configuration is set.
        ChatSpamLimits limits = (Configuration ?? new ChatSpamGuardConfiguration()).ToLimits();
        return _guards.GetValue(sender, _ => new()).TryAccept(message, nowUtc, limits);
    }

    public object CreateDefaultConfig() => new ChatSpamGuardConfiguration();
}

/*
 * Starts a timed war between the sender's guild and a guild named in the command. After checks on
 * rank, guild and current wars, every player of either guild in this game context gets a context
 * with their team and one shared score object. A background task waits for the configured
 * duration, reads that score and clears the contexts. It then shows the result to each player
 * whose context still holds that score.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// A guild master starts a war of its guild against another guild, e.g. "/guildwar Dragons": the players of both guilds
/// who are in the game share one <see cref="GuildWarScore"/>, to which the <see cref="GuildWarKillScorePlugIn"/> adds their
/// kills of the other side; after the configured duration the war ends and both guilds' players see its result.
/// </summary>
[Guid("6E3B9A24-51C7-4D08-9F2E-B7A41C5D83E6")]
[PlugIn]
[Display(Name = "Guild war command", Description = "A guild master starts a war against another guild: /guildwar <guildname>.")]
[ChatCommandHelp(Command, typeof(GuildWarChatCommandArgs), CharacterStatus.Normal)]
public sealed class GuildWarChatCommandPlugIn : ChatCommandPlugInBase<GuildWarChatCommandArgs>, ISupportCustomConfiguration<GuildWarConfiguration>, ISupportDefaultCustomConfiguration
{
    private const string Command = "/guildwar";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    /// <inheritdoc />
    public GuildWarConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new GuildWarConfiguration();

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, GuildWarChatCommandArgs arguments)
    {
        // The sender must be a guild master, and the game context must be a server context with a
        // guild server; otherwise the war can't start.
        if (player.GuildStatus is not { Position: GuildPosition.GuildMaster } status || player.GameContext is not IGameServerContext { GuildServer: { } guildServer })
        {
            await player.ShowBlueMessageAsync("Only a guild master starts a guild war.").ConfigureAwait(false);
            return;
        }

        Guid? otherPersistentId;
        using (var context = player.GameContext.PersistenceContextProvider.CreateNewGuildContext())
        {
            otherPersistentId = await context.GetPersistentGuildIdByNameAsync(arguments.GuildName).ConfigureAwait(false);
        }

        // A name that isn't found, or a persistent id the guild server maps to 0, both give 0,
        // which counts as no guild.
        var otherGuildId = otherPersistentId is { } id ? await guildServer.GetGuildIdAsync(id).ConfigureAwait(false) : 0;
        // Naming the sender's own guild is rejected the same way as a missing guild.
        if (otherGuildId == 0 || otherGuildId == status.GuildId)
        {
            await player.ShowBlueMessageAsync($"There is no other guild named {arguments.GuildName}.").ConfigureAwait(false);
            return;
        }

        var players = (await player.GameContext.GetPlayersAsync().ConfigureAwait(false))
            .Where(p => p.GuildStatus?.GuildId == status.GuildId || p.GuildStatus?.GuildId == otherGuildId).ToList();
        // A war only starts when no player of either guild already has a guild war context, so a
        // player is never in two wars at once.
        if (players.Any(p => p.GuildWarContext is not null))
        {
            await player.ShowBlueMessageAsync("A player of these guilds is in a guild war already.").ConfigureAwait(false);
            return;
        }

        var names = (await GetNameAsync(guildServer, status.GuildId).ConfigureAwait(false), await GetNameAsync(guildServer, otherGuildId).ConfigureAwait(false));
        var score = new GuildWarScore();
        // Without a set configuration, a new default configuration gives the duration.
        var duration = (this.Configuration ?? new GuildWarConfiguration()).Duration;
        foreach (var warrior in players)
        {
            // Players of the sender's guild are team One and all others are team Two. The filter
            // above ensures each has a guild status, and every context holds the same score
            // instance.
            warrior.GuildWarContext = new GuildWarContext(warrior.GuildStatus!.GuildId == status.GuildId ? GuildWarTeam.One : GuildWarTeam.Two, score);
            await warrior.ShowBlueMessageAsync($"The guild war {names.Item1} against {names.Item2} has started; it ends in {duration.TotalSeconds:0} seconds.").ConfigureAwait(false);
        }

        // The end runs without being awaited, so the command returns while the war goes on.
        _ = EndAfterAsync(players, score, names, duration);
    }

    /// <summary>
    /// Gives an empty name when the guild server knows no persistent id or name for the guild.
    /// </summary>
    private static async ValueTask<string> GetNameAsync(IGuildServer guildServer, uint guildId)
        => await guildServer.GetPersistentGuildIdAsync(guildId).ConfigureAwait(false) is { } id
            ? await guildServer.GetPersistentGuildNameAsync(id).ConfigureAwait(false) ?? string.Empty
            : string.Empty;

    private static async Task EndAfterAsync(IReadOnlyList<Player> players, GuildWarScore score, (string First, string Second) names, TimeSpan duration)
    {
        await Task.Delay(duration).ConfigureAwait(false);
        var (first, second) = (score.FirstGuildScore, score.SecondGuildScore);
        // For example, 3 : 3 gives "a draw", and 5 : 2 gives the first guild's name followed by "
        // wins".
        var result = first == second ? "a draw" : (first > second ? names.First : names.Second) + " wins";
        // Only players whose context still holds this war's score are ended; anyone whose context
        // was cleared or replaced in the meantime is skipped.
        foreach (var warrior in players.Where(p => p.GuildWarContext?.Score == score))
        {
            warrior.GuildWarContext = null;
            // The context is already cleared, so a failed message is only logged and the loop goes
            // on to the remaining players.
            try
            {
                await warrior.ShowBlueMessageAsync($"The guild war has ended: {names.First} {first} : {second} {names.Second}, {result}.").ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                warrior.Logger.LogWarning(ex, "The end of the guild war couldn't be shown to {Player}.", warrior.Name);
            }
        }
    }
}

using System.Collections.Concurrent;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Properties;

namespace RENVOLOR.GameLogic.MiniGames;

/// <summary>
/// The teams of an Illusion Temple.
/// </summary>
public enum IllusionTempleTeam
{
    /// <summary>
    /// The alliance team; its storage is the NPC of the <see cref="IllusionTempleAllianceStorageTalkPlugIn"/>.
    /// </summary>
    Alliance,

    /// <summary>
    /// The illusion team; its storage is the NPC of the <see cref="IllusionTempleIllusionStorageTalkPlugIn"/>.
    /// </summary>
    Illusion,
}

/// <summary>
/// The context of a running Illusion Temple: its players play in two teams, the alliance and the illusion team,
/// which they join as they enter (the smaller team first). While the game is played, a player scores a point for
/// his team by bringing the relic to the storage NPC of his team.
/// </summary>
public class IllusionTempleContext : MiniGameContext
{
    /// <summary>
    /// The item group of the relic.
    /// </summary>
    public const byte RelicItemGroup = 14;

    /// <summary>
    /// The item number of the relic.
    /// </summary>
    public const short RelicItemNumber = 64;

    private readonly ConcurrentDictionary<Player, IllusionTempleTeam> teams = new();

    private readonly int[] scores = new int[2];

    /// <summary>
    /// Initializes a new instance of the <see cref="IllusionTempleContext"/> class.
    /// </summary>
    /// <param name="definition">The definition of the mini game.</param>
    /// <param name="gameContext">The game context.</param>
    /// <param name="map">The map on which the game is played.</param>
    public IllusionTempleContext(MiniGameDefinition definition, IGameContext gameContext, GameMap map)
        : base(definition, gameContext, map)
    {
    }

    /// <summary>
    /// Gets the score of a team.
    /// </summary>
    /// <param name="team">The team.</param>
    /// <returns>The score.</returns>
    public int GetScore(IllusionTempleTeam team) => Volatile.Read(ref this.scores[(int)team]);

    /// <summary>
    /// Gets the team of the player; a player without one joins the smaller team.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The team.</returns>
    public IllusionTempleTeam GetTeam(Player player)
    {
        lock (this.teams)
        {
            return this.teams.GetOrAdd(player, _ => this.teams.Values.Count(t => t == IllusionTempleTeam.Alliance) <= this.teams.Values.Count(t => t == IllusionTempleTeam.Illusion)
                ? IllusionTempleTeam.Alliance
                : IllusionTempleTeam.Illusion);
        }
    }

    /// <inheritdoc />
    /// <remarks>The player joins his team as he enters.</remarks>
    public override ExitGate? GetSpawnGate(Player player)
    {
        this.GetTeam(player);
        return base.GetSpawnGate(player);
    }

    /// <summary>
    /// Handles the talk of a player to a team storage NPC: a player of the storage's team who carries the relic
    /// hands it in while the game is played, and his team scores a point.
    /// </summary>
    /// <param name="npcNumber">The number of the storage NPC.</param>
    /// <param name="player">The player.</param>
    /// <returns>The task.</returns>
    public async ValueTask TalkToNpcTeamStorageAsync(short npcNumber, Player player)
    {
        var storageTeam = this.GameContext.PlugInManager.GetActivePlugInsOf<IPlayerTalkToNpcPlugIn>()
            .OfType<IllusionTempleTeamStorageTalkPlugInBase>()
            .FirstOrDefault(plugIn => plugIn.NpcNumber == npcNumber) switch
            {
                IllusionTempleAllianceStorageTalkPlugIn => IllusionTempleTeam.Alliance,
                IllusionTempleIllusionStorageTalkPlugIn => IllusionTempleTeam.Illusion,
                _ => (IllusionTempleTeam?)null,
            };
        if (storageTeam is not { } team
            || this.State != MiniGameState.Playing
            || !this.Players.Contains(player)
            || this.GetTeam(player) != team
            || player.Inventory?.Items.FirstOrDefault(item => item.Definition is { Group: RelicItemGroup, Number: RelicItemNumber }) is not { } relic)
        {
            return;
        }

        await player.DestroyInventoryItemAsync(relic).ConfigureAwait(false);
        Interlocked.Increment(ref this.scores[(int)team]);
        foreach (var member in this.Players)
        {
            await member.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.IllusionTempleScoreFormat), this.GetScore(IllusionTempleTeam.Alliance), this.GetScore(IllusionTempleTeam.Illusion)).ConfigureAwait(false);
        }
    }
}

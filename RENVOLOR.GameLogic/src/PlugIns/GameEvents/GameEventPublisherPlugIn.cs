/*
 * Hands game events to the server's event publisher, each hook gated by its own switch in the
 * configuration; with no configuration, nothing is posted. Every hook builds its event through a
 * factory that PublishAsync calls with the server's id, so the event is only created once the
 * context turns out to be a server context. PublishAsync logs any failure of the post instead of
 * throwing it. Chat covers two kinds, global notices and normal messages, each with its own
 * switch. Level milestones are posted without being awaited, because their hook returns void.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.GameEvents;

/// <summary>
/// Hands the events of the game (mini games, invasions, the castle siege, global notices, chat, item
/// drops, boss kills and level milestones) to the server's event publisher, which posts them to the
/// host's Discord channels; the configuration picks which.
/// </summary>
[Guid("5E0C4B7A-93D2-4F61-8C1E-2A7D9B3F6E15")]
[PlugIn]
[Display(Name = "Game event publisher", Description = "Posts the events of the game to the host's Discord channels.")]
public class GameEventPublisherPlugIn : IMiniGameEntranceOpenedPlugIn, IMiniGameStartedPlugIn, IMiniGameEndedPlugIn,
    IInvasionStartedPlugIn, IInvasionEndedPlugIn, ICastleSiegeStateChangedPlugIn, IChatMessageSentPlugIn,
    IMonsterItemDroppedPlugIn, IAttackableGotKilledPlugIn, ICharacterLevelUpPlugIn,
    ISupportCustomConfiguration<GameEventPublisherConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    /// <inheritdoc />
    public GameEventPublisherConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new GameEventPublisherConfiguration();

    /// <inheritdoc />
    public ValueTask MiniGameEntranceOpenedAsync(MiniGameContext miniGame)
        => this.Configuration?.PublishMiniGameEvents is true
            ? PublishAsync(miniGame.GameContext, id => new MiniGameEntranceOpenedEvent(id, DateTime.UtcNow, Name(miniGame)))
            : ValueTask.CompletedTask;

    /// <inheritdoc />
    public ValueTask MiniGameStartedAsync(MiniGameContext miniGame, IReadOnlyCollection<Player> players)
        => this.Configuration?.PublishMiniGameEvents is true
            ? PublishAsync(miniGame.GameContext, id => new MiniGameStartedEvent(id, DateTime.UtcNow, Name(miniGame)))
            : ValueTask.CompletedTask;

    /// <inheritdoc />
    public ValueTask MiniGameEndedAsync(MiniGameContext miniGame, Player? winner, IReadOnlyCollection<Player> finishers)
        => this.Configuration?.PublishMiniGameEvents is true
            ? PublishAsync(miniGame.GameContext, id => new MiniGameEndedEvent(id, DateTime.UtcNow, Name(miniGame), winner?.Name))
            : ValueTask.CompletedTask;

    /// <inheritdoc />
    public ValueTask InvasionStartedAsync(IGameContext gameContext, IPeriodicTaskPlugIn invasion, IReadOnlyCollection<GameMapDefinition> maps)
        => this.Configuration?.PublishInvasionEvents is true
            ? PublishAsync(gameContext, id => new InvasionStartedEvent(id, DateTime.UtcNow, invasion.GetType().GUID, Name(invasion), MapNames(maps)))
            : ValueTask.CompletedTask;

    /// <inheritdoc />
    public ValueTask InvasionEndedAsync(IGameContext gameContext, IPeriodicTaskPlugIn invasion, IReadOnlyCollection<GameMapDefinition> maps)
        => this.Configuration?.PublishInvasionEvents is true
            ? PublishAsync(gameContext, id => new InvasionEndedEvent(id, DateTime.UtcNow, invasion.GetType().GUID, Name(invasion), MapNames(maps)))
            : ValueTask.CompletedTask;

    /// <inheritdoc />
    public ValueTask CastleSiegeStateChangedAsync(IGameContext gameContext, CastleSiegeContext castleSiege, CastleSiegeState previousState)
        => this.Configuration?.PublishCastleSiegeEvents is true && castleSiege.CurrentState != previousState
            ? PublishAsync(gameContext, id => new CastleSiegeStateChangedEvent(id, DateTime.UtcNow, castleSiege.CurrentState.ToString()))
            : ValueTask.CompletedTask;

    /// <inheritdoc />
    public ValueTask ChatMessageSentAsync(Player sender, string message, ChatMessageType messageType, Player? receiver)
        => messageType switch
        {
            ChatMessageType.GlobalNotification when this.Configuration?.PublishGlobalNotices is true
                => PublishAsync(sender.GameContext, id => new GlobalNoticeEvent(id, DateTime.UtcNow, sender.Name, message)),
            ChatMessageType.Normal when this.Configuration?.PublishChatMessages is true
                => PublishAsync(sender.GameContext, id => new ChatMessageEvent(id, DateTime.UtcNow, sender.Name, message)),
            _ => ValueTask.CompletedTask,
        };

    /// <inheritdoc />
    public ValueTask MonsterItemDroppedAsync(AttackableNpcBase monster, Player killer, DroppedItem droppedItem)
    {
        // Either switch is enough on its own: an excellent drop is posted when only excellent
        // drops are enabled, even if ancient drops are disabled.
        var item = droppedItem.Item;
        // A null configuration fails both patterns, so the drop is skipped.
        if (!(this.Configuration is { PublishExcellentItemDrops: true } && item.IsExcellent())
            && !(this.Configuration is { PublishAncientItemDrops: true } && item.IsAncient()))
        {
            return ValueTask.CompletedTask;
        }

        // The item's definition may be null; the name then becomes an empty string instead of
        // throwing.
        return PublishAsync(killer.GameContext, id => new MonsterItemDroppedEvent(
            id, DateTime.UtcNow, monster.Definition.Designation.ValueInNeutralLanguage, item.Definition?.Name.ValueInNeutralLanguage ?? string.Empty, killer.Name));
    }

    /// <inheritdoc />
    public ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker? killer)
    {
        // All four checks must pass: the switch must be on, the killed object must be a
        // NonPlayerCharacter, the killer must be a Player and the monster's number must be in
        // BossMonsterNumbers. A boss killed by another monster, or with no known killer, is never
        // posted.
        if (this.Configuration is not { PublishBossKills: true } configuration
            || killed is not NonPlayerCharacter boss
            || killer is not Player player
            || !configuration.BossMonsterNumbers.Contains(boss.Definition.Number))
        {
            return ValueTask.CompletedTask;
        }

        return PublishAsync(player.GameContext, id => new BossKilledEvent(id, DateTime.UtcNow, boss.Definition.Designation.ValueInNeutralLanguage, player.Name));
    }

    /// <inheritdoc />
    public void CharacterLeveledUp(Player player)
    {
        // Without attributes no level can be read, so nothing is posted.
        if (this.Configuration is not { PublishLevelMilestones: true } configuration || player.Attributes is not { } attributes)
        {
            return;
        }

        // A master character levels its master level; reaching the last normal level is its own milestone.
        var masterLevel = (int)attributes[Stats.MasterLevel];
        // Example: master level 0 and Level 400 with 400 in LevelMilestones reports 400. With
        // master level 50 in MasterLevelMilestones, the total level is reported instead of the
        // master level. Any level not in its list gives null.
        var reached = masterLevel > 0
            ? configuration.MasterLevelMilestones.Contains(masterLevel) ? (int)attributes[Stats.TotalLevel] : (int?)null
            : configuration.LevelMilestones.Contains((int)attributes[Stats.Level]) ? (int)attributes[Stats.Level] : null;
        // The pattern also copies the value into a non-nullable local for the lambda.
        if (reached is { } level)
        {
            // The task is discarded, not awaited; PublishAsync catches and logs failures itself,
            // so the discarded task does not fault.
            _ = PublishAsync(player.GameContext, id => new CharacterLevelMilestoneEvent(id, DateTime.UtcNow, player.Name, level)).AsTask();
        }
    }

    private static async ValueTask PublishAsync(IGameContext gameContext, Func<byte, GameEvent> createEvent)
    {
        // Only a server context has an id and an event publisher; other contexts post nothing.
        if (gameContext is not IGameServerContext serverContext)
        {
            return;
        }

        // A failed post must not break the game action which caused it.
        try
        {
            // createEvent runs inside the try, so an exception while building the event is logged
            // as well.
            await serverContext.EventPublisher.GameEventAsync(createEvent(serverContext.Id)).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // The logger is created from the context at the moment of failure, since the plug-in
            // holds no logger of its own.
            gameContext.LoggerFactory.CreateLogger<GameEventPublisherPlugIn>().LogWarning(ex, "A game event could not be published.");
        }
    }

    private static string Name(MiniGameContext miniGame) => miniGame.Definition.Name.ValueInNeutralLanguage;

    /// <summary>
    /// Uses the DisplayAttribute name of the invasion's plug-in type, falling back to the type name
    /// when there is no attribute or it gives no name.
    /// </summary>
    private static string Name(IPeriodicTaskPlugIn invasion)
        => invasion.GetType().GetCustomAttribute<DisplayAttribute>()?.GetName() ?? invasion.GetType().Name;

    /// <summary>
    /// The list follows the order in which the collection enumerates the maps.
    /// </summary>
    private static IReadOnlyList<string> MapNames(IReadOnlyCollection<GameMapDefinition> maps)
        => maps.Select(map => map.Name.ValueInNeutralLanguage).ToList();
}

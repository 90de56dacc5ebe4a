/*
 * Tests game-master and plug-in hooks in the game logic: clearing the inventory and buffs,
 * cancelling an item move, network and expired character bans, respawning at a gate a plug-in
 * picks, a forced happy hour and the listing and running of admin operations. Most tests use
 * GameLogicTestContext. The inventory test builds its own GameContext, backed by
 * DeletingPersistence and a plug-in manager holding only the clear-inventory command. The plug-in
 * classes at the end record what they saw or return set values.
 */
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Administration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlayerActions.Items;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.Moderation;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.Pathfinding;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class CoreAdminTests
{
    [Fact]
    public async Task ClearInventoryDeletesTheBagItemsOfTheNamedCharacter()
    {
        var plugInManager = new PlugInManager(null, NullLoggerFactory.Instance, null);
        plugInManager.RegisterPlugIn<IChatCommandPlugIn, ClearInventoryChatCommandPlugIn>();
        // The command only opens a player context to delete items, and DeletingPersistence answers
        // exactly those calls.
        var gameContext = new GameContext(new BasicModel.GameConfiguration(), DispatchProxy.Create<IPersistenceContextProvider, DeletingPersistence>(), plugInManager, NullLoggerFactory.Instance);
        var gameMaster = await CreatePlayerAsync(gameContext, "Master", CharacterStatus.GameMaster);
        var target = await CreatePlayerAsync(gameContext, "Target", CharacterStatus.Normal);
        // The armour slot is equipped, while slots 20 and 40 are in the bag, so the command should
        // remove only those two.
        var equipped = new BasicModel.Item { ItemSlot = InventoryConstants.ArmorSlot };
        target.SelectedCharacter!.Inventory!.Items.Add(equipped);
        target.SelectedCharacter.Inventory.Items.Add(new BasicModel.Item { ItemSlot = 20 });
        target.SelectedCharacter.Inventory.Items.Add(new BasicModel.Item { ItemSlot = 40 });

        // The game master issues the command by name, so it acts on another player's inventory.
        await new ChatMessageAction().ChatMessageAsync(gameMaster, "/clearinventory Target");

        Assert.Equal([equipped], target.Inventory!.Items);
    }

    [Fact]
    public async Task ClearBuffsEndsTheTimedEffectsAndKeepsTheEndlessOnes()
    {
        var context = new GameLogicTestContext();
        var (player, _) = await context.CreatePlayerAsync("Buffed");
        // An infinite duration marks the endless effect, while the other effect lasts five
        // minutes.
        var endless = new MagicEffect(Timeout.InfiniteTimeSpan, new BasicModel.MagicEffectDefinition { Number = 1 }, []);
        await player.MagicEffectList.AddEffectAsync(new MagicEffect(TimeSpan.FromMinutes(5), new BasicModel.MagicEffectDefinition { Number = 2 }, []));
        await player.MagicEffectList.AddEffectAsync(endless);

        Assert.True((await GameMasterActions.ClearBuffsAsync(player)).Succeeded);

        // Only the endless effect survives the clear.
        Assert.Equal([endless], player.MagicEffectList.GetActiveEffectsSnapshot());
    }

    [Fact]
    public async Task ItemMovingPlugInCancelsTheMove()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IItemMovingPlugIn, MoveBlocker>();
        var (player, _) = await context.CreatePlayerAsync("Mover");
        var item = new BasicModel.Item { ItemSlot = 20 };
        player.SelectedCharacter!.Inventory!.Items.Add(item);

        // Asks to move the item in inventory slot 20 to slot 0 of the chaos machine.
        await new MoveItemAction().MoveItemAsync(player, 20, Storages.Inventory, 0, Storages.ChaosMachine);

        // The plug-in saw the move once, with the source slot and the target storage.
        Assert.Equal([(20, Storages.ChaosMachine)], context.PlugInManager.GetActivePlugInsOf<MoveBlocker>().Single().Calls);
        // The cancelled move leaves the item in slot 20 and puts nothing into temporary storage.
        Assert.Equal(20, item.ItemSlot);
        Assert.Empty(player.TemporaryStorage.Items);
    }

    [Fact]
    public void NetworkBanRefusesTheLoginFromThatAddressOnly()
    {
        var service = new BanManagerService(new InMemoryRenvolorPlayerStateRowBackend());
        var now = DateTime.UtcNow;
        service.Issue(BanTargetKind.NetworkBan, "10.0.0.5", "Cheating", "Gian lận", "admin", now, null);

        // The same address is blocked whatever the login name; a neighbouring address is not.
        Assert.Equal(BanTargetKind.NetworkBan, service.FindActiveLoginBlock("someone", "10.0.0.5", null, now)?.Kind);
        Assert.Null(service.FindActiveLoginBlock("someone", "10.0.0.6", null, now));
    }

    [Fact]
    public void ExpiredTemporaryCharacterBanCountsAsExpiredOnly()
    {
        var service = new BanManagerService(new InMemoryRenvolorPlayerStateRowBackend());
        var now = DateTime.UtcNow;
        service.Issue(BanTargetKind.CharacterBan, "Hero", "Spam", "Spam", "admin", now, now.AddHours(1));

        // The ban ends one hour after it was issued, so at two hours it exists only as an expired
        // ban.
        Assert.True(service.HasExpiredCharacterBanOnly("Hero", now.AddHours(2)));
    }

    [Fact]
    public async Task KilledPlayerRespawnsAtTheGateTheSpawnGatePlugInSelects()
    {
        var context = new GameLogicTestContext();
        var mapDefinition = new BasicModel.GameMapDefinition { Number = 2 };
        context.GameContext.Configuration.Maps.Add(mapDefinition);
        context.PlugInManager.RegisterPlugIn<IPlayerSpawnGateSelectionPlugIn, GateSelector>();
        // The gate covers the single point (30, 40) on map 2, so the respawn position is fixed.
        context.PlugInManager.GetActivePlugInsOf<GateSelector>().Single().Gate = new BasicModel.ExitGate { Map = mapDefinition, X1 = 30, X2 = 30, Y1 = 40, Y2 = 40 };
        var (victim, _) = await context.CreatePlayerAsync("Victim");
        var (killer, _) = await context.CreatePlayerAsync("Killer");
        victim.RespawnDelay = TimeSpan.Zero;
        // With 10 health, the 20-damage hit below kills the victim, and the zero respawn delay
        // starts the respawn at once.
        victim.Attributes![Stats.CurrentHealth] = 10;

        await victim.ApplyHitAsync(killer, new HitInfo(20, 0, null), context.PlugInManager);
        // The respawn finishes asynchronously, so the loop polls every 20 ms for up to about two
        // seconds until the victim is on a map again.
        for (var i = 0; i < 100 && victim.CurrentMap is null; i++)
        {
            await Task.Delay(20);
        }

        Assert.Equal((short)2, victim.CurrentMap?.Definition.Number);
        Assert.Equal(new Point(30, 40), victim.Position);
    }

    [Fact]
    public async Task ForcedHappyHourIsAnnouncedAndRaisesItsMultiplier()
    {
        var context = new GameLogicTestContext();
        var (player, messages) = await context.CreatePlayerAsync("Player");
        var happyHour = new HappyHourPlugIn { Configuration = new HappyHourConfiguration { ItemDropBonusPercent = 20, TaskDuration = TimeSpan.FromHours(1) } };

        // Without ForceStart the task does not start the event, so the multiplier stays 1.
        await happyHour.ExecuteTaskAsync(context.GameContext);
        Assert.Equal(1f, happyHour.GetMultiplierElement(context.GameContext).Value);
        happyHour.ForceStart();
        await happyHour.ExecuteTaskAsync(context.GameContext);

        // The 20 percent bonus gives 1 + 20 / 100 = 1.2.
        Assert.Equal(1.2f, happyHour.GetMultiplierElement(context.GameContext).Value);
        // The announcement goes out once, on the run that started the event.
        Assert.Equal(["Happy hour event has been started."], messages.Messages);
    }

    [Fact]
    public async Task AdminOperationsListOnlyValidActiveOperations()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IAdminOperationPlugIn, CountPlayersOperation>();
        context.PlugInManager.RegisterPlugIn<IAdminOperationPlugIn, BadlyNamedOperation>();
        await context.CreatePlayerAsync("Someone");
        var administration = new GameServerAdministration(context.GameContext);

        // Only count_players is listed; the operation whose key is Count-Players is left out.
        var operation = Assert.Single(await administration.GetAdminOperationsAsync(default));
        // Runs the operation with empty JSON arguments; the only player is the one created above,
        // so the count is 1.
        var result = await administration.ReadAdminOperationAsync(operation.PlugInId, operation.Name, "{}", default);

        Assert.Equal("count_players", operation.Name);
        Assert.Equal(1, (int)result["count"]!);
    }

    /// <summary>
    /// Creates a player with an account, a selected character of the given status and an empty
    /// inventory, then adds it to the game context so it can be found by name.
    /// </summary>
    private static async Task<Player> CreatePlayerAsync(GameContext gameContext, string name, CharacterStatus status)
    {
        var player = new Player(gameContext) { Account = new BasicModel.Account { LoginName = name } };
        await player.SetSelectedCharacterAsync(new BasicModel.Character { Name = name, CharacterStatus = status, Inventory = new BasicModel.ItemStorage() });
        await gameContext.AddPlayerAsync(player);
        return player;
    }

    [PlugIn]
    [Guid("6D1E0F4A-2B3C-4D5E-8F90-A1B2C3D4E5F6")]
    public sealed class MoveBlocker : IItemMovingPlugIn
    {
        public List<(byte Slot, Storages Target)> Calls { get; } = [];

        /// <summary>
        /// Records the move and cancels it, so the action must stop before changing anything.
        /// </summary>
        public void ItemMoving(Player player, Item item, Storages targetStorage, int slot, CancelEventArgs eventArgs)
        {
            this.Calls.Add((item.ItemSlot, targetStorage));
            eventArgs.Cancel = true;
        }
    }

    [PlugIn]
    [Guid("7E2F1A5B-3C4D-4E6F-9A01-B2C3D4E5F607")]
    public sealed class GateSelector : IPlayerSpawnGateSelectionPlugIn
    {
        public ExitGate? Gate { get; set; }

        public ValueTask SelectSpawnGateAsync(Player player, SpawnGateSelectionArgs args)
        {
            // Hands back the set gate for the respawn.
            args.Gate = this.Gate;
            return ValueTask.CompletedTask;
        }
    }

    [PlugIn]
    [Guid("8A3B2C1D-4E5F-4061-8273-94A5B6C7D8E9")]
    public class CountPlayersOperation : IAdminOperationPlugIn
    {
        /// <summary>
        /// Virtual so the subclass can give a different key.
        /// </summary>
        public virtual string Key => "count_players";

        /// <summary>
        /// The GUID comes from GetType, so the subclass reports its own Guid attribute.
        /// </summary>
        public AdminPluginOperationInfo Operation => new(this.GetType().GUID, this.Key, "Counts the players.", "Viewer", false, false, false, new JsonObject { ["type"] = "object" });

        public ValueTask<JsonObject> PreviewAsync(IGameContext context, JsonObject arguments, CancellationToken cancellationToken) => throw new NotSupportedException();

        public async ValueTask<JsonObject> ExecuteAsync(IGameContext context, JsonObject arguments, JsonObject? expectedPreview, CancellationToken cancellationToken)
            => new() { ["count"] = (await context.GetPlayersAsync()).Count };
    }

    [PlugIn]
    [Guid("9B4C3D2E-5F60-4172-9384-A5B6C7D8E9F0")]
    public sealed class BadlyNamedOperation : CountPlayersOperation
    {
        /// <summary>
        /// The key breaks the expected key format, so this operation is expected to be left out of
        /// the list.
        /// </summary>
        public override string Key => "Count-Players";
    }

    /// <summary>A persistence which only deletes, as the command does.</summary>
    public class DeletingPersistence : DispatchProxy
    {
        /// <summary>
        /// CreateNewPlayerContext returns another proxy of this class, which reports every delete
        /// as successful and ignores Dispose. Any other call throws, so the command may only
        /// delete.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod?.Name switch
        {
            nameof(IPersistenceContextProvider.CreateNewPlayerContext) => Create<IPlayerContext, DeletingPersistence>(),
            nameof(IContext.DeleteAsync) => ValueTask.FromResult(true),
            nameof(IDisposable.Dispose) => null,
            _ => throw new NotSupportedException(targetMethod?.Name),
        };
    }
}

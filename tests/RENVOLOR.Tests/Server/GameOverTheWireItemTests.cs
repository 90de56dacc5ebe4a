/*
 * Four tests cover items and mini games: moving an item between the inventory and the vault, a mix
 * at the chaos machine, and entering a blood castle. The fourth checks that logging out of a
 * running game removes the player and that the player can enter again. AddItemDefinitionsAsync
 * adds two item definitions once per server, to the stored configuration and to the one the
 * running server uses. GiveAsync puts an item straight into a storage, bypassing the client. Each
 * mini-game test builds its own game context in memory and ends it at the end.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;
using BasicModel = RENVOLOR.Persistence.BasicModel;

/// <summary>
/// Items and mini games over the wire, as <see cref="GameOverTheWireTests"/> starts the server: the item move between
/// the inventory, the vault and the chaos machine, the mix at the chaos machine, and the entry into a mini game.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireItemTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task AnItemMovesToTheVaultAndBackButNotIntoATakenSlot()
    {
        // The definitions are shared across tests and created only on the first call.
        var (gem, _) = await this.AddItemDefinitionsAsync();
        await using var client = await this._wire.EnterWorldAsync("mover", "Mover");
        var player = await this._wire.PlayerAsync("Mover");
        // Opened on the server side, so moves to the vault have a target.
        await player.OpenVaultAsync();
        await GiveAsync(player, player.Inventory!, 12, gem);
        await GiveAsync(player, player.Vault!, 0, gem);

        // Vault slot 0 is already taken, so the move is refused and the gem stays in inventory
        // slot 12.
        await client.SendStepAsync("move:inventory:12:vault:0");
        Assert.Equal("Message (4): inventory: slot 12 Gem +0, durability 1", await ReceiveAsync(client, "Message (4): inventory"));
        // Slot 1 is free: the inventory empties and the vault then holds two gems.
        await client.SendStepAsync("move:inventory:12:vault:1");
        Assert.Equal("Message (4): inventory: empty", await ReceiveAsync(client, "Message (4): inventory"));
        Assert.Equal("Message (4): vault: slot 0 Gem +0, durability 1; slot 1 Gem +0, durability 1", await ReceiveAsync(client, "Message (4): vault"));
        await client.SendStepAsync("move:vault:1:inventory:20");

        Assert.Equal("Message (4): inventory: slot 20 Gem +0, durability 1", await ReceiveAsync(client, "Message (4): inventory"));
    }

    [DatabaseFact]
    public async Task AMixAtTheChaosMachineGivesItsResultAndAdvancesTheMixMission()
    {
        var (gem, prize) = await this.AddItemDefinitionsAsync();
        await (await this._wire.EnterWorldAsync("mixer", "Mixer")).DisposeAsync();
        var devias = this._wire.GameServer.Context.Configuration.Maps.Single(m => m.Number == 2);
        // Puts the character at 200,60, near the tile 202,61 where the machine is spawned.
        await this._wire.UpdateCharacterAsync("Mixer", character => (character.CurrentMap, character.PositionX, character.PositionY) = (devias, 200, 60));
        using (var context = this._wire.GameServer.Context.PersistenceContextProvider.CreateNewContext())
        {
            var settings = context.CreateNew<SimpleCraftingSettings>();
            // At 100 percent the mix never fails by chance.
            settings.SuccessPercent = 100;
            var required = context.CreateNew<ItemCraftingRequiredItem>();
            (required.MinimumAmount, required.MaximumItemLevel) = (1, 15);
            required.PossibleItems.Add(gem);
            settings.RequiredItems.Add(required);
            var result = context.CreateNew<ItemCraftingResultItem>();
            result.ItemDefinition = prize;
            settings.ResultItems.Add(result);
            var crafting = context.CreateNew<ItemCrafting>();
            (crafting.Number, crafting.SimpleCraftingSettings) = (1, settings);
            var machine = context.CreateNew<MonsterDefinition>();
            (machine.Number, machine.Designation, machine.ObjectKind, machine.NpcWindow, machine.IsActive) = (238, "Chaos Goblin", NpcObjectKind.PassiveNpc, NpcWindow.ChaosMachine, true);
            machine.ItemCraftings.Add(crafting);
            var area = context.CreateNew<MonsterSpawnArea>();
            (area.MonsterDefinition, area.GameMap, area.Quantity, area.X1, area.X2, area.Y1, area.Y2) = (machine, devias, 1, 202, 202, 61, 61);
            devias.MonsterSpawns.Add(area);
        }

        await using var client = await this._wire.EnterWorldAsync("mixer", "Mixer", create: false);
        var mixer = await this._wire.PlayerAsync("Mixer");
        await GiveAsync(mixer, mixer.Inventory!, 12, gem);

        // Talking to the NPC comes first, so the move to the chaos machine has an open machine to
        // go to.
        await client.SendStepAsync("npc:238");
        await client.SendStepAsync("move:inventory:12:chaos:0");
        Assert.Equal("Message (4): chaos machine: slot 0 Gem +0, durability 1", await ReceiveAsync(client, "Message (4): chaos"));
        await client.SendStepAsync("mix:1");
        Assert.Equal("Message (4): crafting result: Success; chaos machine: slot 1 Prize +0, durability 1", await ReceiveAsync(client, "Message (4): crafting"));
        await client.SendStepAsync("missions");

        // The pattern requires progress 1 inside the same JSON object as the daily-mix id, since
        // [^}]* cannot leave it.
        Assert.Matches("\"id\":\"daily-mix\"[^}]*\"progress\":1", await ReceiveAsync(client, "State 09"));
    }

    [DatabaseFact]
    public async Task ACharacterEntersAnOpenBloodCastleOnceAndAClosedOneNot()
    {
        var gameContext = this._wire.GameServer.Context;
        await using var client = await this._wire.EnterWorldAsync("castler", "Castler");
        await client.SendStepAsync("minigame:0:1");
        // No game has been opened yet, so the entry is refused with NotOpen.
        Assert.Equal("Blood Castle enter result: NotOpen", await ReceiveAsync(client, "Blood Castle"));
        var arena = gameContext.Configuration.Maps.Single(m => m.Number == 6);
        // The definition exists only in memory; its entrance is the single tile 15,75 on map 6,
        // which is where the entry message places the character.
        var definition = new BasicModel.MiniGameDefinition
        {
            Type = MiniGameType.BloodCastle, GameLevel = 1, Entrance = new BasicModel.ExitGate { Map = arena, X1 = 15, X2 = 15, Y1 = 75, Y2 = 75 },
        };
        var game = new MiniGameContext(definition, gameContext, (await gameContext.GetMapAsync(6))!);
        await game.OpenEntranceAsync();

        await client.SendStepAsync("minigame:0:1");
        Assert.Equal("Blood Castle enter result: Success", await ReceiveAsync(client, "Blood Castle"));
        Assert.Equal("Castler entered the world: map 6 at 15,75", await ReceiveAsync(client, "Castler entered"));
        await client.SendStepAsync("minigame:0:1");
        // The second attempt fails, so a character enters the same game only once.
        Assert.Equal("Blood Castle enter result: Failed", await ReceiveAsync(client, "Blood Castle"));
        // Ending the game keeps it from staying open for later tests; the other test uses level 2,
        // so the two never meet.
        await game.EndAsync(null, []);
    }

    [DatabaseFact]
    public async Task APlayerWhoLogsOutOfARunningGameLeavesItAndEntersOnceAgain()
    {
        var gameContext = this._wire.GameServer.Context;
        var arena = gameContext.Configuration.Maps.Single(m => m.Number == 6);
        var definition = new BasicModel.MiniGameDefinition
        {
            Type = MiniGameType.BloodCastle, GameLevel = 2, Entrance = new BasicModel.ExitGate { Map = arena, X1 = 15, X2 = 15, Y1 = 75, Y2 = 75 },
        };
        var game = new MiniGameContext(definition, gameContext, (await gameContext.GetMapAsync(6))!);
        await game.OpenEntranceAsync();
        await using (var client = await this._wire.EnterWorldAsync("leaver", "Leaver"))
        {
            await client.SendStepAsync("minigame:0:2");
            Assert.Equal("Blood Castle enter result: Success", await ReceiveAsync(client, "Blood Castle"));
        }

        // Waits until the disposed client's logout has been handled; this assumes no other client
        // is still connected.
        while (this._wire.GameServer.CurrentConnections > 0)
        {
            await Task.Delay(50);
        }

        // Logging out removed the player from the running game, which lets the same character
        // enter again.
        Assert.Empty(game.Players);
        await using var again = await this._wire.EnterWorldAsync("leaver", "Leaver", create: false);
        await again.SendStepAsync("minigame:0:2");
        Assert.Equal("Blood Castle enter result: Success", await ReceiveAsync(again, "Blood Castle"));
        Assert.Equal("Leaver", game.Players.Single().Name);
        await game.EndAsync(null, []);
    }

    private async Task<(ItemDefinition Gem, ItemDefinition Prize)> AddItemDefinitionsAsync()
    {
        var configuration = this._wire.GameServer.Context.Configuration;
        // A Gem already in the live configuration means both definitions were added together, so
        // Single finds Prize.
        if (configuration.Items.FirstOrDefault(i => i.Name.ValueInNeutralLanguage == "Gem") is { } existing)
        {
            return (existing, configuration.Items.Single(i => i.Name.ValueInNeutralLanguage == "Prize"));
        }

        using var context = this._wire.GameServer.Context.PersistenceContextProvider.CreateNewConfigurationContext();
        var stored = (await context.GetAsync<GameConfiguration>()).Single();
        // Each definition goes into the stored configuration, which is saved, and into the live
        // configuration, which the running server reads.
        var definitions = new[] { ("Gem", 200), ("Prize", 201) }.Select(d =>
        {
            var definition = context.CreateNew<ItemDefinition>();
            (definition.Name, definition.Group, definition.Number, definition.Width, definition.Height, definition.Durability) = (d.Item1, 14, (short)d.Item2, 1, 1, 1);
            stored.Items.Add(definition);
            configuration.Items.Add(definition);
            return definition;
        }).ToList();
        await context.SaveChangesAsync();
        return (definitions[0], definitions[1]);
    }

    private static async Task GiveAsync(Player player, IStorage storage, byte slot, ItemDefinition definition)
    {
        // Created in the player's own persistence context.
        var item = player.PersistenceContext.CreateNew<Item>();
        (item.Definition, item.Durability) = (definition, 1);
        // AddItemAsync returns false if the item cannot be placed in that slot, which fails the
        // test here.
        Assert.True(await storage.AddItemAsync(slot, item));
    }
}

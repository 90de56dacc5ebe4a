/*
 * Tests a merchant's store and the player's own items through a connected client.
 * AddItemDefinitionsAsync adds an Apple, a Sword and a Box to the configuration only once, because
 * all tests share one server. GiveAsync puts an item of one of these definitions into a chosen
 * inventory slot. The tests cover buying and selling against a merchant spawned on map 2, a
 * talisman stat consumable, a Box whose drop is the Sword next to a plain Apple drop, and chaos
 * machine items after the player leaves. They also cover a skill that leaves its target unharmed.
 * Several tests enter once to create the character, change it in storage, then enter again with
 * create false so the change takes effect.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.Talismans;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;

/// <summary>
/// A merchant and the player's own items over the wire, as <see cref="GameOverTheWireTests"/> starts the server (issue
/// 52): the purchase from and the sale to a merchant's store, the use of a talisman's stat item, the drop of an item
/// box, the chaos machine's items after leaving the game, and a skill which needs a weapon.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireMerchantTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    /// <summary>
    /// Wraps the fixture's started server for entering, updating characters and looking up players.
    /// </summary>
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task APlayerBuysFromTheMerchantsStoreWhileItsMoneyLastsAndSellsBack()
    {
        var (apple, sword, _) = await this.AddItemDefinitionsAsync();
        // This first entry only creates the account and the character. Disposing the client leaves
        // the game, so the stored position can be changed before the next entry.
        await (await this._wire.EnterWorldAsync("buyer", "Buyer")).DisposeAsync();
        var devias = this._wire.GameServer.Context.Configuration.Maps.Single(m => m.Number == 2);
        // Map 2 at 200,60 puts the buyer near the merchant's spawn tile 202,61.
        await this._wire.UpdateCharacterAsync("Buyer", character => (character.CurrentMap, character.PositionX, character.PositionY) = (devias, 200, 60));
        using (var context = this._wire.GameServer.Context.PersistenceContextProvider.CreateNewContext())
        {
            // The number 250 is what the "npc:250" step addresses. NpcWindow.Merchant makes the
            // answer list the store's items.
            var merchant = context.CreateNew<MonsterDefinition>();
            (merchant.Number, merchant.Designation, merchant.ObjectKind, merchant.NpcWindow, merchant.IsActive) = (250, "Trader", NpcObjectKind.Merchant, NpcWindow.Merchant, true);
            merchant.MerchantStore = context.CreateNew<ItemStorage>();
            // The Apple goes to slot 0 and the Sword to slot 1. Their asserted prices, 100 and
            // 300, are the definitions' Value from AddItemDefinitionsAsync.
            foreach (var (slot, definition) in new[] { (0, apple), (1, sword) })
            {
                var item = context.CreateNew<Item>();
                (item.ItemSlot, item.Definition, item.Durability) = ((byte)slot, definition, 1);
                merchant.MerchantStore.Items.Add(item);
            }

            var area = context.CreateNew<MonsterSpawnArea>();
            (area.MonsterDefinition, area.GameMap, area.Quantity, area.X1, area.X2, area.Y1, area.Y2) = (merchant, devias, 1, 202, 202, 61, 61);
            devias.MonsterSpawns.Add(area);
        }

        // With create false the stored character is reused, now standing on map 2 where the
        // merchant has spawned.
        await using var client = await this._wire.EnterWorldAsync("buyer", "Buyer", create: false);
        await client.SendStepAsync("npc:250");
        Assert.Equal("Message (4): NPC window: Merchant (NPC 250); store: slot 0 Apple +0, price 100; slot 1 Sword +0, price 300", await ReceiveAsync(client, "Message (4): NPC window"));
        (await this._wire.PlayerAsync("Buyer")).SelectedCharacter!.Inventory!.Money = 250; // after the onboarding's reward for the talk
        // Starting from 250, the Apple at 100 leaves 150. The Sword at 300 is then more than the
        // buyer has, so it is refused. Selling the Apple back brings the money to 250 again.
        await client.SendStepAsync("buy:0");
        // The bought Apple lands in slot 12, and the sell step names that slot.
        Assert.Equal("Message (4): item appeared: slot 12, Apple +0, durability 1", await ReceiveAsync(client, "Message (4): item appeared"));
        Assert.Equal("Message (4): money: 150", await ReceiveAsync(client, "Message (4): money"));
        await client.SendStepAsync("buy:1");
        Assert.Equal("Message (1): Not enough money: the item costs 300.", await ReceiveAsync(client, "Message (1)"));
        await client.SendStepAsync("sell:12");
        Assert.Equal("Message (4): item removed: slot 12", await ReceiveAsync(client, "Message (4): item removed"));

        // Here 150 plus the Apple's 100 gives 250, so this sale returns the full purchase price.
        Assert.Equal("Message (4): money: 250", await ReceiveAsync(client, "Message (4): money"));
    }

    [DatabaseFact]
    public async Task ATalismansStatItemRaisesItsStatWhenUsed()
    {
        // The Apple is group 14 number 210, the item the talisman configuration below names as its
        // stat consumable.
        var (apple, _, _) = await this.AddItemDefinitionsAsync();
        var plugIns = this._wire.GameServer.Context.PlugInManager;
        // The plug-in is activated before its configuration is set through Get, which needs it
        // active.
        plugIns.ActivatePlugIn(typeof(TalismanPlugIn).GUID);
        // A fresh temp file name per run keeps separate runs from sharing the plug-in's file.
        TalismanPlugIn.Get(this._wire.GameServer.Context)!.Configuration = new TalismanConfiguration
        {
            FileName = Path.Combine(Path.GetTempPath(), $"talisman-{Guid.NewGuid():N}.json"),
            StatConsumables = [new StatConsumableDefinitionConfig { ItemGroup = 14, ItemNumber = 210, TargetBucket = "str", PointsPerUse = 5 }],
        };
        await using var client = await this._wire.EnterWorldAsync("user", "User");
        var player = await this._wire.PlayerAsync("User");
        // This is the strength before use. The expected result adds PointsPerUse, 5, to it.
        var strength = player.Attributes![Stats.BaseStrength];
        await GiveAsync(player, 12, apple);

        await client.SendStepAsync("use:12");

        Assert.Equal($"Message (4): stat increased: {Stats.BaseStrength.Designation} +5 = {strength + 5}, level-up points {player.SelectedCharacter!.LevelUpPoints}", await ReceiveAsync(client, "Message (4): stat increased"));
        // A single use takes the Apple from durability 1 to 0.
        Assert.Equal("Message (4): item durability: slot 12, Apple +0, durability 0", await ReceiveAsync(client, "Message (4): item durability"));
    }

    [DatabaseFact]
    public async Task ADroppedItemBoxGivesItsDropAndAPlainItemLiesOnTheGround()
    {
        // The Box's drop group has chance 1 and the Sword as its only possible item.
        var (apple, _, box) = await this.AddItemDefinitionsAsync();
        await using var client = await this._wire.EnterWorldAsync("dropper", "Dropper");
        var player = await this._wire.PlayerAsync("Dropper");
        await GiveAsync(player, 12, box);
        await GiveAsync(player, 13, apple);

        // Dropping the Box and picking up again yields a Sword in slot 12, not the Box. Dropping
        // the plain Apple and picking it up returns the Apple itself.
        await client.SendStepAsync("drop:12");
        Assert.Equal("Message (4): item removed: slot 12", await ReceiveAsync(client, "Message (4): item removed"));
        await client.SendStepAsync("pickup");
        Assert.Equal("Message (4): item appeared: slot 12, Sword +0, durability 1", await ReceiveAsync(client, "Message (4): item appeared"));
        await client.SendStepAsync("drop:13");
        Assert.Equal("Message (4): item removed: slot 13", await ReceiveAsync(client, "Message (4): item removed"));
        await client.SendStepAsync("pickup");

        Assert.Equal("Message (4): item appeared: slot 13, Apple +0, durability 1", await ReceiveAsync(client, "Message (4): item appeared"));
    }

    [DatabaseFact]
    public async Task TheChaosMachinesItemsAreBackInTheInventoryAfterLeavingTheGame()
    {
        var (apple, _, _) = await this.AddItemDefinitionsAsync();
        // Disposing the client at the end of this block leaves the game while the Apple sits in
        // chaos machine slot 0.
        await using (var client = await this._wire.EnterWorldAsync("leaver", "Leaver"))
        {
            await GiveAsync(await this._wire.PlayerAsync("Leaver"), 12, apple);
            await client.SendStepAsync("move:inventory:12:chaos:0");
            Assert.Equal("Message (4): chaos machine: slot 0 Apple +0, durability 1", await ReceiveAsync(client, "Message (4): chaos"));
        }

        await this._wire.UpdateCharacterAsync("Leaver", _ => { });
        await using var again = await this._wire.EnterWorldAsync("leaver", "Leaver", create: false);

        // Exactly one inventory item, the Apple, shows that it came back from the chaos machine
        // without being duplicated.
        Assert.Equal("Apple", Assert.Single((await this._wire.PlayerAsync("Leaver")).Inventory!.Items).Definition!.Name.ValueInNeutralLanguage);
    }

    [DatabaseFact]
    public async Task ASkillWhichNeedsASwordIsRefusedWithoutIt()
    {
        var context = this._wire.GameServer.Context;
        // The Spider spawns on map 3 at 101,100, and the fencer is moved to 100,100 next to it.
        var noria = context.Configuration.Maps.Single(m => m.Number == 3);
        Skill skill;
        using (var configuration = context.PersistenceContextProvider.CreateNewContext())
        {
            var spider = configuration.CreateNew<MonsterDefinition>();
            (spider.Number, spider.Designation, spider.ObjectKind, spider.IsActive) = (7, "Spider", NpcObjectKind.Monster, true);
            var health = configuration.CreateNew<MonsterAttribute>();
            (health.AttributeDefinition, health.Value) = (Stats.MaximumHealth, 100f);
            spider.Attributes.Add(health);
            var area = configuration.CreateNew<MonsterSpawnArea>();
            (area.MonsterDefinition, area.GameMap, area.Quantity, area.X1, area.X2, area.Y1, area.Y2) = (spider, noria, 1, 101, 101, 100, 100);
            noria.MonsterSpawns.Add(area);
            // Skill 57 has range 10 and 60 damage. The fencer is given no weapon.
            skill = configuration.CreateNew<Skill>();
            (skill.Number, skill.Range, skill.AttackDamage) = (57, 10, 60);
        }

        await (await this._wire.EnterWorldAsync("fencer", "Fencer")).DisposeAsync();
        await this._wire.UpdateCharacterAsync("Fencer", character => (character.CurrentMap, character.PositionX, character.PositionY) = (noria, 100, 100));
        await using var client = await this._wire.EnterWorldAsync("fencer", "Fencer", create: false);
        await (await this._wire.PlayerAsync("Fencer")).SkillList!.AddLearnedSkillAsync(skill);

        await client.SendStepAsync("skill:57:7");

        // Health 100 and experience 0 show that the cast did no damage. The \d+ accepts any object
        // id for the Spider.
        Assert.Matches(@"^Message \(4\): skill 57 at Spider \(\d+\): health 100, experience 0$", await ReceiveAsync(client, "Message (4): skill 57"));
    }

    /// <summary>
    /// If the live configuration already holds an Apple, the stored Apple, Sword and Box are
    /// returned, so repeated calls on the shared server add nothing. Otherwise the three
    /// definitions are created with numbers 210 to 212 by index, groups 14, 0 and 14, and values
    /// 100, 300 and 0. Each is added to both the stored GameConfiguration and the running server's
    /// configuration, so the server sees them at once.
    /// </summary>
    private async Task<(ItemDefinition Apple, ItemDefinition Sword, ItemDefinition Box)> AddItemDefinitionsAsync()
    {
        var configuration = this._wire.GameServer.Context.Configuration;
        if (configuration.Items.FirstOrDefault(i => i.Name.ValueInNeutralLanguage == "Apple") is { } existing)
        {
            return (existing, configuration.Items.Single(i => i.Name.ValueInNeutralLanguage == "Sword"), configuration.Items.Single(i => i.Name.ValueInNeutralLanguage == "Box"));
        }

        using var context = this._wire.GameServer.Context.PersistenceContextProvider.CreateNewConfigurationContext();
        var stored = (await context.GetAsync<GameConfiguration>()).Single();
        var definitions = new[] { ("Apple", (byte)14, 100), ("Sword", (byte)0, 300), ("Box", (byte)14, 0) }.Select((d, index) =>
        {
            var definition = context.CreateNew<ItemDefinition>();
            (definition.Name, definition.Group, definition.Number, definition.Width, definition.Height, definition.Durability, definition.Value, definition.IsActive) = (d.Item1, d.Item2, (short)(210 + index), 1, 1, 1, d.Item3, true);
            stored.Items.Add(definition);
            configuration.Items.Add(definition);
            return definition;
        }).ToList();
        // This links the Box to a drop whose only item is the Sword.
        var drop = context.CreateNew<ItemDropItemGroup>();
        (drop.Chance, drop.ItemType) = (1, SpecialItemType.None);
        drop.PossibleItems.Add(definitions[1]);
        definitions[2].DropItems.Add(drop);
        await context.SaveChangesAsync();
        return (definitions[0], definitions[1], definitions[2]);
    }

    /// <summary>
    /// The item is created in the player's own persistence context with durability 1. The assert
    /// makes the test fail if the slot cannot take it.
    /// </summary>
    private static async Task GiveAsync(Player player, byte slot, ItemDefinition definition)
    {
        var item = player.PersistenceContext.CreateNew<Item>();
        (item.Definition, item.Durability) = (definition, 1);
        Assert.True(await player.Inventory!.AddItemAsync(slot, item));
    }
}

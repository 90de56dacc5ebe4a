/*
 * Exercises item features against a game context built in memory: gift codes redeemed by chat
 * command, the stacking of Symbols of Kundun, fixed option rules on drops and forced excellent
 * bits, durability decay of worn rings, the build calculator, and patching of client item data
 * files. CreatePlayerAsync gives most tests a GameContext with an empty configuration, a plug-in
 * manager with a null logger factory and a persistence proxy that keeps nothing, plus a player
 * whose selected character has an empty inventory. CreateSword supplies an item definition, group
 * 0 number 1, that allows luck and excellent options 1 and 2, and each test adds it where it needs
 * it.
 */
using System.Reflection;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.AttributeSystem;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.ItemDefinitions;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.BuildCalculator;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.PlugIns.FixedItemOptions;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.Items;

public class ItemFeatureTests
{
    [Fact]
    public async Task GiftCodeGivesItsItemWithItsOptionsOnlyOncePerAccount()
    {
        var (context, player) = await CreatePlayerAsync();
        // The chat command and the state-change plug-in are registered separately;
        // GiftCodesPlugIn.Get then finds the instance from the context.
        context.PlugInManager.RegisterPlugIn<IChatCommandPlugIn, GiftCodeChatCommandPlugIn>();
        context.PlugInManager.RegisterPlugIn<IPlayerStateChangedPlugIn, GiftCodesPlugIn>();
        var sword = CreateSword();
        context.Configuration.Items.Add(sword);
        var giftCodes = GiftCodesPlugIn.Get(context)!;
        // A new file name under the temp folder per run keeps this code store apart from any other
        // run.
        giftCodes.Configuration = new GiftCodesConfiguration { FileName = Path.Combine(Path.GetTempPath(), $"gift-codes-{Guid.NewGuid():N}.json") };
        var store = giftCodes.GetEngine().Store;
        // The item matches the sword added above; level 20 is above the sword's maximum of 15, and
        // the bitmask 0b10 has only bit 1 set, which selects excellent option number 2.
        store.Data.Codes.Add(new GiftCodeDefinition { Id = "c1", Code = "FREE100", Reward = new GiftCodeReward { Items = [new GiftCodeItem { Group = 0, Number = 1, Level = 20, Luck = true, ExcellentOptions = 0b10 }] } });
        // The store is told about the changed code list before the code is redeemed.
        store.CodesChanged();

        await new ChatMessageAction().ChatMessageAsync(player, "/code FREE100");
        // The same account redeems the code a second time; the single inventory item and the use
        // count of 1 below show it had no effect.
        await new ChatMessageAction().ChatMessageAsync(player, "/code FREE100");

        var item = Assert.Single(player.Inventory!.Items);
        // The requested level 20 is capped to the definition's MaximumItemLevel of 15.
        Assert.Equal(15, item.Level);
        Assert.Contains(item.ItemOptions, link => link.ItemOption?.OptionType == ItemOptionTypes.Luck);
        Assert.Equal(2, Assert.Single(item.ItemOptions, link => link.ItemOption?.OptionType == ItemOptionTypes.Excellent).ItemOption!.Number);
        Assert.True(item.IsExcellent());
        Assert.Equal(1, giftCodes.GetEngine().UsesOf("c1"));
    }

    [Fact]
    public async Task FullStackOfSymbolsOfKundunTurnsIntoTheLostMap()
    {
        var (context, player) = await CreatePlayerAsync();
        // The map definition is put in the configuration, and the assertion below checks that the
        // very same object ends up on the stack.
        var lostMap = new BasicModel.ItemDefinition { Group = 14, Number = 28, Durability = 1 };
        context.Configuration.Items.Add(lostMap);
        // The symbol definition has durability 5 and the item holds 4, so the stack is one short
        // of full.
        var symbol = new BasicModel.Item { Definition = new BasicModel.ItemDefinition { Group = 14, Number = 29, Durability = 5 }, Durability = 4 };
        var plugIn = new SymbolOfKundunStackedPlugIn();

        // The same item is passed as both stack arguments; at 4 of 5 its definition stays number
        // 29.
        await plugIn.ItemStackedAsync(player, symbol, symbol);
        Assert.Equal(29, symbol.Definition!.Number);

        // At 5, the definition's full durability, the item takes the map definition and its
        // durability is set to the map's 1.
        symbol.Durability = 5;
        await plugIn.ItemStackedAsync(player, symbol, symbol);
        Assert.Same(lostMap, symbol.Definition);
        Assert.Equal(1, symbol.Durability);
    }

    [Fact]
    public async Task DroppedItemGetsTheLuckItsFixedOptionRulePins()
    {
        var (context, player) = await CreatePlayerAsync();
        context.PlugInManager.RegisterPlugIn<IFeaturePlugIn, FixedItemOptionsPlugIn>();
        // The feature plug-in is activated by its type GUID before its configuration is set.
        context.PlugInManager.ActivatePlugIn(typeof(FixedItemOptionsPlugIn).GUID);
        // The rule applies to group 0 number 1 from the "drop" source and pins luck.
        FixedItemOptionsPlugIn.Get(context)!.Configuration = new FixedItemOptionsConfiguration { Rules = [new FixedItemOptionRule { ItemGroup = 0, ItemNumber = 1, SourceFilter = "drop", PinLuck = true }] };
        var sword = CreateSword();
        sword.IsActive = true;
        // At most one drop, from a level 20 monster whose only group has chance 1 and holds only
        // the sword, so the single item below is the sword.
        var monster = new BasicModel.MonsterDefinition { NumberOfMaximumItemDrops = 1 };
        monster.Attributes.Add(new BasicModel.MonsterAttribute { AttributeDefinition = Stats.Level, Value = 20 });
        var group = new BasicModel.DropItemGroup { Chance = 1 };
        group.PossibleItems.Add(sword);
        monster.DropItemGroups.Add(group);

        // The drop generator reads the context's configuration; the second part of its result is
        // not checked.
        var (items, _) = new DefaultDropGenerator(context.Configuration, Rand.GetRandomizer()).GenerateItemDrops(monster, 0, player);

        // The dropped sword carries exactly one option, luck, though its definition also allows
        // excellent options.
        Assert.Equal([ItemOptionTypes.Luck], Assert.Single(items).ItemOptions.Select(link => link.ItemOption!.OptionType));
    }

    [Fact]
    public void ForcedExcellentBitmaskAddsTheOptionsOfItsBits()
    {
        var sword = CreateSword();
        // Four more excellent options, numbers 3 to 6, join numbers 1 and 2 from CreateSword, so
        // six can be picked by bit.
        var excellentType = new BasicModel.ItemOptionType { Id = ItemOptionTypes.Excellent.GetId() };
        foreach (var number in new[] { 3, 4, 5, 6 })
            sword.PossibleItemOptions.Single().PossibleOptions.Add(new BasicModel.IncreasableItemOption { OptionType = excellentType, Number = number });
        var item = new TemporaryItem { Definition = sword };
        // 5 is binary 101: bit 0 picks excellent option 1 and bit 2 picks option 3, and with
        // PinLuck off no luck option is added.
        var config = new FixedItemOptionsConfiguration { Rules = [new FixedItemOptionRule { ForcedExcellentBits = 5, PinLuck = false }] };

        FixedItemOptionsEngine.ApplyRules(item, config, true, "drop", null);

        // Ordered, since only which options were added is checked, not their order.
        Assert.Equal([1, 3], item.ItemOptions.Select(link => link.ItemOption!.Number).Order());
    }

    [Fact]
    public async Task WornOutTransformationRingIsDestroyedWhileAnotherRingOnlyWears()
    {
        var (context, player) = await CreatePlayerAsync();
        // With one hit per durability point, one decay pass takes the other ring from 1 to 0.95,
        // as asserted below.
        context.Configuration.HitsPerOneItemDurability = 1;
        var ringSlots = new BasicModel.ItemSlotType { ItemSlots = [10, 11] };
        // Both rings sit in ring slots 10 and 11 at durability 1; group 13 number 10 is the
        // transformation ring.
        var transformationRing = new BasicModel.Item { Id = Guid.NewGuid(), Definition = new BasicModel.ItemDefinition { Group = 13, Number = 10, Width = 1, Height = 1, ItemSlot = ringSlots }, Durability = 1 };
        var ring = new BasicModel.Item { Id = Guid.NewGuid(), Definition = new BasicModel.ItemDefinition { Group = 13, Number = 9, Width = 1, Height = 1, ItemSlot = ringSlots }, Durability = 1 };
        await player.Inventory!.AddItemAsync(10, transformationRing);
        await player.Inventory.AddItemAsync(11, ring);

        // One run of the decay task over the context.
        await new DurabilityDecayPlugIn().ExecuteTaskAsync(context);

        // The transformation ring is gone from the inventory, while group 13 number 9 stays and
        // only loses durability.
        Assert.Equal([ring], player.Inventory.Items);
        Assert.Equal(0.95, ring.Durability, 3);
    }

    [Fact]
    public void BuildCalculatorAddsTheItemWithItsLevelBonusAndTheSetItCompletes()
    {
        var configuration = new BasicModel.GameConfiguration();
        // Class number 4 is the one both calculator inputs below ask for.
        var characterClass = new BasicModel.CharacterClass { Number = 4 };
        configuration.CharacterClasses.Add(characterClass);
        var sword = CreateSword();
        sword.ItemSlot = new BasicModel.ItemSlotType { ItemSlots = [0] };
        var levelTable = new BasicModel.ItemLevelBonusTable();
        // The table has an entry only for level 3, adding 9 to the base value 10.
        levelTable.BonusPerLevel.Add(new BasicModel.LevelBonus { Level = 3, AdditionalValue = 9 });
        sword.BasePowerUpAttributes.Add(new BasicModel.ItemBasePowerUpDefinition { TargetAttribute = Stats.MinimumPhysBaseDmg, BaseValue = 10, BonusPerLevelTable = levelTable });
        configuration.Items.Add(sword);
        // The set applies from one item at SetLevel 3, and its single option adds a constant 5 to
        // base defense.
        var set = new BasicModel.ItemSetGroup { AlwaysApplies = true, MinimumItemCount = 1, SetLevel = 3, Options = new BasicModel.ItemOptionDefinition() };
        set.Items.Add(new BasicModel.ItemOfItemSet { ItemDefinition = sword });
        set.Options.PossibleOptions.Add(new BasicModel.IncreasableItemOption { PowerUpDefinition = new BasicModel.PowerUpDefinition { TargetAttribute = Stats.DefenseBase, Boost = new BasicModel.PowerUpDefinitionValue { ConstantValue = new SimpleElement(5) } } });
        configuration.ItemSetGroups.Add(set);

        // The same sword in slot 0 at level 3, then at level 2.
        var result = BuildCalculatorService.Compute(configuration, new BuildCalculatorInput { ClassNumber = 4, Items = [new BuildCalculatorItemInput { Slot = 0, Group = 0, Number = 1, Level = 3 }] })!;
        var belowSetLevel = BuildCalculatorService.Compute(configuration, new BuildCalculatorInput { ClassNumber = 4, Items = [new BuildCalculatorItemInput { Slot = 0, Group = 0, Number = 1, Level = 2 }] })!;

        // Level 3 gives 10 plus the table's 9, so 19, and completes the set for 5 defense; level 2
        // has no table entry, so damage stays 10, and it is below the set level, so defense is 0.
        Assert.Equal((19, 5), (result.MinPhysDmg, result.DefenseBase));
        Assert.Equal((10, 0), (belowSetLevel.MinPhysDmg, belowSetLevel.DefenseBase));
    }

    [Fact]
    public void ClientDataPatchAddsSeveralNewItemsOfOneGroupWithTheirCopiedModels()
    {
        var dataRoot = Directory.CreateTempSubdirectory().FullName;
        try
        {
            Directory.CreateDirectory(Path.Combine(dataRoot, "Items", "Models"));
            // The group 0 item file starts empty and its model file holds one model, number 5.
            File.WriteAllText(Path.Combine(dataRoot, "Items", "Group00_Sword.json"), "{\"items\":[]}");
            File.WriteAllText(Path.Combine(dataRoot, "Items", "Models", "Group00_Sword.json"), "{\"models\":[{\"number\":5,\"mesh\":\"blade\"}]}");
            // Each new sword copies the model of group 0 number 5.
            ItemClientMetadata NewSword(short number) => new() { Group = 0, Number = number, NameEn = $"Sword {number}", ModelSourceGroup = 0, ModelSourceNumber = 5 };

            // The result maps paths relative to the data root, with forward slashes, to the
            // patched file texts.
            var files = ItemClientDataSync.BuildPatchedFiles(dataRoot, [NewSword(1), NewSword(2)]);

            int[] Numbers(string file, string array) => JsonNode.Parse(files[file])![array]!.AsArray().Select(n => (int)n!["number"]!).ToArray();
            Assert.Equal([1, 2], Numbers("Items/Group00_Sword.json", "items"));
            // The existing model 5 stays first, and a copy follows for each new item, numbered 1
            // and 2.
            Assert.Equal([5, 1, 2], Numbers("Items/Models/Group00_Sword.json", "models"));
        }
        finally
        {
            Directory.Delete(dataRoot, true);
        }
    }

    /// <summary>
    /// Group 0 number 1, one cell wide and three high, durability 30 and at most level 15, with one
    /// option definition holding luck number 1 and excellent numbers 1 and 2.
    /// </summary>
    private static BasicModel.ItemDefinition CreateSword()
    {
        var luckType = new BasicModel.ItemOptionType { Id = ItemOptionTypes.Luck.GetId() };
        var excellentType = new BasicModel.ItemOptionType { Id = ItemOptionTypes.Excellent.GetId() };
        var options = new BasicModel.ItemOptionDefinition();
        options.PossibleOptions.Add(new BasicModel.IncreasableItemOption { OptionType = luckType, Number = 1 });
        options.PossibleOptions.Add(new BasicModel.IncreasableItemOption { OptionType = excellentType, Number = 1 });
        options.PossibleOptions.Add(new BasicModel.IncreasableItemOption { OptionType = excellentType, Number = 2 });
        var sword = new BasicModel.ItemDefinition { Group = 0, Number = 1, Width = 1, Height = 3, Durability = 30, MaximumItemLevel = 15 };
        sword.PossibleItemOptions.Add(options);
        return sword;
    }

    private static async Task<(GameContext Context, Player Player)> CreatePlayerAsync()
    {
        // An empty GameConfiguration lets each test add only the items it needs; persistence goes
        // through a DispatchProxy over InMemoryPersistence.
        var context = new GameContext(new BasicModel.GameConfiguration(), DispatchProxy.Create<IPersistenceContextProvider, InMemoryPersistence>(), new PlugInManager(null, NullLoggerFactory.Instance, null), NullLoggerFactory.Instance);
        var player = new Player(context) { Account = new BasicModel.Account { LoginName = "buyer" } };
        // The character brings an empty ItemStorage, which gives the player an inventory to
        // receive items.
        await player.SetSelectedCharacterAsync(new BasicModel.Character { Id = Guid.NewGuid(), Name = "Buyer", Inventory = new BasicModel.ItemStorage() });
        await context.AddPlayerAsync(player);
        return (context, player);
    }

    /// <summary>A persistence whose player context creates the objects of the basic model and keeps nothing.</summary>
    public class InMemoryPersistence : DispatchProxy
    {
        /// <summary>
        /// Dispatches by method name: a new player context is another proxy of this class; a
        /// generic CreateNew builds the basic model type with the same name as its type argument,
        /// which needs a parameterless constructor; Detach and DeleteAsync report success; Dispose
        /// does nothing; and any other call throws NotSupportedException naming the method.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod?.Name switch
        {
            nameof(IPersistenceContextProvider.CreateNewPlayerContext) => Create<IPlayerContext, InMemoryPersistence>(),
            nameof(IContext.CreateNew) when targetMethod.IsGenericMethod => Activator.CreateInstance(typeof(BasicModel.Item).Assembly.GetType(typeof(BasicModel.Item).Namespace + "." + targetMethod.GetGenericArguments()[0].Name)!),
            nameof(IContext.Detach) => true,
            nameof(IContext.DeleteAsync) => ValueTask.FromResult(true),
            nameof(IDisposable.Dispose) => null,
            _ => throw new NotSupportedException(targetMethod?.Name),
        };
    }
}

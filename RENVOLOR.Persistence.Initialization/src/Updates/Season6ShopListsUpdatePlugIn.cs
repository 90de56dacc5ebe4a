/*
 * Reassigns merchant stores among five NPC definitions found by number, then adds two +6 items to
 * the store of NPC 255. The store rotation runs only when every NPC is found and each store still
 * has its old contents. Afterwards NPC 379 owns a store, so the guard fails and a repeated run
 * leaves the stores as they are. Copy and AddItemToSlot create each new entity through the
 * context, while item definitions and item options stay shared references.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Rearranges the merchant stores of the Season 6 shop NPCs and adds the +6 items to the shop of NPC 255.
/// </summary>
[PlugIn]
[Display(
    Name = PlugInName,
    Description = PlugInDescription)]
[Guid("8F4C2A19-D6E3-4B75-90A8-3E1F5C7B2D64")]
public class Season6ShopListsUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName
        = "NPC shop lists of the Season 6 server suite";

    internal const string PlugInDescription
        = "Silvia sells scrolls, Rhea potions, Marce weapons, Natasha armors and weapons; Lumen adds the "
          + "Illusion Temple tickets +6.";

    public override string Name => PlugInName;

    public override string Description => PlugInDescription;

    public override string DataInitializationKey => DataInitialization.Id;

    public override bool IsMandatory => true;

    public override DateTime CreatedAt => new(2026, 11, 21, 17, 20, 0, DateTimeKind.Utc);

    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        MonsterDefinition? silvia = FindNpc(415, gameConfiguration);
        MonsterDefinition? rhea = FindNpc(416, gameConfiguration);
        MonsterDefinition? marce = FindNpc(417, gameConfiguration);
        MonsterDefinition? lumen = FindNpc(379, gameConfiguration);
        MonsterDefinition? natasha = FindNpc(578, gameConfiguration);

        // Each store must match its old layout. NPC 415 sells some group 14 item, and NPC 416 some
        // item of groups 7 to 11. Every item of NPC 417 is group 15: an empty store also passes,
        // and an item without a definition fails. NPC 379 has no store yet, and NPC 578 has one.
        // If any check fails, no NPC is changed.
        if (silvia?.MerchantStore is { } silviaStore
            && silviaStore.Items.Any(i => i.Definition?.Group == 14)
            && rhea?.MerchantStore is { } rheaStore
            && rheaStore.Items.Any(i => i.Definition?.Group is >= 7 and <= 11)
            && marce?.MerchantStore is { } marceStore
            && marceStore.Items.All(i => i.Definition?.Group == 15)
            && lumen is not null
            && lumen.MerchantStore is null
            && natasha?.MerchantStore is { } natashaStore)
        {
            // Stores move as whole objects, so the former stores of NPCs 415, 416 and 417 each get
            // exactly one new owner, leaving NPC 417 free for the copy.
            silvia.MerchantStore = marceStore;
            rhea.MerchantStore = silviaStore;
            lumen.MerchantStore = rheaStore;
            lumen.NpcWindow = NpcWindow.Merchant;

            // NPC 578 keeps its store, so NPC 417 gets a new storage with new item entities
            // instead of a second reference to the same storage.
            ItemStorage natashaCopy = context.CreateNew<ItemStorage>();
            foreach (Item item in natashaStore.Items)
            {
                natashaCopy.Items.Add(Copy(context, item));
            }

            marce.MerchantStore = natashaCopy;
        }

        // Runs whether or not the rotation above took place; a missing NPC 255 or a missing store
        // skips it.
        ItemStorage? internalShopStore = FindNpc(255, gameConfiguration)?.MerchantStore;
        if (internalShopStore is not null)
        {
            AddItemToSlot(context, gameConfiguration, internalShopStore, slot: 58, group: 13, number: 50);
            AddItemToSlot(context, gameConfiguration, internalShopStore, slot: 63, group: 13, number: 49);
        }

        return ValueTask.CompletedTask;
    }

    private static MonsterDefinition? FindNpc(short number, GameConfiguration gameConfiguration)
        => gameConfiguration.Monsters.FirstOrDefault(m => m.Number == number);

    /// <summary>
    /// Creates a new item with the definition, slot, level, durability, skill flag and option links
    /// of the source. Each link is a new entity that still points to the same item option.
    /// </summary>
    private static Item Copy(IContext context, Item source)
    {
        Item item = context.CreateNew<Item>();
        item.Definition = source.Definition;
        item.ItemSlot = source.ItemSlot;
        item.Level = source.Level;
        item.Durability = source.Durability;
        item.HasSkill = source.HasSkill;
        foreach (ItemOptionLink link in source.ItemOptions)
        {
            ItemOptionLink copy = context.CreateNew<ItemOptionLink>();
            copy.ItemOption = link.ItemOption;
            copy.Level = link.Level;
            copy.Index = link.Index;
            item.ItemOptions.Add(copy);
        }

        return item;
    }

    /// <summary>
    /// Adds a +6 item of the given definition at the given slot, when the store does not yet sell that item +6
    /// and the slot is still free.
    /// </summary>
    private static void AddItemToSlot(
        IContext context,
        GameConfiguration gameConfiguration,
        ItemStorage store,
        byte slot,
        byte group,
        short number)
    {
        // Nothing is added when the store already sells this definition at level 6 in any slot, or
        // when some item occupies the slot. The Number check is reached only when Definition is
        // set, because a null Group never equals group.
        if (store.Items.Any(i => i.Definition?.Group == group && i.Definition.Number == number
                                  && i.Level == 6)
            || store.Items.Any(i => i.ItemSlot == slot))
        {
            return;
        }

        // If no definition has this group and number, the store stays unchanged.
        ItemDefinition? definition = gameConfiguration.Items.FirstOrDefault(
            d => d.Group == group && d.Number == number);
        if (definition is null)
        {
            return;
        }

        Item item = context.CreateNew<Item>();
        item.Definition = definition;
        item.ItemSlot = slot;
        item.Level = 6;
        item.Durability = 1;
        store.Items.Add(item);
    }
}

/*
 * Adds a socket-weapon crafting recipe to the blacksmith NPC of a game configuration, after first
 * making sure the socket weapon items exist. Initialize asks a season nine update plug-in to add
 * any missing items. When that call reports changed items, it reapplies item rules and stat
 * profiles, then always builds the recipe. AddCrafting finds the blacksmith and skips the work if
 * recipe 57 is already there. Otherwise it creates the crafting, its simple settings and five
 * required-item entries, all pointing to items already in the configuration.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.PlayerActions.Craftings;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Properties;

namespace RENVOLOR.Persistence.Initialization.VersionSeasonSix.Items;

/// <summary>
/// Handles the seed socket crafting and weapon item entries required by the socket upgrade system.
/// </summary>
/// <param name="context">
/// A writable persistence context.
/// </param>
/// <param name="gameConfiguration">
/// A game configuration.
/// </param>
internal class SocketWeaponMixItems(IContext context, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration) : InitializerBase(context, gameConfiguration)
{
    /// <summary>
    /// Inclusive bounds for seed sphere item numbers in group 12, so both 100 and 129 match.
    /// </summary>
    private const byte SeedSphereNumberStart = 100;
    private const byte SeedSphereNumberEnd = 129;

    /// <summary>
    /// Initializes and saves all required data.
    /// </summary>
    public override void Initialize()
    {
        // Rules and stat profiles are reapplied only when this call reports at least one item; the
        // crafting step below runs either way.
        var updatedItems = Updates.SeasonNine.SeasonNineOnlyItemsUpdatePlugIn.EnsureSocketWeaponMixItems(this.Context, this.GameConfiguration);

        if (updatedItems.Count > 0)
        {
            ItemRules.Apply(updatedItems);
            RENVOLOR.Persistence.Initialization.Items.ItemStatProfiles.Apply(this.Context, this.GameConfiguration);
        }

        this.AddCrafting();
    }

    internal void AddCrafting()
    {
        // Only the first monster with the blacksmith window gets the recipe; if there is none,
        // nothing is added.
        var blacksmith = this.GameConfiguration.Monsters.FirstOrDefault(m => m.NpcWindow == NpcWindow.Blacksmith);

        if (blacksmith == null)
        {
            return;
        }

        // Number 57 guards against duplicates, so running Initialize twice leaves one recipe; it
        // must match the number assigned below.
        if (blacksmith.ItemCraftings.FirstOrDefault(c => c.Number == 57) != null)
        {
            return;
        }

        var crafting = this.Context.CreateNew<ItemCrafting>();
        crafting.Name = ((System.Linq.Expressions.Expression<Func<string>>)(() => CraftingNames.SocketWeapon)).FromResource();
        crafting.Number = 57;
        // The handler is found by its full type name, so renaming or moving SocketWeaponCrafting
        // also changes this stored value.
        crafting.ItemCraftingHandlerClassName = typeof(SocketWeaponCrafting).FullName;
        // The crafting and its settings both take a Guid derived from the number 57.
        crafting.SetGuid(crafting.Number);

        var settings = this.Context.CreateNew<SimpleCraftingSettings>();
        crafting.SimpleCraftingSettings = settings;
        settings.Money = 1000000;
        // Setting the maximum equal to the base of 40 leaves no room for the success rate to rise
        // above 40.
        settings.SuccessPercent = 40;
        settings.MaximumSuccessPercent = 40;
        settings.ResultItemSkillChance = 100;
        settings.ResultItemLuckOptionChance = 25;
        settings.SetGuid(crafting.Number);

        // First throws if the socket option type is missing from the configuration, which stops
        // initialization here.
        var socketOptionType = this.GameConfiguration.ItemOptionTypes.First(o => o == ItemOptionTypes.SocketOption);

        var weaponRequirement = this.Context.CreateNew<ItemCraftingRequiredItem>();
        weaponRequirement.MinimumAmount = 1;
        weaponRequirement.MaximumAmount = 1;
        weaponRequirement.MinimumItemLevel = 0;
        weaponRequirement.MaximumItemLevel = 15;
        weaponRequirement.SuccessResult = MixResult.Delete;
        weaponRequirement.FailResult = MixResult.Delete;
        // References 145, 146 and 147 tell the weapon, seed and note entries apart; the two jewel
        // entries carry none.
        weaponRequirement.Reference = 145;
        weaponRequirement.RequiredItemOptions.Add(socketOptionType);

        // Every item with at least one socket qualifies, whatever its group.
        foreach (var item in this.GameConfiguration.Items.Where(item => item.MaximumSockets > 0))
        {
            weaponRequirement.PossibleItems.Add(item);
        }

        settings.RequiredItems.Add(weaponRequirement);

        var seedsRequirement = this.Context.CreateNew<ItemCraftingRequiredItem>();
        seedsRequirement.MinimumAmount = 1;
        seedsRequirement.MaximumAmount = 1;
        seedsRequirement.MinimumItemLevel = 0;
        seedsRequirement.MaximumItemLevel = 15;
        seedsRequirement.SuccessResult = MixResult.Delete;
        seedsRequirement.FailResult = MixResult.Delete;
        seedsRequirement.Reference = 146;

        // Only group 12 items numbered 100 through 129 count as seed inputs.
        foreach (var item in this.GameConfiguration.Items.Where(item => item.Group == 12 && item.Number >= SeedSphereNumberStart && item.Number <= SeedSphereNumberEnd))
        {
            seedsRequirement.PossibleItems.Add(item);
        }

        settings.RequiredItems.Add(seedsRequirement);

        var jewelRequirement = this.Context.CreateNew<ItemCraftingRequiredItem>();
        jewelRequirement.MinimumAmount = 1;
        jewelRequirement.MaximumAmount = 1;
        jewelRequirement.SuccessResult = MixResult.Delete;
        jewelRequirement.FailResult = MixResult.Delete;
        // The jewel is looked up by its exact neutral-language name, and First throws if none
        // matches; jewel entries set no level limits.
        jewelRequirement.PossibleItems.Add(this.GameConfiguration.Items.First(i => i.Name.ValueInNeutralLanguage == "Jewel of Chaos"));
        settings.RequiredItems.Add(jewelRequirement);

        var guardianJewelRequirement = this.Context.CreateNew<ItemCraftingRequiredItem>();
        guardianJewelRequirement.MinimumAmount = 1;
        guardianJewelRequirement.MaximumAmount = 1;
        guardianJewelRequirement.SuccessResult = MixResult.Delete;
        guardianJewelRequirement.FailResult = MixResult.Delete;
        guardianJewelRequirement.PossibleItems.Add(this.GameConfiguration.Items.First(i => i.Name.ValueInNeutralLanguage == "Jewel of Creation"));
        settings.RequiredItems.Add(guardianJewelRequirement);

        var crystalRequirement = this.Context.CreateNew<ItemCraftingRequiredItem>();
        crystalRequirement.MinimumAmount = 1;
        crystalRequirement.MaximumAmount = 1;
        crystalRequirement.MinimumItemLevel = 0;
        crystalRequirement.MaximumItemLevel = 15;
        crystalRequirement.SuccessResult = MixResult.Delete;
        crystalRequirement.FailResult = MixResult.Delete;
        crystalRequirement.Reference = 147;

        // Note inputs are group 14 items whose number is a key in
        // SocketWeaponCrafting.NoteToWeaponMap, so adding a key there adds a valid input here.
        foreach (var item in this.GameConfiguration.Items.Where(item => item.Group == 14 && SocketWeaponCrafting.NoteToWeaponMap.ContainsKey(item.Number)))
        {
            crystalRequirement.PossibleItems.Add(item);
        }

        settings.RequiredItems.Add(crystalRequirement);

        // The recipe is attached only after all five requirements are built, so a throwing lookup
        // above leaves the blacksmith's list unchanged.
        blacksmith.ItemCraftings.Add(crafting);
    }
}

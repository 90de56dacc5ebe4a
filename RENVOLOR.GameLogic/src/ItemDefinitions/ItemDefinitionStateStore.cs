using System.Globalization;
using System.Text.Json;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.ItemDefinitions;

/// <summary>
/// Reads and writes item definition client metadata in the shared renvolor-state.json file.
/// The DefaultFilePath constant is the source of truth. The static setter exists only as an
/// escape hatch for tests that need to redirect to a temp path.
/// </summary>
public static class ItemDefinitionStateStore
{
    /// <summary>The name of the section in the state file which holds the item metadata.</summary>
    public const string SectionName = "itemDefinitionsMeta";

    /// <summary>
    /// The source of truth for the metadata file.
    /// </summary>
    public const string DefaultFilePath = "../save/renvolor-state.json";

    /// <summary>Override hook for automated tests. Production code should not call this.</summary>
    public static string FilePath
    {
        get => _filePath;
        // A null or blank path resets to DefaultFilePath, so the store never points at an empty
        // path.
        set => _filePath = string.IsNullOrWhiteSpace(value) ? DefaultFilePath : value;
    }

    /// <summary>
    /// A single process-wide lock covers every read-modify-write of the section, so parallel Upsert
    /// and Remove calls cannot overwrite each other's rows.
    /// </summary>
    private static readonly object Gate = new();

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = false
    };

    /// <summary>
    /// Every requirement that is mirrored between an item definition and its metadata. Each entry maps
    /// the primary attribute and the optional value stat an item can store its requirement in
    /// to the accessors of the corresponding metadata property.
    /// </summary>
    private static readonly (AttributeDefinition Primary, AttributeDefinition? ValueStat, Func<ItemClientMetadata, int> Get, Action<ItemClientMetadata, int> Set)[] RequirementBindings =
    [
        (Stats.Level, null, m => m.LevelRequirement, (m, v) => m.LevelRequirement = v),
        (Stats.TotalStrength, Stats.TotalStrengthRequirementValue, m => m.StrengthRequirement, (m, v) => m.StrengthRequirement = v),
        (Stats.TotalAgility, Stats.TotalAgilityRequirementValue, m => m.AgilityRequirement, (m, v) => m.AgilityRequirement = v),
        (Stats.TotalVitality, Stats.TotalVitalityRequirementValue, m => m.VitalityRequirement, (m, v) => m.VitalityRequirement = v),
        (Stats.TotalEnergy, Stats.TotalEnergyRequirementValue, m => m.EnergyRequirement, (m, v) => m.EnergyRequirement = v),
        (Stats.TotalLeadership, Stats.TotalLeadershipRequirementValue, m => m.LeadershipRequirement, (m, v) => m.LeadershipRequirement = v)
    ];

    private static string _filePath = DefaultFilePath;

    /// <summary>Returns every metadata row sorted by group then number.</summary>
    public static IReadOnlyList<ItemClientMetadata> GetAll()
    {
        lock (Gate)
        {
            // A missing section reads as an empty list.
            return Sorted(OpenStore().ReadSection<List<ItemClientMetadata>>(SectionName, JsonOptions) ?? []);
        }
    }

    /// <summary>
    /// Inserts a new metadata row, or replaces the row with the same group+number if one already
    /// exists. Call this when you want "save this" semantics from the GM editor.
    /// </summary>
    public static IReadOnlyList<ItemClientMetadata> Upsert(ItemClientMetadata metadata)
    {
        ArgumentNullException.ThrowIfNull(metadata);

        // These two changes mutate the caller's object before the lock is taken, so the caller
        // sees the normalized colour and the new timestamp too.
        metadata.GlowColor = ItemClientDataSync.NormalizeGlowColor(metadata.GlowColor);
        metadata.UpdatedAtUtc = DateTime.UtcNow;

        lock (Gate)
        {
            var store = OpenStoreForWrite();
            var items = store.ReadSection<List<ItemClientMetadata>>(SectionName, JsonOptions) ?? [];
            // Dropping every row with the same group and number before adding keeps that pair
            // unique in the file, even if duplicates were saved earlier.
            items.RemoveAll(x => x.Group == metadata.Group && x.Number == metadata.Number);
            items.Add(metadata);

            var sorted = Sorted(items);
            store.WriteSection(SectionName, sorted, JsonOptions);
            return sorted;
        }
    }

    /// <summary>Removes the metadata row for the given group and number, if present.</summary>
    public static bool Remove(byte group, short number)
    {
        lock (Gate)
        {
            var store = OpenStoreForWrite();
            var items = store.ReadSection<List<ItemClientMetadata>>(SectionName, JsonOptions) ?? [];
            var removed = items.RemoveAll(x => x.Group == group && x.Number == number) > 0;

            // The file is rewritten only when a row was actually removed, and the result stays
            // sorted by group then number.
            if (removed)
            {
                store.WriteSection(SectionName, Sorted(items), JsonOptions);
            }

            return removed;
        }
    }

    /// <summary>
    /// Builds a metadata row pre-filled with the values from an existing definition. Pass any
    /// previously saved metadata for the same item as <paramref name="existing"/> so the GM
    /// edits are preserved round-trip through the editor.
    /// </summary>
    public static ItemClientMetadata FromDefinition(ItemDefinition definition, ItemClientMetadata? existing = null)
    {
        ArgumentNullException.ThrowIfNull(definition);

        // Without saved names, EN falls back to the neutral name of the definition and VI to
        // its Vietnamese translation.
        var viCulture = CultureInfo.GetCultureInfo("vi");
        var neutralVietnamese = definition.Name.ValueInNeutralLanguage;
        var resolvedVietnamese = definition.Name.GetTranslation(viCulture, false);

        // Saved width and height are taken as they are, even zero. Only values read from the
        // definition are raised to at least 1.
        var metadata = new ItemClientMetadata
        {
            Group = definition.Group,
            Number = definition.Number,
            NameEn = string.IsNullOrWhiteSpace(existing?.NameEn) ? neutralVietnamese ?? string.Empty : existing.NameEn,
            NameVi = string.IsNullOrWhiteSpace(existing?.NameVi) ? resolvedVietnamese ?? string.Empty : existing.NameVi,
            Width = existing is not null ? existing.Width : Math.Max((byte)1, definition.Width),
            Height = existing is not null ? existing.Height : Math.Max((byte)1, definition.Height),
            DropLevel = existing?.DropLevel ?? definition.DropLevel,
            MaximumItemLevel = existing?.MaximumItemLevel ?? definition.MaximumItemLevel,
            Durability = existing?.Durability ?? definition.Durability,
            BuyPrice = existing?.BuyPrice ?? definition.Value,
            DropsFromMonsters = existing?.DropsFromMonsters ?? definition.DropsFromMonsters,
            GlowColor = existing?.GlowColor ?? string.Empty,
            TooltipTextEn = existing?.TooltipTextEn ?? string.Empty,
            TooltipTextVi = existing?.TooltipTextVi ?? string.Empty,
            ModelSourceGroup = existing?.ModelSourceGroup,
            ModelSourceNumber = existing?.ModelSourceNumber,
            UpdatedAtUtc = existing?.UpdatedAtUtc ?? DateTime.UtcNow
        };

        // Load each requirement the definition carries into the metadata.
        foreach (var (primary, valueStat, _, set) in RequirementBindings)
        {
            var requirement = FindRequirement(definition, primary, valueStat);
            if (requirement is not null)
            {
                set(metadata, requirement.MinimumValue);
            }
        }

        // Apply any existing override values that were already stored locally in the metadata
        // file rather than changing the serialized game item itself.
        if (existing is not null)
        {
            // This runs after the definition's requirements are loaded, so a positive saved value
            // wins. A saved zero never clears a requirement the definition carries.
            if (existing.LevelRequirement > 0) metadata.LevelRequirement = existing.LevelRequirement;
            if (existing.StrengthRequirement > 0) metadata.StrengthRequirement = existing.StrengthRequirement;
            if (existing.AgilityRequirement > 0) metadata.AgilityRequirement = existing.AgilityRequirement;
            if (existing.VitalityRequirement > 0) metadata.VitalityRequirement = existing.VitalityRequirement;
            if (existing.EnergyRequirement > 0) metadata.EnergyRequirement = existing.EnergyRequirement;
            if (existing.LeadershipRequirement > 0) metadata.LeadershipRequirement = existing.LeadershipRequirement;
        }

        return metadata;
    }

    /// <summary>
    /// Applies the editor metadata back onto a definition, creating new requirement objects through the given context.
    /// </summary>
    public static void ApplyToDefinition(
        ItemDefinition definition,
        ItemClientMetadata metadata,
        GameConfiguration gameConfiguration,
        IContext context)
    {
        ArgumentNullException.ThrowIfNull(definition);
        ArgumentNullException.ThrowIfNull(metadata);
        ArgumentNullException.ThrowIfNull(gameConfiguration);
        ArgumentNullException.ThrowIfNull(context);

        definition.Group = metadata.Group;
        definition.Number = metadata.Number;
        // Sizes are kept within 1..8. For example, 0 becomes 1 and 12 becomes 8.
        definition.Width = Math.Clamp(metadata.Width, (byte)1, (byte)8);
        definition.Height = Math.Clamp(metadata.Height, (byte)1, (byte)8);
        definition.DropLevel = metadata.DropLevel;
        // The item level cap is kept within 0..15, so 20 is stored as 15.
        definition.MaximumItemLevel = Math.Clamp(metadata.MaximumItemLevel, (byte)0, (byte)15);
        definition.Durability = metadata.Durability;
        // A negative buy price is stored as 0.
        definition.Value = Math.Max(0, metadata.BuyPrice);
        definition.DropsFromMonsters = metadata.DropsFromMonsters;

        // Overlay the English and Vietnamese names onto the existing localized name.
        // An empty Vietnamese name removes that translation.
        var viewUtils = CultureInfo.GetCultureInfo("en");
        var vietnameseCulture = CultureInfo.GetCultureInfo("vi");

        definition.Name = definition.Name
            .WithTranslation(viewUtils, metadata.NameEn.Trim())
            .WithTranslation(vietnameseCulture, string.IsNullOrWhiteSpace(metadata.NameVi) ? null : metadata.NameVi.Trim());

        // FindRequirement matches either the primary attribute or the value stat, so an existing
        // row is updated in place rather than duplicated. Level has no value stat and matches only
        // on Level.
        foreach (var (primary, valueStat, getMetadataValue, _) in RequirementBindings)
        {
            // Negative editor values count as zero, so they remove the requirement instead of
            // storing a negative minimum.
            var wanted = Math.Max(0, getMetadataValue(metadata));
            var requirement = FindRequirement(definition, primary, valueStat);

            if (wanted == 0)
            {
                // Requirement of zero is the same as no requirement – drop any leftover row.
                if (requirement is not null)
                {
                    definition.Requirements.Remove(requirement);
                }

                continue;
            }

            if (requirement is null)
            {
                requirement = context.CreateNew<AttributeRequirement>();
                // The attribute is set before the row is added, so a row without an attribute is
                // never added to the definition.
                requirement.Attribute = ResolveAttribute(gameConfiguration, primary, valueStat);
                definition.Requirements.Add(requirement);
            }

            requirement.MinimumValue = wanted;
        }
    }

    /// <summary>
    /// Picks the attribute a new requirement refers to. The value stat is preferred when there is one,
    /// otherwise the primary attribute; instances from the game configuration are used when available.
    /// </summary>
    private static AttributeDefinition ResolveAttribute(GameConfiguration gameConfiguration, AttributeDefinition primary, AttributeDefinition? valueStat)
    {
        var preferredId = (valueStat ?? primary).Id;

        // Instances from the game configuration are tried first, value stat before primary. The
        // static Stats definitions are used only when the configuration has neither.
        return gameConfiguration.Attributes.FirstOrDefault(a => a.Id == preferredId)
               ?? gameConfiguration.Attributes.FirstOrDefault(a => a.Id == primary.Id)
               ?? valueStat
               ?? primary;
    }

    /// <summary>
    /// Locates the first existing requirement row of this item which refers to either the primary attribute
    /// or the value stat.
    /// </summary>
    private static AttributeRequirement? FindRequirement(ItemDefinition definition, AttributeDefinition primary, AttributeDefinition? valueStat)
    {
        // When several rows match, only the first is returned. Both loading and applying use this
        // same match.
        return definition.Requirements.FirstOrDefault(r =>
            r.Attribute?.Id == primary.Id
            || (valueStat is not null && r.Attribute?.Id == valueStat.Id));
    }

    /// <summary>
    /// If the shared file cannot be opened, a new store on a unique temp file is used instead.
    /// Reads then see no rows.
    /// </summary>
    private static RenvolorStateStore OpenStore() =>
        RenvolorStateStore.Open(_filePath)
        ?? new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-items-{Guid.NewGuid():N}.json"));

    /// <summary>
    /// Opens the shared file for a change, and throws when it cannot be opened.
    /// </summary>
    private static RenvolorStateStore OpenStoreForWrite() =>
        RenvolorStateStore.Open(_filePath)
        ?? throw new IOException($"The state file '{_filePath}' could not be opened.");

    private static List<ItemClientMetadata> Sorted(IEnumerable<ItemClientMetadata> source) =>
        source.OrderBy(i => i.Group).ThenBy(i => i.Number).ToList();
}

/*
 * Builds patched copies of the client's item JSON data from a list of item metadata overrides.
 * TryResolveDataRoot finds the data folder. BuildPatchedFiles reads the group item file, the group
 * model file and the glow colour table, and returns their new text keyed by relative path without
 * writing anything. ApplyOverridesToDataDirectory then writes that text to disk. Glow colours are
 * reduced to a standard name or lowercase hex; each hex colour gets a "custom_" key that is
 * registered in the colour table and referenced from model glow entries. Model files are loaded at
 * most once per group into a cache shared by all steps.
 */
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace RENVOLOR.GameLogic.ItemDefinitions;

public static class ItemClientDataSync
{
    /// <summary>
    /// The index is the item group number, so group 3 maps to "Group03_Spear.json" under both Items
    /// and Items/Models; groups outside 0..15 are skipped.
    /// </summary>
    public static readonly IReadOnlyList<string> GroupFileNames =
    [
        "Group00_Sword",
        "Group01_Axe",
        "Group02_Mace",
        "Group03_Spear",
        "Group04_Bow",
        "Group05_Staff",
        "Group06_Shield",
        "Group07_Helm",
        "Group08_Armor",
        "Group09_Pants",
        "Group10_Gloves",
        "Group11_Boots",
        "Group12_Wing",
        "Group13_Helper",
        "Group14_Potion",
        "Group15_Etc"
    ];

    /// <summary>
    /// NormalizeGlowColor returns names in exactly this spelling, matching without regard to case,
    /// so "ROYALBLUE" becomes "royalBlue".
    /// </summary>
    public static readonly IReadOnlyList<string> StandardGlowColors =
    [
        "orange", "red", "blue", "green", "white", "lime", "lavender", "paleBlue",
        "steelBlue", "sand", "slate", "sage", "navy", "stone", "denim", "copper",
        "bronze", "brown", "royalBlue", "leafGreen", "violet", "olive", "dusk", "ochre",
        "grey", "mist", "emerald", "rust", "amber", "purple", "pink", "lilac",
        "rose", "periwinkle", "orchid", "cornflower", "moss", "crimson", "magenta", "darkOrange",
        "goldenrod", "wheat", "ice", "gold", "azure"
    ];

    private static readonly JsonSerializerOptions WriteOptions = new()
    {
        WriteIndented = true
    };

    /// <summary>
    /// Returns a canonical standard name, a lowercase seven-character hex string, or empty. For
    /// example, " #FFAA00 " becomes "#ffaa00", while "#FFF" becomes empty because short hex is
    /// rejected. Callers treat empty as "leave the glow unchanged".
    /// </summary>
    public static string NormalizeGlowColor(string? glowColor)
    {
        if (string.IsNullOrWhiteSpace(glowColor))
        {
            return string.Empty;
        }

        var trimmed = glowColor.Trim();
        var named = StandardGlowColors.FirstOrDefault(color =>
            color.Equals(trimmed, StringComparison.OrdinalIgnoreCase));
        if (named != null)
        {
            return named;
        }

        return IsHexColor(trimmed) ? trimmed.ToLowerInvariant() : string.Empty;
    }

    /// <summary>
    /// Accepts only '#' followed by exactly six hex digits in either case; any other character in
    /// those six places fails the check.
    /// </summary>
    public static bool IsHexColor(string? value)
    {
        if (string.IsNullOrWhiteSpace(value) || value.Length != 7 || value[0] != '#')
        {
            return false;
        }

        for (var i = 1; i < 7; i++)
        {
            if (!Uri.IsHexDigit(value[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Candidates are tried in this order: the configured path, then the app base directory and up
    /// to seven of its ancestors, then the current directory and up to five of its ancestors. Each
    /// directory is tried as "Data" and as "client/src/bin/Data". Distinct keeps first occurrences,
    /// so this priority holds. The first candidate containing Items/Group00_Sword.json wins; null
    /// means none matched.
    /// </summary>
    public static string? TryResolveDataRoot(string? configuredDataPath = null)
    {
        List<string> candidates = [];

        if (!string.IsNullOrWhiteSpace(configuredDataPath))
        {
            candidates.Add(Path.GetFullPath(configuredDataPath));
        }

        var baseDirectory = new DirectoryInfo(AppContext.BaseDirectory);
        for (var depth = 0; depth < 8 && baseDirectory != null; depth++, baseDirectory = baseDirectory.Parent)
        {
            candidates.Add(Path.Combine(baseDirectory.FullName, "Data"));
            candidates.Add(Path.Combine(baseDirectory.FullName, "client", "src", "bin", "Data"));
        }

        var currentDirectory = new DirectoryInfo(Directory.GetCurrentDirectory());
        for (var depth = 0; depth < 6 && currentDirectory != null; depth++, currentDirectory = currentDirectory.Parent)
        {
            candidates.Add(Path.Combine(currentDirectory.FullName, "Data"));
            candidates.Add(Path.Combine(currentDirectory.FullName, "client", "src", "bin", "Data"));
        }

        foreach (var candidate in candidates.Distinct(StringComparer.OrdinalIgnoreCase))
        {
            var itemsPath = Path.Combine(candidate, "Items", "Group00_Sword.json");
            if (File.Exists(itemsPath))
            {
                return candidate;
            }
        }

        return null;
    }

    /// <summary>
    /// Keys use forward slashes and compare without regard to case. Only files that already exist
    /// under dataRoot are patched; none are created. An empty override list returns an empty map
    /// before any file is read.
    /// </summary>
    public static IReadOnlyDictionary<string, string> BuildPatchedFiles(
        string dataRoot,
        IReadOnlyList<ItemClientMetadata> overrides)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(dataRoot);
        ArgumentNullException.ThrowIfNull(overrides);

        var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (overrides.Count == 0)
        {
            return result;
        }

        // Collects each distinct hex colour once, so several items sharing a colour add a single
        // table entry.
        var glowKeysByHex = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var item in overrides)
        {
            var normalized = NormalizeGlowColor(item.GlowColor);
            if (!IsHexColor(normalized))
            {
                continue;
            }

            var glowKey = ToGlowColorKey(normalized);
            glowKeysByHex[normalized] = glowKey;
        }

        if (glowKeysByHex.Count > 0)
        {
            var glowColorsRelativePath = "Effects/GlowColors.json";
            var glowColorsPath = Path.Combine(dataRoot, "Effects", "GlowColors.json");
            if (File.Exists(glowColorsPath))
            {
                // A literal JSON null falls back to an empty object, but a root that is not an
                // object makes AsObject throw.
                var root = JsonNode.Parse(File.ReadAllText(glowColorsPath))?.AsObject() ?? new JsonObject();
                var colorsNode = root["colors"]?.AsObject() ?? new JsonObject();
                root["colors"] = colorsNode;

                foreach (var (hex, glowKey) in glowKeysByHex)
                {
                    if (!TryParseHexColorComponents(hex, out var rgb))
                    {
                        continue;
                    }

                    // Example: "#ff8000" gets the key custom_ff8000 and the value [1, 0.502, 0].
                    colorsNode[glowKey] = new JsonArray(rgb[0], rgb[1], rgb[2]);
                }

                result[glowColorsRelativePath] = root.ToJsonString(WriteOptions) + Environment.NewLine;
            }
        }

        // Shared with UpsertModel, so a group that serves as a clone source and a group being
        // patched use the same in-memory object.
        var modelCache = new Dictionary<int, JsonObject>();

        foreach (var groupOverrides in overrides.GroupBy(item => (int)item.Group))
        {
            if (groupOverrides.Key < 0 || groupOverrides.Key >= GroupFileNames.Count)
            {
                continue;
            }

            // The item file and the model file are handled independently; a missing item file does
            // not stop the model patch.
            var fileName = GroupFileNames[groupOverrides.Key] + ".json";
            var itemsRelativePath = "Items/" + fileName;
            var itemsPath = Path.Combine(dataRoot, "Items", fileName);
            if (File.Exists(itemsPath))
            {
                var root = JsonNode.Parse(File.ReadAllText(itemsPath))?.AsObject() ?? new JsonObject();
                var items = root["items"]?.AsArray() ?? new JsonArray();
                root["items"] = items;

                foreach (var item in groupOverrides)
                {
                    UpsertItem(items, item);
                }

                result[itemsRelativePath] = root.ToJsonString(WriteOptions) + Environment.NewLine;
            }

            var modelRelativePath = "Items/Models/" + fileName;
            var modelPath = Path.Combine(dataRoot, "Items", "Models", fileName);
            if (!File.Exists(modelPath))
            {
                continue;
            }

            // This group's model may already be cached if an earlier group cloned an entry from
            // it.
            var modelRoot = GetOrLoadModel(dataRoot, modelCache, groupOverrides.Key);
            if (modelRoot == null)
            {
                continue;
            }

            // The model file is emitted only if some entry changed, whereas an existing item file
            // is always re-emitted.
            var modelChanged = false;
            foreach (var item in groupOverrides)
            {
                var normalized = NormalizeGlowColor(item.GlowColor);
                // Named colours are stored as they are, and hex colours become the same custom key
                // written to the colour table.
                var glowColor = IsHexColor(normalized) ? ToGlowColorKey(normalized) : normalized;
                if (UpsertModel(dataRoot, modelCache, modelRoot, item, glowColor))
                {
                    modelChanged = true;
                }
            }

            if (modelChanged)
            {
                result[modelRelativePath] = modelRoot.ToJsonString(WriteOptions) + Environment.NewLine;
            }
        }

        return result;
    }

    /// <summary>
    /// Writes each patched file, converting '/' to the platform separator, creating missing folders
    /// and using UTF-8 without a byte order mark. Returns the relative paths written. An I/O
    /// exception stops the loop, and files already written stay on disk.
    /// </summary>
    public static IReadOnlyList<string> ApplyOverridesToDataDirectory(
        string dataRoot,
        IReadOnlyList<ItemClientMetadata> overrides)
    {
        var patchedFiles = BuildPatchedFiles(dataRoot, overrides);
        var changedPaths = new List<string>(patchedFiles.Count);

        foreach (var (relativePath, content) in patchedFiles)
        {
            var filePath = Path.Combine(
                dataRoot,
                relativePath.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(filePath)!);
            File.WriteAllText(filePath, content, new UTF8Encoding(false));
            changedPaths.Add(relativePath);
        }

        return changedPaths;
    }

    /// <summary>
    /// Example: "#FFAA00" becomes "custom_ffaa00". The input is not validated here.
    /// </summary>
    public static string ToGlowColorKey(string hexColor)
    {
        return "custom_" + hexColor.TrimStart('#').ToLowerInvariant();
    }

    /// <summary>
    /// Each channel is scaled to the range 0..1 and rounded to three decimals. On failure, rgb is
    /// left as white [1, 1, 1].
    /// </summary>
    private static bool TryParseHexColorComponents(string hexColor, out double[] rgb)
    {
        rgb = [1, 1, 1];
        if (!IsHexColor(hexColor))
        {
            return false;
        }

        var red = int.Parse(hexColor.AsSpan(1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        var green = int.Parse(hexColor.AsSpan(3, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        var blue = int.Parse(hexColor.AsSpan(5, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        rgb =
        [
            Math.Round(red / 255d, 3),
            Math.Round(green / 255d, 3),
            Math.Round(blue / 255d, 3)
        ];
        return true;
    }

    /// <summary>
    /// Finds the first object entry whose "number" equals item.Number and skips nodes that are not
    /// objects; a "number" that cannot be read as an int throws. Fields this method does not set
    /// are kept on existing entries.
    /// </summary>
    private static void UpsertItem(JsonArray items, ItemClientMetadata item)
    {
        JsonObject? entry = null;
        foreach (var node in items)
        {
            if (node is not JsonObject obj)
            {
                continue;
            }

            var number = obj["number"]?.GetValue<int>();
            if (number == item.Number)
            {
                entry = obj;
                break;
            }
        }

        if (entry == null)
        {
            // A missing item is appended at the end of the array.
            entry = new JsonObject
            {
                ["number"] = (int)item.Number
            };
            items.Add(entry);
        }

        // The English name is always overwritten; the Vietnamese name is removed when blank.
        var name = entry["name"]?.AsObject() ?? new JsonObject();
        entry["name"] = name;
        name["en"] = item.NameEn;
        if (!string.IsNullOrWhiteSpace(item.NameVi))
        {
            name["vi"] = item.NameVi;
        }
        else
        {
            name.Remove("vi");
        }

        entry["width"] = item.Width;
        entry["height"] = item.Height;
        entry["level"] = item.DropLevel;
        entry["maximumItemLevel"] = item.MaximumItemLevel;
        entry["durability"] = item.Durability;
        // A zero or negative price leaves any existing buyPrice untouched.
        if (item.BuyPrice > 0)
        {
            entry["buyPrice"] = item.BuyPrice;
        }

        // A zero or negative requirement removes its key, and an empty requirements object is
        // dropped. AgilityRequirement is written as "dexterity".
        var requirements = entry["requirements"]?.AsObject() ?? new JsonObject();
        SetPositiveValue(requirements, "level", item.LevelRequirement);
        SetPositiveValue(requirements, "strength", item.StrengthRequirement);
        SetPositiveValue(requirements, "dexterity", item.AgilityRequirement);
        SetPositiveValue(requirements, "vitality", item.VitalityRequirement);
        SetPositiveValue(requirements, "energy", item.EnergyRequirement);
        SetPositiveValue(requirements, "leadership", item.LeadershipRequirement);
        if (requirements.Count > 0)
        {
            entry["requirements"] = requirements;
        }
        else
        {
            entry.Remove("requirements");
        }

        // The tooltip is rebuilt from scratch with trimmed text, so stale languages disappear; if
        // both texts are blank, the tooltip is removed.
        if (!string.IsNullOrWhiteSpace(item.TooltipTextEn) || !string.IsNullOrWhiteSpace(item.TooltipTextVi))
        {
            var tooltip = new JsonObject();
            if (!string.IsNullOrWhiteSpace(item.TooltipTextEn))
            {
                tooltip["en"] = item.TooltipTextEn.Trim();
            }

            if (!string.IsNullOrWhiteSpace(item.TooltipTextVi))
            {
                tooltip["vi"] = item.TooltipTextVi.Trim();
            }

            entry["tooltip"] = tooltip;
        }
        else
        {
            entry.Remove("tooltip");
        }
    }

    /// <summary>
    /// Returns true when an entry was cloned or its glow was set. An existing entry only gets its
    /// glow changed. A missing entry is created only when both model source fields are set and the
    /// source group's model file holds that number.
    /// </summary>
    private static bool UpsertModel(
        string dataRoot,
        IDictionary<int, JsonObject> modelCache,
        JsonObject modelRoot,
        ItemClientMetadata item,
        string glowColor)
    {
        var models = modelRoot["models"]?.AsArray() ?? new JsonArray();
        modelRoot["models"] = models;

        JsonObject? target = null;
        foreach (var node in models)
        {
            if (node is not JsonObject obj)
            {
                continue;
            }

            var number = obj["number"]?.GetValue<int>();
            if (number == item.Number)
            {
                target = obj;
                break;
            }
        }

        var targetCreated = false;
        if (target == null &&
            item.ModelSourceGroup is { } sourceGroup &&
            item.ModelSourceNumber is { } sourceNumber)
        {
            var sourceRoot = GetOrLoadModel(dataRoot, modelCache, sourceGroup);
            var sourceModels = sourceRoot?["models"]?.AsArray();
            var sourceTarget = sourceModels?
                .OfType<JsonObject>()
                .FirstOrDefault(node => MatchesNumber(node, sourceNumber));
            if (sourceTarget != null)
            {
                // The deep copy keeps the glow edit from altering the source entry, which is a
                // cached object that may be emitted itself if its group is also patched.
                target = sourceTarget.DeepClone().AsObject();
                target["number"] = (int)item.Number;
                models.Add(target);
                targetCreated = true;
            }
        }

        // A blank glow leaves the glow as it is, but still reports a clone so the new entry gets
        // written.
        if (target == null || string.IsNullOrWhiteSpace(glowColor))
        {
            return targetCreated;
        }

        // Only "color" inside glow is replaced; other glow properties are kept.
        var glow = target["glow"]?.AsObject() ?? new JsonObject();
        target["glow"] = glow;
        glow["color"] = glowColor;
        return true;
    }

    /// <summary>
    /// Returns null for an out-of-range group, a missing file or a literal null document. Null
    /// results are not cached, so those cases are checked again on each call.
    /// </summary>
    private static JsonObject? GetOrLoadModel(
        string dataRoot,
        IDictionary<int, JsonObject> modelCache,
        int group)
    {
        if (group < 0 || group >= GroupFileNames.Count)
        {
            return null;
        }

        if (modelCache.TryGetValue(group, out var cached))
        {
            return cached;
        }

        var modelPath = Path.Combine(dataRoot, "Items", "Models", GroupFileNames[group] + ".json");
        if (!File.Exists(modelPath))
        {
            return null;
        }

        var root = JsonNode.Parse(File.ReadAllText(modelPath))?.AsObject();
        if (root != null)
        {
            modelCache[group] = root;
        }

        return root;
    }

    /// <summary>
    /// An entry without "number" never matches; a "number" that cannot be read as an int throws.
    /// </summary>
    private static bool MatchesNumber(JsonObject node, int number)
    {
        var current = node["number"];
        return current != null && current.GetValue<int>() == number;
    }

    /// <summary>
    /// A zero or negative value removes the key instead of writing it.
    /// </summary>
    private static void SetPositiveValue(JsonObject requirements, string propertyName, int value)
    {
        if (value > 0)
        {
            requirements[propertyName] = value;
        }
        else
        {
            requirements.Remove(propertyName);
        }
    }
}

/// <summary>
/// Holds one item's override data. When unset, the defaults give a 1x1 item with maximum level 15
/// and durability 20.
/// </summary>
public sealed class ItemClientMetadata
{
    public byte Group { get; set; }
    public short Number { get; set; }
    public string NameEn { get; set; } = string.Empty;
    public string NameVi { get; set; } = string.Empty;
    public byte Width { get; set; } = 1;
    public byte Height { get; set; } = 1;
    public byte DropLevel { get; set; }
    public byte MaximumItemLevel { get; set; } = 15;
    public byte Durability { get; set; } = 20;
    public int BuyPrice { get; set; }
    public bool DropsFromMonsters { get; set; }
    public int LevelRequirement { get; set; }
    public int StrengthRequirement { get; set; }
    public int AgilityRequirement { get; set; }
    public int VitalityRequirement { get; set; }
    public int EnergyRequirement { get; set; }
    public int LeadershipRequirement { get; set; }
    public string GlowColor { get; set; } = string.Empty;
    public string TooltipTextEn { get; set; } = string.Empty;
    public string TooltipTextVi { get; set; } = string.Empty;
    /// <summary>
    /// Both this and ModelSourceNumber must be set for UpsertModel to clone a model entry from
    /// another group.
    /// </summary>
    public int? ModelSourceGroup { get; set; }
    public int? ModelSourceNumber { get; set; }
    public DateTime UpdatedAtUtc { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// Example: group 2 and number 15 give "2:15".
    /// </summary>
    public string Key => FormatKey(Group, Number);

    public static string FormatKey(byte group, short number)
    {
        return $"{group}:{number}";
    }
}

/*
 * Reads a legacy game server's configuration folder and turns its INI, CFG, XML, text and .dat
 * files into import records: a detected server version, rates, drop rules, shops, event schedules,
 * chaos mix rates, monster spawns and monster stats, plus items decoded from a binary storage
 * blob. Each folder parser returns an empty result when the root does not exist and finds its
 * inputs through EnumerateDatasetFiles, which searches every subfolder except those named Tools
 * and sorts the paths, so "first file wins" and "last file overwrites" behave the same on every
 * run. Most XML loading sits inside catch-all blocks, so a malformed file is skipped and parsing
 * continues with the next one. Shared helpers hold the parsing rules: ReadKeyValueFile for
 * key=value files, ReadInt and TryAttr for attributes parsed with the invariant culture,
 * TryParseInt for text tokens, and comment stripping for the text formats. The public methods
 * share no state and can be called in any order.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace RENVOLOR.GameLogic.ServerImporter;

public static class LegacyFileParsers
{
    /// <summary>
    /// Matches file names that begin with "Monster_(N)", ignoring case. Group 1 captures N, which
    /// becomes the monster number of every rule read from that item bag.
    /// </summary>
    private static readonly Regex ItemBagNameRegex = new("^Monster_\\((\\d+)\\)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    /// <summary>
    /// Matches names such as "Event_BloodCastle(3)_Reward" or "Event_ChaosCastle(3)_Reward". Group
    /// 1 is the event family and group 2 is the number stored as the reward's ticket index.
    /// </summary>
    private static readonly Regex EventRewardRegex = new("^Event_(BloodCastle|ChaosCastle)\\((\\d+)\\)_Reward", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    /// <summary>
    /// Matches names that begin with "Item_(a,b,c)". The three numbers become the BoxItem tuple
    /// (BagType, BagIndex, EventType) on each rule from that bag.
    /// </summary>
    private static readonly Regex ItemCoordinateRegex = new("^Item_\\((\\d+),(\\d+),(\\d+)\\)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    /// <summary>
    /// Returns a version guess together with readable evidence lines. Season 9 markers are checked
    /// first, then a MaxMasterLevel above 200, then the presence of any standard configuration
    /// file.
    /// </summary>
    public static (LegacyServerVersion version, List<string> evidence) DetectVersion(string rootFolder)
    {
        var evidence = new List<string>();
        // A blank, null or missing root yields Unknown with an empty evidence list, and no disk
        // access takes place.
        if (string.IsNullOrWhiteSpace(rootFolder) || !Directory.Exists(rootFolder)) return (LegacyServerVersion.Unknown, evidence);

        // These searches use Directory directly rather than EnumerateDatasetFiles, so matches
        // inside Tools folders also count. MuunInfo is not part of this flag.
        bool season9 = Directory.GetDirectories(rootFolder, "*BattleCore*", SearchOption.AllDirectories).Length > 0
            || Directory.GetFiles(rootFolder, "*PentagramOption*.xml", SearchOption.AllDirectories).Length > 0
            || Directory.GetFiles(rootFolder, "*ArcaBattle*.xml", SearchOption.AllDirectories).Length > 0
            || Directory.GetFiles(rootFolder, "*TormentedSquare*.xml", SearchOption.AllDirectories).Length > 0;

        // The same searches run a second time to build the evidence messages. A MuunInfo file adds
        // evidence here, but that alone does not select Season 9.
        if (Directory.GetDirectories(rootFolder, "*BattleCore*", SearchOption.AllDirectories).Length > 0) evidence.Add("BattleCore server files detected (Season 9+ feature).");
        if (Directory.GetFiles(rootFolder, "*MuunInfo*.xml", SearchOption.AllDirectories).Length > 0) evidence.Add("Companion (Muun) configuration XML detected (Season 9+ feature).");
        if (Directory.GetFiles(rootFolder, "*PentagramOption*.xml", SearchOption.AllDirectories).Length > 0) evidence.Add("Elemental Pentagram XML detected (Season 9+ feature).");
        if (Directory.GetFiles(rootFolder, "*ArcaBattle*.xml", SearchOption.AllDirectories).Length > 0 || Directory.GetFiles(rootFolder, "*TormentedSquare*.xml", SearchOption.AllDirectories).Length > 0)
            evidence.Add("Arca / Tormented Square event XML detected (Season 9+ feature).");

        // Both lists are materialized before the loop. Every Common.ini or CommonServer.cfg with a
        // parsable MaxMasterLevel above 200 adds one evidence line.
        foreach (var iniFile in EnumerateDatasetFiles(rootFolder, "*Common.ini").Concat(EnumerateDatasetFiles(rootFolder, "CommonServer.cfg")).ToList())
        {
            var values = ReadKeyValueFile(iniFile);
            if (!values.TryGetValue("MaxMasterLevel", out var master)) continue;
            if (int.TryParse(master, NumberStyles.Integer, CultureInfo.InvariantCulture, out var maxMaster) && maxMaster > 200)
                evidence.Add($"MaxMasterLevel={maxMaster} (>200 indicates Season 8/9+ progression).");
        }

        // The ">200" substring appears only in the MaxMasterLevel messages. For example,
        // MaxMasterLevel=400 gives Season9 even when none of the XML or BattleCore markers exist.
        if (season9 || evidence.Any(e => e.Contains(">200", StringComparison.Ordinal)))
            return (LegacyServerVersion.Season9, evidence);

        // Any one of these standard files is enough for Season6. These searches do skip Tools
        // folders, unlike the Season 9 checks above.
        if (EnumerateDatasetFiles(rootFolder, "*Common.ini").Any()
            || EnumerateDatasetFiles(rootFolder, "CommonServer.cfg").Any()
            || EnumerateDatasetFiles(rootFolder, "*ShopList*.xml").Any()
            || EnumerateDatasetFiles(rootFolder, "*MonsterSetBase*.txt").Any()
            || EnumerateDatasetFiles(rootFolder, "*MonsterSpawn*.xml").Any())
        {
            evidence.Add("Standard Season 6 INI/XML/spawn configuration files detected.");
            return (LegacyServerVersion.Season6, evidence);
        }

        // Unknown can still carry evidence. A folder holding only a MuunInfo XML returns Unknown
        // together with the companion message.
        return (LegacyServerVersion.Unknown, evidence);
    }

    /// <summary>
    /// Fills one LegacyParsedRates from several sources. Fields with no source in the folder keep
    /// whatever value the new object starts with.
    /// </summary>
    public static LegacyParsedRates ParseRates(string rootFolder)
    {
        var parsed = new LegacyParsedRates();
        if (!Directory.Exists(rootFolder)) return parsed;

        // Every ExpSystem XML is read in path order, so a later file's StaticExp rates overwrite
        // an earlier one's.
        foreach (var expFile in EnumerateDatasetFiles(rootFolder, "*ExpSystem*.xml"))
        {
            try
            {
                var doc = XDocument.Load(expFile);
                var staticExp = doc.Descendants().FirstOrDefault(e => e.Name.LocalName.Equals("StaticExp", StringComparison.OrdinalIgnoreCase));
                if (staticExp is not null)
                {
                    // Rates are floored at 0.1, so Normal="0" is stored as 0.1. A missing or
                    // unparsable attribute leaves the field unchanged.
                    if (TryAttr(staticExp, "Normal", out float normalRate)) parsed.ExperienceRate = MathF.Max(0.1f, normalRate);
                    if (TryAttr(staticExp, "Master", out float masterRate)) parsed.MasterExperienceRate = MathF.Max(0.1f, masterRate);
                }
            }
            catch { }
        }

        // CommonServer.cfg files are visited before Common.ini files. Because most keys below
        // overwrite the field, a value in a Common.ini wins over the same key in a
        // CommonServer.cfg.
        foreach (var iniFile in EnumerateDatasetFiles(rootFolder, "CommonServer.cfg")
            .Concat(EnumerateDatasetFiles(rootFolder, "*Common.ini")))
        {
            var values = ReadKeyValueFile(iniFile);
            // AddExperience is used only while ExperienceRate is still null. An ExpSystem
            // StaticExp Normal rate therefore wins, and among key files only the first one that
            // supplies it counts.
            if (parsed.ExperienceRate is null && values.TryGetValue("AddExperience", out var exp) && float.TryParse(exp, NumberStyles.Float, CultureInfo.InvariantCulture, out var legacyExp))
                parsed.ExperienceRate = MathF.Max(0.1f, legacyExp);
            // The drop percent is clamped to 0..100, so ItemDropPer=150 is stored as 100.
            if (values.TryGetValue("ItemDropPer", out var drop) && int.TryParse(drop, NumberStyles.Integer, CultureInfo.InvariantCulture, out var itemDrop))
                parsed.ItemDropPercent = Math.Clamp(itemDrop, 0, 100);
            // This value is per ten thousand and clamped to 0..10000; for example,
            // ExcItemDropPer=25 means 0.25%.
            if (values.TryGetValue("ExcItemDropPer", out var excDrop) && int.TryParse(excDrop, NumberStyles.Integer, CultureInfo.InvariantCulture, out var excellentDrop))
                parsed.ExcellentItemDropPerTenThousand = Math.Clamp(excellentDrop, 0, 10000);
            // Both spellings are accepted and "ZenDropMultipler" is checked first. A negative
            // multiplier is stored as 0.
            if ((values.TryGetValue("ZenDropMultipler", out var zenMultiplier) || values.TryGetValue("ZenDropMultiplier", out zenMultiplier))
                && double.TryParse(zenMultiplier, NumberStyles.Float, CultureInfo.InvariantCulture, out var zen))
                parsed.ZenMultiplier = Math.Max(0, zen);
            // ReadPercent and ReadInt return null for a missing or unparsable key. The ?? then
            // keeps the value set by an earlier file or the default.
            parsed.SoulSuccessPercent = ReadPercent(values, "UseSoulRate") ?? parsed.SoulSuccessPercent;
            parsed.SoulWithLuckSuccessPercent = ReadPercent(values, "UseSoulWithLuckRate") ?? parsed.SoulWithLuckSuccessPercent;
            parsed.LifeSuccessPercent = ReadPercent(values, "UseLifeRate") ?? parsed.LifeSuccessPercent;
            parsed.ItemLuckDropPercent = ReadPercent(values, "ItemLuckDrop") ?? parsed.ItemLuckDropPercent;
            parsed.MaximumLevel = ReadInt(values, "MaxNormalLevel") ?? parsed.MaximumLevel;
            parsed.MaximumMasterLevel = ReadInt(values, "MaxMasterLevel") ?? parsed.MaximumMasterLevel;
            parsed.PkClearCost = ReadInt(values, "PkClearCost") ?? parsed.PkClearCost;
            parsed.GuildCreateLevel = ReadInt(values, "GuildCreateLevel") ?? parsed.GuildCreateLevel;
            parsed.MaximumGuildMembers = ReadInt(values, "MaxGuildMember") ?? parsed.MaximumGuildMembers;
            // Party sizes 2 to 5 are read from keys such as NormalParty3ExpBonus and
            // SetParty3ExpBonus and stored under the party size. These values are not clamped.
            for (var size = 2; size <= 5; size++)
            {
                if (ReadInt(values, $"NormalParty{size}ExpBonus") is { } normalBonus) parsed.PartyExpBonusPercent[size] = normalBonus;
                if (ReadInt(values, $"SetParty{size}ExpBonus") is { } setBonus) parsed.SetPartyExpBonusPercent[size] = setBonus;
            }
        }

        // The ZenDrop and MapAttribute XMLs are parsed after the key files, into the same object.
        ParseZenDropConfiguration(rootFolder, parsed);
        ParseMapAttributes(rootFolder, parsed);
        return parsed;
    }

    /// <summary>
    /// Gathers drop rules from the DropManager, SetItemDropManager, ItemBags and AppointItemDrop
    /// files and returns them in that order in one list.
    /// </summary>
    public static List<LegacyDropRule> ParseDropLists(string rootFolder)
    {
        var rules = new List<LegacyDropRule>();
        if (!Directory.Exists(rootFolder)) return rules;

        foreach (var file in EnumerateDatasetFiles(rootFolder, "*DropManager*.xml"))
        {
            try
            {
                foreach (var rule in XDocument.Load(file).Descendants().Where(e => e.Name.LocalName.Equals("Monster", StringComparison.OrdinalIgnoreCase)))
                {
                    // Missing Index and MapNumber attributes become -1, and the monster level
                    // range defaults to 0..255.
                    int ruleMonster = ReadInt(rule, "Index", -1);
                    int ruleMinLevel = ReadInt(rule, "MonsterMinLevel", 0);
                    int ruleMaxLevel = ReadInt(rule, "MonsterMaxLevel", 255);
                    int ruleMap = ReadInt(rule, "MapNumber", -1);
                    // ItemRate is the group's chance out of 10000, and 10000 is used when it is
                    // missing.
                    int groupRate = ReadInt(rule, "ItemRate", 10000);
                    var dropItems = rule.Elements().Where(e => e.Name.LocalName.Equals("Item", StringComparison.OrdinalIgnoreCase)).ToList();
                    // Each item weighs its DropRate, floored at 1. The outer Math.Max keeps the
                    // divisor at 1 or more when the Monster element has no Item children.
                    double totalWeight = Math.Max(1d, dropItems.Sum(e => Math.Max(1, ReadInt(e, "DropRate", 1))));
                    foreach (var dropItem in dropItems)
                    {
                        int itemWeight = Math.Max(1, ReadInt(dropItem, "DropRate", 1));
                        // Example: with ItemRate 5000 and two items of DropRate 1 and 3,
                        // totalWeight is 4, so the second item gets 0.5 × 0.75 = 0.375. The floor
                        // is 0.0001.
                        double chance = Math.Clamp((groupRate / 10000d) * (itemWeight / totalWeight), 0.0001d, 1d);
                        // Items with a Cat outside 0..15 or a negative Index produce no rule.
                        if (TryCreateDropRuleFromAttributes(dropItem, ruleMonster, ruleMinLevel, ruleMaxLevel, ruleMap, chance, false, out var parsedRule))
                            rules.Add(parsedRule);
                    }
                }
            }
            catch { }
        }

        // Drops from the other sources are appended after the DropManager rules, in this order.
        ParseSetItemDrops(rootFolder, rules);
        ParseItemBagDrops(rootFolder, rules);
        ParseAppointItemDrops(rootFolder, rules);
        return rules;
    }

    /// <summary>
    /// Builds one shop per NPC/file pair listed in any ShopList XML. The items come from the
    /// referenced XML or text shop file.
    /// </summary>
    public static List<LegacyShopDefinition> ParseShops(string rootFolder)
    {
        var shops = new List<LegacyShopDefinition>();
        if (!Directory.Exists(rootFolder)) return shops;

        // The key is "npc:fileName" and compared without case. If the same NPC and file appear
        // again, even on another map, the entry is skipped and the first map is kept.
        var processedShops = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var listFile in EnumerateDatasetFiles(rootFolder, "*ShopList*.xml"))
        {
            var listDirectory = Path.GetDirectoryName(listFile)!;
            try
            {
                foreach (var assignment in XDocument.Load(listFile).Descendants().Where(e => e.Name.LocalName.Equals("Shop", StringComparison.OrdinalIgnoreCase)))
                {
                    int npc = ReadInt(assignment, "NPCIndex", -1);
                    int map = ReadInt(assignment, "MapNumber", 0);
                    string? fileName = assignment.Attribute("FileName")?.Value?.Trim();
                    // Entries are skipped when NPCIndex is missing or negative, FileName is blank,
                    // or GMShop is non-zero.
                    if (npc < 0 || string.IsNullOrWhiteSpace(fileName) || ReadInt(assignment, "GMShop", 0) != 0) continue;
                    var dedupeKey = $"{npc}:{fileName}";
                    if (!processedShops.Add(dedupeKey)) continue;
                    // A shop file that cannot be found anywhere drops only that one assignment.
                    var shopFile = ResolveShopFile(rootFolder, listDirectory, fileName);
                    if (shopFile is null) continue;
                    // The extension picks the parser. An exception while reading a text shop file
                    // ends the catch for the whole list file, so any later assignments in that
                    // list are lost.
                    var items = shopFile.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)
                        ? ParseXmlShopItems(shopFile) : ParseTextShopItems(shopFile);
                    shops.Add(new LegacyShopDefinition { NpcNumber = npc, MapNumber = map, Items = items });
                }
            }
            catch { }
        }

        return shops;
    }

    /// <summary>
    /// Returns bonus windows from BonusEvent XMLs, then the Blood Castle, Devil Square and Chaos
    /// Castle schedules, then invasions, then one entry for each Season 9 event whose file exists.
    /// </summary>
    public static List<LegacyEventScheduleEntry> ParseEventSchedules(string rootFolder)
    {
        var events = new List<LegacyEventScheduleEntry>();
        if (!Directory.Exists(rootFolder)) return events;

        foreach (var bonusFile in EnumerateDatasetFiles(rootFolder, "*BonusEvent*.xml"))
        {
            try
            {
                var document = XDocument.Load(bonusFile);
                // Enable="0" on the root skips the whole file. A missing Enable counts as enabled.
                if (document.Root is not null && ReadInt(document.Root, "Enable", 1) == 0) continue;
                // The index counts every Event element, disabled ones included, so ids follow
                // position. If the second Event is disabled, the third is still
                // "imported-bonus-3". The index restarts for each file.
                var index = 0;
                foreach (var entry in document.Descendants().Where(e => e.Name.LocalName.Equals("Event", StringComparison.OrdinalIgnoreCase)))
                {
                    index++;
                    if (ReadInt(entry, "Enable", 1) == 0) continue;
                    // The start defaults to 20:00. An EndHour of -1 or a missing EndHour means
                    // there is no end time.
                    int startHour = ReadInt(entry, "StartHour", 20);
                    int startMinute = ReadInt(entry, "StartMinute", 0);
                    int endHour = ReadInt(entry, "EndHour", -1);
                    int map = ReadInt(entry, "MapNumber", -1);
                    // ExpMultiplier is preferred over ExpBonus and turned into a percent: 1.5
                    // becomes 50, and anything below 1.0 becomes 0. Otherwise ExpBonus is used,
                    // with 20 as the default.
                    int expBonus = TryAttr(entry, "ExpMultiplier", out var expMultiplier)
                        ? Math.Max(0, (int)Math.Round((expMultiplier - 1f) * 100f)) : ReadInt(entry, "ExpBonus", 20);
                    // ItemDropBonus is used when that attribute is present. Otherwise DropBonus is
                    // used, with 15 as the default.
                    int dropBonus = entry.Attribute("ItemDropBonus") is null ? ReadInt(entry, "DropBonus", 15) : ReadInt(entry, "ItemDropBonus", 15);
                    // The window text reuses the start minute for the end, so StartHour 20,
                    // StartMinute 30, EndHour 22 shows "20:30-22:30".
                    var summary = endHour >= 0 ? $"Window {startHour:D2}:{startMinute:D2}-{endHour:D2}:{startMinute:D2}" : string.Empty;
                    // Only whole hours count, wrapped past midnight. Start 22 and end 2 give -1200
                    // % 1440 = -1200, then +1440 = 240 minutes. Equal hours give 0, which is
                    // stored as 1440. With no end, the duration is 60.
                    int duration = endHour >= 0 ? ((endHour - startHour) * 60 % 1440 + 1440) % 1440 : 60;
                    events.Add(new LegacyEventScheduleEntry
                    {
                        EventId = $"imported-bonus-{index}",
                        Name = entry.Attribute("Name")?.Value?.Trim() is { Length: > 0 } name ? name : $"Bonus Event {index}",
                        IsSeason9Only = false,
                        MapNumber = map < 0 ? null : (short)map,
                        ScheduleTimes = $"{startHour:D2}:{startMinute:D2}",
                        ExpBonusPercent = expBonus,
                        DropBonusPercent = dropBonus,
                        RewardSummary = summary,
                        IsBonusWindow = true,
                        DurationMinutes = duration == 0 ? 1440 : duration,
                        DayOfWeek = ReadInt(entry, "DayOfWeek", -1),
                    });
                }
            }
            catch { }
        }

        // The fixed lists of times are fallbacks, used only when neither an XML calendar nor the
        // .dat file gives any valid time.
        AddDatasetSchedule(rootFolder, events, "*BloodCastle*.xml", "*BloodCastle*.ini", "imported-blood-castle", "Blood Castle", "00:30, 02:30, 04:30, 06:30, 08:30, 10:30, 12:30, 14:30, 16:30, 18:30, 20:30, 22:30", "Jewel of Chaos / Jewel of Bless");
        AddDatasetSchedule(rootFolder, events, "*DevilSquare*.xml", "*DevilSquare*.ini", "imported-devil-square", "Devil Square", "01:00, 05:00, 09:00, 13:00, 17:00, 21:00", "Bonus EXP & Zen ranking");
        // Excluding "Survival" keeps ChaosCastle_Survival files out of the regular Chaos Castle
        // entry; the Season 9 loop below reports them separately.
        AddDatasetSchedule(rootFolder, events, "*ChaosCastle*.xml", "*ChaosCastle*.ini", "imported-chaos-castle", "Chaos Castle", "01:30, 05:30, 09:30, 13:30, 17:30, 21:30", "Jewels / Ancient chance", excludePattern: "Survival");
        // Invasion entries come after the three castle and square events and before the Season 9
        // events.
        ParseInvasionSchedules(rootFolder, events);

        // Each pattern adds at most one entry. Its times come from the first matching file in path
        // order, or "20:00" when that file yields none.
        foreach (var season9 in new[] {
            ("*ArcaBattle*.xml", "Arca Battle"),
            ("*AcheronGuardian*.xml", "Acheron Guardian"),
            ("*ChaosCastle_Survival*.xml", "Chaos Castle Survival"),
            ("*TormentedSquare*.xml", "Tormented Square"),
            ("*IllusionTemple_Renewal*.xml", "Illusion Temple Renewal"),
        })
        {
            // Event ids are built from the display name. "Chaos Castle Survival" becomes
            // "s9-chaos-castle-survival".
            var files = EnumerateDatasetFiles(rootFolder, season9.Item1).ToList();
            if (files.Count == 0) continue;
            events.Add(new LegacyEventScheduleEntry
            {
                EventId = "s9-" + season9.Item2.ToLowerInvariant().Replace(' ', '-'),
                Name = season9.Item2,
                IsSeason9Only = true,
                ScheduleTimes = ReadFirstSchedule(files[0]) ?? "20:00",
                RewardSummary = "Season 9 exclusive event",
            });
        }

        return events;
    }

    /// <summary>
    /// Each ChaosBox INI adds entries of two kinds: maximum rates for the four named crafts, and
    /// success rates for upgrades from +10 to +15. Entries are not deduplicated across files.
    /// </summary>
    public static List<LegacyChaosRateEntry> ParseChaosMixRates(string rootFolder)
    {
        var rates = new List<LegacyChaosRateEntry>();
        if (!Directory.Exists(rootFolder)) return rates;

        foreach (var file in EnumerateDatasetFiles(rootFolder, "*ChaosBox*.ini"))
        {
            var values = ReadKeyValueFile(file);
            // The luck bonus is clamped to 0..100 and defaults to 25 when the key is missing or
            // unparsable. Only the +10..+15 entries carry it.
            int luckBonus = values.TryGetValue("MixAddLuckRate_Normal", out var luck) && int.TryParse(luck, NumberStyles.Integer, CultureInfo.InvariantCulture, out var rawLuck)
                ? Math.Clamp(rawLuck, 0, 100) : 25;
            // Each key is paired with the level text stored as that entry's CraftNamePattern.
            var plusFifteen = new[] { ("Mix10Rate_Normal", "+10"), ("Mix11Rate_Normal", "+11"), ("Mix12Rate_Normal", "+12"), ("Mix13Rate_Normal", "+13"), ("Mix14Rate_Normal", "+14"), ("Mix15Rate_Normal", "+15") };
            foreach (var (key, maxCraftingOfItem) in new[] {
                ("Wing2MixMaxRate", (byte)7),
                ("CapeOfLordMixMaxRate", (byte)24),
                ("FeatherOfCondorMaxRate", (byte)38),
                ("Wing3MixMaxRate", (byte)39),
            })
            {
                // ReadPercent clamps to 0..100. These entries use the key itself as their pattern
                // and carry the paired byte as MaximumOfCrafting.
                if (ReadPercent(values, key) is { } maximumRate)
                    rates.Add(new LegacyChaosRateEntry { Key = key, CraftNamePattern = key, SuccessPercent = maximumRate, MaximumOfCrafting = maxCraftingOfItem });
            }
            foreach (var (key, pattern) in plusFifteen)
            {
                // Upgrade rates are clamped to 1..100, so a configured 0 becomes 1%.
                if (values.TryGetValue(key, out var value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var percent))
                    rates.Add(new LegacyChaosRateEntry { Key = key, CraftNamePattern = pattern, SuccessPercent = Math.Clamp(percent, 1, 100), LuckBonusPercent = luckBonus });
            }
        }

        return rates;
    }

    /// <summary>
    /// Reads MonsterSetBase text files section by section and then appends the spawns from
    /// MonsterSpawn XMLs.
    /// </summary>
    public static List<LegacySpawnEntry> ParseMonsterSpawns(string rootFolder)
    {
        var spawns = new List<LegacySpawnEntry>();
        if (!Directory.Exists(rootFolder)) return spawns;

        // The pattern has no leading wildcard, so only file names that start with MonsterSetBase
        // match.
        var files = EnumerateDatasetFiles(rootFolder, "MonsterSetBase*.txt").ToList();
        // Castle siege variants (names ending in _CS) are dropped only when a regular file also
        // exists. A folder that has only _CS files still uses them.
        if (files.Any((string path) => !IsCastleSiegeSpawnFile(path)))
            files.RemoveAll(IsCastleSiegeSpawnFile);
        foreach (var file in files)
        {
            // Lines are ignored until a section number sets the group, and "end" resets it.
            int group = -1;
            foreach (var rawLine in File.ReadLines(file))
            {
                var line = StripInlineComment(rawLine).Trim();
                if (line.Length == 0) continue;
                if (line.Equals("end", StringComparison.OrdinalIgnoreCase)) { group = -1; continue; }
                var tokens = line.Split([' ', '\t'], StringSplitOptions.RemoveEmptyEntries);
                // A line holding a single integer opens a spawn group. Every following data line
                // takes that group until "end".
                if (tokens.Length == 1 && int.TryParse(tokens[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsedGroup))
                {
                    group = parsedGroup;
                    continue;
                }
                // A data line needs at least six tokens. Monster, map, x and y are taken from
                // tokens 0, 1, 3 and 4; token 2 is not read.
                if (group < 0 || tokens.Length < 6 || !TryParseInt(tokens[0], out var monster) || !TryParseInt(tokens[1], out var map)
                    || !TryParseInt(tokens[3], out var x1) || !TryParseInt(tokens[4], out var y1))
                    continue;
                // Groups 1 and 3 with nine or more tokens describe an area. Tokens 5 to 8 are x2,
                // y2, direction and count. Corners are ordered and clamped, so x1=150, x2=120
                // gives X1 120 and X2 150. The count is floored at 1.
                if ((group == 1 || group == 3) && tokens.Length >= 9 && TryParseInt(tokens[5], out var x2)
                    && TryParseInt(tokens[6], out var y2) && TryParseInt(tokens[7], out var direction)
                    && TryParseInt(tokens[8], out var quantity))
                {
                    spawns.Add(new LegacySpawnEntry
                    {
                        SpawnGroup = group,
                        MonsterNumber = monster,
                        MapNumber = map,
                        X1 = (byte)Math.Clamp(Math.Min(x1, x2), 0, 255),
                        Y1 = (byte)Math.Clamp(Math.Min(y1, y2), 0, 255),
                        X2 = (byte)Math.Clamp(Math.Max(x1, x2), 0, 255),
                        Y2 = (byte)Math.Clamp(Math.Max(y1, y2), 0, 255),
                        Direction = direction,
                        Quantity = Math.Max(1, quantity),
                    });
                }
                else
                {
                    // Every other line is a single spot with quantity 1, and token 5 is the
                    // direction. A group 1 or 3 line with fewer than nine tokens also lands here.
                    // If the direction does not parse, it is 0.
                    TryParseInt(tokens[5], out direction);
                    spawns.Add(new LegacySpawnEntry
                    {
                        SpawnGroup = group, MonsterNumber = monster, MapNumber = map,
                        X1 = (byte)Math.Clamp(x1, 0, 255), Y1 = (byte)Math.Clamp(y1, 0, 255),
                        X2 = (byte)Math.Clamp(x1, 0, 255), Y2 = (byte)Math.Clamp(y1, 0, 255),
                        Direction = direction, Quantity = 1,
                    });
                }
            }
        }

        // XML spawns are appended after every text spawn.
        ParseXmlSpawns(rootFolder, spawns);
        return spawns;
    }

    /// <summary>
    /// Picks 32-byte slots only for blobs of at least 7000 bytes whose length is a multiple of 32.
    /// For example, 7680 bytes gives 32 and 3840 bytes gives 16.
    /// </summary>
    public static int ItemSlotSizeOf(byte[]? blob) =>
        blob is not null && blob.Length >= 7000 && (blob.Length % 32) == 0 ? 32 : 16;

    /// <summary>
    /// Reads bytes at offsets 0 to 9 of each slot, so slotSize must be at least 10. A smaller size
    /// can read past the end of the last slot.
    /// </summary>
    public static List<LegacyDecodedItem> ParseLegacyBinaryStorage(byte[]? blob, int slotSize = 16)
    {
        var decodedItems = new List<LegacyDecodedItem>();
        // A null blob, or one shorter than a single slot, gives an empty list.
        if (blob is null || blob.Length < slotSize) return decodedItems;
        // Bytes after the last whole slot are ignored, and at most 250 slots are read.
        int slotCount = Math.Min(250, blob.Length / slotSize);
        for (int slot = 0; slot < slotCount; slot++)
        {
            var offset = slot * slotSize;
            // Both empty-slot markers are skipped. Slot keeps the real index, so gaps stay visible
            // in the output.
            if (blob[offset] == 0xFF && blob[offset + 7] == 0xFF && blob[offset + 9] == 0xFF) continue;
            if (blob[offset] == 0xFF && blob[offset + 1] == 0xFF) continue;
            byte b1, b2, b7, b8, b9;
            b1 = blob[offset + 1]; b2 = blob[offset + 2]; b7 = blob[offset + 7]; b8 = blob[offset + 8]; b9 = blob[offset + 9];
            // The item number takes byte 0 as its low eight bits and bit 7 of byte 7 as a ninth
            // bit. Byte 0 = 0x05 with byte 7 = 0x80 gives 261.
            var number = (short)(blob[offset] | ((b7 & 0x80) != 0 ? 0x100 : 0));
            // Bits 3 to 6 of byte 1 give a level from 0 to 15.
            var decodedLegacy = (byte)(b1 >> 3 & 0x0F);
            // Byte 1 also holds skill (bit 7), luck (bit 2) and the low two option bits, and byte
            // 7 bit 6 adds a third option bit. For b1 = 0x86 and b7 = 0x40: skill and luck are
            // set, and OptionLevel is 2 | 4 = 6. Excellent flags are b7's low six bits, and the
            // group is b9's high nibble.
            decodedItems.Add(new LegacyDecodedItem
            {
                Slot = (byte)slot, Group = (byte)(b9 >> 4 & 0x0F), Number = number,
                Level = (byte)(decodedLegacy <= 0x0F ? decodedLegacy : decodedLegacy - 0x10), Durability = b2,
                HasSkill = (b1 & 0x80) != 0, HasLuck = (b1 & 0x04) != 0, OptionLevel = (byte)((b1 & 0x03) | ((b7 & 0x40) != 0 ? 0x04 : 0)),
                ExcellentFlags = (byte)(b7 & 0x3F), AncientFlags = b8,
            });
        }
        return decodedItems;
    }

    // SetItemDropManager rules: ancient (set) item drops, weighted by DropRate within a rule.
    private static void ParseSetItemDrops(string rootFolder, List<LegacyDropRule> rules)
    {
        // A later file's rules are added after an earlier file's. DropUseRate is read from each
        // file's root on its own.
        foreach (var file in EnumerateDatasetFiles(rootFolder, "*SetItemDropManager*.xml"))
        {
            try
            {
                var document = XDocument.Load(file);
                if (document.Root is null) continue;
                // DropUseRate is out of 1,000,000, defaults to 10000 and is floored at 1.
                int useRate = Math.Max(1, ReadInt(document.Root, "DropUseRate", 10000));
                foreach (var rule in document.Descendants().Where(e => e.Name.LocalName.Equals("Rule", StringComparison.OrdinalIgnoreCase)))
                {
                    int ruleMonster = ReadInt(rule, "MonsterIndex", -1);
                    int ruleMinLevel = ReadInt(rule, "MonsterMinLevel", 0);
                    int ruleMaxLevel = ReadInt(rule, "MonsterMaxLevel", 255);
                    int ruleMap = ReadInt(rule, "MapNumber", -1);
                    var dropItems = rule.Elements().Where(e => e.Name.LocalName.Equals("ItemDrop", StringComparison.OrdinalIgnoreCase)).ToList();
                    // Item weights are floored at 1, and the total is kept at 1 or more for rules
                    // with no ItemDrop children.
                    double totalWeight = Math.Max(1d, dropItems.Sum(e => Math.Max(1, ReadInt(e, "DropRate", 1))));
                    foreach (var dropItem in dropItems)
                    {
                        int itemWeight = Math.Max(1, ReadInt(dropItem, "DropRate", 1));
                        // Example: with DropUseRate 10000 and two items of DropRate 1, each gets
                        // 0.01 × 0.5 = 0.005. The floor is 0.000001, which still survives the
                        // six-decimal rounding applied later.
                        double chance = Math.Clamp((useRate / 1000000d) * (itemWeight / totalWeight), 0.000001d, 1d);
                        // Passing true marks every set-item rule as ancient, whatever its SetItem
                        // attribute says.
                        if (TryCreateDropRuleFromAttributes(dropItem, ruleMonster, ruleMinLevel, ruleMaxLevel, ruleMap, chance, true, out var parsedRule))
                            rules.Add(parsedRule);
                    }
                }
            }
            catch { }
        }
    }

    // ItemBags drop groups (XML files inside an ItemBags folder): monster bags, box items and
    // event rewards, each Drop group holding Item candidates.
    private static void ParseItemBagDrops(string rootFolder, List<LegacyDropRule> rules)
    {
        // Every XML under the root is listed, and only those whose immediate parent folder is
        // named ItemBags are kept.
        foreach (var file in EnumerateDatasetFiles(rootFolder, "*.xml")
                     .Where((string path) => IsItemBagXmlPath(path)))
        {
            try
            {
                var root = XDocument.Load(file).Root;
                // Files whose root element is not ItemBag are skipped.
                if (root is null || !root.Name.LocalName.Equals("ItemBag", StringComparison.OrdinalIgnoreCase)) continue;
                var configNode = root.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("BagConfig", StringComparison.OrdinalIgnoreCase));
                // The bag rate is out of 10000 and clamped to 1..10000. When BagConfig is missing,
                // it is 10000.
                int groupRate = configNode is null ? 10000 : Math.Clamp(ReadInt(configNode, "ItemRate", 10000), 1, 10000);
                string fileName = Path.GetFileName(file);
                var bagNameMatch = ItemBagNameRegex.Match(fileName);
                // A "Monster_(N)" name gives monster N. Any other name gives -1 and keeps the file
                // name as the reward bag name instead.
                int bagNameIndex = bagNameMatch.Success ? int.Parse(bagNameMatch.Groups[1].Value, CultureInfo.InvariantCulture) : -1;
                string? bagFileName = bagNameMatch.Success ? null : fileName;
                var itemPattern = ItemCoordinateRegex.Match(fileName);
                (byte BagType, short BagIndex, byte EventType)? boxItem = itemPattern.Success
                    ? ((byte)int.Parse(itemPattern.Groups[1].Value, CultureInfo.InvariantCulture),
                        (short)int.Parse(itemPattern.Groups[2].Value, CultureInfo.InvariantCulture),
                        (byte)int.Parse(itemPattern.Groups[3].Value, CultureInfo.InvariantCulture))
                    : null;
                // The three name patterns are matched on their own, so one file name could fill
                // more than one of them.
                var rewardPattern = EventRewardRegex.Match(fileName);
                (string SourceFamily, byte TicketIndex)? eventReward = rewardPattern.Success
                    ? (rewardPattern.Groups[1].Value, (byte)int.Parse(rewardPattern.Groups[2].Value, CultureInfo.InvariantCulture))
                    : null;
                // Each DropAllow element applies its candidates to its MapNumber, or to -1 when
                // that attribute is missing.
                foreach (var dropMap in root.Descendants().Where(e => e.Name.LocalName.Equals("DropAllow", StringComparison.OrdinalIgnoreCase)))
                {
                    int mapNumber = ReadInt(dropMap, "MapNumber", -1);
                    var dropItems = dropMap.Elements().Where(e => e.Name.LocalName.Equals("Drop", StringComparison.OrdinalIgnoreCase)).ToList();
                    // The total is at least 10000, so Drop rates that add up to less than 10000
                    // leave the rest as no drop. Rates of 2000 and 3000 give 0.2 and 0.3, while
                    // rates of 6000 and 8000 are scaled by 14000.
                    double totalWeight = Math.Max(10000d, dropItems.Sum(e => Math.Max(1, ReadInt(e, "Rate", 10000))));
                    foreach (var dropItem in dropItems)
                    {
                        int itemWeight = Math.Max(1, ReadInt(dropItem, "Rate", 10000));
                        // Example: a bag rate of 10000 and a Drop rate of 2000 out of 10000 with
                        // four Item children gives each item 0.2 / 4 = 0.05.
                        var candidates = dropItem.Elements().Where(e => e.Name.LocalName.Equals("Item", StringComparison.OrdinalIgnoreCase)).ToList();
                        if (candidates.Count == 0) continue;
                        // Candidates share their Drop group's chance uniformly.
                        double chance = Math.Clamp((groupRate / 10000d) * (itemWeight / totalWeight) / candidates.Count, 0.0001d, 1d);
                        foreach (var itemNode in candidates)
                        {
                            // Bag items take any monster level from 0 to 255. Invalid Cat or Index
                            // values are skipped without affecting the other candidates.
                            if (!TryCreateDropRuleFromAttributes(itemNode, bagNameIndex, 0, 255, mapNumber, chance, false, out var parsedRule)) continue;
                            // GroupChance keeps the bag rate on its own, so 5000 becomes 0.5, next
                            // to the already combined Chance.
                            parsedRule.GroupChance = groupRate / 10000d;
                            parsedRule.RewardBagName = bagFileName;
                            parsedRule.SourceName = fileName;
                            parsedRule.BoxItem = boxItem;
                            parsedRule.EventReward = eventReward;
                            rules.Add(parsedRule);
                        }
                    }
                }
            }
            catch { }
        }
    }

    // AppointItemDrop XML: each Monster ID points to a DropGroup whose items drop with
    // DropRate out of the group's Denominator.
    private static void ParseAppointItemDrops(string rootFolder, List<LegacyDropRule> rules)
    {
        // Each Monster element refers to a DropGroup by ID, and each of that group's Items becomes
        // a rule for the monster on any map (-1).
        foreach (var file in EnumerateDatasetFiles(rootFolder, "*AppointItemDrop*.xml"))
        {
            try
            {
                // If two DropGroups share an ID, the first one is kept. Groups without an ID are
                // stored under -1.
                var document = XDocument.Load(file);
                // Drop groups are shared by every monster in the file.
                var groupsById = document.Descendants()
                    .Where(e => e.Name.LocalName.Equals("DropGroup", StringComparison.OrdinalIgnoreCase))
                    .GroupBy(e => ReadInt(e, "ID", -1))
                    .ToDictionary(g => g.Key, g => g.First(), null);
                foreach (var monster in document.Descendants().Where(e => e.Name.LocalName.Equals("Monster", StringComparison.OrdinalIgnoreCase)))
                {
                    // A Monster without an ID attribute gets -1 and is skipped on the next line.
                    int monsterId = monster.Attribute("ID") is null ? -1 : ReadInt(monster, "ID", -1);
                    // Monsters whose DropGroup is missing or unknown produce no rules.
                    if (monsterId < 0 || !groupsById.TryGetValue(ReadInt(monster, "DropGroup", -1), out var group)) continue;
                    // The denominator defaults to 10,000,000 and is floored at 1.
                    double denominator = Math.Max(1, ReadInt(group, "Denominator", 10000000));
                    foreach (var drop in group.Elements().Where(e => e.Name.LocalName.Equals("Item", StringComparison.OrdinalIgnoreCase)))
                    {
                        // Example: DropRate 5000 over 10,000,000 gives 0.0005. This chance is not
                        // capped at 1.
                        double chance = Math.Max(0, ReadInt(drop, "DropRate", 0)) / denominator;
                        // Items with a zero, negative or missing DropRate are skipped.
                        if (chance <= 0) continue;
                        if (!TryCreateDropRuleFromAttributes(drop, monsterId, 0, 255, -1, chance, false, out var rule)) continue;
                        // The unrounded chance replaces the six-decimal rounded one. DropRate 1
                        // over 10,000,000 is 0.0000001, which rounding would turn into 0.
                        rule.Chance = chance;
                        rule.SourceName = Path.GetFileName(file);
                        rules.Add(rule);
                    }
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Only the direct parent folder counts, so files in a subfolder below ItemBags do not match.
    /// </summary>
    private static bool IsItemBagXmlPath(string path)
    {
        var directory = Path.GetDirectoryName(path);
        return directory is not null && Path.GetFileName(directory).Equals("ItemBags", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Builds a rule from an item element's Cat and Index attributes. It returns false with a null
    /// rule when Cat is outside 0..15 or Index is negative.
    /// </summary>
    private static bool TryCreateDropRuleFromAttributes(
        XElement node,
        int monsterNumber,
        int monsterMinLevel,
        int monsterMaxLevel,
        int mapNumber,
        double chance,
        bool ancientFromGroup,
        out LegacyDropRule parsedRule)
    {
        int itemGroup = ReadInt(node, "Cat", -1);
        int itemIndex = ReadInt(node, "Index", -1);
        if (itemGroup is < 0 or > 15 || itemIndex < 0)
        {
            parsedRule = null!;
            return false;
        }

        // ItemMinLevel is used when present, otherwise MinLevel. The result is clamped to 0..15.
        int minimumItemLevel = node.Attribute("ItemMinLevel") is null
            ? ReadInt(node, "MinLevel", 0) : ReadInt(node, "ItemMinLevel", 0);
        // The chance is rounded to six decimals, so 0.0001234567 becomes 0.000123. SocketCount is
        // clamped to 0..5. A rule is ancient when the caller forces it or SetItem is positive. A
        // missing or unparsable MuunEvolutionItemCat leaves that group null.
        parsedRule = new LegacyDropRule
        {
            MonsterNumber = monsterNumber,
            MonsterMinLevel = monsterMinLevel,
            MonsterMaxLevel = monsterMaxLevel,
            MapNumber = mapNumber,
            ItemGroup = (byte)itemGroup,
            ItemNumber = (short)itemIndex,
            Chance = Math.Round(chance, 6),
            MinItemLevel = (byte)Math.Clamp(minimumItemLevel, 0, 15),
            IsExcellent = ReadInt(node, "Exc", 0) != 0,
            IsAncient = ancientFromGroup || ReadInt(node, "SetItem", 0) > 0,
            SocketCount = Math.Clamp(ReadInt(node, "SocketCount", 0), 0, 5),
            ElementalAttribute = ReadInt(node, "ElementalItem", 0),
            CompanionEvolutionGroup = int.TryParse(node.Attribute("MuunEvolutionItemCat")?.Value, out var companionEvolutionGroup) ? companionEvolutionGroup : null,
        };
        // Callers may still change the returned rule, as the ItemBags and AppointItemDrop parsers
        // do.
        return true;
    }

    // One schedule per event: the first XML calendar found, else the start times of the
    // event's legacy .dat file, else the fallback times.
    private static void AddDatasetSchedule(
        string rootFolder,
        List<LegacyEventScheduleEntry> events,
        string xmlGlob,
        string iniGlob,
        string eventId,
        string name,
        string fallbackSchedule,
        string rewardSummary,
        string? excludePattern = null)
    {
        // The exclude pattern is matched against file names only, without case, and applies to
        // both globs.
        var xmlFiles = EnumerateDatasetFiles(rootFolder, xmlGlob)
            .Where((string path) => excludePattern is null || !Path.GetFileName(path).Contains(excludePattern, StringComparison.OrdinalIgnoreCase)).ToList();
        var iniFiles = EnumerateDatasetFiles(rootFolder, iniGlob)
            .Where((string path) => excludePattern is null || !Path.GetFileName(path).Contains(excludePattern, StringComparison.OrdinalIgnoreCase)).ToList();
        // Without any XML or INI match, no entry is added at all, so the fallback times only take
        // effect when some file exists.
        if (xmlFiles.Count == 0 && iniFiles.Count == 0) return;
        var scheduleTimes = xmlFiles.Select(ReadFirstSchedule).FirstOrDefault(static s => s is not null) // XML carries real calendar times
            ?? ReadIniSchedule(rootFolder, eventId);                                                    // legacy .dat: its configured start hours
        // HasRealTimes is true only when times came from an XML or the .dat file, not from the
        // fallback.
        events.Add(new LegacyEventScheduleEntry
        {
            EventId = eventId, Name = name, IsSeason9Only = false,
            ScheduleTimes = scheduleTimes ?? fallbackSchedule, RewardSummary = rewardSummary,
            HasRealTimes = scheduleTimes is not null,
        });
    }

    // Legacy .dat event files: unique hour/minute start times listed under the event's section number.
    private static string? ReadIniSchedule(string rootFolder, string eventId)
    {
        // Each known event id maps to a .dat file and a section number. Any other id reads
        // nothing.
        var (fileName, section) = eventId switch
        {
            "imported-devil-square" => ("DevilSquare.dat", 4),
            "imported-chaos-castle" => ("ChaosCastle.dat", 2),
            "imported-blood-castle" => ("BloodCastle.dat", 4),
            _ => (null, -1),
        };
        if (fileName is null) return null;
        // Only the first file with that exact name, in path order, is read.
        var file = EnumerateDatasetFiles(rootFolder, fileName).FirstOrDefault();
        if (file is null) return null;

        int currentSection = -1;
        var times = new List<string>();
        foreach (var rawLine in File.ReadLines(file))
        {
            var line = StripInlineComment(rawLine).Trim();
            if (line.Length == 0) continue;
            if (line.Equals("end", StringComparison.OrdinalIgnoreCase)) { currentSection = -1; continue; }
            var tokens = line.Split([' ', '\t'], StringSplitOptions.RemoveEmptyEntries);
            // Outside a section, only a line with a single integer matters: it opens a section.
            // Other lines are ignored.
            if (currentSection < 0)
            {
                if (tokens.Length == 1 && TryParseInt(tokens[0], out var parsedSection)) currentSection = parsedSection;
                continue;
            }
            // Inside the wanted section, the first two tokens are hour and minute. Values outside
            // 0..23 or 0..59 are dropped.
            if (currentSection == section && tokens.Length >= 2 && TryParseInt(tokens[0], out var hour) && TryParseInt(tokens[1], out var minute)
                && hour is >= 0 and <= 23 && minute is >= 0 and <= 59)
                times.Add($"{hour:D2}:{minute:D2}");
        }
        // Duplicates are removed and the first-seen order is kept. Lines "0 30", "2 30" and "0 30"
        // give "00:30, 02:30".
        return times.Count > 0 ? string.Join(", ", times.Distinct(StringComparer.Ordinal)) : null;
    }

    // Start elements with Hour and Minute (or Monute) attributes: up to 24 unique clock times in file order.
    private static string? ReadFirstSchedule(string path)
    {
        try
        {
            var times = XDocument.Load(path).Descendants()
                .Where(e => e.Name.LocalName.Equals("Start", StringComparison.OrdinalIgnoreCase) && e.Attribute("Hour") is not null)
                .Select(e =>
                {
                    // Start elements without an Hour attribute were already filtered out, so -1
                    // here only stands for an unparsable Hour.
                    int hour = ReadInt(e, "Hour", -1);
                    // Minute is read when present, otherwise Monute, with 0 as the default.
                    int minute = e.Attribute("Minute") is null ? ReadInt(e, "Monute", 0) : ReadInt(e, "Minute", 0);
                    // Out-of-range times are dropped rather than clamped.
                    return hour < 0 || hour > 23 || minute < 0 || minute > 59 ? null : $"{hour:D2}:{minute:D2}";
                })
                .Where(t => t is not null).Distinct(StringComparer.Ordinal).Take(24).ToList();
            // The result is a comma-separated list, or null when nothing is valid, which lets
            // AddDatasetSchedule try the .dat file next.
            return times.Count > 0 ? string.Join(", ", times!) : null;
        }
        catch { return null; }
    }

    // Invasion start times from InvasionManager XML; EventsManager.dat is used only when no XML yields any.
    private static void ParseInvasionSchedules(string rootFolder, List<LegacyEventScheduleEntry> events)
    {
        // This flag becomes true only when some invasion yields at least one start time. A
        // disabled or empty XML still lets the .dat file be used.
        bool importedXml = false;
        foreach (var file in EnumerateDatasetFiles(rootFolder, "*InvasionManager*.xml"))
        {
            try
            {
                var document = XDocument.Load(file);
                // Enable="0" on the root skips the file. A missing Enable counts as enabled.
                if (document.Root is not null && ReadInt(document.Root, "Enable", 1) == 0) continue;
                foreach (var invasion in document.Descendants().Where(e => e.Name.LocalName.Equals("Invasion", StringComparison.OrdinalIgnoreCase)))
                {
                    // A missing Type gives -1, which ends up in both the id and the default name.
                    int sourceId = ReadInt(invasion, "Type", -1);
                    string name = invasion.Attribute("Name")?.Value?.Trim() is { Length: > 0 } title ? title : $"Invasion {sourceId}";
                    // Unlike ReadFirstSchedule, out-of-range values are clamped, so Hour 25
                    // becomes 23. Duplicates are removed.
                    var starts = invasion.Elements().Where(e => e.Name.LocalName.Equals("Start", StringComparison.OrdinalIgnoreCase))
                        .Select(e => $"{Math.Clamp(ReadInt(e, "Hour", 0), 0, 23):D2}:{Math.Clamp(ReadInt(e, "Minute", 0), 0, 59):D2}")
                        .Distinct(StringComparer.Ordinal).ToList();
                    // Invasions without Start elements produce no entry.
                    if (starts.Count == 0) continue;
                    importedXml = true;
                    events.Add(new LegacyEventScheduleEntry
                    {
                        EventId = $"imported-invasion-{sourceId}", Name = name, IsSeason9Only = false,
                        ScheduleTimes = string.Join(", ", starts), RewardSummary = "Scheduled field invasion",
                    });
                }
            }
            catch { }
        }
        if (importedXml) return;

        // Section 0 of EventsManager.dat lists type, hour and minute per line.
        foreach (var file in EnumerateDatasetFiles(rootFolder, "EventsManager.dat"))
        {
            // Times are grouped by invasion type for each file, so several lines of one type
            // become one entry.
            var schedules = new Dictionary<int, List<string>>();
            bool inInvasions = false;
            foreach (var rawLine in File.ReadLines(file))
            {
                var tokens = StripInlineComment(rawLine).Trim().Split([' ', '\t'], StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0) continue;
                // "end" closes the section. A lone number other than 0 leaves the state as it is.
                if (tokens.Length == 1 && tokens[0].Equals("end", StringComparison.OrdinalIgnoreCase)) { inInvasions = false; continue; }
                if (tokens.Length == 1 && TryParseInt(tokens[0], out int sectionNumber) && sectionNumber == 0)
                { inInvasions = true; continue; }
                if (!inInvasions || tokens.Length < 3 || !TryParseInt(tokens[0], out int type)
                    || !TryParseInt(tokens[1], out int hour) || !TryParseInt(tokens[2], out int minute)) continue;
                if (!schedules.TryGetValue(type, out var times))
                {
                    times = [];
                    schedules[type] = times;
                }
                // Values are clamped the same way as in the XML path, and a repeated time for a
                // type is kept only once, in first-seen order.
                string text = $"{Math.Clamp(hour, 0, 23):D2}:{Math.Clamp(minute, 0, 59):D2}";
                if (!times.Contains(text)) times.Add(text);
            }
            // Entries are added in ascending type order.
            foreach (var (type, times) in schedules.OrderBy(static pair => pair.Key))
                events.Add(new LegacyEventScheduleEntry
                {
                    EventId = $"imported-invasion-{type}", Name = $"Invasion #{type}", IsSeason9Only = false,
                    ScheduleTimes = string.Join(", ", times), RewardSummary = "Scheduled field invasion (EventsManager.dat)",
                });
        }
    }

    // MonsterSpawn XML: Map/Spot/Spawn elements; type 3 or elemental spawns become spawn group 5.
    private static void ParseXmlSpawns(string rootFolder, List<LegacySpawnEntry> spawns)
    {
        // Each Map, Spot and Spawn element becomes one spawn entry.
        foreach (var file in EnumerateDatasetFiles(rootFolder, "*MonsterSpawn*.xml"))
        {
            try
            {
                foreach (var mapNode in XDocument.Load(file).Descendants().Where(e => e.Name.LocalName.Equals("Map", StringComparison.OrdinalIgnoreCase)))
                {
                    int mapNumber = ReadInt(mapNode, "Number", -1);
                    // Maps without a Number are skipped together with all their spawns.
                    if (mapNumber < 0) continue;
                    foreach (var typeNode in mapNode.Elements().Where(e => e.Name.LocalName.Equals("Spot", StringComparison.OrdinalIgnoreCase)))
                    {
                        // A Spot without a Type defaults to group 2.
                        int typeGroup = ReadInt(typeNode, "Type", 2);
                        foreach (var entry in typeNode.Elements().Where(e => e.Name.LocalName.Equals("Spawn", StringComparison.OrdinalIgnoreCase)))
                        {
                            int monster = ReadInt(entry, "Index", -1);
                            int x1 = ReadInt(entry, "StartX", -1), y1 = ReadInt(entry, "StartY", -1);
                            // Spawns need Index, StartX and StartY, and any that are missing or
                            // negative skip the entry.
                            if (monster < 0 || x1 < 0 || y1 < 0) continue;
                            // Missing end coordinates repeat the start, which makes the spawn a
                            // single point.
                            int x2 = entry.Attribute("EndX") is null ? x1 : ReadInt(entry, "EndX", x1);
                            int y2 = entry.Attribute("EndY") is null ? y1 : ReadInt(entry, "EndY", y1);
                            int direction = ReadInt(entry, "Dir", 0);
                            int quantity = Math.Max(1, ReadInt(entry, "Count", 1));
                            int elemental = ReadInt(entry, "Element", 0);
                            // For example, a Type 1 spot with Element 2 becomes group 5, and a
                            // Type 3 spot is group 5 whatever its element.
                            int legacyGroup = typeGroup == 3 || elemental > 0 ? 5 : typeGroup;
                            spawns.Add(new LegacySpawnEntry
                            {
                                SpawnGroup = legacyGroup, MonsterNumber = monster, MapNumber = mapNumber,
                                X1 = (byte)Math.Clamp(Math.Min(x1, x2), 0, 255), Y1 = (byte)Math.Clamp(Math.Min(y1, y2), 0, 255),
                                X2 = (byte)Math.Clamp(Math.Max(x1, x2), 0, 255), Y2 = (byte)Math.Clamp(Math.Max(y1, y2), 0, 255),
                                Direction = direction, Quantity = quantity,
                            });
                        }
                    }
                }
            }
            catch { }
        }
    }

    // All files matching the pattern below the root, skipping paths through a Tools folder, sorted by path.
    private static IEnumerable<string> EnumerateDatasetFiles(string rootFolder, string searchPattern)
    {
        // Splits the path relative to the root and rejects it if any part is named Tools, without
        // case. The file's own name counts as a part too.
        bool IsToolsPath(string path)
        {
            var outerRelativeParts = Path.GetRelativePath(rootFolder, path)
                .Split([Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar]);
            return outerRelativeParts.Any(part => part.Equals("Tools", StringComparison.OrdinalIgnoreCase));
        }

        // Matching is lazy and only enumerates the files when the caller iterates. Sorting the
        // paths without case gives the stable order that the first-wins and last-wins rules
        // elsewhere depend on.
        return Directory.EnumerateFiles(rootFolder, searchPattern, SearchOption.AllDirectories)
            .Where(path => !IsToolsPath(path)).OrderBy(static path => path, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Reads Monster elements from every MonsterList XML. Missing attributes become 0 and a missing
    /// Name becomes an empty string.
    /// </summary>
    public static List<LegacyMonsterStats> ParseMonsterStats(string rootFolder)
    {
        var monsters = new List<LegacyMonsterStats>();
        if (!Directory.Exists(rootFolder)) return monsters;
        foreach (var file in EnumerateDatasetFiles(rootFolder, "*MonsterList.xml"))
        {
            try
            {
                foreach (var node in XDocument.Load(file).Descendants().Where(static e => e.Name.LocalName.Equals("Monster", StringComparison.OrdinalIgnoreCase)))
                {
                    int index = ReadInt(node, "Index", -1);
                    // The first definition of each Index wins, across files as well. Each check
                    // scans the whole list gathered so far.
                    if (index < 0 || monsters.Any(existing => existing.Number == index)) continue;
                    // BlockRate is stored as DefenseRate, MoveSpeed and AttackSpeed as delays, and
                    // RegenTime as RespawnSeconds.
                    monsters.Add(new LegacyMonsterStats
                    {
                        Number = index,
                        Name = node.Attribute("Name")?.Value ?? string.Empty,
                        Level = ReadInt(node, "Level", 0),
                        Health = ReadInt(node, "HP", 0),
                        DamageMin = ReadInt(node, "DamageMin", 0),
                        DamageMax = ReadInt(node, "DamageMax", 0),
                        Defense = ReadInt(node, "Defense", 0),
                        AttackRate = ReadInt(node, "AttackRate", 0),
                        DefenseRate = ReadInt(node, "BlockRate", 0),
                        MoveRange = ReadInt(node, "MoveRange", 0),
                        AttackRange = ReadInt(node, "AttackRange", 0),
                        ViewRange = ReadInt(node, "ViewRange", 0),
                        MoveDelayMilliseconds = ReadInt(node, "MoveSpeed", 0),
                        AttackDelayMilliseconds = ReadInt(node, "AttackSpeed", 0),
                        RespawnSeconds = ReadInt(node, "RegenTime", 0),
                    });
                }
            }
            catch { }
        }
        return monsters;
    }

    /// <summary>
    /// Reads per-map zen ranges from ZenDrop XMLs whose root enables them.
    /// </summary>
    private static void ParseZenDropConfiguration(string rootFolder, LegacyParsedRates rates)
    {
        foreach (var file in EnumerateDatasetFiles(rootFolder, "*ZenDrop*.xml"))
        {
            try
            {
                var root = XDocument.Load(file).Root;
                // Enable defaults to 0, so a file must set it explicitly to count.
                if (root is null || ReadInt(root, "Enable", 0) == 0) continue;
                // With several enabled files, the later file's flags overwrite the earlier ones
                // while their map entries are all added.
                rates.ZenTableEnabled = true;
                rates.ZenTableMultiplyByMonsterLevel = ReadInt(root, "MultiplyByMonsterLevel", 0) != 0;
                // The multiply chance is out of 10000, clamped to 0..10000, and defaults to 10000.
                rates.ZenTableMultiplyChancePerTenThousand = Math.Clamp(ReadInt(root, "MultiplyChanceRate", 10000), 0, 10000);
                foreach (var entry in root.Elements().Where(static e => e.Name.LocalName.Equals("Map", StringComparison.OrdinalIgnoreCase)))
                {
                    int map = ReadInt(entry, "Number", -1);
                    // Map numbers must fit a short, because they are cast to one for the table.
                    if (map is < 0 or > short.MaxValue) continue;
                    int minimum = Math.Max(0, ReadInt(entry, "MinMoneyCount", 0));
                    // The minimum is floored at 0 and the maximum raised to it. Min 500 with Max
                    // 100 gives (500, 500), and a missing Max also gives the minimum.
                    rates.ZenTable.Add(((short)map, minimum, Math.Max(minimum, ReadInt(entry, "MaxMoneyCount", minimum))));
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Reads per-map experience bonuses from MapAttribute XMLs.
    /// </summary>
    private static void ParseMapAttributes(string rootFolder, LegacyParsedRates rates)
    {
        foreach (var file in EnumerateDatasetFiles(rootFolder, "*MapAttribute*.xml"))
        {
            try
            {
                foreach (var entry in XDocument.Load(file).Descendants().Where(static e => e.Name.LocalName.Equals("Map", StringComparison.OrdinalIgnoreCase)))
                {
                    int map = ReadInt(entry, "Number", -1);
                    // Only positive bonuses are stored. A later file overwrites an earlier one for
                    // the same map.
                    if (map is >= 0 and <= short.MaxValue && TryAttr(entry, "ExpBonus", out var bonus) && bonus > 0)
                        rates.MapExpBonuses[(short)map] = bonus;
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Returns null for a missing or unparsable key. The value is not clamped.
    /// </summary>
    private static int? ReadInt(Dictionary<string, string> values, string key)
    {
        return values.TryGetValue(key, out var value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsed)
            ? parsed
            : null;
    }

    /// <summary>
    /// Clamps to 0..100, so 150 is read as 100 and -5 as 0.
    /// </summary>
    private static int? ReadPercent(Dictionary<string, string> values, string key)
    {
        return values.TryGetValue(key, out var value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsed)
            ? Math.Clamp(parsed, 0, 100) : null;
    }

    /// <summary>
    /// For example, MonsterSetBase_CS.txt matches and MonsterSetBase.txt does not.
    /// </summary>
    private static bool IsCastleSiegeSpawnFile(string path) =>
        Path.GetFileNameWithoutExtension(path).EndsWith("_CS", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Keys are compared without case, and a repeated key keeps its last value.
    /// </summary>
    private static Dictionary<string, string> ReadKeyValueFile(string path)
    {
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var rawLine in File.ReadLines(path))
        {
            var line = StripComment(rawLine).Trim();
            var separator = line.IndexOf('=');
            // Lines without '=' or starting with '=' are skipped. A line whose key is blank after
            // trimming, such as " =5", is skipped by the check below.
            if (separator <= 0) continue;
            var key = line[..separator].Trim();
            // Surrounding quotes are removed, so Name="Server" is stored as Server.
            var value = line[(separator + 1)..].Trim().Trim('"');
            if (!string.IsNullOrEmpty(key)) values[key] = value;
        }
        return values;
    }

    private static string StripComment(string line)
    {
        // Cuts at the earlier of ';' and '//', or at whichever of the two is present. "A=5 ; x //
        // y" becomes "A=5 ". A ';' inside a value also ends the line.
        int semicolon = line.IndexOf(';');
        int slash = line.IndexOf("//", StringComparison.Ordinal);
        int comment = semicolon >= 0 && slash >= 0 ? Math.Min(semicolon, slash) : Math.Max(semicolon, slash);
        return comment >= 0 ? line[..comment] : line;
    }

    private static string StripInlineComment(string line)
    {
        // Only '//' starts a comment in the text formats, unlike key=value files, which also treat
        // ';' as one.
        int slash = line.IndexOf("//", StringComparison.Ordinal);
        return slash >= 0 ? line[..slash] : line;
    }

    private static string? ResolveShopFile(string rootFolder, string listDirectory, string fileName)
    {
        // The file is first looked for next to the list, then in a Shops folder beside the list,
        // then in the root's Shops folder.
        string[] explicitCandidates =
        [
            Path.Combine(listDirectory, fileName),
            Path.Combine(listDirectory, "Shops", fileName),
            Path.Combine(rootFolder, "Shops", fileName)
        ];
        // The last resort searches the whole tree for the bare file name, Tools folders included,
        // and takes the first match without sorting.
        return explicitCandidates.FirstOrDefault(File.Exists)
            ?? Directory.EnumerateFiles(rootFolder, Path.GetFileName(fileName), SearchOption.AllDirectories).FirstOrDefault();
    }

    /// <summary>
    /// Items with a Cat outside 0..15 or a negative Index are skipped. A file that fails to load
    /// yields an empty list.
    /// </summary>
    private static List<LegacyShopItemEntry> ParseXmlShopItems(string path)
    {
        var items = new List<LegacyShopItemEntry>();
        try
        {
            // Durability defaults to 255. Level is clamped to 0..15, option to 0..7 and excellent
            // bits to 0..63. Skill and luck are set by any positive value.
            foreach (var item in XDocument.Load(path).Descendants().Where(e => e.Name.LocalName.Equals("Item", StringComparison.OrdinalIgnoreCase)))
            {
                int group = ReadInt(item, "Cat", -1), index = ReadInt(item, "Index", -1);
                if (group is < 0 or > 15 || index < 0) continue;
                items.Add(new LegacyShopItemEntry
                {
                    Group = (byte)group, Number = (short)index,
                    Level = (byte)Math.Clamp(ReadInt(item, "Level", 0), 0, 15),
                    Durability = (byte)Math.Clamp(ReadInt(item, "Durability", 0xFF), 0, 255),
                    Skill = ReadInt(item, "Skill", 0) > 0, Luck = ReadInt(item, "Luck", 0) > 0,
                    OptionLevel = (byte)Math.Clamp(ReadInt(item, "Option", 0), 0, 7),
                    ExcellentBits = (byte)Math.Clamp(ReadInt(item, "Exc", 0), 0, 63),
                    ElementalAttribute = ReadInt(item, "Elemental", 0),
                });
            }
        }
        catch { }
        return items;
    }

    // Text shop lines: group, index, level, durability, skill, luck, option and optional excellent bits.
    private static List<LegacyShopItemEntry> ParseTextShopItems(string path)
    {
        // Lines with fewer than seven tokens are skipped.
        var items = new List<LegacyShopItemEntry>();
        foreach (var rawLine in File.ReadLines(path))
        {
            var line = StripInlineComment(rawLine).Trim();
            // Unlike the section-based files, "end" is only skipped here, and lines after it are
            // still read.
            if (line.Length == 0 || line.Equals("end", StringComparison.OrdinalIgnoreCase)) continue;
            var tokens = line.Split([' ', '\t'], StringSplitOptions.RemoveEmptyEntries);
            // Group must be 0..15 and the number non-negative.
            if (tokens.Length < 7 || !TryParseInt(tokens[0], out var group) || !TryParseInt(tokens[1], out var number)
                || group is < 0 or > 15 || number < 0) continue;
            // A column that fails to parse is read as 0, so a bad durability becomes 0.
            TryParseInt(tokens[2], out var level);
            TryParseInt(tokens[3], out var durability);
            TryParseInt(tokens[4], out var skill);
            TryParseInt(tokens[5], out var luck);
            TryParseInt(tokens[6], out var option);
            // The eighth column is optional and defaults to 0.
            int exc = tokens.Length >= 8 && TryParseInt(tokens[7], out var excVal) ? excVal : 0;
            items.Add(new LegacyShopItemEntry
            {
                Group = (byte)group, Number = (short)number,
                Level = (byte)Math.Clamp(level, 0, 15), Durability = (byte)Math.Clamp(durability, 0, 255),
                Skill = skill > 0, Luck = luck > 0,
                OptionLevel = (byte)Math.Clamp(option, 0, 7), ExcellentBits = (byte)Math.Clamp(exc, 0, 63),
            });
        }
        return items;
    }

    /// <summary>
    /// A missing attribute, or a value that is not a whole number such as "1.5", gives the
    /// fallback.
    /// </summary>
    private static int ReadInt(XElement element, string name, int fallback)
    {
        return int.TryParse(element.Attribute(name)?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsed)
            ? parsed : fallback;
    }

    /// <summary>
    /// A missing attribute returns false. Values are read with the invariant culture, so "1.5"
    /// parses and "1,5" does not.
    /// </summary>
    private static bool TryAttr(XElement element, string name, out float value) =>
        float.TryParse(element.Attribute(name)?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    /// <summary>
    /// For example, "12," parses as 12 and "-5" stays -5. "abc" becomes empty and fails, and "3a4"
    /// is kept as it is and fails.
    /// </summary>
    private static bool TryParseInt(string text, out int value) =>
        // Trailing non-digit suffixes are ignored.
        int.TryParse(System.Text.RegularExpressions.Regex.Replace(text, @"\D+$", string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
}

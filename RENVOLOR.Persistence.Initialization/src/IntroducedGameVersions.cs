/*
 * Fills in the game version that introduced each map, character class, mini game, monster and item
 * of a game configuration, but only where that version is still the default value of its type. The
 * single entry point, Apply, walks the five collections in turn and reads the version from one of
 * five static tables. Maps, character classes and mini games are looked up by exact key in a
 * dictionary. Monsters and items are looked up by searching an ordered list of inclusive number
 * ranges. A definition with no matching entry keeps its default version.
 */
using System.Collections.Generic;
using System.Linq;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;

namespace RENVOLOR.Persistence.Initialization;

/// <summary>
/// Assigns the game version in which maps, character classes, mini games, monsters and items were introduced,
/// where the configuration does not define it yet.
/// </summary>
public static class IntroducedGameVersions
{
    /// <summary>
    /// Runs five independent passes: maps, character classes, mini games, monsters, then items.
    /// None of the passes reads what another wrote, so their order does not change the result. Any
    /// definition whose IntroducedIn already differs from the default is left exactly as
    /// configured. A definition that finds no table entry receives the default again, so calling
    /// Apply twice gives the same result as calling it once. A null gameConfiguration throws a
    /// NullReferenceException on its first member access, before anything is changed.
    /// </summary>
    public static void Apply(GameConfiguration gameConfiguration)
    {
        // The Where filter is lazy and tests each map just before the loop body sees it. The body
        // changes only a property of that map and never the Maps collection itself, so the
        // enumeration is not invalidated. A map whose version was set by earlier configuration
        // never reaches the lookup.
        foreach (var map in gameConfiguration.Maps.Where(m => m.IntroducedIn == default))
        {
            // Both parts of the key must match exactly. For example, map 32 with discriminator 7
            // gives Season3Episode1, while discriminator 5 gives Season1. Map 9 is listed only
            // with discriminators 1 to 4, so a map 9 with discriminator 0 finds no key.
            // GetValueOrDefault then returns default(GameVersion), and the map stays unassigned
            // rather than causing an exception.
            map.IntroducedIn = Maps.GetValueOrDefault((map.Number, map.Discriminator));
        }

        // Uses the same filter-then-lookup pattern as the map pass, but the key is only the class
        // number.
        foreach (var characterClass in gameConfiguration.CharacterClasses.Where(c => c.IntroducedIn == default))
        {
            // A number missing from the CharacterClasses table, for example 1 or 5, makes
            // GetValueOrDefault return the default version. The class therefore keeps its unset
            // value and does not fail.
            characterClass.IntroducedIn = CharacterClasses.GetValueOrDefault(characterClass.Number);
        }

        // Mini games are filtered the same way. Only definitions whose version is still the
        // default are visited.
        foreach (var miniGame in gameConfiguration.MiniGameDefinitions.Where(m => m.IntroducedIn == default))
        {
            // The key pairs the mini game type with its level, so each level of the same type is
            // looked up on its own. DevilSquare level 7 gives Version0_98_18, and level 8 gives
            // Season3Episode1. Level 0, or a Crywolf level above 1, has no entry and leaves the
            // default in place.
            miniGame.IntroducedIn = MiniGames.GetValueOrDefault((miniGame.Type, miniGame.GameLevel));
        }

        // Monsters use a range list instead of a dictionary, so each visited monster costs a
        // linear scan of the Monsters table.
        foreach (var monster in gameConfiguration.Monsters.Where(m => m.IntroducedIn == default))
        {
            // Picks the first range whose inclusive bounds enclose the monster number. Number 19
            // matches only (19, 19) and gets Version0_75, and number 30 falls in (26, 33) and gets
            // Version0_34. For number 42 no range matches. Because the element type is a value
            // tuple, FirstOrDefault then returns an all-default tuple instead of null. Reading
            // IntroducedIn from it gives the default version and throws no NullReferenceException.
            monster.IntroducedIn = Monsters.FirstOrDefault(range => range.First <= monster.Number && monster.Number <= range.Last).IntroducedIn;
        }

        // Items are filtered like the other collections. Only items whose version is still the
        // default take part in the range search below.
        foreach (var item in gameConfiguration.Items.Where(i => i.IntroducedIn == default))
        {
            // A range applies only if its Group equals the item group and the item number lies
            // within First..Last inclusive, so equal numbers in different groups are kept apart.
            // Group 4 number 9 falls in (4, 7, 12) and gets Version0_34, while group 12 number 25
            // lies between (21, 24) and (30, 31), matches nothing and keeps the default. As with
            // monsters, a failed search yields a default tuple, not null.
            item.IntroducedIn = Items.FirstOrDefault(range => range.Group == item.Group && range.First <= item.Number && item.Number <= range.Last).IntroducedIn;
        }
    }

    /// <summary>
    /// Exact-key table that Apply reads for maps, keyed by map number plus discriminator. It is
    /// exposed as IReadOnlyDictionary over one Dictionary instance that is created once with the
    /// class, so every call to Apply shares the same data. Any pair not listed here resolves to the
    /// default version. Listed map numbers skip several values, and map 9 has no entry for
    /// discriminator 0.
    /// </summary>
    public static IReadOnlyDictionary<(short MapNr, int Discriminator), GameVersion> Maps { get; } = new Dictionary<(short, int), GameVersion>()
    {
        // Most maps are keyed with discriminator 0. Only map 9 (discriminators 1 to 4) and map 32
        // (discriminators 5 to 7) use other values, so a change to a map's discriminator must be
        // matched by its key here. Otherwise the lookup silently finds nothing.
        [(0, 0)]  = GameVersion.Version0_29,
        [(1, 0)]  = GameVersion.Version0_29,
        [(2, 0)]  = GameVersion.Version0_29,
        [(3, 0)]  = GameVersion.Version0_34,
        [(4, 0)]  = GameVersion.Version0_45,
        [(5, 0)]  = GameVersion.Version0_75,
        [(6, 0)]  = GameVersion.Version0_66,
        [(7, 0)]  = GameVersion.Version0_64,
        [(8, 0)]  = GameVersion.Version0_84,
        [(9, 1)]  = GameVersion.Version0_89_03,
        [(9, 2)]  = GameVersion.Version0_89_03,
        [(9, 3)]  = GameVersion.Version0_89_03,
        [(9, 4)]  = GameVersion.Version0_89_03,
        [(10, 0)] = GameVersion.Version0_94_02,
        [(11, 0)] = GameVersion.Version0_96_25,
        [(12, 0)] = GameVersion.Version0_96_25,
        [(13, 0)] = GameVersion.Version0_96_25,
        [(14, 0)] = GameVersion.Version0_96_25,
        [(15, 0)] = GameVersion.Version0_96_25,
        [(16, 0)] = GameVersion.Version0_96_25,
        [(17, 0)] = GameVersion.Version0_98_18,
        [(18, 0)] = GameVersion.Version0_99_00,
        [(19, 0)] = GameVersion.Version0_99_00,
        [(20, 0)] = GameVersion.Version0_99_00,
        [(21, 0)] = GameVersion.Version0_99_00,
        [(22, 0)] = GameVersion.Version0_99_00,
        [(23, 0)] = GameVersion.Version0_99_00,
        [(24, 0)] = GameVersion.Version0_99_33,
        [(25, 0)] = GameVersion.Version0_99_33,
        [(26, 0)] = GameVersion.Version0_99_33,
        [(27, 0)] = GameVersion.Version0_99_33,
        [(28, 0)] = GameVersion.Version0_99_33,
        [(29, 0)] = GameVersion.Version0_99_33,
        [(30, 0)] = GameVersion.Version1_00_19,
        [(31, 0)] = GameVersion.Version1_00_19,
        [(32, 5)] = GameVersion.Season1,
        [(32, 6)] = GameVersion.Season1,
        [(32, 7)] = GameVersion.Season3Episode1,
        [(33, 0)] = GameVersion.Season1,
        [(34, 0)] = GameVersion.Season1,
        [(36, 0)] = GameVersion.Season1,
        [(37, 0)] = GameVersion.Season2,
        [(38, 0)] = GameVersion.Season2,
        [(39, 0)] = GameVersion.Season2,
        [(40, 0)] = GameVersion.Season2,
        [(41, 0)] = GameVersion.Season2,
        [(42, 0)] = GameVersion.Season2,
        [(45, 0)] = GameVersion.Season2,
        [(46, 0)] = GameVersion.Season2,
        [(47, 0)] = GameVersion.Season2,
        [(48, 0)] = GameVersion.Season2,
        [(49, 0)] = GameVersion.Season2,
        [(50, 0)] = GameVersion.Season3Episode1,
        [(51, 0)] = GameVersion.Season3Episode1,
        [(52, 0)] = GameVersion.Season3Episode1,
        [(53, 0)] = GameVersion.Season3Episode1,
        [(56, 0)] = GameVersion.Season3Episode2,
        [(57, 0)] = GameVersion.Season4Episode1,
        [(58, 0)] = GameVersion.Season4Episode1,
        [(62, 0)] = GameVersion.Season4Episode1,
        [(63, 0)] = GameVersion.Season4Episode2,
        [(64, 0)] = GameVersion.Season4Episode2,
        [(65, 0)] = GameVersion.Season5Episode1,
        [(66, 0)] = GameVersion.Season5Episode1,
        [(67, 0)] = GameVersion.Season5Episode1,
        [(68, 0)] = GameVersion.Season5Episode1,
        [(69, 0)] = GameVersion.Season5Episode1,
        [(70, 0)] = GameVersion.Season5Episode1,
        [(71, 0)] = GameVersion.Season5Episode1,
        [(72, 0)] = GameVersion.Season5Episode1,
        [(79, 0)] = GameVersion.Season5Episode3,
        [(80, 0)] = GameVersion.Season6Episode1,
        [(81, 0)] = GameVersion.Season6Episode1,
    };

    /// <summary>
    /// Table keyed by character class number, read by the character class pass of Apply. The listed
    /// numbers have gaps, for example 1, 5, 9, 14 and 15, and every unlisted number resolves to the
    /// default version through GetValueOrDefault. Several numbers share a version, such as 2, 6 and
    /// 10 with Version0_95_11. Adding a class needs only a new entry here, because Apply matches on
    /// the exact byte value.
    /// </summary>
    public static IReadOnlyDictionary<byte, GameVersion> CharacterClasses { get; } = new Dictionary<byte, GameVersion>()
    {
        [0]  = GameVersion.Version0_29,
        [2]  = GameVersion.Version0_95_11,
        [3]  = GameVersion.Season2,
        [4]  = GameVersion.Version0_29,
        [6]  = GameVersion.Version0_95_11,
        [7]  = GameVersion.Season2,
        [8]  = GameVersion.Version0_34,
        [10] = GameVersion.Version0_95_11,
        [11] = GameVersion.Season2,
        [12] = GameVersion.Version0_95_04,
        [13] = GameVersion.Season2,
        [16] = GameVersion.Version0_99_33,
        [17] = GameVersion.Season2,
        [20] = GameVersion.Season3Episode1,
        [22] = GameVersion.Season3Episode1,
        [23] = GameVersion.Season3Episode2,
        [24] = GameVersion.Season6Episode1,
        [25] = GameVersion.Season6Episode1,
    };

    /// <summary>
    /// Table for mini game definitions, keyed by the pair of type and level. Each listed type
    /// starts at level 1 and runs up to its own maximum, for example 8 for DevilSquare but only 1
    /// for Crywolf. A level outside that range, including 0, resolves to the default version. The
    /// initializer uses index assignment, so a repeated key would quietly keep its last value
    /// instead of throwing, unlike the collection initializer's Add.
    /// </summary>
    public static IReadOnlyDictionary<(MiniGameType Type, byte GameLevel), GameVersion> MiniGames { get; } = new Dictionary<(MiniGameType, byte), GameVersion>()
    {
        // Within one type, later levels can carry a later version than earlier ones. BloodCastle
        // levels 1 to 4 share Version0_89_03, levels 5 and 6 move to Season1, and level 7 to
        // Season3Episode1.
        [(MiniGameType.BloodCastle, 1)]      = GameVersion.Version0_89_03,
        [(MiniGameType.BloodCastle, 2)]      = GameVersion.Version0_89_03,
        [(MiniGameType.BloodCastle, 3)]      = GameVersion.Version0_89_03,
        [(MiniGameType.BloodCastle, 4)]      = GameVersion.Version0_89_03,
        [(MiniGameType.BloodCastle, 5)]      = GameVersion.Season1,
        [(MiniGameType.BloodCastle, 6)]      = GameVersion.Season1,
        [(MiniGameType.BloodCastle, 7)]      = GameVersion.Season3Episode1,

        [(MiniGameType.DevilSquare, 1)]      = GameVersion.Version0_96_25,
        [(MiniGameType.DevilSquare, 2)]      = GameVersion.Version0_96_25,
        [(MiniGameType.DevilSquare, 3)]      = GameVersion.Version0_96_25,
        [(MiniGameType.DevilSquare, 4)]      = GameVersion.Version0_96_25,
        [(MiniGameType.DevilSquare, 5)]      = GameVersion.Version0_96_25,
        [(MiniGameType.DevilSquare, 6)]      = GameVersion.Version0_96_25,
        [(MiniGameType.DevilSquare, 7)]      = GameVersion.Version0_98_18,
        [(MiniGameType.DevilSquare, 8)]      = GameVersion.Season3Episode1,

        [(MiniGameType.ChaosCastle, 1)]      = GameVersion.Version0_99_00,
        [(MiniGameType.ChaosCastle, 2)]      = GameVersion.Version0_99_00,
        [(MiniGameType.ChaosCastle, 3)]      = GameVersion.Version0_99_00,
        [(MiniGameType.ChaosCastle, 4)]      = GameVersion.Version0_99_00,
        [(MiniGameType.ChaosCastle, 5)]      = GameVersion.Version0_99_00,
        [(MiniGameType.ChaosCastle, 6)]      = GameVersion.Version0_99_00,
        [(MiniGameType.ChaosCastle, 7)]      = GameVersion.Season3Episode1,

        [(MiniGameType.Crywolf, 1)]          = GameVersion.Season2,

        [(MiniGameType.IllusionTemple, 1)]   = GameVersion.Season2,
        [(MiniGameType.IllusionTemple, 2)]   = GameVersion.Season2,
        [(MiniGameType.IllusionTemple, 3)]   = GameVersion.Season2,
        [(MiniGameType.IllusionTemple, 4)]   = GameVersion.Season2,
        [(MiniGameType.IllusionTemple, 5)]   = GameVersion.Season2,
        [(MiniGameType.IllusionTemple, 6)]   = GameVersion.Season3Episode1,

        [(MiniGameType.DuelSystem, 1)]       = GameVersion.Season5Episode1,
        [(MiniGameType.DuelSystem, 2)]       = GameVersion.Season5Episode1,
        [(MiniGameType.DuelSystem, 3)]       = GameVersion.Season5Episode1,
        [(MiniGameType.DuelSystem, 4)]       = GameVersion.Season5Episode1,

        [(MiniGameType.ImperialGuardian, 1)] = GameVersion.Season5Episode1,
        [(MiniGameType.ImperialGuardian, 2)] = GameVersion.Season5Episode1,
        [(MiniGameType.ImperialGuardian, 3)] = GameVersion.Season5Episode1,
        [(MiniGameType.ImperialGuardian, 4)] = GameVersion.Season5Episode1,
        [(MiniGameType.ImperialGuardian, 5)] = GameVersion.Season5Episode1,
        [(MiniGameType.ImperialGuardian, 6)] = GameVersion.Season5Episode1,
        [(MiniGameType.ImperialGuardian, 7)] = GameVersion.Season5Episode1,
    };

    /// <summary>
    /// Ordered list of inclusive monster number ranges, each with the version applied to every
    /// number inside it. A single number is written as a range whose First equals Last, such as
    /// (43, 43). Apply takes the first matching range, so if two ranges ever overlapped, the one
    /// listed earlier would win. Numbers between ranges, for example 42, 55 to 56 or 580 to 657,
    /// match nothing and keep the default version. The list is scanned from the start for every
    /// monster, so its length sets the cost of each lookup.
    /// </summary>
    public static IReadOnlyList<(short First, short Last, GameVersion IntroducedIn)> Monsters { get; } =
        [
            ((short)0,   (short)18,  GameVersion.Version0_29),
            ((short)19,  (short)19,  GameVersion.Version0_75),
            ((short)20,  (short)25,  GameVersion.Version0_29),
            ((short)26,  (short)33,  GameVersion.Version0_34),
            ((short)34,  (short)41,  GameVersion.Version0_45),
            ((short)43,  (short)43,  GameVersion.Version0_95_04),
            ((short)44,  (short)44,  GameVersion.Version0_48),
            ((short)45,  (short)49,  GameVersion.Version0_64),
            ((short)50,  (short)50,  GameVersion.Version0_75),
            ((short)51,  (short)52,  GameVersion.Version0_64),
            ((short)53,  (short)54,  GameVersion.Version0_95_04),
            ((short)57,  (short)63,  GameVersion.Version0_84),
            ((short)64,  (short)67,  GameVersion.Version0_89_03),
            ((short)69,  (short)69,  GameVersion.Version0_94_02),
            ((short)70,  (short)70,  GameVersion.Version0_89_03),
            ((short)71,  (short)75,  GameVersion.Version0_94_02),
            ((short)76,  (short)76,  GameVersion.Version0_95_04),
            ((short)77,  (short)77,  GameVersion.Version0_94_02),
            ((short)79,  (short)79,  GameVersion.Version0_95_11),
            ((short)84,  (short)99,  GameVersion.Version0_96_25),
            ((short)100, (short)102, GameVersion.Version0_29),
            ((short)103, (short)103, GameVersion.Version0_45),
            ((short)105, (short)106, GameVersion.Season2),
            ((short)111, (short)134, GameVersion.Version0_96_25),
            ((short)135, (short)137, GameVersion.Version0_97_18),
            ((short)138, (short)143, GameVersion.Version0_98_18),
            ((short)144, (short)149, GameVersion.Version0_99_33),
            ((short)150, (short)150, GameVersion.Version0_75),
            ((short)151, (short)151, GameVersion.Version0_84),
            ((short)152, (short)157, GameVersion.Version0_99_33),
            ((short)158, (short)158, GameVersion.Season1),
            ((short)160, (short)161, GameVersion.Version0_99_33),
            ((short)162, (short)173, GameVersion.Version0_99_00),
            ((short)174, (short)197, GameVersion.Version0_99_33),
            ((short)200, (short)200, GameVersion.Version0_66),
            ((short)204, (short)209, GameVersion.Season1),
            ((short)215, (short)222, GameVersion.Version1_00_19),
            ((short)223, (short)223, GameVersion.Season1),
            ((short)224, (short)224, GameVersion.Version1_00_19),
            ((short)226, (short)226, GameVersion.Version0_99_33),
            ((short)229, (short)229, GameVersion.Version0_97_16),
            ((short)232, (short)233, GameVersion.Version0_96_25),
            ((short)235, (short)235, GameVersion.Version0_95_04),
            ((short)236, (short)236, GameVersion.Version0_94_02),
            ((short)237, (short)237, GameVersion.Version0_89_03),
            ((short)238, (short)238, GameVersion.Version0_68),
            ((short)239, (short)239, GameVersion.Version0_66),
            ((short)240, (short)240, GameVersion.Version0_60),
            ((short)241, (short)241, GameVersion.Version0_43),
            ((short)242, (short)243, GameVersion.Version0_34),
            ((short)244, (short)247, GameVersion.Version0_29),
            ((short)248, (short)248, GameVersion.Version0_75),
            ((short)249, (short)249, GameVersion.Version0_29),
            ((short)250, (short)250, GameVersion.Version0_75),
            ((short)251, (short)251, GameVersion.Version0_29),
            ((short)253, (short)255, GameVersion.Version0_29),
            ((short)256, (short)257, GameVersion.Season1),
            ((short)259, (short)274, GameVersion.Version0_99_33),
            ((short)275, (short)275, GameVersion.Season1),
            ((short)277, (short)278, GameVersion.Version1_00_19),
            ((short)283, (short)283, GameVersion.Version1_00_19),
            ((short)285, (short)288, GameVersion.Version1_00_19),
            ((short)290, (short)295, GameVersion.Version1_00_19),
            ((short)304, (short)317, GameVersion.Season1),
            ((short)331, (short)337, GameVersion.Season1),
            ((short)338, (short)338, GameVersion.Version0_99_33),
            ((short)340, (short)341, GameVersion.Season1),
            ((short)344, (short)345, GameVersion.Season1),
            ((short)348, (short)349, GameVersion.Season1),
            ((short)350, (short)364, GameVersion.Season2),
            ((short)367, (short)368, GameVersion.Season2),
            ((short)369, (short)370, GameVersion.Season1),
            ((short)376, (short)378, GameVersion.Season2),
            ((short)380, (short)385, GameVersion.Season2),
            ((short)404, (short)412, GameVersion.Season2),
            ((short)415, (short)440, GameVersion.Season3Episode1),
            ((short)441, (short)449, GameVersion.Season3Episode2),
            ((short)452, (short)462, GameVersion.Season4Episode1),
            ((short)467, (short)477, GameVersion.Season4Episode1),
            ((short)479, (short)492, GameVersion.Season4Episode2),
            ((short)504, (short)542, GameVersion.Season5Episode1),
            ((short)543, (short)544, GameVersion.Season5Episode2),
            ((short)545, (short)547, GameVersion.Season5Episode3),
            ((short)549, (short)559, GameVersion.Season5Episode4),
            ((short)562, (short)565, GameVersion.Season5Episode4),
            ((short)569, (short)578, GameVersion.Season6Episode1),
            ((short)579, (short)579, GameVersion.Season3Episode1),
            ((short)658, (short)668, GameVersion.Season2),
        ];

    /// <summary>
    /// Ordered list of inclusive item number ranges tagged with the item group, read by the item
    /// pass of Apply. Entries are listed by group and, within a group, by rising number, but the
    /// search relies only on first-match order: an earlier overlapping range would shadow a later
    /// one. A range applies only to its own group, and gaps inside a group, such as group 12
    /// numbers 25 to 29, leave items at the default version. Groups 8, 9 and 11 repeat the same
    /// number ranges and versions, but each group needs its own rows because Group is part of the
    /// match.
    /// </summary>
    public static IReadOnlyList<(byte Group, short First, short Last, GameVersion IntroducedIn)> Items { get; } =
        [
            ((byte)0,   (short)0,   (short)11,  GameVersion.Version0_75),
            ((byte)0,   (short)12,  (short)12,  GameVersion.Version0_45),
            ((byte)0,   (short)13,  (short)15,  GameVersion.Version0_75),
            ((byte)0,   (short)16,  (short)16,  GameVersion.Version0_84),
            ((byte)0,   (short)17,  (short)18,  GameVersion.Version0_95_04),
            ((byte)0,   (short)19,  (short)19,  GameVersion.Version0_96_25),
            ((byte)0,   (short)20,  (short)21,  GameVersion.Version0_99_33),
            ((byte)0,   (short)22,  (short)23,  GameVersion.Season1),
            ((byte)0,   (short)24,  (short)25,  GameVersion.Season2),
            ((byte)0,   (short)26,  (short)28,  GameVersion.Season4Episode1),
            ((byte)0,   (short)31,  (short)31,  GameVersion.Version0_96_25),
            ((byte)0,   (short)32,  (short)34,  GameVersion.Season6Episode1),
            ((byte)0,   (short)35,  (short)35,  GameVersion.Season6Episode2),
            ((byte)1,   (short)0,   (short)7,   GameVersion.Version0_75),
            ((byte)1,   (short)8,   (short)8,   GameVersion.Version0_45),
            ((byte)2,   (short)0,   (short)3,   GameVersion.Version0_75),
            ((byte)2,   (short)4,   (short)5,   GameVersion.Version0_64),
            ((byte)2,   (short)6,   (short)6,   GameVersion.Version0_68),
            ((byte)2,   (short)7,   (short)7,   GameVersion.Version0_96_25),
            ((byte)2,   (short)8,   (short)12,  GameVersion.Version0_99_33),
            ((byte)2,   (short)13,  (short)13,  GameVersion.Version0_98_18),
            ((byte)2,   (short)14,  (short)14,  GameVersion.Season1),
            ((byte)2,   (short)15,  (short)15,  GameVersion.Season2),
            ((byte)2,   (short)16,  (short)17,  GameVersion.Season4Episode1),
            ((byte)2,   (short)18,  (short)18,  GameVersion.Season4Episode2),
            ((byte)3,   (short)0,   (short)7,   GameVersion.Version0_75),
            ((byte)3,   (short)8,   (short)9,   GameVersion.Version0_45),
            ((byte)3,   (short)10,  (short)10,  GameVersion.Version0_96_25),
            ((byte)3,   (short)11,  (short)11,  GameVersion.Season4Episode2),
            ((byte)4,   (short)0,   (short)0,   GameVersion.Version0_34),
            ((byte)4,   (short)1,   (short)1,   GameVersion.Version0_75),
            ((byte)4,   (short)2,   (short)4,   GameVersion.Version0_34),
            ((byte)4,   (short)5,   (short)5,   GameVersion.Version0_45),
            ((byte)4,   (short)6,   (short)6,   GameVersion.Version0_68),
            ((byte)4,   (short)7,   (short)12,  GameVersion.Version0_34),
            ((byte)4,   (short)13,  (short)14,  GameVersion.Version0_64),
            ((byte)4,   (short)15,  (short)15,  GameVersion.Version0_34),
            ((byte)4,   (short)16,  (short)16,  GameVersion.Version0_84),
            ((byte)4,   (short)17,  (short)17,  GameVersion.Version0_95_11),
            ((byte)4,   (short)18,  (short)18,  GameVersion.Version0_96_25),
            ((byte)4,   (short)19,  (short)19,  GameVersion.Version0_97_16),
            ((byte)4,   (short)20,  (short)20,  GameVersion.Version0_99_33),
            ((byte)4,   (short)21,  (short)21,  GameVersion.Season1),
            ((byte)4,   (short)22,  (short)22,  GameVersion.Season2),
            ((byte)4,   (short)23,  (short)23,  GameVersion.Season4Episode1),
            ((byte)4,   (short)24,  (short)24,  GameVersion.Season4Episode2),
            ((byte)5,   (short)0,   (short)4,   GameVersion.Version0_75),
            ((byte)5,   (short)5,   (short)5,   GameVersion.Version0_45),
            ((byte)5,   (short)6,   (short)6,   GameVersion.Version0_64),
            ((byte)5,   (short)7,   (short)7,   GameVersion.Version0_68),
            ((byte)5,   (short)8,   (short)8,   GameVersion.Version0_84),
            ((byte)5,   (short)9,   (short)9,   GameVersion.Version0_95_11),
            ((byte)5,   (short)10,  (short)10,  GameVersion.Version0_96_25),
            ((byte)5,   (short)11,  (short)11,  GameVersion.Version0_99_33),
            ((byte)5,   (short)12,  (short)12,  GameVersion.Season1),
            ((byte)5,   (short)13,  (short)13,  GameVersion.Season2),
            ((byte)5,   (short)14,  (short)17,  GameVersion.Season3Episode1),
            ((byte)5,   (short)18,  (short)19,  GameVersion.Season4Episode1),
            ((byte)5,   (short)20,  (short)20,  GameVersion.Season6Episode2),
            ((byte)5,   (short)21,  (short)22,  GameVersion.Season3Episode1),
            ((byte)5,   (short)23,  (short)23,  GameVersion.Season4Episode1),
            ((byte)5,   (short)30,  (short)31,  GameVersion.Season4Episode1),
            ((byte)5,   (short)33,  (short)34,  GameVersion.Season4Episode2),
            ((byte)5,   (short)36,  (short)36,  GameVersion.Season6Episode2),
            ((byte)6,   (short)0,   (short)12,  GameVersion.Version0_75),
            ((byte)6,   (short)13,  (short)14,  GameVersion.Version0_45),
            ((byte)6,   (short)15,  (short)16,  GameVersion.Version0_96_25),
            ((byte)6,   (short)17,  (short)20,  GameVersion.Season4Episode1),
            ((byte)6,   (short)21,  (short)21,  GameVersion.Version0_99_33),
            ((byte)7,   (short)0,   (short)9,   GameVersion.Version0_75),
            ((byte)7,   (short)10,  (short)13,  GameVersion.Version0_34),
            ((byte)7,   (short)14,  (short)14,  GameVersion.Version0_45),
            ((byte)7,   (short)16,  (short)16,  GameVersion.Version0_84),
            ((byte)7,   (short)17,  (short)19,  GameVersion.Version0_95_11),
            ((byte)7,   (short)21,  (short)22,  GameVersion.Version0_99_33),
            ((byte)7,   (short)24,  (short)28,  GameVersion.Version0_99_33),
            ((byte)7,   (short)29,  (short)31,  GameVersion.Season1),
            ((byte)7,   (short)33,  (short)33,  GameVersion.Season1),
            ((byte)7,   (short)34,  (short)36,  GameVersion.Season2),
            ((byte)7,   (short)38,  (short)38,  GameVersion.Season2),
            ((byte)7,   (short)39,  (short)41,  GameVersion.Season3Episode1),
            ((byte)7,   (short)42,  (short)43,  GameVersion.Season4Episode1),
            ((byte)7,   (short)44,  (short)44,  GameVersion.Season6Episode2),
            ((byte)7,   (short)45,  (short)46,  GameVersion.Season4Episode1),
            ((byte)7,   (short)49,  (short)52,  GameVersion.Season4Episode1),
            ((byte)7,   (short)59,  (short)61,  GameVersion.Season6Episode1),
            ((byte)7,   (short)73,  (short)73,  GameVersion.Season6Episode2),
            ((byte)8,   (short)0,   (short)0,   GameVersion.Version0_75),
            ((byte)8,   (short)1,   (short)1,   GameVersion.Version0_45),
            ((byte)8,   (short)2,   (short)2,   GameVersion.Version0_75),
            ((byte)8,   (short)3,   (short)3,   GameVersion.Version0_45),
            ((byte)8,   (short)4,   (short)9,   GameVersion.Version0_75),
            ((byte)8,   (short)10,  (short)13,  GameVersion.Version0_34),
            ((byte)8,   (short)14,  (short)14,  GameVersion.Version0_45),
            ((byte)8,   (short)15,  (short)15,  GameVersion.Version0_95_04),
            ((byte)8,   (short)16,  (short)16,  GameVersion.Version0_84),
            ((byte)8,   (short)17,  (short)20,  GameVersion.Version0_95_11),
            ((byte)8,   (short)21,  (short)28,  GameVersion.Version0_99_33),
            ((byte)8,   (short)29,  (short)33,  GameVersion.Season1),
            ((byte)8,   (short)34,  (short)38,  GameVersion.Season2),
            ((byte)8,   (short)39,  (short)41,  GameVersion.Season3Episode1),
            ((byte)8,   (short)42,  (short)43,  GameVersion.Season4Episode1),
            ((byte)8,   (short)44,  (short)44,  GameVersion.Season6Episode2),
            ((byte)8,   (short)45,  (short)52,  GameVersion.Season4Episode1),
            ((byte)8,   (short)59,  (short)61,  GameVersion.Season6Episode1),
            ((byte)8,   (short)73,  (short)73,  GameVersion.Season6Episode2),
            ((byte)9,   (short)0,   (short)0,   GameVersion.Version0_75),
            ((byte)9,   (short)1,   (short)1,   GameVersion.Version0_45),
            ((byte)9,   (short)2,   (short)9,   GameVersion.Version0_75),
            ((byte)9,   (short)10,  (short)13,  GameVersion.Version0_34),
            ((byte)9,   (short)14,  (short)14,  GameVersion.Version0_45),
            ((byte)9,   (short)15,  (short)15,  GameVersion.Version0_95_04),
            ((byte)9,   (short)16,  (short)16,  GameVersion.Version0_84),
            ((byte)9,   (short)17,  (short)20,  GameVersion.Version0_95_11),
            ((byte)9,   (short)21,  (short)28,  GameVersion.Version0_99_33),
            ((byte)9,   (short)29,  (short)33,  GameVersion.Season1),
            ((byte)9,   (short)34,  (short)38,  GameVersion.Season2),
            ((byte)9,   (short)39,  (short)41,  GameVersion.Season3Episode1),
            ((byte)9,   (short)42,  (short)43,  GameVersion.Season4Episode1),
            ((byte)9,   (short)44,  (short)44,  GameVersion.Season6Episode2),
            ((byte)9,   (short)45,  (short)52,  GameVersion.Season4Episode1),
            ((byte)9,   (short)59,  (short)61,  GameVersion.Season6Episode1),
            ((byte)9,   (short)73,  (short)73,  GameVersion.Season6Episode2),
            ((byte)10,  (short)0,   (short)9,   GameVersion.Version0_75),
            ((byte)10,  (short)10,  (short)13,  GameVersion.Version0_34),
            ((byte)10,  (short)14,  (short)14,  GameVersion.Version0_45),
            ((byte)10,  (short)15,  (short)15,  GameVersion.Version0_95_04),
            ((byte)10,  (short)16,  (short)16,  GameVersion.Version0_84),
            ((byte)10,  (short)17,  (short)20,  GameVersion.Version0_95_11),
            ((byte)10,  (short)21,  (short)28,  GameVersion.Version0_99_33),
            ((byte)10,  (short)29,  (short)33,  GameVersion.Season1),
            ((byte)10,  (short)34,  (short)38,  GameVersion.Season2),
            ((byte)10,  (short)39,  (short)41,  GameVersion.Season3Episode1),
            ((byte)10,  (short)42,  (short)43,  GameVersion.Season4Episode1),
            ((byte)10,  (short)44,  (short)44,  GameVersion.Season6Episode2),
            ((byte)10,  (short)45,  (short)52,  GameVersion.Season4Episode1),
            ((byte)11,  (short)0,   (short)9,   GameVersion.Version0_75),
            ((byte)11,  (short)10,  (short)13,  GameVersion.Version0_34),
            ((byte)11,  (short)14,  (short)14,  GameVersion.Version0_45),
            ((byte)11,  (short)15,  (short)15,  GameVersion.Version0_95_04),
            ((byte)11,  (short)16,  (short)16,  GameVersion.Version0_84),
            ((byte)11,  (short)17,  (short)20,  GameVersion.Version0_95_11),
            ((byte)11,  (short)21,  (short)28,  GameVersion.Version0_99_33),
            ((byte)11,  (short)29,  (short)33,  GameVersion.Season1),
            ((byte)11,  (short)34,  (short)38,  GameVersion.Season2),
            ((byte)11,  (short)39,  (short)41,  GameVersion.Season3Episode1),
            ((byte)11,  (short)42,  (short)43,  GameVersion.Season4Episode1),
            ((byte)11,  (short)44,  (short)44,  GameVersion.Season6Episode2),
            ((byte)11,  (short)45,  (short)52,  GameVersion.Season4Episode1),
            ((byte)11,  (short)59,  (short)61,  GameVersion.Season6Episode1),
            ((byte)11,  (short)73,  (short)73,  GameVersion.Season6Episode2),
            ((byte)12,  (short)0,   (short)2,   GameVersion.Version0_75),
            ((byte)12,  (short)3,   (short)6,   GameVersion.Version0_95_11),
            ((byte)12,  (short)7,   (short)7,   GameVersion.Version0_84),
            ((byte)12,  (short)8,   (short)8,   GameVersion.Version0_75),
            ((byte)12,  (short)9,   (short)10,  GameVersion.Version0_34),
            ((byte)12,  (short)11,  (short)11,  GameVersion.Version0_75),
            ((byte)12,  (short)12,  (short)14,  GameVersion.Version0_95_11),
            ((byte)12,  (short)15,  (short)15,  GameVersion.Version0_68),
            ((byte)12,  (short)16,  (short)19,  GameVersion.Version0_95_11),
            ((byte)12,  (short)21,  (short)24,  GameVersion.Version0_99_33),
            ((byte)12,  (short)30,  (short)31,  GameVersion.Season1),
            ((byte)12,  (short)32,  (short)40,  GameVersion.Season2),
            ((byte)12,  (short)41,  (short)42,  GameVersion.Season3Episode1),
            ((byte)12,  (short)43,  (short)43,  GameVersion.Season3Episode2),
            ((byte)12,  (short)44,  (short)48,  GameVersion.Season4Episode1),
            ((byte)12,  (short)49,  (short)50,  GameVersion.Season6Episode1),
            ((byte)12,  (short)60,  (short)64,  GameVersion.Season4Episode1),
            ((byte)12,  (short)65,  (short)65,  GameVersion.Season6Episode1),
            ((byte)12,  (short)70,  (short)70,  GameVersion.Season4Episode1),
            ((byte)12,  (short)71,  (short)72,  GameVersion.Season5Episode4),
            ((byte)12,  (short)73,  (short)74,  GameVersion.Season6Episode1),
            ((byte)12,  (short)100, (short)104, GameVersion.Season4Episode1),
            ((byte)12,  (short)105, (short)105, GameVersion.Season6Episode1),
            ((byte)12,  (short)106, (short)110, GameVersion.Season5Episode4),
            ((byte)12,  (short)111, (short)111, GameVersion.Season6Episode1),
            ((byte)12,  (short)112, (short)116, GameVersion.Season5Episode4),
            ((byte)12,  (short)117, (short)129, GameVersion.Season6Episode1),
            ((byte)12,  (short)130, (short)134, GameVersion.Season5Episode2),
            ((byte)12,  (short)135, (short)135, GameVersion.Season6Episode1),
            ((byte)13,  (short)0,   (short)2,   GameVersion.Version0_75),
            ((byte)13,  (short)3,   (short)3,   GameVersion.Version0_94_02),
            ((byte)13,  (short)4,   (short)5,   GameVersion.Version0_99_33),
            ((byte)13,  (short)8,   (short)9,   GameVersion.Version0_75),
            ((byte)13,  (short)10,  (short)10,  GameVersion.Version0_64),
            ((byte)13,  (short)11,  (short)11,  GameVersion.Version1_00_19),
            ((byte)13,  (short)12,  (short)13,  GameVersion.Version0_75),
            ((byte)13,  (short)14,  (short)15,  GameVersion.Version0_95_11),
            ((byte)13,  (short)16,  (short)19,  GameVersion.Version0_96_25),
            ((byte)13,  (short)29,  (short)29,  GameVersion.Version1_00_19),
            ((byte)13,  (short)30,  (short)31,  GameVersion.Version0_99_33),
            ((byte)13,  (short)32,  (short)37,  GameVersion.Season1),
            ((byte)13,  (short)38,  (short)38,  GameVersion.Season2),
            ((byte)13,  (short)40,  (short)40,  GameVersion.Season2),
            ((byte)13,  (short)42,  (short)42,  GameVersion.Season2),
            ((byte)13,  (short)49,  (short)53,  GameVersion.Season2),
            ((byte)13,  (short)64,  (short)65,  GameVersion.Season5Episode2),
            ((byte)13,  (short)68,  (short)68,  GameVersion.Season4Episode1),
            ((byte)13,  (short)125, (short)125, GameVersion.Season5Episode1),
            ((byte)14,  (short)0,   (short)6,   GameVersion.Version0_75),
            ((byte)14,  (short)7,   (short)7,   GameVersion.Version1_00_19),
            ((byte)14,  (short)8,   (short)10,  GameVersion.Version0_75),
            ((byte)14,  (short)11,  (short)11,  GameVersion.Version0_48),
            ((byte)14,  (short)13,  (short)14,  GameVersion.Version0_75),
            ((byte)14,  (short)16,  (short)16,  GameVersion.Version0_84),
            ((byte)14,  (short)17,  (short)19,  GameVersion.Version0_95_04),
            ((byte)14,  (short)21,  (short)22,  GameVersion.Version0_94_02),
            ((byte)14,  (short)23,  (short)26,  GameVersion.Version0_95_11),
            ((byte)14,  (short)28,  (short)29,  GameVersion.Version0_99_33),
            ((byte)14,  (short)31,  (short)31,  GameVersion.Season1),
            ((byte)14,  (short)35,  (short)40,  GameVersion.Season1),
            ((byte)14,  (short)41,  (short)50,  GameVersion.Season2),
            ((byte)14,  (short)52,  (short)52,  GameVersion.Season2),
            ((byte)14,  (short)63,  (short)63,  GameVersion.Version0_89_03),
            ((byte)14,  (short)65,  (short)67,  GameVersion.Season2),
            ((byte)14,  (short)68,  (short)68,  GameVersion.Season3Episode1),
            ((byte)14,  (short)91,  (short)91,  GameVersion.Season5Episode2),
            ((byte)14,  (short)101, (short)111, GameVersion.Season5Episode1),
            ((byte)14,  (short)141, (short)144, GameVersion.Season5Episode2),
            ((byte)14,  (short)162, (short)163, GameVersion.Season6Episode2),
            ((byte)14,  (short)169, (short)169, GameVersion.Season6Episode1),
            ((byte)15,  (short)0,   (short)8,   GameVersion.Version0_75),
            ((byte)15,  (short)9,   (short)9,   GameVersion.Version0_45),
            ((byte)15,  (short)10,  (short)10,  GameVersion.Version0_75),
            ((byte)15,  (short)11,  (short)11,  GameVersion.Version0_64),
            ((byte)15,  (short)12,  (short)12,  GameVersion.Version0_95_04),
            ((byte)15,  (short)13,  (short)13,  GameVersion.Version0_84),
            ((byte)15,  (short)14,  (short)15,  GameVersion.Version0_95_11),
            ((byte)15,  (short)16,  (short)18,  GameVersion.Version0_97_16),
            ((byte)15,  (short)19,  (short)20,  GameVersion.Season3Episode1),
            ((byte)15,  (short)21,  (short)21,  GameVersion.Season4Episode1),
            ((byte)15,  (short)22,  (short)22,  GameVersion.Season3Episode1),
            ((byte)15,  (short)23,  (short)23,  GameVersion.Season4Episode1),
            ((byte)15,  (short)24,  (short)24,  GameVersion.Season3Episode1),
            ((byte)15,  (short)26,  (short)27,  GameVersion.Season3Episode2),
            ((byte)15,  (short)28,  (short)29,  GameVersion.Season4Episode1),
            ((byte)15,  (short)30,  (short)36,  GameVersion.Season6Episode1),
        ];
}

/*
 * Ensures the game configuration has exactly one ArenaHerald definition under Number 900 and a
 * fixed spawn of it on each listed map. Initialize first looks for a definition already at 900;
 * failing that, it takes over a matching definition at 595, and only then creates a new passive
 * NPC. It then adds one single-tile spawn per entry in Spots, skipping maps that are absent or
 * already spawn the herald, so repeated runs add nothing twice.
 */
namespace RENVOLOR.Persistence.Initialization.VersionSeasonSix;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Properties;

using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ArenaHerald NPC with the Number <c>900</c>. An earlier definition with the Number <c>595</c>
/// is taken over when present.
/// </summary>
public sealed class RenvolorArenaHeraldInitializer
{
    /// <summary>The NPC Number of the ArenaHerald.</summary>
    public const short Number = 900;

    /// <summary>The Number of the earlier ArenaHerald definition.</summary>
    internal const short EarlyNumber = 595;

    private readonly IContext _context;

    private readonly GameConfiguration _gameConfiguration;

    /// <summary>Creates an <see cref="RenvolorArenaHeraldInitializer"/> instance.</summary>
    /// <param name="context">The persistence context.</param>
    /// <param name="gameConfiguration">The game configuration instance.</param>
    public RenvolorArenaHeraldInitializer(IContext context, GameConfiguration gameConfiguration)
    {
        _context = context;
        _gameConfiguration = gameConfiguration;
    }

    /// <summary>Initializes the ArenaHerald definition and its spawn spots.</summary>
    public void Initialize()
    {
        var herald = _gameConfiguration.Monsters.FirstOrDefault(m => m.Number == Number);
        if (herald is null)
        {
            // Only reached when nothing uses 900 yet; a 595 entry whose neutral name does not
            // start with "Arena Herald" is left alone.
            if (_gameConfiguration.Monsters.FirstOrDefault(IsEarlyHerald) is { } earlyHerald)
            {
                // The reused entry keeps its existing GUID, object kind and other settings; only
                // its number and name change.
                earlyHerald.Number = Number;
                earlyHerald.Designation = LocalizedStringResourceExtensions.FromResource(() => MonsterNames.ArenaHerald);
                herald = earlyHerald;
            }
        }

        if (herald is null)
        {
            herald = _context.CreateNew<MonsterDefinition>();
            herald.Number = Number;
            herald.Designation = LocalizedStringResourceExtensions.FromResource(() => MonsterNames.ArenaHerald);
            herald.ObjectKind = NpcObjectKind.PassiveNpc;
            // The GUID is derived from the number, so a second run produces the same identity for
            // the new definition.
            GuidHelper.SetGuid(herald, herald.Number);
            _gameConfiguration.Monsters.Add(herald);
        }

        foreach (var (mapNumber, x, y) in Spots)
        {
            var map = _gameConfiguration.Maps.FirstOrDefault(m => m.Number == mapNumber);
            if (map is null)
            {
                continue;
            }

            // Matching by Number rather than by the herald instance also recognises spawns that
            // point at an equal definition.
            if (map.MonsterSpawns.Any(s => s.MonsterDefinition?.Number == Number))
            {
                continue;
            }

            var spawn = _context.CreateNew<MonsterSpawnArea>();
            // The map number is offset by 4000 for the GUID, e.g. map 3 gives 4003.
            GuidHelper.SetGuid(spawn, (short)(mapNumber + 4000), Number);
            spawn.GameMap = map;
            spawn.MonsterDefinition = herald;
            spawn.Quantity = 1;
            spawn.SpawnTrigger = SpawnTrigger.AutomaticDuringMapInitialization;
            spawn.Direction = Direction.SouthEast;
            // Equal bounds make the spawn area a single tile at (x, y).
            spawn.X1 = x;
            spawn.X2 = x;
            spawn.Y1 = y;
            spawn.Y2 = y;
            map.MonsterSpawns.Add(spawn);
        }
    }

    /// <summary>
    /// A null neutral name counts as empty, so it never matches.
    /// </summary>
    private static bool IsEarlyHerald(MonsterDefinition monster) =>
        monster.Number == EarlyNumber && (monster.Designation.ValueInNeutralLanguage ?? string.Empty).StartsWith("Arena Herald", System.StringComparison.Ordinal);

    /// <summary>
    /// Arena Herald spawn spots.
    /// </summary>
    internal static IReadOnlyList<(short Map, byte X, byte Y)> Spots { get; } =
    [
        (0, 133, 117),
        (2, 199, 34),
        (3, 170, 108),
        (Maps.Elvenland.Number, 48, 222)
    ];
}

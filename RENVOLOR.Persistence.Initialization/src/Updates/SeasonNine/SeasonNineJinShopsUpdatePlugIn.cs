/*
 * Gives two NPC definitions a merchant window and a potion shop, and places each NPC once on its
 * map. For each JinTargets entry, the monster definition is found by number. A store is built
 * through PotionShopStorageBuilder only when the NPC has none yet. The NPC is then given a spawn
 * at one fixed tile, unless the target map is missing or already spawns that NPC. The store step
 * and the spawn step are independent, so an NPC that already has a store still gets its spawn.
 * Running this again adds nothing.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates.SeasonNine;

/// <summary>
/// Gives two NPCs a potion shop when they have no store yet
/// and places them on their maps.
/// </summary>
[PlugIn]
[Display(
	Name = nameof(PlugInResources.SeasonNineJinShopsUpdatePlugIn_Name),
	Description = nameof(PlugInResources.SeasonNineJinShopsUpdatePlugIn_Description),
	ResourceType = typeof(PlugInResources))]
[Guid("E4A91F30-8C62-4D7E-A51B-9F2D4C6E8103")]
public class SeasonNineJinShopsUpdatePlugIn : SeasonNineUpdatePlugInBase
{
	// NPC 583 on map 91 and NPC 604 on map 92.
	private static readonly (
		short NpcNumber,
		byte MapNumber,
		short SpawnSequence,
		byte X,
		byte Y)[] JinTargets =
	[
		(583, 91, 231, 55, 195),
		(604, 92, 1, 56, 202),
	];

	/// <summary>
	/// Initializes a new instance of the <see cref="SeasonNineJinShopsUpdatePlugIn"/> class.
	/// </summary>
	public SeasonNineJinShopsUpdatePlugIn()
	{
	}

	/// <summary>
	/// Passes the predicate through to the base class constructor.
	/// </summary>
	internal SeasonNineJinShopsUpdatePlugIn(Func<bool> isSeasonNine) : base(isSeasonNine)
	{
	}
	/// <inheritdoc />
	public override string Name => PlugInResources.SeasonNineJinShopsUpdatePlugIn_Name;
	/// <inheritdoc />
	public override string Description => PlugInResources.SeasonNineJinShopsUpdatePlugIn_Description;
	/// <inheritdoc />
	public override DateTime CreatedAt => new(2026, 11, 22, 12, 46, 0, DateTimeKind.Utc);
	/// <inheritdoc />
	protected override ValueTask ApplySeasonNineAsync(IContext context, GameConfiguration gameConfiguration)
	{
		foreach (var (npcNumber, mapNumber, spawnSequence, x, y) in JinTargets)
		{
			var npc = gameConfiguration.Monsters.FirstOrDefault(m => m.Number == npcNumber);
			// A missing NPC skips the whole entry, both the store and the spawn.
			if (npc is null)
				continue;

			// An existing store is kept as it is and its window setting is not touched.
			if (npc.MerchantStore is null)
			{
				npc.NpcWindow = NpcWindow.Merchant;
				// The NPC number is passed on to the builder along with the context and
				// configuration.
				npc.MerchantStore = PotionShopStorageBuilder.Build(context, gameConfiguration, npcNumber);
			}

			var map = gameConfiguration.Maps.FirstOrDefault(m => m.Number == mapNumber);
			// A spawn of this NPC anywhere on the map counts, whatever its position, so a second
			// spawn is never added.
			if (map is null || map.MonsterSpawns.Any(s => s.MonsterDefinition?.Number == npcNumber))
				continue;

			var spawn = context.CreateNew<MonsterSpawnArea>();
			// The id inputs are the map number and the entry's own sequence, 231 for map 91 and 1
			// for map 92.
			GuidHelper.SetGuid(spawn, mapNumber, spawnSequence);
			spawn.GameMap = map;
			spawn.MonsterDefinition = npc;
			spawn.Quantity = 1;
			spawn.Direction = Direction.South;
			spawn.SpawnTrigger = SpawnTrigger.Automatic;
			// Setting both corners to the same point makes the area a single tile, for example
			// (55, 195) on map 91 for NPC 583.
			spawn.X1 = x;
			spawn.X2 = x;
			spawn.Y1 = y;
			spawn.Y2 = y;
			// Adding the spawn to the map is what later runs detect through the MonsterSpawns
			// check.
			map.MonsterSpawns.Add(spawn);
		}

		return ValueTask.CompletedTask;
	}
}

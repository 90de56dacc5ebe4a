/*
 * Adds the maps listed in SeasonNineMapsCatalog to the game configuration, along with their gates
 * and monster spawns, and then links those maps to every game server configuration.
 * AddMapsGatesAndSpawns works in stages that depend on their order: create the missing maps, link
 * safezones, create exit gates keyed by catalog index, create enter gates that target those exit
 * gates, and finally add spawns. Every stage skips entries that already exist, so a rerun does not
 * duplicate maps, gates, spawns or server map entries.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates.SeasonNine;

/// <summary>
/// Adds the Season Nine maps with their gates and spawns, and assigns
/// the maps to all game servers.
/// </summary>
[PlugIn]
[Display(
	Name = nameof(PlugInResources.SeasonNineMapsAndGatesUpdatePlugIn_Name),
	Description = nameof(PlugInResources.SeasonNineMapsAndGatesUpdatePlugIn_Description),
	ResourceType = typeof(PlugInResources))]
[Guid("B5C9D3E2-4F8A-4B1C-92D6-7E3F1A5C8045")]
public class SeasonNineMapsAndGatesUpdatePlugIn : SeasonNineUpdatePlugInBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="SeasonNineMapsAndGatesUpdatePlugIn"/> class.
	/// </summary>
	public SeasonNineMapsAndGatesUpdatePlugIn()
	{
	}

	/// <summary>
	/// Passes the predicate through to the base class constructor.
	/// </summary>
	internal SeasonNineMapsAndGatesUpdatePlugIn(Func<bool> isSeasonNine) : base(isSeasonNine)
	{
	}
	/// <inheritdoc />
	public override string Name => PlugInResources.SeasonNineMapsAndGatesUpdatePlugIn_Name;
	/// <inheritdoc />
	public override string Description => PlugInResources.SeasonNineMapsAndGatesUpdatePlugIn_Description;
	/// <inheritdoc />
	public override DateTime CreatedAt => new(2026, 11, 22, 0, 30, 0, DateTimeKind.Utc);

	/// <summary>Gets the plug-in version number.</summary>
	public override int Version => 2;

	/// <summary>Gets the update timestamp written to the database state.</summary>
	public override DateTime UpdatedAt => new(2026, 12, 4, 1, 0, 0, DateTimeKind.Utc);

	/// <inheritdoc />
	protected override async ValueTask ApplySeasonNineAsync(IContext context, GameConfiguration gameConfiguration)
	{
		AddMapsGatesAndSpawns(context, gameConfiguration);

		// Resolves the catalog maps after creation. OfType drops the nulls for catalog numbers
		// that are still absent from the configuration.
		var seasonNineMaps = SeasonNineMapsCatalog.Maps
			.Select(spec => gameConfiguration.Maps.FirstOrDefault(m => m.Number == spec.Number))
			.OfType<GameMapDefinition>()
			.ToList();

		// Each server receives every Season Nine map it does not already list by number.
		var gameServers = await context.GetAsync<GameServerConfiguration>().ConfigureAwait(false);
		foreach (var gameServer in gameServers)
			foreach (var map in seasonNineMaps)
				if (!gameServer.Maps.Any(m => m.Number == map.Number))
					gameServer.Maps.Add(map);
	}

	private void AddMapsGatesAndSpawns(IContext context, GameConfiguration gameConfiguration)
	{
		// GroupBy keeps the first map for each number, so duplicate numbers do not make
		// ToDictionary throw.
		var maps = gameConfiguration.Maps
			.GroupBy(m => m.Number)
			.ToDictionary(g => g.Key, g => g.First());
		// Map 0 serves as a template for drop item groups. When it is absent, new maps start with
		// none.
		maps.TryGetValue(0, out var template);

		// Safezone back links need the created map, so they are wired below.
		var safezonePairs = new List<(GameMapDefinition Map, byte Safezone)>();
		foreach (var spec in SeasonNineMapsCatalog.Maps)
		{
			// A map that already exists is neither changed nor added to safezonePairs, so its
			// safezone link is kept.
			if (maps.ContainsKey(spec.Number))
				continue;

			var map = context.CreateNew<GameMapDefinition>();
			GuidHelper.SetGuid(map, spec.Number, 0);
			map.Number = spec.Number;
			map.Name = spec.NameExpression.FromResource();
			map.ExpMultiplier = 1.0;
			// The terrain data is loaded from the resource file named in the catalog entry.
			map.TerrainData = TerrainUpdateHelper.ReadTerrainResource(spec.TerrainFileName);
			if (template is not null)
				foreach (var itemDrop in template.DropItemGroups)
					map.DropItemGroups.Add(itemDrop);
			gameConfiguration.Maps.Add(map);
			// Registering the new map lets the safezone, gate and spawn stages below find it.
			maps[spec.Number] = map;
			safezonePairs.Add((map, spec.SafezoneMapNumber));
		}

		// This runs only after every map exists, so a safezone that is itself a new catalog map
		// resolves regardless of catalog order. An unknown safezone number leaves the link unset.
		foreach (var (map, safezoneMapNumber) in safezonePairs)
			if (maps.TryGetValue(safezoneMapNumber, out var safezone))
				map.SafezoneMap = safezone;

		// Exit gates by their catalog index, which the enter gates target.
		var exitGates = new Dictionary<short, ExitGate>();
		foreach (var spec in SeasonNineMapsCatalog.ExitGates)
		{
			if (!maps.TryGetValue(spec.MapNumber, out var map))
				continue;

			// A gate with the same spawn flag and the same rectangle is reused, so enter gates can
			// still target it by index.
			var existing = map.ExitGates.FirstOrDefault(g =>
				g.IsSpawnGate == spec.IsSpawnGate && g.X1 == spec.X1 && g.Y1 == spec.Y1
				&& g.X2 == spec.X2 && g.Y2 == spec.Y2);
			if (existing is not null)
			{
				exitGates[spec.Index] = existing;
				continue;
			}

			var gate = context.CreateNew<ExitGate>();
			// The gate id is taken from the catalog index.
			GuidHelper.SetGuid(gate, spec.Index);
			gate.Map = map;
			gate.X1 = spec.X1;
			gate.Y1 = spec.Y1;
			gate.X2 = spec.X2;
			gate.Y2 = spec.Y2;
			gate.Direction = spec.Direction;
			gate.IsSpawnGate = spec.IsSpawnGate;
			map.ExitGates.Add(gate);
			exitGates[spec.Index] = gate;
		}

		foreach (var spec in SeasonNineMapsCatalog.EnterGates)
		{
			// The entry is skipped when its map is missing, when the target exit gate was never
			// resolved because that gate's map is missing, or when the map already has a gate with
			// this number.
			if (!maps.TryGetValue(spec.MapNumber, out var map)
				|| !exitGates.TryGetValue(spec.TargetGateIndex, out var targetGate)
				|| map.EnterGates.Any(g => g.Number == spec.Number))
				continue;

			var gate = context.CreateNew<EnterGate>();
			GuidHelper.SetGuid(gate, spec.Number);
			gate.Number = spec.Number;
			gate.TargetGate = targetGate;
			gate.LevelRequirement = spec.LevelRequirement;
			gate.X1 = spec.X1;
			gate.Y1 = spec.Y1;
			gate.X2 = spec.X2;
			gate.Y2 = spec.Y2;
			map.EnterGates.Add(gate);
		}

		// Monsters are keyed the same way, with the first definition winning for each number.
		var monsters = gameConfiguration.Monsters
			.GroupBy(m => m.Number)
			.ToDictionary(g => g.Key, g => g.First());

		foreach (var spec in SeasonNineMapsCatalog.Spawns)
		{
			// A spawn counts as present only if it has the same monster number and the exact same
			// rectangle, so the same monster may appear elsewhere on the map.
			if (!maps.TryGetValue(spec.MapNumber, out var map)
				|| !monsters.TryGetValue(spec.MonsterNumber, out var monster)
				|| map.MonsterSpawns.Any(s =>
					s.MonsterDefinition?.Number == spec.MonsterNumber
					&& s.X1 == spec.X1 && s.Y1 == spec.Y1 && s.X2 == spec.X2 && s.Y2 == spec.Y2))
				continue;

			var spawn = context.CreateNew<MonsterSpawnArea>();
			// The spawn id inputs are the map number and the catalog spawn number.
			GuidHelper.SetGuid(spawn, spec.MapNumber, spec.Number);
			spawn.GameMap = map;
			spawn.MonsterDefinition = monster;
			spawn.Quantity = spec.Quantity;
			spawn.Direction = spec.Direction;
			spawn.SpawnTrigger = SpawnTrigger.Automatic;
			spawn.X1 = spec.X1;
			spawn.Y1 = spec.Y1;
			spawn.X2 = spec.X2;
			spawn.Y2 = spec.Y2;
			map.MonsterSpawns.Add(spawn);
		}
	}
}

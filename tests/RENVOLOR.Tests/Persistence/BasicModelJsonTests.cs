/*
 * Round-trips model objects through System.Text.Json using ReferenceResolvingTypeInfoResolver and
 * IdReferenceHandler. The first test checks that shared and cyclic references come back as the
 * same instances. The second test checks that default EF model instances, looked up by type name,
 * survive a round trip.
 */
using System.Text.Json;
using RENVOLOR.Persistence.BasicModel;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Tests.Persistence;

public class BasicModelJsonTests
{
    [Fact]
    public void GameConfigurationRoundTripResolvesReferencesToTheSameObjects()
    {
        var configuration = new GameConfiguration { Id = Guid.NewGuid(), MaximumLevel = 400 };
        var lorencia = new GameMapDefinition { Id = Guid.NewGuid(), Number = 0 };
        var dungeon = new GameMapDefinition { Id = Guid.NewGuid(), Number = 1, SafezoneMap = lorencia };
        var spider = new MonsterDefinition { Id = Guid.NewGuid(), Number = 3 };
        // The graph shares objects: lorencia appears in Maps and as SafezoneMap, spider appears in
        // Monsters and on the spawn, and dungeon appears in Maps and as the spawn's GameMap, which
        // is a cycle through MonsterSpawns.
        var spawn = new MonsterSpawnArea { Id = Guid.NewGuid(), MonsterDefinition = spider, GameMap = dungeon, Quantity = 5 };
        dungeon.MonsterSpawns.Add(spawn);
        configuration.Maps.Add(lorencia);
        configuration.Maps.Add(dungeon);
        configuration.Monsters.Add(spider);

        var json = JsonSerializer.Serialize(configuration, Options());
        var read = JsonSerializer.Deserialize<GameConfiguration>(json, Options())!;

        Assert.Equal(400, read.MaximumLevel);
        var readLorencia = read.Maps.Single(m => m.Number == 0);
        var readDungeon = read.Maps.Single(m => m.Number == 1);
        var readSpawn = readDungeon.MonsterSpawns.Single();
        // Assert.Same checks identity, so a second copy with equal values would fail.
        Assert.Same(readLorencia, readDungeon.SafezoneMap);
        Assert.Same(read.Monsters.Single(), readSpawn.MonsterDefinition);
        Assert.Same(readDungeon, readSpawn.GameMap);
        Assert.Equal(5, readSpawn.Quantity);
    }

    [Theory]
    [InlineData("ItemDefinition")]
    [InlineData("ItemCraftingResultItem")]
    public void EntityFrameworkModelWithUnsetOptionalReferencesRoundTrips(string typeName)
    {
        // The written JSON holds null for each unset optional reference, e.g. no skill or no item slot.
        var type = typeof(RENVOLOR.Persistence.EntityFramework.EntityDataContext).Assembly.GetType("RENVOLOR.Persistence.EntityFramework.Model." + typeName)!;
        // Activator.CreateInstance needs a parameterless constructor; a wrong type name leaves
        // type null and throws here.
        var json = JsonSerializer.Serialize(Activator.CreateInstance(type), type, Options());

        Assert.IsType(type, JsonSerializer.Deserialize(json, type, Options()));
    }

    /// <summary>
    /// Each call builds new options, so serialization and deserialization do not share a resolver
    /// or reference handler instance.
    /// </summary>
    private static JsonSerializerOptions Options() => new()
    {
        TypeInfoResolver = new ReferenceResolvingTypeInfoResolver(),
        ReferenceHandler = new IdReferenceHandler(),
    };
}

using System;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MonsterSpawnAreaReferenceResolvingConverter : ReferenceResolvingConverterBase<MonsterSpawnArea>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("monsterDefinition", typeof(MonsterDefinition), false),
        new ReferenceResolvingProperty("gameMap", typeof(GameMapDefinition), false),
        new ReferenceResolvingProperty("X1", typeof(byte), false),
        new ReferenceResolvingProperty("Y1", typeof(byte), false),
        new ReferenceResolvingProperty("X2", typeof(byte), false),
        new ReferenceResolvingProperty("Y2", typeof(byte), false),
        new ReferenceResolvingProperty("Direction", typeof(RENVOLOR.DataModel.Configuration.Direction), false),
        new ReferenceResolvingProperty("Quantity", typeof(short), false),
        new ReferenceResolvingProperty("SpawnTrigger", typeof(RENVOLOR.DataModel.Configuration.SpawnTrigger), false),
        new ReferenceResolvingProperty("WaveNumber", typeof(byte), false),
        new ReferenceResolvingProperty("MaximumHealthOverride", typeof(int?), false),
    };

    public MonsterSpawnAreaReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MonsterSpawnArea target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var id = ReadValue<Guid>(ref reader, options);
                target.Id = id;
                return;
            case 1:
                var monsterDefinition = ReadValue<MonsterDefinition>(ref reader, options);
                if (monsterDefinition is not null)
                {
                    target.RawMonsterDefinition = monsterDefinition;
                    return;
                }

                break;
            case 2:
                var gameMap = ReadValue<GameMapDefinition>(ref reader, options);
                if (gameMap is not null)
                {
                    target.RawGameMap = gameMap;
                    return;
                }

                break;
            case 3:
                var x1 = ReadValue<byte>(ref reader, options);
                target.X1 = x1;
                return;
            case 4:
                var y1 = ReadValue<byte>(ref reader, options);
                target.Y1 = y1;
                return;
            case 5:
                var x2 = ReadValue<byte>(ref reader, options);
                target.X2 = x2;
                return;
            case 6:
                var y2 = ReadValue<byte>(ref reader, options);
                target.Y2 = y2;
                return;
            case 7:
                var direction = ReadValue<RENVOLOR.DataModel.Configuration.Direction>(ref reader, options);
                target.Direction = direction;
                return;
            case 8:
                var quantity = ReadValue<short>(ref reader, options);
                target.Quantity = quantity;
                return;
            case 9:
                var spawnTrigger = ReadValue<RENVOLOR.DataModel.Configuration.SpawnTrigger>(ref reader, options);
                target.SpawnTrigger = spawnTrigger;
                return;
            case 10:
                var waveNumber = ReadValue<byte>(ref reader, options);
                target.WaveNumber = waveNumber;
                return;
            case 11:
                var maximumHealthOverride = ReadValue<int?>(ref reader, options);
                if (maximumHealthOverride.HasValue)
                {
                    target.MaximumHealthOverride = maximumHealthOverride;
                    return;
                }

                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MonsterSpawnArea target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}

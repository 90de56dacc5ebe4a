#nullable disable
using System;
using System.Linq;
using System.Text.Json;
using System.CodeDom.Compiler;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MiniGameChangeEventReferenceResolvingConverter : ReferenceResolvingConverterBase<MiniGameChangeEvent>
{
	public MiniGameChangeEventReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
	{
	}

	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
	{
		new(nameof(MiniGameChangeEvent.Id), typeof(Guid), false), // Index 0
		new(nameof(MiniGameChangeEvent.RawTerrainChanges), typeof(MiniGameTerrainChange), /*collection:*/ true), // Index 1
		new(nameof(MiniGameChangeEvent.TargetDefinitionId), typeof(Guid?), false), // Index 2
		new(nameof(MiniGameChangeEvent.RawTargetDefinition), typeof(MonsterDefinition), false), // Index 3
		new(nameof(MiniGameChangeEvent.TargetDefinition), typeof(RENVOLOR.DataModel.Configuration.MonsterDefinition), false), // Index 4
		new(nameof(MiniGameChangeEvent.SpawnAreaId), typeof(Guid?), false), // Index 5
		new(nameof(MiniGameChangeEvent.RawSpawnArea), typeof(MonsterSpawnArea), false), // Index 6
		new(nameof(MiniGameChangeEvent.SpawnArea), typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea), false), // Index 7
		new(nameof(MiniGameChangeEvent.Index), typeof(int), false), // Index 8
		new(nameof(MiniGameChangeEvent.Description), typeof(RENVOLOR.Interfaces.LocalizedString), false), // Index 9
		new(nameof(MiniGameChangeEvent.Message), typeof(RENVOLOR.Interfaces.LocalizedString), false), // Index 10
		new(nameof(MiniGameChangeEvent.Target), typeof(RENVOLOR.DataModel.Configuration.KillTarget), false), // Index 11
		new(nameof(MiniGameChangeEvent.MinimumTargetLevel), typeof(short?), false), // Index 12
		new(nameof(MiniGameChangeEvent.NumberOfKills), typeof(short), false), // Index 13
		new(nameof(MiniGameChangeEvent.MultiplyKillsByPlayers), typeof(bool), false), // Index 14
	};

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MiniGameChangeEvent target, JsonSerializerOptions options)
	{
		switch (index)
		{
			case 0: // Id
				var idValue = ReadValue<Guid>(ref reader, options);
				target.Id = idValue;
				break;
			case 1: // RawTerrainChanges
				ReadCollectionItem(1, ref reader, target, options);
				break;
			case 2: // TargetDefinitionId
				if (ReadValue<Guid?>(ref reader, options) is { } targetDefinitionIdValue)
					target.TargetDefinitionId = targetDefinitionIdValue;
				break;
			case 3: // RawTargetDefinition
				if (ReadValue<MonsterDefinition>(ref reader, options) is { } rawTargetDefinitionValue)
					target.RawTargetDefinition = rawTargetDefinitionValue;
				break;
			case 4: // TargetDefinition
				if (ReadValue<RENVOLOR.DataModel.Configuration.MonsterDefinition>(ref reader, options) is { } targetDefinitionValue)
					target.TargetDefinition = targetDefinitionValue;
				break;
			case 5: // SpawnAreaId
				if (ReadValue<Guid?>(ref reader, options) is { } spawnAreaIdValue)
					target.SpawnAreaId = spawnAreaIdValue;
				break;
			case 6: // RawSpawnArea
				if (ReadValue<MonsterSpawnArea>(ref reader, options) is { } rawSpawnAreaValue)
					target.RawSpawnArea = rawSpawnAreaValue;
				break;
			case 7: // SpawnArea
				if (ReadValue<RENVOLOR.DataModel.Configuration.MonsterSpawnArea>(ref reader, options) is { } spawnAreaValue)
					target.SpawnArea = spawnAreaValue;
				break;
			case 8: // Index
				var indexValue = ReadValue<int>(ref reader, options);
				target.Index = indexValue;
				break;
			case 9: // Description
				var descriptionValue = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
				target.Description = descriptionValue;
				break;
			case 10: // Message
				var messageValue = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
				target.Message = messageValue;
				break;
			case 11: // Target
				var targetValue = ReadValue<RENVOLOR.DataModel.Configuration.KillTarget>(ref reader, options);
				target.Target = targetValue;
				break;
			case 12: // MinimumTargetLevel
				if (ReadValue<short?>(ref reader, options) is { } minimumTargetLevelValue)
					target.MinimumTargetLevel = minimumTargetLevelValue;
				break;
			case 13: // NumberOfKills
				var numberOfKillsValue = ReadValue<short>(ref reader, options);
				target.NumberOfKills = numberOfKillsValue;
				break;
			case 14: // MultiplyKillsByPlayers
				var multiplyKillsByPlayersValue = ReadValue<bool>(ref reader, options);
				target.MultiplyKillsByPlayers = multiplyKillsByPlayersValue;
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MiniGameChangeEvent target, JsonSerializerOptions options)
	{
		switch (index)
		{
			case 1: // RawTerrainChanges
				if (ReadValue<MiniGameTerrainChange>(ref reader, options) is { } terrainChangesValue
					&& target.RawTerrainChanges is { } terrainChangesCollection
					&& !terrainChangesCollection.Contains(terrainChangesValue))
				{
					terrainChangesCollection.Add(terrainChangesValue);
				}
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

}

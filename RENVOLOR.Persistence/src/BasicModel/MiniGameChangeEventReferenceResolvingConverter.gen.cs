namespace RENVOLOR.Persistence.BasicModel;

using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;

/// <summary>
/// High-performance System.Text.Json converter for <see cref="MiniGameChangeEvent"/> using Utf8JsonReader directly.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MiniGameChangeEventReferenceResolvingConverter : ReferenceResolvingConverterBase<MiniGameChangeEvent>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new("Id", typeof(Guid), false),
		new("terrainChanges", typeof(MiniGameTerrainChange), true),
		new("targetDefinition", typeof(MonsterDefinition), false),
		new("spawnArea", typeof(MonsterSpawnArea), false),
		new("Index", typeof(int), false),
		new("Description", typeof(LocalizedString), false),
		new("Message", typeof(LocalizedString), false),
		new("Target", typeof(KillTarget), false),
		new("MinimumTargetLevel", typeof(short?), false),
		new("NumberOfKills", typeof(short), false),
		new("MultiplyKillsByPlayers", typeof(bool), false)
	];

	public MiniGameChangeEventReferenceResolvingConverter(Type[] ignoredTypes)
		: base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(
		int index,
		ref Utf8JsonReader reader,
		MiniGameChangeEvent target,
		JsonSerializerOptions options)
	{
		switch (index)
		{
			case 0:
			{
				var value = ReadValue<Guid>(ref reader, options);
				target.Id = value;
                break;
            }

			case 2:
				{
					var value = ReadValue<MonsterDefinition>(ref reader, options);
					if (value is not null)
						target.RawTargetDefinition = value;
                    break;
                }

			case 3:
				{
					var value = ReadValue<MonsterSpawnArea>(ref reader, options);
					if (value is not null)
						target.RawSpawnArea = value;
                    break;
                }

			case 4:
			{
				var value = ReadValue<int>(ref reader, options);
				target.Index = value;
                break;
            }

			case 5:
			{
				var value = ReadValue<LocalizedString>(ref reader, options);
				target.Description = value;
                break;
            }

			case 6:
			{
				var value = ReadValue<LocalizedString>(ref reader, options);
				target.Message = value;
                break;
            }

			case 7:
			{
				var value = ReadValue<KillTarget>(ref reader, options);
				target.Target = value;
                break;
            }

			case 8:
			{
				var value = ReadValue<short?>(ref reader, options);
				if (value is not null)
					target.MinimumTargetLevel = value;
                break;
            }

			case 9:
			{
				var value = ReadValue<short>(ref reader, options);
				target.NumberOfKills = value;
                break;
            }

			case 10:
			{
				var value = ReadValue<bool>(ref reader, options);
				target.MultiplyKillsByPlayers = value;
                break;
            }

            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

	protected override void ReadCollectionItem(
		int index,
		ref Utf8JsonReader reader,
		MiniGameChangeEvent target,
		JsonSerializerOptions options)
	{
		switch (index)
		{
			case 1:
				{
					var item = ReadValue<MiniGameTerrainChange>(ref reader, options);
					if (item is null) break;

					var target_collection = target.RawTerrainChanges;
					if (!target_collection.Contains(item))
						target_collection.Add(item);
					break;
				}

            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}

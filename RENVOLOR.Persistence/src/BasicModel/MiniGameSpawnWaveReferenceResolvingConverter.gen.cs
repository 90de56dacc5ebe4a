namespace RENVOLOR.Persistence.BasicModel;

using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;

/// <summary>
/// High-performance System.Text.Json converter for <see cref="MiniGameSpawnWave"/> using Utf8JsonReader directly.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MiniGameSpawnWaveReferenceResolvingConverter : ReferenceResolvingConverterBase<MiniGameSpawnWave>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new("Id", typeof(Guid), false),
		new("WaveNumber", typeof(byte), false),
		new("Description", typeof(LocalizedString), false),
		new("Message", typeof(LocalizedString), false),
		new("StartTime", typeof(TimeSpan), false),
		new("EndTime", typeof(TimeSpan), false)
	];

	public MiniGameSpawnWaveReferenceResolvingConverter(Type[] ignoredTypes)
		: base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(
		int index,
		ref Utf8JsonReader reader,
		MiniGameSpawnWave target,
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

			case 1:
			{
				var value = ReadValue<byte>(ref reader, options);
				target.WaveNumber = value;
                break;
            }

			case 2:
			{
				var value = ReadValue<LocalizedString>(ref reader, options);
				target.Description = value;
                break;
            }

			case 3:
			{
				var value = ReadValue<LocalizedString>(ref reader, options);
				target.Message = value;
                break;
            }

			case 4:
			{
				var value = ReadValue<TimeSpan>(ref reader, options);
				target.StartTime = value;
                break;
            }

			case 5:
			{
				var value = ReadValue<TimeSpan>(ref reader, options);
				target.EndTime = value;
                break;
            }

            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

	protected override void ReadCollectionItem(
		int index,
		ref Utf8JsonReader reader,
		MiniGameSpawnWave target,
		JsonSerializerOptions options)
	{
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}

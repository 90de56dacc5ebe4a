namespace RENVOLOR.Persistence.BasicModel;

using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;

/// <summary>
/// High-performance System.Text.Json converter for <see cref="MiniGameRankingEntry"/> using Utf8JsonReader directly.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MiniGameRankingEntryReferenceResolvingConverter : ReferenceResolvingConverterBase<MiniGameRankingEntry>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new("Id", typeof(Guid), false),
		new("character", typeof(Character), false),
		new("miniGame", typeof(MiniGameDefinition), false),
		new("GameInstanceId", typeof(Guid), false),
		new("Timestamp", typeof(DateTime?), false),
		new("Score", typeof(int), false),
		new("Rank", typeof(int), false)
	];

	public MiniGameRankingEntryReferenceResolvingConverter(Type[] ignoredTypes)
		: base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(
		int index,
		ref Utf8JsonReader reader,
		MiniGameRankingEntry target,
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
					var value = ReadValue<Character>(ref reader, options);
					if (value is not null)
						target.RawCharacter = value;
                    break;
                }

			case 2:
				{
					var value = ReadValue<MiniGameDefinition>(ref reader, options);
					if (value is not null)
						target.RawMiniGame = value;
                    break;
                }

			case 3:
			{
				var value = ReadValue<Guid>(ref reader, options);
				target.GameInstanceId = value;
                break;
            }

			case 4:
			{
				var value = ReadValue<DateTime?>(ref reader, options);
				if (value is not null)
					target.Timestamp = value;
                break;
            }

			case 5:
			{
				var value = ReadValue<int>(ref reader, options);
				target.Score = value;
                break;
            }

			case 6:
			{
				var value = ReadValue<int>(ref reader, options);
				target.Rank = value;
                break;
            }

            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

	protected override void ReadCollectionItem(
		int index,
		ref Utf8JsonReader reader,
		MiniGameRankingEntry target,
		JsonSerializerOptions options)
	{
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}

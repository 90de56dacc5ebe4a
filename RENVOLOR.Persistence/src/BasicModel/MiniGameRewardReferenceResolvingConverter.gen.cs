namespace RENVOLOR.Persistence.BasicModel;

using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;

/// <summary>
/// High-performance System.Text.Json converter for <see cref="MiniGameReward"/> using Utf8JsonReader directly.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MiniGameRewardReferenceResolvingConverter : ReferenceResolvingConverterBase<MiniGameReward>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new("Id", typeof(Guid), false),
		new("itemReward", typeof(DropItemGroup), false),
		new("requiredKill", typeof(MonsterDefinition), false),
		new("Rank", typeof(int?), false),
		new("RewardType", typeof(MiniGameRewardType), false),
		new("RewardAmount", typeof(int), false),
		new("RequiredSuccess", typeof(MiniGameSuccessFlags), false)
	];

	public MiniGameRewardReferenceResolvingConverter(Type[] ignoredTypes)
		: base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(
		int index,
		ref Utf8JsonReader reader,
		MiniGameReward target,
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
					var value = ReadValue<DropItemGroup>(ref reader, options);
					if (value is not null)
						target.RawItemReward = value;
                    break;
                }

			case 2:
				{
					var value = ReadValue<MonsterDefinition>(ref reader, options);
					if (value is not null)
						target.RawRequiredKill = value;
                    break;
                }

			case 3:
			{
				var value = ReadValue<int?>(ref reader, options);
				if (value is not null)
					target.Rank = value;
                break;
            }

			case 4:
			{
				var value = ReadValue<MiniGameRewardType>(ref reader, options);
				target.RewardType = value;
                break;
            }

			case 5:
			{
				var value = ReadValue<int>(ref reader, options);
				target.RewardAmount = value;
                break;
            }

			case 6:
			{
				var value = ReadValue<MiniGameSuccessFlags>(ref reader, options);
				target.RequiredSuccess = value;
                break;
            }

            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

	protected override void ReadCollectionItem(
		int index,
		ref Utf8JsonReader reader,
		MiniGameReward target,
		JsonSerializerOptions options)
	{
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}

using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class GensMemberReferenceResolvingConverter : ReferenceResolvingConverterBase<GensMember>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("CharacterId", typeof(Guid), false),
		new ReferenceResolvingProperty("Gens", typeof(GensType), false),
		new ReferenceResolvingProperty("Contribution", typeof(int), false),
		new ReferenceResolvingProperty("Rank", typeof(byte), false),
		new ReferenceResolvingProperty("RankingPosition", typeof(int), false),
		new ReferenceResolvingProperty("JoinedAt", typeof(DateTime?), false),
		new ReferenceResolvingProperty("LeftAt", typeof(DateTime?), false),
		new ReferenceResolvingProperty("RewardClaimedAt", typeof(DateTime?), false)
	];
	public GensMemberReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, GensMember target, JsonSerializerOptions options) {
		switch (index) {
			case 0:
				Guid id = ReadValue<Guid>(ref reader, options);
				target.Id = id;
				break;
			case 1: {
					Guid characterId = ReadValue<Guid>(ref reader, options);
					target.CharacterId = characterId;
					break;
				}
			case 2: {
					GensType gens = ReadValue<GensType>(ref reader, options);
					target.Gens = gens;
					break;
				}
			case 3: {
					int contribution = ReadValue<int>(ref reader, options);
					target.Contribution = contribution;
					break;
				}
			case 4: {
					byte rank = ReadValue<byte>(ref reader, options);
					target.Rank = rank;
					break;
				}
			case 5: {
					int rankingPosition = ReadValue<int>(ref reader, options);
					target.RankingPosition = rankingPosition;
					break;
				}
			case 6: {
					DateTime? joinedAt = ReadValue<DateTime?>(ref reader, options);
					if (joinedAt.HasValue)
					{
						target.JoinedAt = joinedAt;
					}
					break;
				}
			case 7: {
					DateTime? leftAt = ReadValue<DateTime?>(ref reader, options);
					if (leftAt.HasValue)
					{
						target.LeftAt = leftAt;
					}
					break;
				}
			case 8: {
					DateTime? rewardClaimedAt = ReadValue<DateTime?>(ref reader, options);
					if (rewardClaimedAt.HasValue)
					{
						target.RewardClaimedAt = rewardClaimedAt;
					}
					break;
				}
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, GensMember target, JsonSerializerOptions options) {
		switch (index) {
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}
}

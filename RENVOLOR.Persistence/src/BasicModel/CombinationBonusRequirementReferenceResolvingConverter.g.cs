using System;
using System.Text.Json;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CombinationBonusRequirementReferenceResolvingConverter : ReferenceResolvingConverterBase<CombinationBonusRequirement> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = {
		new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
		new ReferenceResolvingProperty("optionType", typeof(ItemOptionType), false),
		new ReferenceResolvingProperty("SubOptionType", typeof(global::System.Int32), false),
		new ReferenceResolvingProperty("MinimumCount", typeof(global::System.Int32), false),
	};

	public CombinationBonusRequirementReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CombinationBonusRequirement target, JsonSerializerOptions options) {
		switch (index) {
			case 0: {
				global::System.Guid id = ReadValue<global::System.Guid>(ref reader, options);
				target.Id = id;
				break;
			}
			case 1: {
				ItemOptionType optionType = ReadValue<ItemOptionType>(ref reader, options);
				if (optionType is not null) target.RawOptionType = optionType;
				break;
			}
			case 2: {
				int subOptionType = ReadValue<int>(ref reader, options);
				target.SubOptionType = subOptionType;
				break;
			}
			case 3: {
				int minimumCount = ReadValue<int>(ref reader, options);
				target.MinimumCount = minimumCount;
				break;
			}
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, CombinationBonusRequirement target, JsonSerializerOptions options) {
		switch (index) {
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

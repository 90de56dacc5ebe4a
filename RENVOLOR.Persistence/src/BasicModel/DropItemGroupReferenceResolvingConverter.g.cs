using System;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class DropItemGroupReferenceResolvingConverter : ReferenceResolvingConverterBase<DropItemGroup> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = {
		new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
		new ReferenceResolvingProperty("possibleItems", typeof(ItemDefinition), true),
		new ReferenceResolvingProperty("monster", typeof(MonsterDefinition), false),
		new ReferenceResolvingProperty("Description", typeof(global::RENVOLOR.Interfaces.LocalizedString), false),
		new ReferenceResolvingProperty("Chance", typeof(global::System.Double), false),
		new ReferenceResolvingProperty("MinimumMonsterLevel", typeof(global::System.Nullable<global::System.Byte>), false),
		new ReferenceResolvingProperty("MaximumMonsterLevel", typeof(global::System.Nullable<global::System.Byte>), false),
		new ReferenceResolvingProperty("ItemLevel", typeof(global::System.Nullable<global::System.Byte>), false),
		new ReferenceResolvingProperty("ItemType", typeof(global::RENVOLOR.DataModel.Configuration.SpecialItemType), false),
		new ReferenceResolvingProperty("ExcellentOptionsAddChance", typeof(global::System.Nullable<global::System.Single>), false),
		new ReferenceResolvingProperty("ExcellentOptionsMaximumOptionsPerItem", typeof(global::System.Nullable<global::System.Int32>), false),
	};

	public DropItemGroupReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, DropItemGroup target, JsonSerializerOptions options) {
		switch (index) {
			case 0: {
				global::System.Guid id = ReadValue<global::System.Guid>(ref reader, options);
				target.Id = id;
				break;
			}
			case 2: {
				MonsterDefinition monster = ReadValue<MonsterDefinition>(ref reader, options);
				if (monster is not null) target.RawMonster = monster;
				break;
			}
			case 3: {
				global::RENVOLOR.Interfaces.LocalizedString description = ReadValue<global::RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
				target.Description = description;
				break;
			}
			case 4: {
				double chance = ReadValue<double>(ref reader, options);
				target.Chance = chance;
				break;
			}
			case 5: {
				byte? minimumMonsterLevel = ReadValue<byte?>(ref reader, options);
				if (minimumMonsterLevel.HasValue) target.MinimumMonsterLevel = minimumMonsterLevel.Value;
				break;
			}
			case 6: {
				byte? maximumMonsterLevel = ReadValue<byte?>(ref reader, options);
				if (maximumMonsterLevel.HasValue) target.MaximumMonsterLevel = maximumMonsterLevel.Value;
				break;
			}
			case 7: {
				byte? itemLevel = ReadValue<byte?>(ref reader, options);
				if (itemLevel.HasValue) target.ItemLevel = itemLevel.Value;
				break;
			}
			case 8: {
				global::RENVOLOR.DataModel.Configuration.SpecialItemType itemType = ReadValue<global::RENVOLOR.DataModel.Configuration.SpecialItemType>(ref reader, options);
				target.ItemType = itemType;
				break;
			}
			case 9: {
				float? excellentOptionsAddChance = ReadValue<float?>(ref reader, options);
				if (excellentOptionsAddChance.HasValue) target.ExcellentOptionsAddChance = excellentOptionsAddChance.Value;
				break;
			}
			case 10: {
				int? excellentOptionsMaximumOptionsPerItem = ReadValue<int?>(ref reader, options);
				if (excellentOptionsMaximumOptionsPerItem.HasValue) target.ExcellentOptionsMaximumOptionsPerItem = excellentOptionsMaximumOptionsPerItem.Value;
				break;
			}
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, DropItemGroup target, JsonSerializerOptions options) {
		switch (index) {
			case 1: {
				ItemDefinition item = ReadValue<ItemDefinition>(ref reader, options);
				if (item is not null) {
					global::System.Collections.Generic.ICollection<ItemDefinition> rawPossibleItems = target.RawPossibleItems;
					if (!rawPossibleItems.Contains(item)) rawPossibleItems.Add(item);
				}
				break;
			}
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

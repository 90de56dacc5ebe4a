using RENVOLOR.DataModel.Configuration.Items;
#nullable disable

using Nito.AsyncEx;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Reflection.Emit;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;
using RENVOLOR.Persistence.Json;
namespace RENVOLOR.Persistence.BasicModel; 
[GeneratedCodeAttribute("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemPriceDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemPriceDefinition> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[] {
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("pricePerLevel", typeof(ItemLevelPrice), true),
		new ReferenceResolvingProperty("Name", typeof(LocalizedString), false),
		new ReferenceResolvingProperty("BasePriceFormula", typeof(string), false),
		new ReferenceResolvingProperty("QuantityScaling", typeof(ItemPriceQuantityScaling), false),
		new ReferenceResolvingProperty("Modifiers", typeof(ItemPriceModifiers), false),
		new ReferenceResolvingProperty("SellingPriceRounding", typeof(ItemPriceRounding), false),
		new ReferenceResolvingProperty("CraftingReferencePrice", typeof(long?), false)
	};
	
	public ItemPriceDefinitionReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}
	protected override void ReadPropertyValue(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemPriceDefinition target, global::System.Text.Json.JsonSerializerOptions options)
	{
		switch(index) {
			case 0: {
				var value = ReadValue<Guid>(ref reader, options);
				target.Id = value;
				return;
			}
			case 2: {
				var value = ReadValue<LocalizedString>(ref reader, options);
				target.Name = value;
				return;
			}
			case 3: {
				var value = ReadValue<string>(ref reader, options);
				if (value is not null) {
				target.BasePriceFormula = value;
				return; }
				break;
			}
			case 4: {
				var value = ReadValue<ItemPriceQuantityScaling>(ref reader, options);
				target.QuantityScaling = value;
				return;
			}
			case 5: {
				var value = ReadValue<ItemPriceModifiers>(ref reader, options);
				target.Modifiers = value;
				return;
			}
			case 6: {
				var value = ReadValue<ItemPriceRounding>(ref reader, options);
				target.SellingPriceRounding = value;
				return;
			}
			case 7: {
				var value = ReadValue<long?>(ref reader, options);
				if (value is not null) {
				target.CraftingReferencePrice = value;
				return; }
				break;
			}
			default:
				throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
	protected override void ReadCollectionItem(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemPriceDefinition target, global::System.Text.Json.JsonSerializerOptions options)
	{
		if (index == 1) {
			var item = ReadValue<ItemLevelPrice>(ref reader, options);
			if (item is not null) {
				var collection = target.RawPricePerLevel;
				if (!collection.Contains(item)) {
					collection.Add(item);
				}
			}
		} else {
			throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

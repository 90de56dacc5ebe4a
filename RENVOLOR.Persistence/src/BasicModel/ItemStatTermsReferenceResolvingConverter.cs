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
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;
using RENVOLOR.Persistence.Json;
namespace RENVOLOR.Persistence.BasicModel; 
[GeneratedCodeAttribute("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemStatTermsReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemStatTerms> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[] {
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("attribute", typeof(AttributeDefinition), false),
		new ReferenceResolvingProperty("table", typeof(ItemLevelBonusTable), false),
		new ReferenceResolvingProperty("TableState", typeof(ItemStatTermState), false),
		new ReferenceResolvingProperty("ExcellentState", typeof(ItemStatTermState), false),
		new ReferenceResolvingProperty("ExcellentTimes", typeof(int), false),
		new ReferenceResolvingProperty("ExcellentAdd", typeof(int), false),
		new ReferenceResolvingProperty("ExcellentDropLevelDivisor", typeof(int), false),
		new ReferenceResolvingProperty("AncientState", typeof(ItemStatTermState), false),
		new ReferenceResolvingProperty("AncientTimes", typeof(int), false),
		new ReferenceResolvingProperty("AncientAdd", typeof(int), false),
		new ReferenceResolvingProperty("AncientDropLevelDivisor", typeof(int), false),
		new ReferenceResolvingProperty("AncientAfterLevelBonus", typeof(bool), false),
		new ReferenceResolvingProperty("PerLevelAfterHalving", typeof(int?), false)
	};
	
	public ItemStatTermsReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}
	protected override void ReadPropertyValue(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemStatTerms target, global::System.Text.Json.JsonSerializerOptions options)
	{
		switch(index) {
			case 0: {
				var value = ReadValue<Guid>(ref reader, options);
				target.Id = value;
				return;
			}
			case 1: {
				var value = ReadValue<AttributeDefinition>(ref reader, options);
				if (value is not null) {
				target.RawAttribute = value;
				return; }
				break;
			}
			case 2: {
				var value = ReadValue<ItemLevelBonusTable>(ref reader, options);
				if (value is not null) {
				target.RawTable = value;
				return; }
				break;
			}
			case 3: {
				var value = ReadValue<ItemStatTermState>(ref reader, options);
				target.TableState = value;
				return;
			}
			case 4: {
				var value = ReadValue<ItemStatTermState>(ref reader, options);
				target.ExcellentState = value;
				return;
			}
			case 5: {
				var value = ReadValue<int>(ref reader, options);
				target.ExcellentTimes = value;
				return;
			}
			case 6: {
				var value = ReadValue<int>(ref reader, options);
				target.ExcellentAdd = value;
				return;
			}
			case 7: {
				var value = ReadValue<int>(ref reader, options);
				target.ExcellentDropLevelDivisor = value;
				return;
			}
			case 8: {
				var value = ReadValue<ItemStatTermState>(ref reader, options);
				target.AncientState = value;
				return;
			}
			case 9: {
				var value = ReadValue<int>(ref reader, options);
				target.AncientTimes = value;
				return;
			}
			case 10: {
				var value = ReadValue<int>(ref reader, options);
				target.AncientAdd = value;
				return;
			}
			case 11: {
				var value = ReadValue<int>(ref reader, options);
				target.AncientDropLevelDivisor = value;
				return;
			}
			case 12: {
				var value = ReadValue<bool>(ref reader, options);
				target.AncientAfterLevelBonus = value;
				return;
			}
			case 13: {
				var value = ReadValue<int?>(ref reader, options);
				if (value is not null) {
				target.PerLevelAfterHalving = value;
				return; }
				break;
			}
			default:
				throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
	protected override void ReadCollectionItem(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemStatTerms target, global::System.Text.Json.JsonSerializerOptions options)
	{
		throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
	}
}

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
internal sealed class ItemStatProfileReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemStatProfile> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[] {
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("statTerms", typeof(ItemStatTerms), true),
		new ReferenceResolvingProperty("requirementFormulas", typeof(ItemRequirementFormula), true),
		new ReferenceResolvingProperty("Name", typeof(string), false),
		new ReferenceResolvingProperty("LevelPerItemLevel", typeof(int?), false),
		new ReferenceResolvingProperty("ExcellentLevelAdd", typeof(int?), false),
		new ReferenceResolvingProperty("StrengthPerOptionLevel", typeof(int?), false)
	};
	
	public ItemStatProfileReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}
	protected override void ReadPropertyValue(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemStatProfile target, global::System.Text.Json.JsonSerializerOptions options)
	{
		switch(index) {
			case 0: {
				var value = ReadValue<Guid>(ref reader, options);
				target.Id = value;
				return;
			}
			case 3: {
				var value = ReadValue<string>(ref reader, options);
				if (value is not null) {
				target.Name = value;
				return; }
				break;
			}
			case 4: {
				var value = ReadValue<int?>(ref reader, options);
				if (value is not null) {
				target.LevelPerItemLevel = value;
				return; }
				break;
			}
			case 5: {
				var value = ReadValue<int?>(ref reader, options);
				if (value is not null) {
				target.ExcellentLevelAdd = value;
				return; }
				break;
			}
			case 6: {
				var value = ReadValue<int?>(ref reader, options);
				if (value is not null) {
				target.StrengthPerOptionLevel = value;
				return; }
				break;
			}
			default:
				throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
	protected override void ReadCollectionItem(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemStatProfile target, global::System.Text.Json.JsonSerializerOptions options)
	{
		switch(index) {
			case 1: {
				var item = ReadValue<ItemStatTerms>(ref reader, options);
				if (item is not null)
{
				var collection = target.RawStatTerms;
				if (!collection.Contains(item)) {
				collection.Add(item);
					}
				}
				break;
			}
			case 2: {
				var item = ReadValue<ItemRequirementFormula>(ref reader, options);
				if (item is not null)
{
				var collection = target.RawRequirementFormulas;
				if (!collection.Contains(item)) {
				collection.Add(item);
					}
				}
				break;
			}
			default:
				throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

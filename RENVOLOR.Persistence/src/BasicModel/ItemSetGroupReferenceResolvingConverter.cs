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
internal sealed class ItemSetGroupReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemSetGroup> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[] {
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("items", typeof(ItemOfItemSet), true),
		new ReferenceResolvingProperty("options", typeof(ItemOptionDefinition), false),
		new ReferenceResolvingProperty("Name", typeof(LocalizedString), false),
		new ReferenceResolvingProperty("AlwaysApplies", typeof(bool), false),
		new ReferenceResolvingProperty("CountDistinct", typeof(bool), false),
		new ReferenceResolvingProperty("MinimumItemCount", typeof(int), false),
		new ReferenceResolvingProperty("SetLevel", typeof(int), false)
	};
	
	public ItemSetGroupReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}
	protected override void ReadPropertyValue(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemSetGroup target, global::System.Text.Json.JsonSerializerOptions options)
	{
		switch(index) {
			case 0: {
				var value = ReadValue<Guid>(ref reader, options);
				target.Id = value;
				return;
			}
			case 2: {
				var value = ReadValue<ItemOptionDefinition>(ref reader, options);
				if (value is not null) {
				target.RawOptions = value;
				return; }
				break;
			}
			case 3: {
				var value = ReadValue<LocalizedString>(ref reader, options);
				target.Name = value;
				return;
			}
			case 4: {
				var value = ReadValue<bool>(ref reader, options);
				target.AlwaysApplies = value;
				return;
			}
			case 5: {
				var value = ReadValue<bool>(ref reader, options);
				target.CountDistinct = value;
				return;
			}
			case 6: {
				var value = ReadValue<int>(ref reader, options);
				target.MinimumItemCount = value;
				return;
			}
			case 7: {
				var value = ReadValue<int>(ref reader, options);
				target.SetLevel = value;
				return;
			}
			default:
				throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
	protected override void ReadCollectionItem(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemSetGroup target, global::System.Text.Json.JsonSerializerOptions options)
	{
		if (index == 1) {
			var item = ReadValue<ItemOfItemSet>(ref reader, options);
			if (item is not null) {
				var collection = target.RawItems;
				if (!collection.Contains(item)) {
					collection.Add(item);
				}
			}
		} else {
			throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

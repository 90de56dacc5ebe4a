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
internal sealed class ItemStorageReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemStorage> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[] {
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("items", typeof(Item), true),
		new ReferenceResolvingProperty("Money", typeof(int), false)
	};
	
	public ItemStorageReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}
	protected override void ReadPropertyValue(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemStorage target, global::System.Text.Json.JsonSerializerOptions options)
	{
		switch(index) {
			case 0: {
				var value = ReadValue<Guid>(ref reader, options);
				target.Id = value;
				return;
			}
			case 2: {
				var value = ReadValue<int>(ref reader, options);
				target.Money = value;
				return;
			}
			default:
				throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
	protected override void ReadCollectionItem(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemStorage target, global::System.Text.Json.JsonSerializerOptions options)
	{
		if (index == 1) {
			var item = ReadValue<Item>(ref reader, options);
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

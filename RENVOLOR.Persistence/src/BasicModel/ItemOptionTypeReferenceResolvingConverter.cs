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
internal sealed class ItemOptionTypeReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemOptionType> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[] {
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("Name", typeof(LocalizedString), false),
		new ReferenceResolvingProperty("Description", typeof(LocalizedString), false),
		new ReferenceResolvingProperty("IsVisible", typeof(bool), false)
	};
	
	public ItemOptionTypeReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}
	protected override void ReadPropertyValue(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemOptionType target, global::System.Text.Json.JsonSerializerOptions options)
	{
		switch(index) {
			case 0: {
				var value = ReadValue<Guid>(ref reader, options);
				target.Id = value;
				return;
			}
			case 1: {
				var value = ReadValue<LocalizedString>(ref reader, options);
				target.Name = value;
				return;
			}
			case 2: {
				var value = ReadValue<LocalizedString>(ref reader, options);
				target.Description = value;
				return;
			}
			case 3: {
				var value = ReadValue<bool>(ref reader, options);
				target.IsVisible = value;
				return;
			}
			default:
				throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
	protected override void ReadCollectionItem(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemOptionType target, global::System.Text.Json.JsonSerializerOptions options)
	{
		throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
	}
}

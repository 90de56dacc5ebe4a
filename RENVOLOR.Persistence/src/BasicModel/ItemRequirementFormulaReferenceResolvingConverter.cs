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
internal sealed class ItemRequirementFormulaReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemRequirementFormula> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[] {
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("attribute", typeof(AttributeDefinition), false),
		new ReferenceResolvingProperty("KeepBase", typeof(bool), false),
		new ReferenceResolvingProperty("Add", typeof(int), false),
		new ReferenceResolvingProperty("LevelWeight", typeof(int), false),
		new ReferenceResolvingProperty("Percent", typeof(int), false),
		new ReferenceResolvingProperty("LevelRequirementBasis", typeof(bool), false)
	};
	
	public ItemRequirementFormulaReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}
	protected override void ReadPropertyValue(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemRequirementFormula target, global::System.Text.Json.JsonSerializerOptions options)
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
				var value = ReadValue<bool>(ref reader, options);
				target.KeepBase = value;
				return;
			}
			case 3: {
				var value = ReadValue<int>(ref reader, options);
				target.Add = value;
				return;
			}
			case 4: {
				var value = ReadValue<int>(ref reader, options);
				target.LevelWeight = value;
				return;
			}
			case 5: {
				var value = ReadValue<int>(ref reader, options);
				target.Percent = value;
				return;
			}
			case 6: {
				var value = ReadValue<bool>(ref reader, options);
				target.LevelRequirementBasis = value;
				return;
			}
			default:
				throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
	protected override void ReadCollectionItem(int index, ref global::System.Text.Json.Utf8JsonReader reader, ItemRequirementFormula target, global::System.Text.Json.JsonSerializerOptions options)
	{
		throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
	}
}

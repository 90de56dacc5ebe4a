using System;
using System.Text.Json;
using RENVOLOR.AttributeSystem;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ConstValueAttributeReferenceResolvingConverter : ReferenceResolvingConverterBase<ConstValueAttribute> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = {
		new ReferenceResolvingProperty("Value", typeof(global::System.Single), false),
		new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
		new ReferenceResolvingProperty("definition", typeof(AttributeDefinition), false),
		new ReferenceResolvingProperty("AggregateType", typeof(global::RENVOLOR.AttributeSystem.AggregateType), false),
	};

	public ConstValueAttributeReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ConstValueAttribute target, JsonSerializerOptions options) {
		switch (index) {
			case 0: {
				float value = ReadValue<float>(ref reader, options);
				target.RawValue = value;
				break;
			}
			case 1: {
				global::System.Guid id = ReadValue<global::System.Guid>(ref reader, options);
				target.Id = id;
				break;
			}
			case 2: {
				AttributeDefinition definition = ReadValue<AttributeDefinition>(ref reader, options);
				if (definition is not null) target.RawDefinition = definition;
				break;
			}
			case 3: {
				global::RENVOLOR.AttributeSystem.AggregateType aggregateType = ReadValue<global::RENVOLOR.AttributeSystem.AggregateType>(ref reader, options);
				Access3(target, aggregateType);
				break;
			}
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	[global::System.Runtime.CompilerServices.UnsafeAccessor(global::System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_AggregateType")]
	private static extern void Access3(global::RENVOLOR.AttributeSystem.ConstValueAttribute target, global::RENVOLOR.AttributeSystem.AggregateType value);

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ConstValueAttribute target, JsonSerializerOptions options) {
		switch (index) {
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

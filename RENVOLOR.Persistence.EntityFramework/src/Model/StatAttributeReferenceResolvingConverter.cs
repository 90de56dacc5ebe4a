namespace RENVOLOR.Persistence.EntityFramework.Model;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class StatAttributeReferenceResolvingConverter : RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<StatAttribute>
{
	[System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "set_Definition")]
	private static extern void Access3(StatAttribute target, RENVOLOR.AttributeSystem.AttributeDefinition value);

	public StatAttributeReferenceResolvingConverter(System.Type[] ignoredTypes)
		: base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref System.Text.Json.Utf8JsonReader reader, StatAttribute target, System.Text.Json.JsonSerializerOptions options)
	{
		switch (index)
		{
			case 0:
			{
				var value = ReadValue<System.Guid>(ref reader, options);
				target.Id = value;
				return;
			}
			case 1:
			{
				var value = ReadValue<System.Guid?>(ref reader, options);
				if (value is not null) { target.DefinitionId = value; return; }
				break;
			}
			case 2:
			{
				var value = ReadValue<AttributeDefinition>(ref reader, options);
				if (value is not null) { target.RawDefinition = value; return; }
				break;
			}
			case 3:
			{
				var value = ReadValue<RENVOLOR.AttributeSystem.AttributeDefinition>(ref reader, options);
				if (value is not null) { Access3(target, value); return; }
				break;
			}
			case 4:
			{
				var value = ReadValue<float>(ref reader, options);
				target.Value = value;
				return;
			}
			default:
				throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref System.Text.Json.Utf8JsonReader reader, StatAttribute target, System.Text.Json.JsonSerializerOptions options)
	{
		throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
	}

	private static readonly RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions =
	{
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(System.Guid), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("DefinitionId", typeof(System.Guid?), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawDefinition", typeof(AttributeDefinition), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Definition", typeof(RENVOLOR.AttributeSystem.AttributeDefinition), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Value", typeof(float), IsCollection: false),
	};
}

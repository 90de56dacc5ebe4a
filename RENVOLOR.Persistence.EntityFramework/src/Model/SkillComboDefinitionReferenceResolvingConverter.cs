namespace RENVOLOR.Persistence.EntityFramework.Model;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class SkillComboDefinitionReferenceResolvingConverter : RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<SkillComboDefinition>
{
	public SkillComboDefinitionReferenceResolvingConverter(System.Type[] ignoredTypes)
		: base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref System.Text.Json.Utf8JsonReader reader, SkillComboDefinition target, System.Text.Json.JsonSerializerOptions options)
	{
		switch (index)
		{
			case 0:
			{
				var value = ReadValue<System.Guid>(ref reader, options);
				target.Id = value;
				return;
			}
			case 2:
			{
				var value = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
				target.Name = value;
				return;
			}
			case 3:
			{
				var value = ReadValue<System.TimeSpan>(ref reader, options);
				target.MaximumCompletionTime = value;
				return;
			}
			default:
				throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref System.Text.Json.Utf8JsonReader reader, SkillComboDefinition target, System.Text.Json.JsonSerializerOptions options)
	{
		switch (index)
		{
			case 1:
			{
				var value = ReadValue<SkillComboStep>(ref reader, options);
				if (value is not null)
				{
					var collection = target.RawSteps;
					if (!collection.Contains(value))
					{
						collection.Add(value);
						return;
					}
				}
				break;
			}
			default:
				throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	private static readonly RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions =
	{
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(System.Guid), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawSteps", typeof(SkillComboStep), IsCollection: true),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Name", typeof(RENVOLOR.Interfaces.LocalizedString), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("MaximumCompletionTime", typeof(System.TimeSpan), IsCollection: false),
	};
}

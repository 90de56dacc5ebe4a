namespace RENVOLOR.Persistence.EntityFramework.Model;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class SkillComboStepReferenceResolvingConverter : RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<SkillComboStep>
{
	public SkillComboStepReferenceResolvingConverter(System.Type[] ignoredTypes)
		: base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref System.Text.Json.Utf8JsonReader reader, SkillComboStep target, System.Text.Json.JsonSerializerOptions options)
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
				if (value is not null) { target.SkillId = value; return; }
				break;
			}
			case 2:
			{
				var value = ReadValue<Skill>(ref reader, options);
				if (value is not null) { target.RawSkill = value; return; }
				break;
			}
			case 3:
			{
				var value = ReadValue<RENVOLOR.DataModel.Configuration.Skill>(ref reader, options);
				if (value is not null) { target.Skill = value; return; }
				break;
			}
			case 4:
			{
				var value = ReadValue<int>(ref reader, options);
				target.Order = value;
				return;
			}
			case 5:
			{
				var value = ReadValue<bool>(ref reader, options);
				target.IsFinalStep = value;
				return;
			}
			default:
				throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref System.Text.Json.Utf8JsonReader reader, SkillComboStep target, System.Text.Json.JsonSerializerOptions options)
	{
		throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
	}

	private static readonly RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions =
	{
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(System.Guid), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("SkillId", typeof(System.Guid?), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawSkill", typeof(Skill), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Skill", typeof(RENVOLOR.DataModel.Configuration.Skill), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Order", typeof(int), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IsFinalStep", typeof(bool), IsCollection: false),
	};
}

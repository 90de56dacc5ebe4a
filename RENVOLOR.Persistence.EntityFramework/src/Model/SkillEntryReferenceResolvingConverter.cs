namespace RENVOLOR.Persistence.EntityFramework.Model;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class SkillEntryReferenceResolvingConverter : RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<SkillEntry>
{
	public SkillEntryReferenceResolvingConverter(System.Type[] ignoredTypes)
		: base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref System.Text.Json.Utf8JsonReader reader, SkillEntry target, System.Text.Json.JsonSerializerOptions options)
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
				target.Level = value;
				return;
			}
			case 5:
			{
				var value = ReadValue<(RENVOLOR.AttributeSystem.AttributeDefinition, RENVOLOR.AttributeSystem.IElement)[]>(ref reader, options);
				if (value is not null) { target.PowerUps = value; return; }
				break;
			}
			case 6:
			{
				var value = ReadValue<(RENVOLOR.AttributeSystem.AttributeDefinition, RENVOLOR.AttributeSystem.IElement)[]>(ref reader, options);
				if (value is not null) { target.PowerUpsPvp = value; return; }
				break;
			}
			case 7:
			{
				var value = ReadValue<RENVOLOR.AttributeSystem.IElement>(ref reader, options);
				if (value is not null) { target.PowerUpDuration = value; return; }
				break;
			}
			case 8:
			{
				var value = ReadValue<RENVOLOR.AttributeSystem.IElement>(ref reader, options);
				if (value is not null) { target.PowerUpDurationPvp = value; return; }
				break;
			}
			case 9:
			{
				var value = ReadValue<RENVOLOR.AttributeSystem.IElement>(ref reader, options);
				if (value is not null) { target.PowerUpChance = value; return; }
				break;
			}
			case 10:
			{
				var value = ReadValue<RENVOLOR.AttributeSystem.IElement>(ref reader, options);
				if (value is not null) { target.PowerUpChancePvp = value; return; }
				break;
			}
			case 11:
			{
				var value = ReadValue<RENVOLOR.AttributeSystem.IAttributeSystem>(ref reader, options);
				if (value is not null) { target.Attributes = value; return; }
				break;
			}
			default:
				throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref System.Text.Json.Utf8JsonReader reader, SkillEntry target, System.Text.Json.JsonSerializerOptions options)
	{
		throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
	}

	private static readonly RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions =
	{
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(System.Guid), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("SkillId", typeof(System.Guid?), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawSkill", typeof(Skill), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Skill", typeof(RENVOLOR.DataModel.Configuration.Skill), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Level", typeof(int), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("PowerUps", typeof((RENVOLOR.AttributeSystem.AttributeDefinition, RENVOLOR.AttributeSystem.IElement)[]), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("PowerUpsPvp", typeof((RENVOLOR.AttributeSystem.AttributeDefinition, RENVOLOR.AttributeSystem.IElement)[]), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("PowerUpDuration", typeof(RENVOLOR.AttributeSystem.IElement), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("PowerUpDurationPvp", typeof(RENVOLOR.AttributeSystem.IElement), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("PowerUpChance", typeof(RENVOLOR.AttributeSystem.IElement), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("PowerUpChancePvp", typeof(RENVOLOR.AttributeSystem.IElement), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Attributes", typeof(RENVOLOR.AttributeSystem.IAttributeSystem), IsCollection: false),
	};
}

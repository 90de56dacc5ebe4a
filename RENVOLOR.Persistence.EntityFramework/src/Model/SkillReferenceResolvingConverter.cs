namespace RENVOLOR.Persistence.EntityFramework.Model;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class SkillReferenceResolvingConverter : RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<Skill>
{
	public SkillReferenceResolvingConverter(System.Type[] ignoredTypes)
		: base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref System.Text.Json.Utf8JsonReader reader, Skill target, System.Text.Json.JsonSerializerOptions options)
	{
		switch (index)
		{
			case 0:
			{
				var value = ReadValue<System.Guid>(ref reader, options);
				target.Id = value;
				return;
			}
			case 4:
			{
				var value = ReadValue<System.Guid?>(ref reader, options);
				if (value is not null) { target.ElementalModifierTargetId = value; return; }
				break;
			}
			case 5:
			{
				var value = ReadValue<AttributeDefinition>(ref reader, options);
				if (value is not null) { target.RawElementalModifierTarget = value; return; }
				break;
			}
			case 6:
			{
				var value = ReadValue<RENVOLOR.AttributeSystem.AttributeDefinition>(ref reader, options);
				if (value is not null) { target.ElementalModifierTarget = value; return; }
				break;
			}
			case 7:
			{
				var value = ReadValue<System.Guid?>(ref reader, options);
				if (value is not null) { target.MagicEffectDefId = value; return; }
				break;
			}
			case 8:
			{
				var value = ReadValue<MagicEffectDefinition>(ref reader, options);
				if (value is not null) { target.RawMagicEffectDef = value; return; }
				break;
			}
			case 9:
			{
				var value = ReadValue<RENVOLOR.DataModel.Configuration.MagicEffectDefinition>(ref reader, options);
				if (value is not null) { target.MagicEffectDef = value; return; }
				break;
			}
			case 10:
			{
				var value = ReadValue<System.Guid?>(ref reader, options);
				if (value is not null) { target.MasterDefinitionId = value; return; }
				break;
			}
			case 11:
			{
				var value = ReadValue<MasterSkillDefinition>(ref reader, options);
				if (value is not null) { target.RawMasterDefinition = value; return; }
				break;
			}
			case 12:
			{
				var value = ReadValue<RENVOLOR.DataModel.Configuration.MasterSkillDefinition>(ref reader, options);
				if (value is not null) { target.MasterDefinition = value; return; }
				break;
			}
			case 13:
			{
				var value = ReadValue<System.Guid?>(ref reader, options);
				if (value is not null) { target.AreaSkillSettingsId = value; return; }
				break;
			}
			case 14:
			{
				var value = ReadValue<AreaSkillSettings>(ref reader, options);
				if (value is not null) { target.RawAreaSkillSettings = value; return; }
				break;
			}
			case 15:
			{
				var value = ReadValue<RENVOLOR.DataModel.Configuration.AreaSkillSettings>(ref reader, options);
				if (value is not null) { target.AreaSkillSettings = value; return; }
				break;
			}
			case 17:
			{
				var value = ReadValue<short>(ref reader, options);
				target.Number = value;
				return;
			}
			case 18:
			{
				var value = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
				target.Name = value;
				return;
			}
			case 19:
			{
				var value = ReadValue<int>(ref reader, options);
				target.AttackDamage = value;
				return;
			}
			case 20:
			{
				var value = ReadValue<short>(ref reader, options);
				target.Range = value;
				return;
			}
			case 21:
			{
				var value = ReadValue<RENVOLOR.DataModel.Configuration.DamageType>(ref reader, options);
				target.DamageType = value;
				return;
			}
			case 22:
			{
				var value = ReadValue<RENVOLOR.DataModel.Configuration.SkillType>(ref reader, options);
				target.SkillType = value;
				return;
			}
			case 23:
			{
				var value = ReadValue<RENVOLOR.DataModel.Configuration.SkillTarget>(ref reader, options);
				target.Target = value;
				return;
			}
			case 24:
			{
				var value = ReadValue<short>(ref reader, options);
				target.ImplicitTargetRange = value;
				return;
			}
			case 25:
			{
				var value = ReadValue<RENVOLOR.DataModel.Configuration.SkillTargetRestriction>(ref reader, options);
				target.TargetRestriction = value;
				return;
			}
			case 26:
			{
				var value = ReadValue<bool>(ref reader, options);
				target.MovesToTarget = value;
				return;
			}
			case 27:
			{
				var value = ReadValue<bool>(ref reader, options);
				target.MovesTarget = value;
				return;
			}
			case 28:
			{
				var value = ReadValue<bool>(ref reader, options);
				target.SkipElementalModifier = value;
				return;
			}
			case 29:
			{
				var value = ReadValue<short>(ref reader, options);
				target.NumberOfHitsPerAttack = value;
				return;
			}
			default:
				throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref System.Text.Json.Utf8JsonReader reader, Skill target, System.Text.Json.JsonSerializerOptions options)
	{
		switch (index)
		{
			case 1:
			{
				var value = ReadValue<AttributeRequirement>(ref reader, options);
				if (value is not null)
				{
					var collection = target.RawRequirements;
					if (!collection.Contains(value))
					{
						collection.Add(value);
						return;
					}
				}
				break;
			}
			case 2:
			{
				var value = ReadValue<AttributeRequirement>(ref reader, options);
				if (value is not null)
				{
					var collection = target.RawConsumeRequirements;
					if (!collection.Contains(value))
					{
						collection.Add(value);
						return;
					}
				}
				break;
			}
			case 3:
			{
				var value = ReadValue<AttributeRelationship>(ref reader, options);
				if (value is not null)
				{
					var collection = target.RawAttributeRelationships;
					if (!collection.Contains(value))
					{
						collection.Add(value);
						return;
					}
				}
				break;
			}
			case 16:
			{
				var value = ReadValue<CharacterClass>(ref reader, options);
				if (value is not null)
				{
					var collection = target.QualifiedCharacters;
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
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawRequirements", typeof(AttributeRequirement), IsCollection: true),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawConsumeRequirements", typeof(AttributeRequirement), IsCollection: true),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawAttributeRelationships", typeof(AttributeRelationship), IsCollection: true),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("ElementalModifierTargetId", typeof(System.Guid?), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawElementalModifierTarget", typeof(AttributeDefinition), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("ElementalModifierTarget", typeof(RENVOLOR.AttributeSystem.AttributeDefinition), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("MagicEffectDefId", typeof(System.Guid?), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawMagicEffectDef", typeof(MagicEffectDefinition), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("MagicEffectDef", typeof(RENVOLOR.DataModel.Configuration.MagicEffectDefinition), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("MasterDefinitionId", typeof(System.Guid?), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawMasterDefinition", typeof(MasterSkillDefinition), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("MasterDefinition", typeof(RENVOLOR.DataModel.Configuration.MasterSkillDefinition), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("AreaSkillSettingsId", typeof(System.Guid?), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawAreaSkillSettings", typeof(AreaSkillSettings), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("AreaSkillSettings", typeof(RENVOLOR.DataModel.Configuration.AreaSkillSettings), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("QualifiedCharacters", typeof(CharacterClass), IsCollection: true),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Number", typeof(short), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Name", typeof(RENVOLOR.Interfaces.LocalizedString), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("AttackDamage", typeof(int), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Range", typeof(short), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("DamageType", typeof(RENVOLOR.DataModel.Configuration.DamageType), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("SkillType", typeof(RENVOLOR.DataModel.Configuration.SkillType), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Target", typeof(RENVOLOR.DataModel.Configuration.SkillTarget), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("ImplicitTargetRange", typeof(short), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("TargetRestriction", typeof(RENVOLOR.DataModel.Configuration.SkillTargetRestriction), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("MovesToTarget", typeof(bool), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("MovesTarget", typeof(bool), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("SkipElementalModifier", typeof(bool), IsCollection: false),
		new RENVOLOR.Persistence.Json.ReferenceResolvingProperty("NumberOfHitsPerAttack", typeof(short), IsCollection: false),
	};
}

#nullable enable
namespace RENVOLOR.Persistence.BasicModel
{
    [global::System.CodeDom.Compiler.GeneratedCode(@"RENVOLOR.Persistence.Generators", @"1.0")]
    internal sealed class MasterSkillDefinitionReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.MasterSkillDefinition>
    { 
        private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new[] {
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Id", typeof(global::System.Guid), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"requiredMasterSkills", typeof(global::RENVOLOR.Persistence.BasicModel.Skill), true),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"passivePowerUps", typeof(global::RENVOLOR.Persistence.BasicModel.PowerUpDefinition), true),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"root", typeof(global::RENVOLOR.Persistence.BasicModel.MasterSkillRoot), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"targetAttribute", typeof(global::RENVOLOR.Persistence.BasicModel.AttributeDefinition), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"replacedSkill", typeof(global::RENVOLOR.Persistence.BasicModel.Skill), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Rank", typeof(byte), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"MaximumLevel", typeof(byte), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"MinimumLevel", typeof(byte), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"ValueFormula", typeof(string), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"DisplayValueFormula", typeof(string), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Aggregation", typeof(global::RENVOLOR.AttributeSystem.AggregateType), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"ExtendsDuration", typeof(bool), false)};
    
        public MasterSkillDefinitionReferenceResolvingConverter(global::System.Type[] ignoredTypes)
            : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(
            int index,
            ref global::System.Text.Json.Utf8JsonReader reader,
            global::RENVOLOR.Persistence.BasicModel.MasterSkillDefinition target,
            global::System.Text.Json.JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0:
                {
                    global::System.Guid value = ReadValue<global::System.Guid>(ref reader, options);
                    target.Id = value;
                    return;
                }
                case 3:
                {
                    global::RENVOLOR.Persistence.BasicModel.MasterSkillRoot? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.MasterSkillRoot?>(ref reader, options);
                    if (value is not null) {
                        target.RawRoot = value;
                        return;
                    }
                    break;
                }
                case 4:
                {
                    global::RENVOLOR.Persistence.BasicModel.AttributeDefinition? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.AttributeDefinition?>(ref reader, options);
                    if (value is not null) {
                        target.RawTargetAttribute = value;
                        return;
                    }
                    break;
                }
                case 5:
                {
                    global::RENVOLOR.Persistence.BasicModel.Skill? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.Skill?>(ref reader, options);
                    if (value is not null) {
                        target.RawReplacedSkill = value;
                        return;
                    }
                    break;
                }
                case 6:
                {
                    global::System.Byte value = ReadValue<global::System.Byte>(ref reader, options);
                    target.Rank = value;
                    return;
                }
                case 7:
                {
                    global::System.Byte value = ReadValue<global::System.Byte>(ref reader, options);
                    target.MaximumLevel = value;
                    return;
                }
                case 8:
                {
                    global::System.Byte value = ReadValue<global::System.Byte>(ref reader, options);
                    target.MinimumLevel = value;
                    return;
                }
                case 9:
                {
                    global::System.String? value = ReadValue<global::System.String?>(ref reader, options);
                    if (value is not null) {
                        target.ValueFormula = value;
                        return;
                    }
                    break;
                }
                case 10:
                {
                    global::System.String? value = ReadValue<global::System.String?>(ref reader, options);
                    if (value is not null) {
                        target.DisplayValueFormula = value;
                        return;
                    }
                    break;
                }
                case 11:
                {
                    global::RENVOLOR.AttributeSystem.AggregateType value = ReadValue<global::RENVOLOR.AttributeSystem.AggregateType>(ref reader, options);
                    target.Aggregation = value;
                    return;
                }
                case 12:
                {
                    global::System.Boolean value = ReadValue<global::System.Boolean>(ref reader, options);
                    target.ExtendsDuration = value;
                    return;
                }
                default:
                    throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(
            int index,
            ref global::System.Text.Json.Utf8JsonReader reader,
            global::RENVOLOR.Persistence.BasicModel.MasterSkillDefinition target,
            global::System.Text.Json.JsonSerializerOptions options)
        {
            switch (index)
            {
                case 1:
                {
                    global::RENVOLOR.Persistence.BasicModel.Skill? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.Skill?>(ref reader, options);
                    if (value is not null) {
                        global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.BasicModel.Skill> collection = target.RawRequiredMasterSkills;
                        if (!collection.Contains(value)) {
                            collection.Add(value);
                            return;
                        }
                    }
                    break;
                }
                case 2:
                {
                    global::RENVOLOR.Persistence.BasicModel.PowerUpDefinition? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.PowerUpDefinition?>(ref reader, options);
                    if (value is not null) {
                        global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.BasicModel.PowerUpDefinition> collection = target.RawPassivePowerUps;
                        if (!collection.Contains(value)) {
                            collection.Add(value);
                            return;
                        }
                    }
                    break;
                }
                default:
                    throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }
    }
}

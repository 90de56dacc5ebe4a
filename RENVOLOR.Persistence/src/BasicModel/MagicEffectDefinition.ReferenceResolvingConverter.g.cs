#nullable enable
namespace RENVOLOR.Persistence.BasicModel
{
    [global::System.CodeDom.Compiler.GeneratedCode(@"RENVOLOR.Persistence.Generators", @"1.0")]
    internal sealed class MagicEffectDefinitionReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.MagicEffectDefinition>
    { 
        private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new[] {
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Id", typeof(global::System.Guid), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"powerUpDefinitions", typeof(global::RENVOLOR.Persistence.BasicModel.PowerUpDefinition), true),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"powerUpDefinitionsPvp", typeof(global::RENVOLOR.Persistence.BasicModel.PowerUpDefinition), true),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"chance", typeof(global::RENVOLOR.Persistence.BasicModel.PowerUpDefinitionValue), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"chancePvp", typeof(global::RENVOLOR.Persistence.BasicModel.PowerUpDefinitionValue), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"duration", typeof(global::RENVOLOR.Persistence.BasicModel.PowerUpDefinitionValue), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"durationPvp", typeof(global::RENVOLOR.Persistence.BasicModel.PowerUpDefinitionValue), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Number", typeof(short), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"Name", typeof(global::RENVOLOR.Interfaces.LocalizedString), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"SubType", typeof(byte), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"InformObservers", typeof(bool), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"StopByDeath", typeof(bool), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"SendDuration", typeof(bool), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"DurationDependsOnTargetLevel", typeof(bool), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"MonsterTargetLevelDivisor", typeof(float), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty(@"PlayerTargetLevelDivisor", typeof(float), false)};
    
        public MagicEffectDefinitionReferenceResolvingConverter(global::System.Type[] ignoredTypes)
            : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(
            int index,
            ref global::System.Text.Json.Utf8JsonReader reader,
            global::RENVOLOR.Persistence.BasicModel.MagicEffectDefinition target,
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
                    global::RENVOLOR.Persistence.BasicModel.PowerUpDefinitionValue? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.PowerUpDefinitionValue?>(ref reader, options);
                    if (value is not null) {
                        target.RawChance = value;
                        return;
                    }
                    break;
                }
                case 4:
                {
                    global::RENVOLOR.Persistence.BasicModel.PowerUpDefinitionValue? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.PowerUpDefinitionValue?>(ref reader, options);
                    if (value is not null) {
                        target.RawChancePvp = value;
                        return;
                    }
                    break;
                }
                case 5:
                {
                    global::RENVOLOR.Persistence.BasicModel.PowerUpDefinitionValue? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.PowerUpDefinitionValue?>(ref reader, options);
                    if (value is not null) {
                        target.RawDuration = value;
                        return;
                    }
                    break;
                }
                case 6:
                {
                    global::RENVOLOR.Persistence.BasicModel.PowerUpDefinitionValue? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.PowerUpDefinitionValue?>(ref reader, options);
                    if (value is not null) {
                        target.RawDurationPvp = value;
                        return;
                    }
                    break;
                }
                case 7:
                {
                    global::System.Int16 value = ReadValue<global::System.Int16>(ref reader, options);
                    target.Number = value;
                    return;
                }
                case 8:
                {
                    global::RENVOLOR.Interfaces.LocalizedString value = ReadValue<global::RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                    target.Name = value;
                    return;
                }
                case 9:
                {
                    global::System.Byte value = ReadValue<global::System.Byte>(ref reader, options);
                    target.SubType = value;
                    return;
                }
                case 10:
                {
                    global::System.Boolean value = ReadValue<global::System.Boolean>(ref reader, options);
                    target.InformObservers = value;
                    return;
                }
                case 11:
                {
                    global::System.Boolean value = ReadValue<global::System.Boolean>(ref reader, options);
                    target.StopByDeath = value;
                    return;
                }
                case 12:
                {
                    global::System.Boolean value = ReadValue<global::System.Boolean>(ref reader, options);
                    target.SendDuration = value;
                    return;
                }
                case 13:
                {
                    global::System.Boolean value = ReadValue<global::System.Boolean>(ref reader, options);
                    target.DurationDependsOnTargetLevel = value;
                    return;
                }
                case 14:
                {
                    global::System.Single value = ReadValue<global::System.Single>(ref reader, options);
                    target.MonsterTargetLevelDivisor = value;
                    return;
                }
                case 15:
                {
                    global::System.Single value = ReadValue<global::System.Single>(ref reader, options);
                    target.PlayerTargetLevelDivisor = value;
                    return;
                }
                default:
                    throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(
            int index,
            ref global::System.Text.Json.Utf8JsonReader reader,
            global::RENVOLOR.Persistence.BasicModel.MagicEffectDefinition target,
            global::System.Text.Json.JsonSerializerOptions options)
        {
            switch (index)
            {
                case 1:
                {
                    global::RENVOLOR.Persistence.BasicModel.PowerUpDefinition? value = ReadValue<global::RENVOLOR.Persistence.BasicModel.PowerUpDefinition?>(ref reader, options);
                    if (value is not null) {
                        global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.BasicModel.PowerUpDefinition> collection = target.RawPowerUpDefinitions;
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
                        global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.BasicModel.PowerUpDefinition> collection = target.RawPowerUpDefinitionsPvp;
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

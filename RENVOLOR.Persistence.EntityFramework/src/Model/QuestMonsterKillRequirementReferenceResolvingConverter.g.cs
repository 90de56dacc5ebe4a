#nullable enable

using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;
using Nito.AsyncEx;
using Microsoft.EntityFrameworkCore;
using Npgsql;

namespace RENVOLOR.Persistence.EntityFramework.Model
{
    [global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class QuestMonsterKillRequirementReferenceResolvingConverter : ReferenceResolvingConverterBase<QuestMonsterKillRequirement>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
        {
            new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
            new ReferenceResolvingProperty("MonsterId", typeof(System.Guid?), false),
            new ReferenceResolvingProperty("RawMonster", typeof(MonsterDefinition), false),
            new ReferenceResolvingProperty("Monster", typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition), false),
            new ReferenceResolvingProperty("MinimumNumber", typeof(int), false)
        };

        public QuestMonsterKillRequirementReferenceResolvingConverter(Type[] ignoredTypes)
            : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, QuestMonsterKillRequirement target, JsonSerializerOptions options)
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

                    if (value is not null)
                    {
                        target.MonsterId = value;
                        return;
                    }

                    break;
                }

                case 2:
                {
                    var value = ReadValue<MonsterDefinition>(ref reader, options);

                    if (value is not null)
                    {
                        target.RawMonster = value;
                        return;
                    }

                    break;
                }

                case 3:
                {
                    var value = ReadValue<global::RENVOLOR.DataModel.Configuration.MonsterDefinition>(ref reader, options);

                    if (value is not null)
                    {
                        target.Monster = value;
                        return;
                    }

                    break;
                }

                case 4:
                {
                    var value = ReadValue<int>(ref reader, options);

                    target.MinimumNumber = value;
                    return;
                }

                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, QuestMonsterKillRequirement target, JsonSerializerOptions options)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}

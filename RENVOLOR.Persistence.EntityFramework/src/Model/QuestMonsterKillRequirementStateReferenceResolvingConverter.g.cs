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
    internal sealed class QuestMonsterKillRequirementStateReferenceResolvingConverter : ReferenceResolvingConverterBase<QuestMonsterKillRequirementState>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
        {
            new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
            new ReferenceResolvingProperty("RequirementId", typeof(System.Guid?), false),
            new ReferenceResolvingProperty("RawRequirement", typeof(QuestMonsterKillRequirement), false),
            new ReferenceResolvingProperty("Requirement", typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement), false),
            new ReferenceResolvingProperty("KillCount", typeof(int), false)
        };

        public QuestMonsterKillRequirementStateReferenceResolvingConverter(Type[] ignoredTypes)
            : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, QuestMonsterKillRequirementState target, JsonSerializerOptions options)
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
                        target.RequirementId = value;
                        return;
                    }

                    break;
                }

                case 2:
                {
                    var value = ReadValue<QuestMonsterKillRequirement>(ref reader, options);

                    if (value is not null)
                    {
                        target.RawRequirement = value;
                        return;
                    }

                    break;
                }

                case 3:
                {
                    var value = ReadValue<global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement>(ref reader, options);

                    if (value is not null)
                    {
                        target.Requirement = value;
                        return;
                    }

                    break;
                }

                case 4:
                {
                    var value = ReadValue<int>(ref reader, options);

                    target.KillCount = value;
                    return;
                }

                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, QuestMonsterKillRequirementState target, JsonSerializerOptions options)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}

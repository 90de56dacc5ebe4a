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
    internal sealed class QuestItemRequirementReferenceResolvingConverter : ReferenceResolvingConverterBase<QuestItemRequirement>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
        {
            new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
            new ReferenceResolvingProperty("ItemId", typeof(System.Guid?), false),
            new ReferenceResolvingProperty("RawItem", typeof(ItemDefinition), false),
            new ReferenceResolvingProperty("Item", typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition), false),
            new ReferenceResolvingProperty("DropItemGroupId", typeof(System.Guid?), false),
            new ReferenceResolvingProperty("RawDropItemGroup", typeof(DropItemGroup), false),
            new ReferenceResolvingProperty("DropItemGroup", typeof(global::RENVOLOR.DataModel.Configuration.DropItemGroup), false),
            new ReferenceResolvingProperty("MinimumNumber", typeof(int), false)
        };

        public QuestItemRequirementReferenceResolvingConverter(Type[] ignoredTypes)
            : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, QuestItemRequirement target, JsonSerializerOptions options)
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
                        target.ItemId = value;
                        return;
                    }

                    break;
                }

                case 2:
                {
                    var value = ReadValue<ItemDefinition>(ref reader, options);

                    if (value is not null)
                    {
                        target.RawItem = value;
                        return;
                    }

                    break;
                }

                case 3:
                {
                    var value = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition>(ref reader, options);

                    if (value is not null)
                    {
                        target.Item = value;
                        return;
                    }

                    break;
                }

                case 4:
                {
                    var value = ReadValue<System.Guid?>(ref reader, options);

                    if (value is not null)
                    {
                        target.DropItemGroupId = value;
                        return;
                    }

                    break;
                }

                case 5:
                {
                    var value = ReadValue<DropItemGroup>(ref reader, options);

                    if (value is not null)
                    {
                        target.RawDropItemGroup = value;
                        return;
                    }

                    break;
                }

                case 6:
                {
                    var value = ReadValue<global::RENVOLOR.DataModel.Configuration.DropItemGroup>(ref reader, options);

                    if (value is not null)
                    {
                        target.DropItemGroup = value;
                        return;
                    }

                    break;
                }

                case 7:
                {
                    var value = ReadValue<int>(ref reader, options);

                    target.MinimumNumber = value;
                    return;
                }

                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, QuestItemRequirement target, JsonSerializerOptions options)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}

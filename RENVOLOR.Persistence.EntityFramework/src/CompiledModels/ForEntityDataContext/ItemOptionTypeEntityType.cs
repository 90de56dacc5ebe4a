/*
 * Builds the Entity Framework Core runtime metadata for the ItemOptionType entity. Create
 * registers five properties, a primary key on Id and an index on GameConfigurationId.
 * CreateForeignKey1 links that column to the principal entity's Id and adds the RawItemOptionTypes
 * collection on GameConfiguration. CreateAnnotations maps the entity to the ItemOptionType table
 * in the config schema. CreateForeignKey1 finds properties and keys by name, so Create must
 * already have run for both entity types.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class ItemOptionTypeEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // These counts match what this class adds: five AddProperty calls, one key, one index,
            // and the one foreign key in CreateForeignKey1. Change them together with the members
            // below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType),
                baseEntityType,
                propertyCount: 5,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // EF Core treats an Id still equal to the sentinel as unset and fills it on add from
            // the GuidV7 generator. PropertySaveBehavior.Throw makes a change to Id after saving
            // throw. PreferField makes EF read and write the backing field instead of the
            // property.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(ItemOptionType).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemOptionType).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // Setting the strategy to None keeps Npgsql from adding its own generation, so Id
            // values come only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var description = runtimeEntityType.AddProperty(
                "Description",
                typeof(LocalizedString),
                propertyInfo: typeof(ItemOptionType).GetProperty("Description", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemOptionType).GetField("<Description>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            // Stores the LocalizedString as a plain string. A null Value is written as an empty
            // string, so this converter never sends null to the column. On reading, a new
            // LocalizedString wraps the stored string, so a null Value comes back as an empty one.
            description.SetValueConverter(new ValueConverter<LocalizedString, string>(
                value => (value.Value ?? string.Empty),
                value => new LocalizedString(value)));
            // The empty provider string is passed back through the converter to form the sentinel,
            // so a default LocalizedString counts as unset.
            description.SetSentinelFromProviderValue("");
            description.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // This property has no CLR property or field, so it is a shadow property that holds
            // the foreign key value. Null means the row belongs to no game configuration.
            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(Guid?),
                nullable: true);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var isVisible = runtimeEntityType.AddProperty(
                "IsVisible",
                typeof(bool),
                propertyInfo: typeof(ItemOptionType).GetProperty("IsVisible", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemOptionType).GetField("<IsVisible>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            isVisible.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var name = runtimeEntityType.AddProperty(
                "Name",
                typeof(LocalizedString),
                propertyInfo: typeof(ItemOptionType).GetProperty("Name", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemOptionType).GetField("<Name>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            name.SetValueConverter(new ValueConverter<LocalizedString, string>(
                value => (value.Value ?? string.Empty),
                value => new LocalizedString(value)));
            name.SetSentinelFromProviderValue("");
            name.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Indexes the foreign key column used by CreateForeignKey1, which speeds up lookups of
            // a configuration's option types.
            var index = runtimeEntityType.AddIndex(
                new[] { gameConfigurationId });

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // The null-forgiving lookups assume Create has already added GameConfigurationId and
            // that the principal has a key on Id. With cascade delete, removing a
            // GameConfiguration also deletes its ItemOptionType rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // onDependent false places the navigation on the principal, GameConfiguration. Its
            // RawItemOptionTypes backing field is used directly because of PreferField.
            principalEntityType.AddNavigation("RawItemOptionTypes",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<Model.ItemOptionType>),
                propertyInfo: typeof(Model.GameConfiguration).GetProperty("RawItemOptionTypes", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(Model.GameConfiguration).GetField("<RawItemOptionTypes>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The explicit null annotations mark the entity as not mapped to a function, SQL query
            // or view, so it maps only to the table set below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemOptionType");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Describes the ItemSlotType entity to EF Core at run time: its four properties, primary key,
 * index, foreign key to its principal and its table mapping in the "config" schema. Create has to
 * run before CreateForeignKey1, because the foreign key finds the GameConfigurationId property by
 * name on the entity type that Create returns. CreateForeignKey1 also puts the RawItemSlotTypes
 * collection navigation on the principal, which must already have a key on its Id property.
 * CreateAnnotations then attaches the relational table mapping to the same entity type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.EntityFramework.Model;

#pragma warning disable 219, 612, 618
#nullable enable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class ItemSlotTypeEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // The counts size the entity's storage up front and match what follows: four
            // properties (Id, Description, GameConfigurationId, RawItemSlots), one foreign key,
            // one index and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemSlotType",
                typeof(ItemSlotType),
                baseEntityType,
                propertyCount: 4,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // The key gets its value on add from GuidV7ValueGeneratorFactory, and Throw means
            // changing it after the entity is saved raises an exception. PreferField makes EF read
            // and write the backing field rather than the property.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(ItemSlotType).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(ItemSlotType).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With no Npgsql generation strategy, PostgreSQL does not generate the key, so the
            // value comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The reflection lookups read Description from the
            // RENVOLOR.DataModel.Configuration.Items.ItemSlotType type, and DeclaredOnly requires
            // the property and its backing field to be declared on that type itself.
            var Description = runtimeEntityType.AddProperty(
                "Description",
                typeof(LocalizedString),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemSlotType).GetProperty("Description", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemSlotType).GetField("<Description>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save);
            // When saving, the LocalizedString is stored as its Value text, and a null Value is
            // stored as an empty string. When reading, the column text is wrapped in a new
            // LocalizedString.
            Description.SetValueConverter(new ValueConverter<LocalizedString, string>(value => value.Value ?? string.Empty, value => new LocalizedString(value)));
            Description.SetSentinelFromProviderValue("");
            Description.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // With no property or field info, this is a shadow property that exists only in EF
            // metadata and holds the foreign key value. It is nullable, so a row may have no
            // principal.
            var GameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(Guid?),
                nullable: true,
                sentinel: null);
            GameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var RawItemSlots = runtimeEntityType.AddProperty(
                "RawItemSlots",
                typeof(string),
                propertyInfo: typeof(ItemSlotType).GetProperty("RawItemSlots", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(ItemSlotType).GetField("<RawItemSlots>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                sentinel: null);
            RawItemSlots.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The CLR name RawItemSlots is stored in the column "ItemSlots" and uses "itemSlots"
            // when serialized as JSON.
            RawItemSlots.AddAnnotation("Relational:ColumnName", "ItemSlots");
            RawItemSlots.AddAnnotation("Relational:JsonPropertyName", "itemSlots");

            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Indexes the foreign key column so that loading the slot types for one principal does
            // not scan the table.
            var index = runtimeEntityType.AddIndex(
                new[] { GameConfigurationId });

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Cascade means that deleting the principal row also deletes its dependent
            // ItemSlotType rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // onDependent false places the navigation on the principal as a collection of
            // dependents, and this code adds no navigation back on ItemSlotType.
            var RawItemSlotTypes = principalEntityType.AddNavigation("RawItemSlotTypes",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<ItemSlotType>),
                propertyInfo: typeof(GameConfiguration).GetProperty("RawItemSlotTypes", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(GameConfiguration).GetField("<RawItemSlotTypes>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);
            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, query and view annotations leave the entity mapped only to the
            // table config.ItemSlotType.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemSlotType");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Builds the runtime Entity Framework Core metadata for the ItemAppearance entity: its five
 * properties, primary key, index and its link to AppearanceData. Create registers the entity type
 * with the model. CreateForeignKey1 then adds the foreign key and navigation against a principal
 * entity type that already exists. CreateAnnotations maps the entity to its table.
 * CreateForeignKey1 looks up the principal's Id key, so both entity types must be created before
 * it is called.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public class ItemAppearanceEntityType
    {
        /// <summary>
        /// Declares the properties, key and index; foreign keys are added separately by
        /// CreateForeignKey1.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the entity's metadata up front and match what this method and
            // CreateForeignKey1 add: five properties, one navigation, one foreign key, one unnamed
            // index and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance),
                baseEntityType,
                propertyCount: 5,
                navigationCount: 1,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // When a new entity's Id equals the sentinel, it gets a version 7 Guid from the
            // generator on add. Changing Id after it has been saved throws.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // A strategy of None keeps Npgsql from adding its own database-side generation, so the
            // Guid produced in the client is the one stored.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // No property or field is given, so AppearanceDataId is a shadow property held only by
            // the change tracker. It serves as the nullable foreign key to AppearanceData.
            var appearanceDataId = runtimeEntityType.AddProperty(
                "AppearanceDataId",
                typeof(Guid?),
                nullable: true);
            appearanceDataId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var definitionId = runtimeEntityType.AddProperty(
                "DefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance).GetProperty("DefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance).GetField("<DefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            definitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ItemSlot and Level are read from the DataModel ItemAppearance type, not the
            // persistence model type. With DeclaredOnly, each must be declared on that exact type,
            // because inherited members are not found.
            var itemSlot = runtimeEntityType.AddProperty(
                "ItemSlot",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemAppearance).GetProperty("ItemSlot", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemAppearance).GetField("<ItemSlot>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            itemSlot.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var level = runtimeEntityType.AddProperty(
                "Level",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemAppearance).GetProperty("Level", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemAppearance).GetField("<Level>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            level.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The single-column key on Id is also the principal key that
            // ItemAppearanceItemOptionType's foreign key looks up by name.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Indexes the foreign key column so that loading an AppearanceData's equipped items
            // can seek by AppearanceDataId.
            var index = runtimeEntityType.AddIndex(
                new[] { appearanceDataId });

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // The foreign key is optional because AppearanceDataId is nullable and required is not
            // set. Deleting an AppearanceData cascades to its ItemAppearance rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AppearanceDataId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // The navigation exists only on AppearanceData, as the RawEquippedItems collection;
            // ItemAppearance has no navigation back to its owner.
            principalEntityType.AddNavigation("RawEquippedItems",
                runtimeForeignKey,
                onDependent: false,
                clrType: typeof(ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AppearanceData).GetProperty("RawEquippedItems", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AppearanceData).GetField("<RawEquippedItems>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Maps the entity to the ItemAppearance table in the data schema; the null view,
            // function and SQL query entries mean it is read from that table only.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemAppearance");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

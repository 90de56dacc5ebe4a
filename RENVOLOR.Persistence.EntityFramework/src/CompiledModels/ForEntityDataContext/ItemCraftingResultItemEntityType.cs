/*
 * Describes the crafting result item entity to Entity Framework Core's runtime model for
 * PostgreSQL through Npgsql, so the model is built from these calls rather than discovered by
 * convention. Create registers the entity with its eight properties, primary key and two indexes.
 * CreateForeignKey1 and CreateForeignKey2 then link it to an item definition and to simple
 * crafting settings, adding one navigation on each side. CreateAnnotations maps it to a table in
 * the "config" schema. The foreign key methods look up properties and keys by name, so they must
 * run after Create has built this type and the principal types.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.ValueGeneration.Internal;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class ItemCraftingResultItemEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts passed here match the calls that follow: eight AddProperty calls, one
            // navigation declared on this type (the collection navigation goes on the principal),
            // two foreign keys, two indexes and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem),
                baseEntityType,
                propertyCount: 8,
                navigationCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id gets a new GUID from the Npgsql version 7 GUID generator when an entity is added,
            // not from the database. Because afterSaveBehavior is Throw, changing Id on an entity
            // that is already saved makes SaveChanges throw.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                    propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                    valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                    sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps Npgsql from making this column an identity or serial column; the
            // value comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The property and field lookups use DeclaredOnly, so AddLevel is looked up on the
            // DataModel configuration type that declares it, not on the persistence type that Id
            // comes from. The same holds for Durability, RandomMaximumLevel, RandomMinimumLevel
            // and Reference.
            var addLevel = runtimeEntityType.AddProperty(
                "AddLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem).GetProperty("AddLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem).GetField("<AddLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                    propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                    sentinel: (byte)0);
            addLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Durability is a nullable byte, so the column allows null, while AddLevel,
            // RandomMaximumLevel, RandomMinimumLevel and Reference are non-nullable bytes.
            var durability = runtimeEntityType.AddProperty(
                "Durability",
                typeof(byte?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem).GetProperty("Durability", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem).GetField("<Durability>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                    propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                    nullable: true);
            durability.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable GUID that holds the foreign key to the item definition. Null means no
            // definition is linked, which makes that relationship optional.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem).GetProperty("ItemDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem).GetField("<ItemDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                    propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                    nullable: true);
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var randomMaximumLevel = runtimeEntityType.AddProperty(
                "RandomMaximumLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem).GetProperty("RandomMaximumLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem).GetField("<RandomMaximumLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                    propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                    sentinel: (byte)0);
            randomMaximumLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var randomMinimumLevel = runtimeEntityType.AddProperty(
                "RandomMinimumLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem).GetProperty("RandomMinimumLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem).GetField("<RandomMinimumLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                    propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                    sentinel: (byte)0);
            randomMinimumLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var reference = runtimeEntityType.AddProperty(
                "Reference",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem).GetProperty("Reference", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem).GetField("<Reference>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                    propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                    sentinel: (byte)0);
            reference.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // No property or field info is given, so SimpleCraftingSettingsId is a shadow
            // property: it exists only in the model and change tracker, with no CLR member on the
            // entity. Its value is set through the RawResultItems relationship or through the
            // change tracker.
            var simpleCraftingSettingsId = runtimeEntityType.AddProperty(
                "SimpleCraftingSettingsId",
                typeof(global::System.Guid?),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            simpleCraftingSettingsId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key holds only Id, so every row is identified by its client-generated
            // GUID.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each of the two foreign key columns gets its own index, which supports lookups and
            // joins from the principal side.
            var iX_ItemDefinitionId = runtimeEntityType.AddIndex(
                new[] { itemDefinitionId });

            var iX_SimpleCraftingSettingsId = runtimeEntityType.AddIndex(
                new[] { simpleCraftingSettingsId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Relates ItemDefinitionId to the principal's Id key. The principal's Id must already be
        /// registered as a key, because FindKey looks it up by that property.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // ClientSetNull means that when a tracked item definition is deleted, EF Core sets
            // ItemDefinitionId to null on loaded dependents. The database delete rule does not
            // cascade this change.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.ClientSetNull);

            // The reference navigation sits on this dependent type. Because fieldInfo is null, EF
            // Core reads and writes RawItemDefinition through the property even though PreferField
            // is set.
            var rawItemDefinition = declaringEntityType.AddNavigation("RawItemDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem).GetProperty("RawItemDefinition", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: null,
                    propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Relates the shadow SimpleCraftingSettingsId to the settings' Id. Since unique is false,
        /// one settings row can own many result items.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Cascade with required false makes the link optional, yet deleting a settings row
            // also deletes its result items. When EF Core tracks them, it deletes them too.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SimpleCraftingSettingsId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                required: false,
                unique: false);

            // The collection navigation is added to the principal, SimpleCraftingSettings, so this
            // file's single navigation count covers only RawItemDefinition. The collection is
            // reached through its auto-property backing field.
            var rawResultItems = principalEntityType.AddNavigation("RawResultItems",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.SimpleCraftingSettings).GetProperty("RawResultItems", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.SimpleCraftingSettings).GetField("<RawResultItems>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                    propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Call after Create. The null function, SQL query, view name and view schema leave the
        /// entity mapped only to the table set below.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Puts the table in the "config" PostgreSQL schema instead of the default schema, so
            // queries and migrations use config."ItemCraftingResultItem".
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemCraftingResultItem");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

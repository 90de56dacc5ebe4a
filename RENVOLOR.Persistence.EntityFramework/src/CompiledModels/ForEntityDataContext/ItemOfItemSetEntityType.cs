/*
 * Describes to Entity Framework Core how the persistence-side ItemOfItemSet maps to the PostgreSQL
 * table config.ItemOfItemSet: its five properties, Guid primary key, three foreign keys with
 * indexes and the navigations that follow them. Create must run on the model first, because each
 * CreateForeignKey method looks up its column by name on the entity type Create returned, and the
 * key "Id" on a principal type built elsewhere. Two relationships only null the reference in
 * memory when the principal goes; the ItemSetGroup one deletes the rows with it. CreateAnnotations
 * then attaches the table and schema mapping.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using RENVOLOR.Persistence.EntityFramework.Model;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.ChangeTracking;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Storage;
    using Microsoft.EntityFrameworkCore.Storage.Json;
    using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
    using Microsoft.EntityFrameworkCore.ValueGeneration;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

    /// <summary>
    /// Static helpers only; the model-building code calls them in the order Create, the
    /// CreateForeignKey methods, then CreateAnnotations.
    /// </summary>
    [EntityFrameworkInternal]
    public class ItemOfItemSetEntityType
    {
        /// <summary>
        /// Registers the entity type with its scalar properties, primary key and indexes, but no
        /// relationships; baseEntityType stays null unless the caller passes a parent type.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts size the entity's internal collections and match what this file adds:
            // five properties, three foreign keys with three dependent-side navigations, three
            // unnamed indexes and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemOfItemSet",
                typeof(ItemOfItemSet),
                baseEntityType,
                propertyCount: 5,
                navigationCount: 3,
                foreignKeyCount: 3,
                unnamedIndexCount: 3,
                keyCount: 1);

            // Id gets a value on insert from the supplied factory's Create, and any change after
            // saving throws instead of being written.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(ItemOfItemSet).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemOfItemSet).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps Npgsql from making the column an identity or serial column, so
            // the value always comes from the client.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The property and backing field come from the DataModel ItemOfItemSet type, and with
            // DeclaredOnly they must be declared on that type itself. It is a required int with no
            // value generation.
            var ancientSetDiscriminator = runtimeEntityType.AddProperty(
                "AncientSetDiscriminator",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet).GetProperty("AncientSetDiscriminator", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet).GetField("<AncientSetDiscriminator>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            ancientSetDiscriminator.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // This and the next two Guid? columns are optional foreign keys, so an item may lack a
            // bonus option, a definition or a group.
            var bonusOptionId = runtimeEntityType.AddProperty(
                "BonusOptionId",
                typeof(Guid?),
                propertyInfo: typeof(ItemOfItemSet).GetProperty("BonusOptionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemOfItemSet).GetField("<BonusOptionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            bonusOptionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(ItemOfItemSet).GetProperty("ItemDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemOfItemSet).GetField("<ItemDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var itemSetGroupId = runtimeEntityType.AddProperty(
                "ItemSetGroupId",
                typeof(Guid?),
                propertyInfo: typeof(ItemOfItemSet).GetProperty("ItemSetGroupId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemOfItemSet).GetField("<ItemSetGroupId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            itemSetGroupId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Id is the only key; the foreign keys below look up principal keys by the property
            // name "Id" on the other types.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // One unnamed single-column index per foreign key column, so lookups and joins by each
            // relation can use an index.
            var index = runtimeEntityType.AddIndex(
                new[] { bonusOptionId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { itemDefinitionId });

            var index1 = runtimeEntityType.AddIndex(
                new[] { itemSetGroupId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links BonusOptionId to the principal's Id. With ClientSetNull, deleting a tracked
        /// principal sets this column to null on tracked dependents, and the database takes no
        /// action itself.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("BonusOptionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            // Only a dependent-side navigation is added here, so the principal type has no
            // collection leading back to these items.
            declaringEntityType.AddNavigation("RawBonusOption",
                runtimeForeignKey,
                onDependent: true,
                typeof(IncreasableItemOption),
                propertyInfo: typeof(ItemOfItemSet).GetProperty("RawBonusOption", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same pattern as the bonus option link, with ItemDefinitionId pointing at ItemDefinition
        /// and the same ClientSetNull rule.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            declaringEntityType.AddNavigation("RawItemDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(ItemDefinition),
                propertyInfo: typeof(ItemOfItemSet).GetProperty("RawItemDefinition", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Cascade means deleting an ItemSetGroup also deletes all of its ItemOfItemSet rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemSetGroupId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            declaringEntityType.AddNavigation("RawItemSetGroup",
                runtimeForeignKey,
                onDependent: true,
                typeof(ItemSetGroup),
                propertyInfo: typeof(ItemOfItemSet).GetProperty("RawItemSetGroup", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // The only relationship in this file with an inverse: ItemSetGroup.RawItems holds the
            // group's items and shares this foreign key with RawItemSetGroup, so EF Core keeps
            // both sides in step.
            principalEntityType.AddNavigation("RawItems",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<ItemOfItemSet>),
                propertyInfo: typeof(ItemSetGroup).GetProperty("RawItems", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemSetGroup).GetField("<RawItems>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Runs after Create; the nulls state that the entity is mapped to a table, not to a
        /// function, a view or a SQL query.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Places the table in the "config" schema rather than the database default.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemOfItemSet");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

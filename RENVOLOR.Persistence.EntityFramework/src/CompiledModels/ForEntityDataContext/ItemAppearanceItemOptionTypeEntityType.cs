/*
 * Describes a join entity that links ItemAppearance and ItemOptionType rows in a runtime Entity
 * Framework model for the PostgreSQL provider. Create registers the entity with its two Guid
 * columns, a composite primary key and one index. CreateForeignKey1 and CreateForeignKey2 then
 * look those columns up by name and tie them to each principal's "Id" key. CreateAnnotations maps
 * the entity to a table in the "data" schema. Create must run before the foreign-key methods, and
 * each principal must already have a key on "Id", because the lookups use null-forgiving operators
 * and would otherwise fail on a null.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Persistence.EntityFramework.Model;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class ItemAppearanceItemOptionTypeEntityType
    {
        /// <summary>
        /// The counts passed to AddEntityType size the entity for what this class adds. They cover
        /// two properties, one key and one index here, plus two foreign keys and the two
        /// dependent-side navigations from the foreign-key methods.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType",
                typeof(ItemAppearanceItemOptionType),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Binds to both the public property and its auto-property backing field. Never means
            // the caller must supply the value. Throw means changing it after the row is saved
            // raises an error, since the column is part of the primary key.
            var itemAppearanceId = runtimeEntityType.AddProperty(
                "ItemAppearanceId",
                typeof(Guid),
                propertyInfo: typeof(ItemAppearanceItemOptionType).GetProperty("ItemAppearanceId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemAppearanceItemOptionType).GetField("<ItemAppearanceId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None stops the PostgreSQL provider from creating identity or other
            // generated values for this column.
            itemAppearanceId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var itemOptionTypeId = runtimeEntityType.AddProperty(
                "ItemOptionTypeId",
                typeof(Guid),
                propertyInfo: typeof(ItemAppearanceItemOptionType).GetProperty("ItemOptionTypeId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemAppearanceItemOptionType).GetField("<ItemOptionTypeId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            itemOptionTypeId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The pair is the key, so one appearance can link to many option types, but the same
            // pair can't be stored twice. For example, (A, X) and (A, Y) are accepted, while a
            // second (A, X) is rejected.
            var key = runtimeEntityType.AddKey(
                new[] { itemAppearanceId, itemOptionTypeId });
            runtimeEntityType.SetPrimaryKey(key);

            // The key already starts with ItemAppearanceId. This separate index covers lookups by
            // ItemOptionTypeId alone.
            var index = runtimeEntityType.AddIndex(
                new[] { itemOptionTypeId });

            return runtimeEntityType;
        }

        /// <summary>
        /// The principal must be the ItemAppearance entity type, since the inverse navigation is
        /// read from ItemAppearance by reflection. Cascade means deleting an appearance also
        /// deletes its link rows. Required means every link needs an existing appearance.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemAppearanceId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            var itemAppearance = declaringEntityType.AddNavigation("ItemAppearance",
                runtimeForeignKey,
                onDependent: true,
                typeof(ItemAppearance),
                propertyInfo: typeof(ItemAppearanceItemOptionType).GetProperty("ItemAppearance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(ItemAppearanceItemOptionType).GetField("<ItemAppearance>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // Adds the inverse collection on the appearance, so loading an appearance can include
            // its JoinedVisibleOptions links.
            var joinedVisibleOptions = principalEntityType.AddNavigation("JoinedVisibleOptions",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<ItemAppearanceItemOptionType>),
                propertyInfo: typeof(ItemAppearance).GetProperty("JoinedVisibleOptions", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(ItemAppearance).GetField("<JoinedVisibleOptions>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// This is the same pattern as CreateForeignKey1, but for the option type. Deleting an
        /// option type cascades to its link rows.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemOptionTypeId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            // Only the dependent side gets a navigation here. No inverse collection is added on
            // ItemOptionType.
            var itemOptionType = declaringEntityType.AddNavigation("ItemOptionType",
                runtimeForeignKey,
                onDependent: true,
                typeof(ItemOptionType),
                propertyInfo: typeof(ItemAppearanceItemOptionType).GetProperty("ItemOptionType", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(ItemAppearanceItemOptionType).GetField("<ItemOptionType>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Null function, SQL query and view names leave the entity mapped to the table only.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemAppearanceItemOptionType");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

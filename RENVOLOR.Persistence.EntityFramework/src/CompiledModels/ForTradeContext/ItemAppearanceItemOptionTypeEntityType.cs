/*
 * Builds the runtime Entity Framework Core metadata for the ItemAppearanceItemOptionType join
 * entity, which pairs an item appearance with an option type. Create adds the two Guid properties
 * and uses them together as a composite primary key. CreateForeignKey1 links ItemAppearanceId to
 * ItemAppearance's Id and adds navigations on both sides. CreateAnnotations maps the entity to its
 * table. CreateForeignKey1 needs the principal's Id key, so ItemAppearance must already be created
 * before it is called.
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
    public class ItemAppearanceItemOptionTypeEntityType
    {
        /// <summary>
        /// Only two properties are declared and both belong to the key. The navigation and foreign
        /// key counted here are added later by CreateForeignKey1.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 1,
                foreignKeyCount: 1,
                keyCount: 1);

            // No value generator is configured, so the caller must set ItemAppearanceId before
            // saving. Because it is part of the key, changing it after a save throws.
            var itemAppearanceId = runtimeEntityType.AddProperty(
                "ItemAppearanceId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType).GetProperty("ItemAppearanceId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType).GetField("<ItemAppearanceId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: Guid.Empty);
            itemAppearanceId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Like ItemAppearanceId, this key part is never generated and cannot be changed after
            // a save. To move an option to another type, delete the row and insert a new one.
            var itemOptionTypeId = runtimeEntityType.AddProperty(
                "ItemOptionTypeId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType).GetProperty("ItemOptionTypeId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType).GetField("<ItemOptionTypeId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: Guid.Empty);
            itemOptionTypeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key is ordered as appearance, then option type. The pair must be unique, so the
            // same option type cannot be linked twice to one appearance.
            var key = runtimeEntityType.AddKey(
                new[] { itemAppearanceId, itemOptionTypeId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // The foreign key is required, so every row must point to an existing ItemAppearance.
            // Deleting that appearance cascades and removes its rows here.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemAppearanceId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);

            // The dependent-side navigation lets a join row reach its ItemAppearance; it is backed
            // by the auto-property's compiler-generated field.
            declaringEntityType.AddNavigation("ItemAppearance",
                runtimeForeignKey,
                clrType: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType).GetProperty("ItemAppearance", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType).GetField("<ItemAppearance>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                onDependent: true);

            // The principal-side JoinedVisibleOptions collection on ItemAppearance holds all join
            // rows that share its Id. It is the navigation that ItemAppearance's navigation count
            // reserves room for.
            principalEntityType.AddNavigation("JoinedVisibleOptions",
                runtimeForeignKey,
                onDependent: false,
                clrType: typeof(ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance).GetProperty("JoinedVisibleOptions", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance).GetField("<JoinedVisibleOptions>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Maps the entity to the ItemAppearanceItemOptionType table in the data schema, the
            // same schema as ItemAppearance.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemAppearanceItemOptionType");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

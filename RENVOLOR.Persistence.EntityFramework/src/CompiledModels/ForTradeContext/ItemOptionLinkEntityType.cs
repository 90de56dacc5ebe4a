/*
 * Describes the ItemOptionLink entity to Entity Framework Core at runtime. Create registers a Guid
 * key filled on insert, two int columns, two nullable Guid columns and an index on ItemId.
 * CreateForeignKey1 ties ItemId to the principal's Id and exposes the links as the principal's
 * RawItemOptions collection, and CreateAnnotations maps the type to the "data" schema. ItemId has
 * no CLR member, so its value lives only in EF's change tracker and the database; it is set when a
 * link is added to an item's RawItemOptions rather than on the link object.
 */
using RENVOLOR.DataModel.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using System;
using System.Collections.Generic;
using System.Reflection;
using ItemOptionLink = RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    /// <summary>
    /// Static-only holder: it keeps no state and only fills in the runtime metadata objects it is
    /// given.
    /// </summary>
    [EntityFrameworkInternal]
    public class ItemOptionLinkEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink),
                baseEntityType,
                propertyCount: 5,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is generated on Add: when it still equals the sentinel, EF calls the factory's
            // Create delegate to get a value on the client. Throw forbids changing it after
            // saving.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Index and Level are plain ints with sentinel 0 and no generator, so whatever the
            // object holds, 0 included, is written as is.
            var index = runtimeEntityType.AddProperty(
                "Index",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemOptionLink).GetProperty("Index", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemOptionLink).GetField("<Index>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            index.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Shadow property: null propertyInfo and fieldInfo mean there is no CLR member. It is
            // nullable, so a link row may exist without an owning item.
            var itemId = runtimeEntityType.AddProperty(
                "ItemId",
                typeof(Guid?),
                propertyInfo: null,
                fieldInfo: null,
                nullable: true);
            itemId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ItemOptionId is nullable and bound to the aliased Model.ItemOptionLink property and
            // backing field.
            var itemOptionId = runtimeEntityType.AddProperty(
                "ItemOptionId",
                typeof(Guid?),
                propertyInfo: typeof(ItemOptionLink).GetProperty("ItemOptionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(ItemOptionLink).GetField("<ItemOptionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            itemOptionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var level = runtimeEntityType.AddProperty(
                "Level",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemOptionLink).GetProperty("Level", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemOptionLink).GetField("<Level>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            level.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone, so several links may share the same ItemId,
            // ItemOptionId, Index and Level.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Unnamed, non-unique index on ItemId, the column used to load an item's links and to
            // find rows for the cascade delete.
            var index0 = runtimeEntityType.AddIndex(
                new[] { itemId });

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // unique: false allows many links per item. required is left unset, so the
            // relationship is optional and a null ItemId is allowed. Deleting the principal
            // cascades to its links.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false);

            // Only the principal side gets a navigation, so from a link the owning item's key is
            // read through the shadow property, for example EF.Property<Guid?>(link, "ItemId").
            principalEntityType.AddNavigation("RawItemOptions",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetProperty("RawItemOptions", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetField("<RawItemOptions>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // These entries map the type to the table data.ItemOptionLink; the null function,
            // query and view entries mean none of those mappings apply.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemOptionLink");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Describes to EF Core's runtime model how ItemOptionLink maps to PostgreSQL. Create registers
 * five properties, a Guid primary key filled in when an entity is added, and an index on the
 * shadow ItemId column. CreateForeignKey1 makes ItemId an optional, cascading foreign key to an
 * Item's Id and gives Item a RawItemOptions collection, and CreateAnnotations names the table.
 * Create must run before CreateForeignKey1, which finds ItemId by name.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class ItemOptionLinkEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // Five properties (Id, Index, ItemId, ItemOptionId, Level), one foreign key, one
            // unnamed index and one key are added below; no navigation count is given because this
            // type gets no navigation of its own.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink),
                baseEntityType,
                propertyCount: 5,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // ValueGenerated.OnAdd with a value generator factory lets EF assign Id on the client
            // when the entity is added and Id still holds its sentinel; Throw forbids changing Id
            // once the row is saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Index and Level are looked up on RENVOLOR.DataModel.Entities.ItemOptionLink. With
            // DeclaredOnly, only members declared on that exact type are found, so both must stay
            // declared there.
            runtimeEntityType.AddProperty(
                "Index",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemOptionLink).GetProperty("Index", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemOptionLink).GetField("<Index>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                sentinel: 0);
            // FindProperty is used because the AddProperty result was not kept; the ! relies on
            // Index having just been added.
            runtimeEntityType.FindProperty("Index")!.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ItemId has no property or field info, so it is a shadow property: EF keeps its value
            // in the change tracker, and code reaches it only through EF APIs such as
            // Entry(...).Property("ItemId").
            var itemId = runtimeEntityType.AddProperty(
                "ItemId",
                typeof(Guid?),
                nullable: true);
            itemId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ItemOptionId is nullable and never generated; this type declares no foreign key on
            // it, so it is stored as a plain column.
            runtimeEntityType.AddProperty(
                "ItemOptionId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink).GetProperty("ItemOptionId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink).GetField("<ItemOptionId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: ValueGenerated.Never)
                .AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Level, like Index, is an int with sentinel 0 that is never generated, so the value
            // set in code is what gets stored.
            runtimeEntityType.AddProperty(
                "Level",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemOptionLink).GetProperty("Level", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemOptionLink).GetField("<Level>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.Never,
                sentinel: 0);
            runtimeEntityType.FindProperty("Level")!.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone, so several links may share the same ItemId and
            // ItemOptionId.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The index on ItemId backs lookups of an Item's links through the foreign key below.
            var index = runtimeEntityType.AddIndex(
                new[] { itemId });

            return runtimeEntityType;
        }

        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Without required: true the relationship is optional, so ItemId may be null and a
            // link can exist with no Item; deleting an Item cascades to its links.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // Only Item gets a navigation here; a link has no navigation back, so its ItemId
            // shadow value is the only way to reach its Item.
            var rawItemOptions = principalEntityType.AddNavigation("RawItemOptions",
                runtimeForeignKey,
                onDependent: false,
                typeof(System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetProperty("RawItemOptions", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetField("<RawItemOptions>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Maps the type to the table ItemOptionLink in schema data, with no function, SQL
            // query or view mapping.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemOptionLink");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

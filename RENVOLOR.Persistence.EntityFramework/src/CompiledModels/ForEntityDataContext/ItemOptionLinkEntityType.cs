/*
 * Describes to Entity Framework Core at runtime how the ItemOptionLink entity maps to the
 * data.ItemOptionLink table in PostgreSQL. Create registers the entity's five properties, its Id
 * primary key and one index on each nullable foreign key column. CreateForeignKey1 and
 * CreateForeignKey2 then tie ItemId and ItemOptionId to the Id keys of their principal types and
 * add the navigations, and CreateAnnotations sets the table mapping. The foreign key methods look
 * up properties and keys by name, so Create must already have run on this type and the principal
 * types must already have their Id keys.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class ItemOptionLinkEntityType
    {
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts size the entity's storage up front and match what is added: Create adds 5
            // properties, 2 indexes and 1 key. The CreateForeignKey methods add the 2 foreign keys
            // and the 1 navigation declared on this type, RawItemOption; RawItemOptions belongs to
            // the principal.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink),
                baseEntityType,
                propertyCount: 5,
                navigationCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id cannot be null and gets its value on add from the factory's Create.
            // PropertySaveBehavior.Throw makes EF Core throw if an already saved entity's Id is
            // changed. Reads and writes go through the auto-property backing field.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink).GetProperty("Id", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic),
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new global::RENVOLOR.Persistence.EntityFramework.GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // With strategy None, Npgsql adds no identity or serial behaviour to the column, so Id
            // comes only from the generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Index and Level are looked up with DeclaredOnly on
            // RENVOLOR.DataModel.Entities.ItemOptionLink, not on the Persistence model type. The
            // lookup therefore finds them only if that type itself declares them.
            var index = runtimeEntityType.AddProperty(
                "Index",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemOptionLink).GetProperty("Index", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemOptionLink).GetField("<Index>k__BackingField", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic),
                sentinel: 0);
            index.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // With no CLR property or field, ItemId is a shadow property. Its value lives only in
            // EF Core's change tracker and is set through the relationship or the entry API.
            // Because it is nullable, a link can be stored without an item.
            var itemId = runtimeEntityType.AddProperty(
                "ItemId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: null,
                fieldInfo: null,
                nullable: true);
            itemId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var itemOptionId = runtimeEntityType.AddProperty(
                "ItemOptionId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink).GetProperty("ItemOptionId", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink).GetField("<ItemOptionId>k__BackingField", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic),
                nullable: true);
            itemOptionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var level = runtimeEntityType.AddProperty(
                "Level",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemOptionLink).GetProperty("Level", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.ItemOptionLink).GetField("<Level>k__BackingField", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic),
                sentinel: 0);
            level.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone. The foreign key methods find principal keys the same
            // way, by their single Id property.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // There is one unnamed index per foreign key column, two in all, which matches
            // unnamedIndexCount.
            var index0 = runtimeEntityType.AddIndex(
                new[] { itemId });

            var index1 = runtimeEntityType.AddIndex(
                new[] { itemOptionId });

            return runtimeEntityType;
        }

        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // ItemId points at the principal's Id key. Cascade deletes the links together with
            // their principal. Because unique is false, one principal can own many links.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: false);

            // The collection navigation is added on the principal, since onDependent is false. It
            // binds to Item.RawItemOptions through its backing field, so loaded links show up in
            // that collection.
            var rawItemOptions = principalEntityType.AddNavigation("RawItemOptions",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetProperty("RawItemOptions", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetField("<RawItemOptions>k__BackingField", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic));
            return runtimeForeignKey;
        }

        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // ItemOptionId points at the principal's Id key. With ClientSetNull, EF Core nulls
            // ItemOptionId on tracked links when the option is deleted and does not delete the
            // links.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemOptionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.ClientSetNull);

            // This reference navigation sits on the link itself. No fieldInfo is given, so EF Core
            // reads and writes it through the RawItemOption property.
            var rawItemOption = declaringEntityType.AddNavigation("RawItemOption",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink).GetProperty("RawItemOption", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance));
            return runtimeForeignKey;
        }

        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view annotations leave the entity mapped only to
            // the table below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The schema "data" places the table as data.ItemOptionLink, so queries and migrations
            // target that schema and not the database default.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ItemOptionLink");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

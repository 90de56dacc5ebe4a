/*
 * Registers a join entity that pairs an ItemAppearance with an item option type id, stored in
 * table ItemAppearanceItemOptionType of schema data. Create adds the two Guid columns and makes
 * their pair the primary key. CreateForeignKey1 ties ItemAppearanceId to ItemAppearance.Id and
 * adds navigations on both ends. CreateAnnotations names the table. As in the ItemAppearance
 * builder, Create must run for both entities before CreateForeignKey1 looks up their properties
 * and key by name.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class ItemAppearanceItemOptionTypeEntityType
    {
        public static Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // Two properties, one key and one foreign key. Unlike ItemAppearance, no index is
            // declared, and the one navigation counted here is ItemAppearance on this side.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 1,
                foreignKeyCount: 1,
                keyCount: 1);

            // Neither key column has a value generator, so values come from the entity itself or,
            // for ItemAppearanceId, from the ItemAppearance navigation. Throw makes a later change
            // to either stored value raise an exception.
            var itemAppearanceId = runtimeEntityType.AddProperty(
                "ItemAppearanceId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType).GetProperty("ItemAppearanceId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType).GetField("<ItemAppearanceId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                afterSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            itemAppearanceId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // ItemOptionTypeId is part of the key, but no foreign key for it is declared in this
            // file.
            var itemOptionTypeId = runtimeEntityType.AddProperty(
                "ItemOptionTypeId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType).GetProperty("ItemOptionTypeId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType).GetField("<ItemOptionTypeId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                afterSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            itemOptionTypeId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The pair forms the key, so one appearance can list many option types but each pair
            // only once. Rows (A, T1) and (A, T2) can coexist, while adding (A, T1) again
            // conflicts with the existing key.
            var key = runtimeEntityType.AddKey(
                new[] { itemAppearanceId, itemOptionTypeId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // required true makes each join row need a matching ItemAppearance. Cascade deletes
            // these rows together with their ItemAppearance.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemAppearanceId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                required: true);

            // The dependent-side navigation lets a join row reach its ItemAppearance, and setting
            // it lets EF Core fill ItemAppearanceId from that appearance's Id.
            var itemAppearance = declaringEntityType.AddNavigation("ItemAppearance",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType).GetProperty("ItemAppearance", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType).GetField("<ItemAppearance>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            // JoinedVisibleOptions is the collection end of the same foreign key, so both
            // navigations stay paired. It is the one navigation counted in
            // ItemAppearanceEntityType.Create.
            var joinedVisibleOptions = principalEntityType.AddNavigation("JoinedVisibleOptions",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance).GetProperty("JoinedVisibleOptions", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance).GetField("<JoinedVisibleOptions>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));
            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps to table ItemAppearanceItemOptionType in schema data, the same schema as
        /// ItemAppearance; the null entries mean no function, SQL query or view mapping.
        /// </summary>
        public static void CreateAnnotations(Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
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

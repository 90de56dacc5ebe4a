/*
 * Builds the Entity Framework Core runtime metadata for the GensAbuse entity: five mapped
 * properties, a primary key on Id, and a unique index over the killer and victim pair, stored in
 * table GensAbuse in schema data. Create adds the entity type and its properties to a
 * RuntimeModel, and CreateAnnotations must be called after it with the type Create returned,
 * because it only attaches the relational table annotations. Each property is bound through
 * reflection to both its public instance property and its auto-property backing field. PreferField
 * makes reads and writes go through that field.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForGensAbuseTypedContext
{
    [Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class GensAbuseEntityType
    {
        /// <summary>
        /// baseEntityType defaults to null, so the type is added as a root with no base type unless
        /// a caller passes one.
        /// </summary>
        public static Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType? baseEntityType = null)
        {
            // These counts must match what follows: five AddProperty calls, one AddKey and one
            // index added without a name. Keep them in step whenever the property list, keys or
            // indexes change.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GensAbuse",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GensAbuse),
                baseEntityType,
                propertyCount: 5,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is the key and uses ValueGenerated.OnAdd. The factory's Create supplies a value
            // when an added entity's Id still holds its sentinel. Because afterSaveBehavior is
            // Throw, changing Id on an entity that is already saved raises an exception when
            // saving.
            var iDProperty = runtimeEntityType.AddProperty(
                "Id",
                typeof(System.Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetProperty("Id", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetField("<Id>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGenerated: Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                beforeSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new System.Guid("00000000-0000-0000-0000-000000000000"));
            // Every property here carries the Npgsql strategy None, which overrides the model-wide
            // IdentityByDefaultColumn default. As a result Id is not an identity column, and its
            // value comes from the client-side factory.
            iDProperty.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // KillCount is an int with sentinel 0 that is never generated. It is saved both on
            // insert and on update, so it can change after the row exists.
            var killCountProperty = runtimeEntityType.AddProperty(
                "KillCount",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetProperty("KillCount", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetField("<KillCount>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGenerated: Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: 0);
            killCountProperty.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // KillerId is a plain Guid that the application must set. With ValueGenerated.Never
            // nothing fills it in, so whatever the entity holds is written.
            var killerIdProperty = runtimeEntityType.AddProperty(
                "KillerId",
                typeof(System.Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetProperty("KillerId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetField("<KillerId>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGenerated: Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new System.Guid("00000000-0000-0000-0000-000000000000"));
            killerIdProperty.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // LastKillAt uses DateTime.MinValue with Kind Unspecified as its sentinel. It is never
            // generated and is saved on both insert and update, so later saves can move it
            // forward.
            var lastKillAtProperty = runtimeEntityType.AddProperty(
                "LastKillAt",
                typeof(System.DateTime),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetProperty("LastKillAt", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetField("<LastKillAt>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGenerated: Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new System.DateTime(1, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Unspecified));
            lastKillAtProperty.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // VictimId follows the same rules as KillerId. The two together form the unique index
            // added below.
            var victimIdProperty = runtimeEntityType.AddProperty(
                "VictimId",
                typeof(System.Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetProperty("VictimId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.GensAbuse).GetField("<VictimId>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGenerated: Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new System.Guid("00000000-0000-0000-0000-000000000000"));
            victimIdProperty.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The key covers only Id and is then made the primary key. SetPrimaryKey needs a key
            // already added to this same entity type, so this order is required.
            var key = runtimeEntityType.AddKey(
                new[] { iDProperty });
            runtimeEntityType.SetPrimaryKey(key);
            // The unique index covers (KillerId, VictimId) in that order, so the table holds at
            // most one row per pair. A second insert for the same pair violates the index. Passing
            // a null name is why AddEntityType counts one unnamed index, and the returned index is
            // discarded because nothing else refers to it.
            _ = runtimeEntityType.AddIndex(
                new[] { killerIdProperty, victimIdProperty },
                name: null,
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Takes the entity type that Create returned and maps it to table GensAbuse in schema
        /// data.
        /// </summary>
        public static void CreateAnnotations(Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // The function, SQL query and view annotations are set explicitly to null, so the
            // entity maps only to its table and never to a function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "GensAbuse");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

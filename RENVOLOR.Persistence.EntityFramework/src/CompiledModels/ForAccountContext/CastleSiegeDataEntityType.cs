/*
 * Builds the runtime Entity Framework Core metadata for the castle siege record, so the model can
 * be loaded without running model configuration. Create registers the entity type with its eight
 * scalar columns, from Id through TributeMoney, and makes Id the primary key. CreateAnnotations
 * then maps that type to the table named CastleSiegeData in the "data" schema. CreateAnnotations
 * works on the RuntimeEntityType that Create returns, so Create has to run first. Each column
 * reads and writes the compiler-generated backing field of an auto-property. Every column is
 * marked to get no PostgreSQL-side value generation.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;

#pragma warning disable 219, 612
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    /// <summary>
    /// The attribute marks this type as Entity Framework internal API, so analyzers flag any use of
    /// it outside generated model code.
    /// </summary>
    [EntityFrameworkInternal]
    public class CastleSiegeDataEntityType
    {
        /// <summary>
        /// Returns the new entity type after adding it to the given model. baseEntityType is null
        /// unless the caller passes a base type for an inheritance hierarchy.
        /// </summary>
        public static Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // propertyCount matches the eight AddProperty calls below, and keyCount matches the
            // single AddKey.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData),
                baseEntityType,
                propertyCount: 8,
                navigationCount: 2,
                keyCount: 1);

            // Members are looked up with DeclaredOnly on
            // RENVOLOR.DataModel.Entities.CastleSiegeData. If a property is moved to a base type
            // or renamed, GetProperty and GetField return null.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // Id has no database-side identity or serial generation, so the only source of Id
            // values is the client-side generator configured above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // With PreferField, EF Core reads and writes the backing field directly and bypasses
            // any property setter logic. The sentinel of false is the value EF Core treats as "not
            // set", which matters only if a database default is configured for this column.
            var isHuntZoneEnabled = runtimeEntityType.AddProperty(
                "IsHuntZoneEnabled",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("IsHuntZoneEnabled", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<IsHuntZoneEnabled>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (object)false);
            // Like the other columns, this one gets no PostgreSQL value generation. Whatever value
            // the entity holds is what gets written.
            isHuntZoneEnabled.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // This column follows the same non-nullable, field-backed pattern as
            // IsHuntZoneEnabled, with false as its sentinel.
            var isOccupied = runtimeEntityType.AddProperty(
                "IsOccupied",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("IsOccupied", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<IsOccupied>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (object)false);
            // Database-side generation is turned off for IsOccupied as well.
            isOccupied.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // OwnerGuildId is the only nullable column here, so it has no sentinel. A null value
            // means no guild is stored, and it is written as SQL NULL.
            var ownerGuildId = runtimeEntityType.AddProperty(
                "OwnerGuildId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("OwnerGuildId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<OwnerGuildId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            // Database-side generation is turned off for OwnerGuildId as well.
            ownerGuildId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // TaxChaos is a byte, so it holds 0 to 255. Npgsql stores a byte in a smallint column
            // because PostgreSQL has no one-byte integer type. Assigning a value above 255 in C#
            // fails to compile unless it is cast, and an unchecked cast wraps the value, for
            // example 300 becomes 44.
            var taxChaos = runtimeEntityType.AddProperty(
                "TaxChaos",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TaxChaos", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TaxChaos>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (object)((byte)0));
            // Database-side generation is turned off for TaxChaos as well.
            taxChaos.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // TaxHunt is an int, unlike the byte tax columns, so it is not limited to 0 to 255.
            // Its sentinel is 0.
            var taxHunt = runtimeEntityType.AddProperty(
                "TaxHunt",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TaxHunt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TaxHunt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (object)0);
            // Database-side generation is turned off for TaxHunt as well.
            taxHunt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // TaxStore is a byte like TaxChaos, with the same 0 to 255 range and a sentinel of
            // (byte)0.
            var taxStore = runtimeEntityType.AddProperty(
                "TaxStore",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TaxStore", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TaxStore>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (object)((byte)0));
            // Database-side generation is turned off for TaxStore as well.
            taxStore.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // TributeMoney is a 64-bit long, which maps to a bigint column. Its sentinel is 0L, so
            // a freshly constructed entity counts as having no tribute set.
            var tributeMoney = runtimeEntityType.AddProperty(
                "TributeMoney",
                typeof(long),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TributeMoney", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TributeMoney>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (object)0L);
            // Database-side generation is turned off for TributeMoney as well.
            tributeMoney.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The key contains only Id. Since Id throws if it is changed after save, every tracked
            // row keeps a stable identity.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            // Making this key primary is what lets EF Core track, find and update rows by Id.
            runtimeEntityType.SetPrimaryKey(key);

            // The caller gets the entity type back so it can pass it to CreateAnnotations.
            return runtimeEntityType;
        }

        /// <summary>
        /// Adds the relational mapping annotations to an entity type that Create has already built.
        /// </summary>
        public static void CreateAnnotations(Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // A null function name means the type is not read through a database function.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The table lives in the "data" schema rather than the database's default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            // A null SQL query means rows come straight from the table rather than from a raw SQL
            // query.
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // The table name is set explicitly. Renaming the CLR type therefore does not change
            // the table that is queried.
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeData");
            // The null view name and view schema mean the type is mapped only to the table and not
            // to any view.
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

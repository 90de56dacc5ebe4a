/*
 * Registers the CastleSiegeData entity type in an Entity Framework Core runtime model and maps it
 * to the CastleSiegeData table in the "data" schema of a PostgreSQL database. Create adds the type
 * with eight scalar properties, reads and writes each one through its auto-property backing field,
 * and makes Id the primary key. CreateAnnotations separately attaches the relational table mapping
 * to a RuntimeEntityType, so a full mapping needs both calls. Each property is marked with the
 * Npgsql value generation strategy None, so the database generates no values for these columns.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    /// <summary>
    /// The EntityFrameworkInternal attribute marks this class as Entity Framework Core internal
    /// API, and EF Core's analyzers warn when application code uses such types directly.
    /// </summary>
    [Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class CastleSiegeDataEntityType
    {
        /// <summary>
        /// Builds the entity type in order: add the type, add its properties, then add the key that
        /// refers to the Id property object. The optional baseEntityType is passed straight to
        /// AddEntityType, so a null value registers the type with no base type.
        /// </summary>
        public static Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The declared capacities must match what the method adds: propertyCount is 8, and the
            // eight properties run from Id to TributeMoney. The single AddKey call below fills
            // keyCount 1.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData),
                baseEntityType,
                propertyCount: 8,
                navigationCount: 2,
                keyCount: 1);

            // Id is generated on the client when an entity is added, using the generator from the
            // Create method of the GuidV7ValueGeneratorFactory instance. Because afterSaveBehavior
            // is Throw, changing Id on an entity that has already been saved makes SaveChanges
            // throw. Because of PreferField, EF Core sets the backing field directly and skips any
            // logic in the property setter.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // The strategy None stops Npgsql from giving the key column an identity or serial
            // default. This fits because the value comes from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // For value-typed properties, the sentinel is the value EF Core treats as "not set".
            // Here it is false, the same as the CLR default for bool.
            var isHuntZoneEnabled = runtimeEntityType.AddProperty(
                "IsHuntZoneEnabled",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("IsHuntZoneEnabled", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<IsHuntZoneEnabled>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: false);
            isHuntZoneEnabled.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var isOccupied = runtimeEntityType.AddProperty(
                "IsOccupied",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("IsOccupied", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<IsOccupied>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: false);
            isOccupied.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The only nullable property, and the only one with no sentinel. A null in the Guid?
            // is stored as a database NULL, and the column accepts it.
            var ownerGuildId = runtimeEntityType.AddProperty(
                "OwnerGuildId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("OwnerGuildId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<OwnerGuildId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            ownerGuildId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Because the type is byte, the column can only hold values from 0 through 255. A
            // wider value must be narrowed before it is assigned, or it won't fit.
            var taxChaos = runtimeEntityType.AddProperty(
                "TaxChaos",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TaxChaos", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TaxChaos>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: (byte)0);
            taxChaos.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Unlike TaxChaos and TaxStore, TaxHunt is a 32-bit int, so its range and column type
            // differ from the other tax properties.
            var taxHunt = runtimeEntityType.AddProperty(
                "TaxHunt",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TaxHunt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TaxHunt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: 0);
            taxHunt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Same byte typing and zero sentinel as TaxChaos, so the same range of 0 through 255
            // applies.
            var taxStore = runtimeEntityType.AddProperty(
                "TaxStore",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TaxStore", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TaxStore>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: (byte)0);
            taxStore.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // TributeMoney is a 64-bit long, so its sentinel is written as 0L to match the
            // property type exactly.
            var tributeMoney = runtimeEntityType.AddProperty(
                "TributeMoney",
                typeof(long),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TributeMoney", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TributeMoney>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: 0L);
            tributeMoney.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The key holds only the Id property object returned above, so Id must already be
            // added when this line runs. Setting it as the primary key lets EF Core track entities
            // by identity.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The returned type has no table mapping yet; CreateAnnotations adds that.
            return runtimeEntityType;
        }

        /// <summary>
        /// Adds only relational annotations and no properties or keys, so the properties and key
        /// must come from Create.
        /// </summary>
        public static void CreateAnnotations(Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // Null values for FunctionName, SqlQuery, ViewName and ViewSchema mean the entity maps
            // to no function, raw SQL query or view. Queries and saves therefore use the table
            // alone.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Places the table in the "data" schema, so SQL refers to it as
            // "data"."CastleSiegeData" rather than through the default search path.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // The table name matches the CLR type name. Renaming the class does not change this
            // mapping unless this annotation is changed too.
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeData");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

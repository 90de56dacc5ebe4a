#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// The attribute marks this type as Entity Framework internal API, so its members are not meant
    /// for use outside the runtime model.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class CastleSiegeDataEntityType
    {
        /// <summary>
        /// Adds the entity type to the model and returns it. Each property binds to a public
        /// instance property and its auto-property backing field on the entity class. DeclaredOnly
        /// limits both reflection lookups to members declared on that class itself, not inherited
        /// ones.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType? baseEntityType = null)
        {
            // The counts size the type's metadata up front. The eight properties added below match
            // propertyCount, and one key, one index and one foreign key match their counts.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData),
                baseEntityType,
                propertyCount: 8,
                navigationCount: 2,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // With PreferField, EF reads and writes the backing field instead of going through the
            // property accessors.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // Strategy None keeps PostgreSQL from using an identity or serial column for Id, so
            // the database does not generate the key.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Plain flag with no generation. The false sentinel only tells EF what counts as the
            // CLR default for this bool.
            var isHuntZoneEnabled = runtimeEntityType.AddProperty(
                "IsHuntZoneEnabled",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("IsHuntZoneEnabled", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<IsHuntZoneEnabled>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: false);
            isHuntZoneEnabled.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var isOccupied = runtimeEntityType.AddProperty(
                "IsOccupied",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("IsOccupied", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<IsOccupied>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: false);
            isOccupied.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The Guid is nullable, so a row may reference no guild at all. This property is the
            // dependent side of the foreign key built in CreateForeignKey1.
            var ownerGuildId = runtimeEntityType.AddProperty(
                "OwnerGuildId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("OwnerGuildId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<OwnerGuildId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            ownerGuildId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A byte column, so stored values range from 0 to 255. For example, 300 cannot be
            // assigned without an explicit cast, which would wrap it to 44.
            var taxChaos = runtimeEntityType.AddProperty(
                "TaxChaos",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TaxChaos", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TaxChaos>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: (byte)0);
            taxChaos.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Unlike the byte tax columns, this one is a 32-bit int, so its range is not limited
            // to 0–255.
            var taxHunt = runtimeEntityType.AddProperty(
                "TaxHunt",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TaxHunt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TaxHunt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: 0);
            taxHunt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var taxStore = runtimeEntityType.AddProperty(
                "TaxStore",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TaxStore", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TaxStore>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: (byte)0);
            taxStore.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A 64-bit long, which allows amounts beyond the int range, for example 3,000,000,000.
            var tributeMoney = runtimeEntityType.AddProperty(
                "TributeMoney",
                typeof(long),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TributeMoney", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TributeMoney>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: 0L);
            tributeMoney.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The single-column key over Id is created first and then promoted to primary key.
            // CreateForeignKey1 on other types finds it through FindKey on Id.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // An unnamed, non-unique index on OwnerGuildId. It lets lookups by owner and the
            // foreign key join avoid scanning the table.
            var index = runtimeEntityType.AddIndex(
                new[] { ownerGuildId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links OwnerGuildId on this type to the principal's Id key. Both lookups use the
        /// null-forgiving operator, so the principal type must already define an Id property and a
        /// key on it.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("OwnerGuildId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.SetNull,
                unique: false,
                required: false,
                requiredDependent: false,
                ownership: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the type to a table. Null function, SQL query and view annotations mean it is not
        /// mapped to any of those.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The table is qualified with the "data" schema, so SQL targets data."CastleSiegeData"
            // rather than the default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeData");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Builds the Entity Framework runtime metadata for the CastleSiegeData entity. Create registers
 * the type on a RuntimeModel with eight scalar properties, each bound to its auto-property backing
 * field, plus a primary key on Id. It returns the type so the owning model can attach foreign keys
 * to it. CreateAnnotations is called separately, after every entity type and foreign key exists,
 * and maps the type to the CastleSiegeData table in the data schema. Both methods only add
 * metadata to the model and never touch a database.
 */
#pragma warning disable 219, 612
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForCastleSiegeDataTypedContext
{
    /// <summary>
    /// Marked with EF's internal attribute, so the type is meant for EF's own model building rather
    /// than for application code; its static methods are called only from the context model's
    /// Initialize.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class CastleSiegeDataEntityType
    {
        /// <summary>
        /// Initialize calls this once with no base type; passing a base entity type would make this
        /// type derive from it in the model. propertyCount and keyCount match the eight AddProperty
        /// calls and the single AddKey below, so adding or removing a property means updating the
        /// counts too.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData),
                baseEntityType,
                propertyCount: 8,
                navigationCount: 2,
                keyCount: 1);

            // Key property: PreferField makes EF read and write the auto-property backing field
            // directly, bypassing any setter logic. ValueGenerated.OnAdd with the generator from
            // GuidV7ValueGeneratorFactory means EF fills in Id on the client when an entity is
            // added without one. afterSaveBehavior Throw makes saving fail if Id is changed after
            // the entity was first saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // The per-property None strategy overrides the model-wide IdentityByDefaultColumn
            // default set in the context model, so no Npgsql identity strategy applies to this
            // column and the value comes only from the client-side generator.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // This and the remaining properties are plain stored values: ValueGenerated.Never with
            // Save before and after saving means EF writes whatever the entity holds on both
            // insert and update. Each repeats the None strategy annotation so the model-wide
            // identity default never reaches them.
            var isHuntZoneEnabled = runtimeEntityType.AddProperty(
                "IsHuntZoneEnabled",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("IsHuntZoneEnabled", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<IsHuntZoneEnabled>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: false);
            isHuntZoneEnabled.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var isOccupied = runtimeEntityType.AddProperty(
                "IsOccupied",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("IsOccupied", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<IsOccupied>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: false);
            isOccupied.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // OwnerGuildId is the only nullable property and the only one with no sentinel, so its
            // default is null and it is stored as a nullable column, unlike the bool and numeric
            // columns, which always hold a value.
            var ownerGuildId = runtimeEntityType.AddProperty(
                "OwnerGuildId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("OwnerGuildId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<OwnerGuildId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            ownerGuildId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The tax and money columns differ in width: TaxChaos and TaxStore are byte, so they
            // hold 0 to 255 and a value such as 300 cannot be assigned; TaxHunt is int and
            // TributeMoney is long, which holds values up to about 9.2 × 10^18.
            var taxChaos = runtimeEntityType.AddProperty(
                "TaxChaos",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TaxChaos", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TaxChaos>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            taxChaos.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var taxHunt = runtimeEntityType.AddProperty(
                "TaxHunt",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TaxHunt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TaxHunt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            taxHunt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var taxStore = runtimeEntityType.AddProperty(
                "TaxStore",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TaxStore", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TaxStore>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            taxStore.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var tributeMoney = runtimeEntityType.AddProperty(
                "TributeMoney",
                typeof(long),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetProperty("TributeMoney", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CastleSiegeData).GetField("<TributeMoney>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0L);
            tributeMoney.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone. This is the only key on the type, so the foreign keys
            // later added by the guild and NPC state types, with this type as their principal,
            // must reference it.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Returned without table mapping; CreateAnnotations adds that only after all types and
            // foreign keys exist.
            return runtimeEntityType;
        }

        /// <summary>
        /// Sets the relational mapping to table CastleSiegeData in schema data. The function, SQL
        /// query and view annotations are set to null, so the type maps to the table only, not to a
        /// database function, raw query or view.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeData");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Registers the CrywolfData entity in an Entity Framework Core runtime model for PostgreSQL
 * through Npgsql. Create adds five properties, sets Id as the primary key and returns the new
 * entity type. The five properties are a Guid Id generated on add, two flags and two optional
 * timestamps. CreateAnnotations then takes that type and maps it to the CrywolfData table in the
 * data schema.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence.EntityFramework.Model;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    /// <summary>
    /// Runtime metadata for CrywolfData rows in the data schema. The mapped type is
    /// Model.CrywolfData, but every property and backing field is read from
    /// RENVOLOR.DataModel.Entities.CrywolfData with DeclaredOnly. Those members must stay declared
    /// on that class.
    /// </summary>
    [EntityFrameworkInternal]
    public class CrywolfDataEntityType
    {
        /// <summary>
        /// Call Create before CreateAnnotations. baseEntityType is passed unchanged to
        /// AddEntityType, and null means the type has no base in the model.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // propertyCount and keyCount match the five AddProperty calls and the single AddKey
            // call below, so change them together.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CrywolfData",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.CrywolfData),
                baseEntityType,
                propertyCount: 5,
                keyCount: 1);

            // Id is filled by the factory's Create when an entity is added, and changing it after
            // a save throws. PreferField means EF reads and writes the auto-property's backing
            // field directly, so that field name must stay exact.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // None stops Npgsql from giving Id an identity or serial column, so the client-side
            // generator supplies the key.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // IsOccupied and IsWarRunning are non-nullable bool columns whose sentinel false
            // matches the bool default, so every row stores a value for each.
            var isOccupied = runtimeEntityType.AddProperty(
                "IsOccupied",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("IsOccupied", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetField("<IsOccupied>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false);
            isOccupied.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var isWarRunning = runtimeEntityType.AddProperty(
                "IsWarRunning",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("IsWarRunning", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetField("<IsWarRunning>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false);
            isWarRunning.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // LastBattleEnd and WarStart are nullable DateTime columns, so either may be null on a
            // row, and neither has value generation.
            var lastBattleEnd = runtimeEntityType.AddProperty(
                "LastBattleEnd",
                typeof(DateTime?),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("LastBattleEnd", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetField("<LastBattleEnd>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            lastBattleEnd.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var warStart = runtimeEntityType.AddProperty(
                "WarStart",
                typeof(DateTime?),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("WarStart", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetField("<WarStart>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            warStart.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Only Id forms the key, and SetPrimaryKey makes it the primary key of the CrywolfData
            // table.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        /// <summary>
        /// The null function, SQL query and view entries leave the entity mapped only to the
        /// CrywolfData table in the data schema.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CrywolfData");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

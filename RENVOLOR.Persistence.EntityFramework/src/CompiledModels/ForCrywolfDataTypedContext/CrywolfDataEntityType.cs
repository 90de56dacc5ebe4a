/*
 * Describes to EF Core the shape of one Crywolf state row: a Guid key, two booleans and two
 * nullable timestamps, with no index. Create registers the type on the RuntimeModel and returns
 * it. CreateAnnotations then maps it to table "CrywolfData" in schema "data", and the context
 * model calls the two methods in that order. Each property is accessed through its auto-property
 * backing field, found by reflection, so EF Core bypasses setters when it materializes rows.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForCrywolfDataTypedContext
{
    [EntityFrameworkInternal]
    public class CrywolfDataEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // propertyCount 5 and keyCount 1 match the five AddProperty calls and the single key
            // below. No unnamedIndexCount is given because this type adds no index.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CrywolfData",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CrywolfData),
                baseEntityType,
                propertyCount: 5,
                keyCount: 1);

            // On add, while Id still holds its sentinel, a generator from
            // GuidV7ValueGeneratorFactory fills it on the client. PropertySaveBehavior.Throw makes
            // EF Core reject a change to Id after the row is saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                propertyAccessMode: PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                nullable: false,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None overrides the model-wide IdentityByDefaultColumn default, so the
            // database does not generate Id.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // IsOccupied is a non-nullable bool. Its sentinel, false, is the bool default, and
            // Save lets later updates change it.
            var isOccupied = runtimeEntityType.AddProperty(
                "IsOccupied",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("IsOccupied", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetField("<IsOccupied>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: false);
            isOccupied.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // IsWarRunning is configured the same way as IsOccupied.
            var isWarRunning = runtimeEntityType.AddProperty(
                "IsWarRunning",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("IsWarRunning", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetField("<IsWarRunning>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: false);
            isWarRunning.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // LastBattleEnd is DateTime? and nullable, so a row with no recorded battle end stores
            // null. No after-save behavior or sentinel is passed, so EF Core's defaults apply.
            var lastBattleEnd = runtimeEntityType.AddProperty(
                "LastBattleEnd",
                typeof(DateTime?),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("LastBattleEnd", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetField("<LastBattleEnd>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            lastBattleEnd.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // WarStart follows the same pattern, and it can be null independently of
            // LastBattleEnd.
            var warStart = runtimeEntityType.AddProperty(
                "WarStart",
                typeof(DateTime?),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("WarStart", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.CrywolfData).GetField("<WarStart>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            warStart.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Id alone is the key, and no other column is declared unique, so the model itself
            // does not limit how many rows the table may hold.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The caller passes this result to CreateAnnotations to finish the table mapping.
            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query, view and view-schema annotations leave this type
            // mapped only to a table.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // Reads and writes target data.CrywolfData.
            runtimeEntityType.AddAnnotation("Relational:TableName", "CrywolfData");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

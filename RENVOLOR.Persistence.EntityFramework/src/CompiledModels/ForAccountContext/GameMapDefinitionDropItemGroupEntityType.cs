/*
 * Describes to Entity Framework Core, at runtime, an entity with two non-nullable Guid properties
 * whose pair forms its composite primary key, stored in the GameMapDefinitionDropItemGroup table
 * of the config schema. Create adds the type, its properties and its key to the given RuntimeModel
 * and returns the new entity type, and CreateAnnotations takes that entity type to attach the
 * relational mapping.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework.Model;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class GameMapDefinitionDropItemGroupEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The declared counts of two properties and one key match the two AddProperty calls
            // and the single AddKey below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinitionDropItemGroup",
                typeof(GameMapDefinitionDropItemGroup),
                baseEntityType,
                propertyCount: 2,
                keyCount: 1);

            // PreferField makes EF read and write the compiler-generated backing field instead of
            // the property, and Throw means any attempt to change this key value after the entity
            // is saved raises an exception.
            var gameMapDefinitionId = runtimeEntityType.AddProperty(
                "GameMapDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(GameMapDefinitionDropItemGroup).GetProperty("GameMapDefinitionId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GameMapDefinitionDropItemGroup).GetField("<GameMapDefinitionId>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With strategy None, Npgsql generates no value for this column, so the application
            // must supply both ids before inserting.
            gameMapDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var dropItemGroupId = runtimeEntityType.AddProperty(
                "DropItemGroupId",
                typeof(Guid),
                propertyInfo: typeof(GameMapDefinitionDropItemGroup).GetProperty("DropItemGroupId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GameMapDefinitionDropItemGroup).GetField("<DropItemGroupId>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            dropItemGroupId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key lists the map definition id first, then the drop item group id, so a row is
            // unique only per pair of the two ids.
            var key = runtimeEntityType.AddKey(
                new[] { gameMapDefinitionId, dropItemGroupId });
            runtimeEntityType.SetPrimaryKey(key);
            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query and view annotations leave the entity mapped only to the
            // table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "GameMapDefinitionDropItemGroup");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);

        }
    }
}

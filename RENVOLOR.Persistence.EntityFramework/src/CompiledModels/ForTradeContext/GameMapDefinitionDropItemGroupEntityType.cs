/*
 * Registers the GameMapDefinitionDropItemGroup link row in Entity Framework Core's runtime model
 * for PostgreSQL through Npgsql. Create adds the type with two Guid columns and makes the pair of
 * them the primary key, so each map-to-drop-group link can be stored at most once.
 * CreateAnnotations takes the entity type that Create returned and maps it to a table of the same
 * name in the "config" schema, so Create must run first.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public class GameMapDefinitionDropItemGroupEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts given here, two properties and one key, match the two AddProperty calls
            // and the single AddKey call below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinitionDropItemGroup",
                typeof(GameMapDefinitionDropItemGroup),
                baseEntityType,
                propertyCount: 2,
                keyCount: 1);

            // Binds the column to the public property and to the auto-property's backing field, so
            // values can be read and written without calling the accessors. With Throw, changing
            // this key part after the row has been saved raises an exception instead of updating
            // it.
            var gameMapDefinitionId = runtimeEntityType.AddProperty(
                "GameMapDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(GameMapDefinitionDropItemGroup).GetProperty("GameMapDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GameMapDefinitionDropItemGroup).GetField("<GameMapDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With no value generation strategy, Npgsql adds no identity or sequence default, so
            // callers must set both Guids themselves before saving.
            gameMapDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var dropItemGroupId = runtimeEntityType.AddProperty(
                "DropItemGroupId",
                typeof(Guid),
                propertyInfo: typeof(GameMapDefinitionDropItemGroup).GetProperty("DropItemGroupId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GameMapDefinitionDropItemGroup).GetField("<DropItemGroupId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            dropItemGroupId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key's column order follows this array: map definition first, then drop item
            // group.
            var key = runtimeEntityType.AddKey(
                new[] { gameMapDefinitionId, dropItemGroupId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query and view annotations leave the type mapped only to the
            // table named below, not to a function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "GameMapDefinitionDropItemGroup");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }

}

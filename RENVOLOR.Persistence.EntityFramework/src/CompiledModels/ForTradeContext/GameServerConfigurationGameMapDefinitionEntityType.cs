/*
 * Registers the GameServerConfigurationGameMapDefinition link row in Entity Framework Core's
 * runtime model for PostgreSQL through Npgsql, tying a server configuration to the map definitions
 * it uses. Create adds two Guid columns and makes them together the primary key, so a given
 * configuration can list a given map only once. CreateAnnotations then works on the object Create
 * returned and maps it to a same-named table in the "config" schema. Calling CreateAnnotations on
 * a type that Create did not build would annotate the wrong entity.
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
    public class GameServerConfigurationGameMapDefinitionEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The entity type is registered under the model class's full name. The property and
            // key counts match the calls that follow.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition",
                typeof(GameServerConfigurationGameMapDefinition),
                baseEntityType,
                propertyCount: 2,
                keyCount: 1);

            // Each key part is a Guid stored through the auto-property's backing field.
            // PropertySaveBehavior.Throw means that once the row exists, any change to this value
            // raises an exception; to move a link, delete the row and add a new one.
            var gameServerConfigurationId = runtimeEntityType.AddProperty(
                "GameServerConfigurationId",
                typeof(Guid),
                propertyInfo: typeof(GameServerConfigurationGameMapDefinition).GetProperty("GameServerConfigurationId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GameServerConfigurationGameMapDefinition).GetField("<GameServerConfigurationId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // No Npgsql value generation, so neither column is filled in by the database and both
            // ids must come from the application.
            gameServerConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var gameMapDefinitionId = runtimeEntityType.AddProperty(
                "GameMapDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(GameServerConfigurationGameMapDefinition).GetProperty("GameMapDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GameServerConfigurationGameMapDefinition).GetField("<GameMapDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            gameMapDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Composite key in this order: GameServerConfigurationId, then GameMapDefinitionId. A
            // second row with the same pair conflicts with the existing one.
            var key = runtimeEntityType.AddKey(
                new[] { gameServerConfigurationId, gameMapDefinitionId });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // The table name repeats the entity's short class name, inside the "config" schema set
            // two lines above.
            runtimeEntityType.AddAnnotation("Relational:TableName", "GameServerConfigurationGameMapDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }

}

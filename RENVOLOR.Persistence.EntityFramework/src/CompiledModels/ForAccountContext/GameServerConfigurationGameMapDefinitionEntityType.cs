/*
 * Registers with Entity Framework Core's runtime model an entity that pairs a game server
 * configuration id with a game map definition id, both required Guids that together make up its
 * primary key, and maps it to the GameServerConfigurationGameMapDefinition table in the config
 * schema. Create builds the entity type with its properties and key on the supplied RuntimeModel
 * and hands it back, and CreateAnnotations then adds the table mapping to that same entity type.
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
    public class GameServerConfigurationGameMapDefinitionEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // Two properties and one key are declared here, matching the AddProperty and AddKey
            // calls that follow.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition",
                typeof(GameServerConfigurationGameMapDefinition),
                baseEntityType,
                propertyCount: 2,
                keyCount: 1);

            // Access goes through the backing field rather than the property, and
            // afterSaveBehavior Throw rejects changes to this id once the entity has been saved,
            // as it is part of the key.
            var gameServerConfigurationId = runtimeEntityType.AddProperty(
                "GameServerConfigurationId",
                typeof(Guid),
                propertyInfo: typeof(GameServerConfigurationGameMapDefinition).GetProperty("GameServerConfigurationId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GameServerConfigurationGameMapDefinition).GetField("<GameServerConfigurationId>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // No Npgsql value generation applies, so the configuration id has to be set by the
            // application before the row is inserted.
            gameServerConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var gameMapDefinitionId = runtimeEntityType.AddProperty(
                "GameMapDefinitionId",
                typeof(Guid),
                propertyInfo: typeof(GameServerConfigurationGameMapDefinition).GetProperty("GameMapDefinitionId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GameServerConfigurationGameMapDefinition).GetField("<GameMapDefinitionId>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            gameMapDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The composite key orders the configuration id before the map definition id, so each
            // combination of the two ids can occur in only one row.
            var key = runtimeEntityType.AddKey(
                new[] { gameServerConfigurationId, gameMapDefinitionId });
            runtimeEntityType.SetPrimaryKey(key);
            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Only the schema and table name are set, while function, SQL query and view mappings
            // stay null.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "GameServerConfigurationGameMapDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);

        }
    }
}

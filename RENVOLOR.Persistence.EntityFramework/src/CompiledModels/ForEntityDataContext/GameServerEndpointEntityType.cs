/*
 * Builds the Entity Framework Core runtime metadata that maps GameServerEndpoint to the PostgreSQL
 * table "GameServerEndpoint" in schema "config" through Npgsql. Create registers the entity type,
 * its five properties, the primary key on Id and two indexes. CreateForeignKey1 and
 * CreateForeignKey2 then find properties and keys by name, so Create must already have run on the
 * declaring type and each principal type must already have its Id key. CreateAnnotations attaches
 * the table mapping to the entity type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class GameServerEndpointEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // These capacities match what this file adds: five properties, two foreign keys, two
            // indexes and one key. The single navigation is RawClient, because RawEndpoints is
            // added to the principal type. Change these counts together with the members below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GameServerEndpoint",
                typeof(GameServerEndpoint),
                baseEntityType,
                propertyCount: 5,
                navigationCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Throw means changing Id after the entity has been saved raises an error. PreferField
            // makes EF read and write the backing field directly instead of calling the property
            // accessors. New values come from the GuidV7ValueGeneratorFactory generator when an
            // entity is added.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(GameServerEndpoint).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(GameServerEndpoint).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // A strategy of None keeps Npgsql from treating the column as database-generated, so
            // the client-side generator above stays the only source of Id values.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // DeclaredOnly finds only members declared on the exact type it searches. That is why
            // this property and NetworkPort are looked up on the RENVOLOR.DataModel.Configuration
            // types that declare them, not on the persistence GameServerEndpoint.
            var alternativePublishedPort = runtimeEntityType.AddProperty(
                "AlternativePublishedPort",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameServerEndpoint).GetProperty("AlternativePublishedPort", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameServerEndpoint).GetField("<AlternativePublishedPort>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                valueGenerated: ValueGenerated.Never,
                sentinel: 0);
            alternativePublishedPort.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var clientId = runtimeEntityType.AddProperty(
                "ClientId",
                typeof(Guid?),
                propertyInfo: typeof(GameServerEndpoint).GetProperty("ClientId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(GameServerEndpoint).GetField("<ClientId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                valueGenerated: ValueGenerated.Never,
                nullable: true);
            clientId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // This property has no property or field info, so it is a shadow property. Its value
            // lives only in EF's change tracking, not on the object. It holds the foreign key that
            // CreateForeignKey2 builds.
            var gameServerDefinitionId = runtimeEntityType.AddProperty(
                "GameServerDefinitionId",
                typeof(Guid?),
                valueGenerated: ValueGenerated.Never,
                nullable: true);
            gameServerDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var networkPort = runtimeEntityType.AddProperty(
                "NetworkPort",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.ServerEndpoint).GetProperty("NetworkPort", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.ServerEndpoint).GetField("<NetworkPort>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                valueGenerated: ValueGenerated.Never,
                sentinel: 0);
            networkPort.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Indexes on the two foreign key columns, ClientId and GameServerDefinitionId.
            var index0 = runtimeEntityType.AddIndex(
                new[] { clientId });

            var index1 = runtimeEntityType.AddIndex(
                new[] { gameServerDefinitionId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Adds an optional, non-unique link from ClientId to the principal's Id key, so many
        /// endpoints can share one client or have none. With ClientSetNull, deleting a tracked
        /// client makes EF set ClientId to null on tracked endpoints. The navigation RawClient
        /// exists only on the endpoint side and has no inverse.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ClientId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull,
                required: false,
                requiredDependent: false,
                unique: false);

            // No field info is given here, so EF reaches RawClient through its property.
            var rawClient = declaringEntityType.AddNavigation("RawClient",
                runtimeForeignKey,
                onDependent: true,
                typeof(GameClientDefinition),
                typeof(GameServerEndpoint).GetProperty("RawClient", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links GameServerDefinitionId to the principal's Id key. With Cascade, deleting a
        /// GameServerDefinition also deletes its endpoints. The navigation is added to the
        /// principal as the RawEndpoints collection, so this endpoint type gets no reference back
        /// to its definition.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameServerDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            var rawEndpoints = principalEntityType.AddNavigation("RawEndpoints",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<GameServerEndpoint>),
                typeof(GameServerDefinition).GetProperty("RawEndpoints", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(GameServerDefinition).GetField("<RawEndpoints>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// The null function, SQL query and view annotations leave the entity mapped only to the
        /// table named below, in schema "config".
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "GameServerEndpoint");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

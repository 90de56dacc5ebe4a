/*
 * Describes to Entity Framework Core's runtime model the link entity joining game server
 * configurations to game map definitions. Each row holds two Guid columns that together form the
 * primary key, and each column is also a required foreign key with cascade delete. Create
 * registers the type, its properties, key and index. CreateForeignKey1 and CreateForeignKey2 then
 * wire the relationships and navigations. CreateAnnotations maps the type to a table in the
 * "config" schema. The foreign-key methods find properties by name, so Create must run on the
 * declaring type before either of them, and each principal type must already have a key on its
 * "Id" property.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    using System;
    using System.Reflection;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;

    [EntityFrameworkInternal]
    public class GameServerConfigurationGameMapDefinitionEntityType
    {
        /// <summary>
        /// The counts pre-size the type's storage and must match what is later attached: two
        /// properties and one key here, one unnamed index, two foreign keys, and two navigations
        /// declared on this type (GameMapDefinition and GameServerConfiguration; JoinedMaps belongs
        /// to the principal).
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 1,
                keyCount: 1);

            // PreferField makes EF read and write the auto-property's backing field directly.
            // ValueGenerated.Never means the caller must set the Id before insert. Throw after
            // save forbids changing it once stored, because it is part of the primary key.
            var gameServerConfigurationId = runtimeEntityType.AddProperty(
                "GameServerConfigurationId",
                typeof(System.Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition).GetProperty("GameServerConfigurationId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition).GetField("<GameServerConfigurationId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: new System.Guid("00000000-0000-0000-0000-000000000000"),
                valueGenerated: ValueGenerated.Never,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                beforeSaveBehavior: PropertySaveBehavior.Save);
            // Tells the Npgsql provider not to attach identity or serial generation to this
            // column, matching ValueGenerated.Never.
            gameServerConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var gameMapDefinitionId = runtimeEntityType.AddProperty(
                "GameMapDefinitionId",
                typeof(System.Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition).GetProperty("GameMapDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition).GetField("<GameMapDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: new System.Guid("00000000-0000-0000-0000-000000000000"),
                valueGenerated: ValueGenerated.Never,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                beforeSaveBehavior: PropertySaveBehavior.Save);
            gameMapDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The composite key allows a given configuration and map pair to appear only once, so
            // a second link row for the same pair violates the key.
            var key = runtimeEntityType.AddKey(
                new[] { gameServerConfigurationId, gameMapDefinitionId });
            runtimeEntityType.SetPrimaryKey(key);

            // The key's leading column is GameServerConfigurationId, so it cannot serve lookups by
            // GameMapDefinitionId alone. This index covers that foreign key.
            var index = runtimeEntityType.AddIndex(
                new[] { gameMapDefinitionId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links GameMapDefinitionId to the principal's Id key. Cascade means deleting a map
        /// definition deletes its link rows. A non-unique foreign key lets one map appear in many
        /// rows, and required means every row must reference a map.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameMapDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false,
                required: true);

            // Only the dependent side gets a navigation here. No inverse collection is registered
            // on the map definition, so the relationship is reachable only from the link row.
            declaringEntityType.AddNavigation("GameMapDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition).GetProperty("GameMapDefinition", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition).GetField("<GameMapDefinition>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same pattern as CreateForeignKey1 but for the configuration side. Deleting a
        /// configuration cascades to its link rows, and this relationship also gets an inverse
        /// collection on the principal.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameServerConfigurationId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false,
                required: true);

            declaringEntityType.AddNavigation("GameServerConfiguration",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GameServerConfiguration),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition).GetProperty("GameServerConfiguration", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition).GetField("<GameServerConfiguration>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            // JoinedMaps is the configuration's collection of link rows, declared on the principal
            // (onDependent false) and bound to the same foreign key as the dependent-side
            // navigation above.
            principalEntityType.AddNavigation("JoinedMaps",
                runtimeForeignKey,
                onDependent: false,
                typeof(System.Collections.Generic.ICollection<RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition>),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GameServerConfiguration).GetProperty("JoinedMaps", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GameServerConfiguration).GetField("<JoinedMaps>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// The null entries record that the type is not mapped to a function, a raw SQL query or a
        /// view, leaving the table and schema below as its only storage mapping.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "GameServerConfigurationGameMapDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

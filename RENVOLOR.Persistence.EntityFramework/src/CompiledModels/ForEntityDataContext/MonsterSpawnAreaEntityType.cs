/*
 * Builds the Entity Framework Core runtime metadata for the MonsterSpawnArea entity: its twelve
 * scalar properties, primary key, two indexes, two foreign keys with their navigations, and its
 * table mapping. Create must run first, because both foreign-key methods look up properties such
 * as GameMapId by name on the entity type that Create returns. CreateForeignKey1 and
 * CreateForeignKey2 also need the principal entity types to already expose a key on their Id
 * property. CreateAnnotations then sets the relational mapping and hands the entity type to the
 * Customize hook.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public partial class MonsterSpawnAreaEntityType
    {
        /// <summary>
        /// Registers the entity type with the model and returns it so the foreign-key and
        /// annotation methods can extend it. The counts passed to AddEntityType match what this
        /// file adds: 12 properties, 2 navigations declared on this type (RawGameMap and
        /// RawMonsterDefinition), 2 foreign keys, 2 unnamed indexes and 1 key. Keep them in step
        /// when a property, navigation, foreign key or index is added or removed.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.MonsterSpawnArea",
                typeof(MonsterSpawnArea),
                baseEntityType,
                propertyCount: 12,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is generated when the entity is added: while it still equals the sentinel, EF
            // Core fills it from the factory's Create. afterSaveBehavior Throw makes any change to
            // Id on an already saved entity fail when changes are saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(MonsterSpawnArea).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(MonsterSpawnArea).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Setting the Npgsql strategy to None keeps the provider from mapping the column as an
            // identity or serial column, so the value comes only from the client-side generator
            // above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Unlike Id and the foreign-key columns, the reflection lookups for this and the
            // following scalar properties target
            // RENVOLOR.DataModel.Configuration.MonsterSpawnArea. With DeclaredOnly, GetProperty
            // and GetField find only members declared on that exact type, and return null
            // otherwise.
            var direction = runtimeEntityType.AddProperty(
                "Direction",
                typeof(RENVOLOR.DataModel.Configuration.Direction),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetProperty(
                    "Direction",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetField(
                    "<Direction>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            // The sentinel is given as the stored (provider) value 0 and converted to the enum, so
            // the enum member whose stored value is 0 counts as "not set".
            direction.SetSentinelFromProviderValue(0);
            direction.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GameMapId is nullable, so a spawn area can exist without a map. It is the dependent
            // side of the cascading foreign key built in CreateForeignKey1.
            var gameMapId = runtimeEntityType.AddProperty(
                "GameMapId",
                typeof(Guid?),
                propertyInfo: typeof(MonsterSpawnArea).GetProperty("GameMapId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(MonsterSpawnArea).GetField("<GameMapId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            gameMapId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A null MaximumHealthOverride is stored as NULL, keeping "no override" distinct from
            // any numeric value.
            var maximumHealthOverride = runtimeEntityType.AddProperty(
                "MaximumHealthOverride",
                typeof(int?),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetProperty(
                    "MaximumHealthOverride",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetField(
                    "<MaximumHealthOverride>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            maximumHealthOverride.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // MonsterDefinitionId is nullable and serves as the foreign key in CreateForeignKey2.
            // Its ClientSetNull delete behavior relies on the column accepting null.
            var monsterDefinitionId = runtimeEntityType.AddProperty(
                "MonsterDefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(MonsterSpawnArea).GetProperty("MonsterDefinitionId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(MonsterSpawnArea).GetField("<MonsterDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            monsterDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A Quantity of (short)0 matches the sentinel, which EF Core treats as the property's
            // unset value.
            var quantity = runtimeEntityType.AddProperty(
                "Quantity",
                typeof(short),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetProperty(
                    "Quantity",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetField(
                    "<Quantity>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (short)0);
            quantity.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var spawnTrigger = runtimeEntityType.AddProperty(
                "SpawnTrigger",
                typeof(RENVOLOR.DataModel.Configuration.SpawnTrigger),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetProperty(
                    "SpawnTrigger",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetField(
                    "<SpawnTrigger>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            // Same provider-value sentinel as Direction: a SpawnTrigger whose stored value is 0 is
            // treated as unset.
            spawnTrigger.SetSentinelFromProviderValue(0);
            spawnTrigger.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var waveNumber = runtimeEntityType.AddProperty(
                "WaveNumber",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetProperty(
                    "WaveNumber",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetField(
                    "<WaveNumber>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            waveNumber.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // X1, X2, Y1 and Y2 are byte columns, so each coordinate is limited to 0 through 255.
            // Each uses (byte)0 as its sentinel.
            var x1 = runtimeEntityType.AddProperty(
                "X1",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetProperty(
                    "X1",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetField(
                    "<X1>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            x1.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var x2 = runtimeEntityType.AddProperty(
                "X2",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetProperty(
                    "X2",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetField(
                    "<X2>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            x2.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var y1 = runtimeEntityType.AddProperty(
                "Y1",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetProperty(
                    "Y1",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetField(
                    "<Y1>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            y1.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var y2 = runtimeEntityType.AddProperty(
                "Y2",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetProperty(
                    "Y2",
                    BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MonsterSpawnArea).GetField(
                    "<Y2>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            y2.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The single-column key on Id is the key that other entity types would reference.
            // SetPrimaryKey makes it the identity EF Core uses to track instances.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Both indexes cover a foreign-key column, so finding the spawn areas of one map or of
            // one monster definition does not scan the table.
            var index = runtimeEntityType.AddIndex(
                new[] { gameMapId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { monsterDefinitionId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links GameMapId to the principal's Id key and defines the navigations on both sides.
        /// FindProperty and FindKey resolve by name, so Create must already have run on the
        /// declaring type and the principal must already have its Id key.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // With Cascade, deleting a GameMapDefinition also deletes its spawn areas, both for
            // tracked entities and through the database constraint.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameMapId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // RawGameMap is the reference from a spawn area to its map. No fieldInfo is passed
            // here, so EF Core goes through the property itself.
            declaringEntityType.AddNavigation("RawGameMap", runtimeForeignKey, onDependent: true, typeof(GameMapDefinition), propertyInfo: typeof(MonsterSpawnArea).GetProperty("RawGameMap", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            // RawMonsterSpawns is the inverse collection on GameMapDefinition, typed
            // ICollection<MonsterSpawnArea> and backed by its compiler-created field. This
            // navigation belongs to the principal type, so it is not part of the navigationCount
            // of 2 given in Create.
            principalEntityType.AddNavigation("RawMonsterSpawns", runtimeForeignKey, onDependent: false, typeof(ICollection<MonsterSpawnArea>), propertyInfo: typeof(GameMapDefinition).GetProperty("RawMonsterSpawns", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly), fieldInfo: typeof(GameMapDefinition).GetField("<RawMonsterSpawns>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            return runtimeForeignKey;
        }

        /// <summary>
        /// Links MonsterDefinitionId to the principal's Id key, with a navigation on the spawn-area
        /// side only. MonsterDefinition gets no inverse collection here.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // ClientSetNull means that when a tracked MonsterDefinition is deleted, EF Core sets
            // MonsterDefinitionId to null only on spawn areas it has loaded. The database
            // constraint itself does not null or delete rows.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MonsterDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            declaringEntityType.AddNavigation("RawMonsterDefinition", runtimeForeignKey, onDependent: true, typeof(MonsterDefinition), propertyInfo: typeof(MonsterSpawnArea).GetProperty("RawMonsterDefinition", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to the table MonsterSpawnArea in the config schema. The null function,
        /// SQL query and view annotations state that the entity is read from that table rather than
        /// from a function, a raw query or a view.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "MonsterSpawnArea");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);

            // Customize runs last, so any implementation can override the mapping set above. If no
            // implementing declaration of the partial method exists, C# drops this call and
            // nothing happens.
            Customize(runtimeEntityType);
        }

        static partial void Customize(RuntimeEntityType runtimeEntityType);
    }
}

/*
 * Describes, as an EF Core compiled runtime model, how mini game ranking entries map to a
 * PostgreSQL table: seven properties, a single-column primary key, two indexes and two cascading
 * foreign keys with navigations. Create must run first, because CreateForeignKey1 and
 * CreateForeignKey2 find CharacterId and MiniGameId by name on the entity type it returns. Those
 * two methods also need the principal entity types to already expose a key on their own Id
 * property. CreateAnnotations then adds the schema and table mapping to the same entity type.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Npgsql.EntityFrameworkCore.PostgreSQL.ValueGeneration;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Internal;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Holds only static builder methods and no state; every piece of the entity type is built
    /// through the RuntimeModel and RuntimeEntityType passed in.
    /// </summary>
    [EntityFrameworkInternal]
    public class MiniGameRankingEntryEntityType
    {
        /// <summary>
        /// The counts given to AddEntityType size the type's storage and line up with what is added
        /// afterwards. That is seven AddProperty calls, one key and two indexes here, plus the two
        /// foreign keys and two navigations from CreateForeignKey1 and CreateForeignKey2.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry",
                typeof(MiniGameRankingEntry),
                baseEntityType,
                propertyCount: 7,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is filled on add by a generator from the factory when its value equals the
            // sentinel. Throw as afterSaveBehavior makes SaveChanges fail if Id is changed on an
            // entity that is already saved. PreferField means EF reads and writes the compiler
            // backing field instead of calling the property accessors.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(MiniGameRankingEntry).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(MiniGameRankingEntry).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps Npgsql from giving the column identity or serial generation, so
            // keys come only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Guid? with nullable true makes the character link optional; CreateForeignKey1 later
            // turns this column into the foreign key.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid?),
                propertyInfo: typeof(MiniGameRankingEntry).GetProperty("CharacterId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(MiniGameRankingEntry).GetField("<CharacterId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GameInstanceId is a required Guid with no generator and no ValueGenerated setting,
            // so callers must set it themselves before saving.
            var gameInstanceId = runtimeEntityType.AddProperty(
                "GameInstanceId",
                typeof(Guid),
                propertyInfo: typeof(DataModel.Statistics.MiniGameRankingEntry).GetProperty("GameInstanceId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(DataModel.Statistics.MiniGameRankingEntry).GetField("<GameInstanceId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            gameInstanceId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var miniGameId = runtimeEntityType.AddProperty(
                "MiniGameId",
                typeof(Guid?),
                propertyInfo: typeof(MiniGameRankingEntry).GetProperty("MiniGameId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(MiniGameRankingEntry).GetField("<MiniGameId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            miniGameId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Rank and Score are non-nullable ints whose sentinel 0 equals the int default, and
            // neither has a value generator.
            var rank = runtimeEntityType.AddProperty(
                "Rank",
                typeof(int),
                propertyInfo: typeof(DataModel.Statistics.MiniGameRankingEntry).GetProperty("Rank", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(DataModel.Statistics.MiniGameRankingEntry).GetField("<Rank>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            rank.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var score = runtimeEntityType.AddProperty(
                "Score",
                typeof(int),
                propertyInfo: typeof(DataModel.Statistics.MiniGameRankingEntry).GetProperty("Score", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(DataModel.Statistics.MiniGameRankingEntry).GetField("<Score>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            score.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Nullable, so an entry may be stored with no timestamp.
            var timestamp = runtimeEntityType.AddProperty(
                "Timestamp",
                typeof(DateTime?),
                propertyInfo: typeof(DataModel.Statistics.MiniGameRankingEntry).GetProperty("Timestamp", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(DataModel.Statistics.MiniGameRankingEntry).GetField("<Timestamp>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            timestamp.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each optional foreign key column gets its own single-column index; the index
            // variables are not used after this point.
            var index = runtimeEntityType.AddIndex(
                new[] { characterId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { miniGameId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Binds CharacterId to the principal's key on Id and adds the RawCharacter navigation on
        /// the dependent side only. No inverse navigation is created here. With Cascade, deleting a
        /// character also deletes the ranking entries that point to it.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // FindKey looks up an existing key on the principal's Id, so the principal type must
            // have been built with that key before this call.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            declaringEntityType.AddNavigation("RawCharacter",
                runtimeForeignKey,
                onDependent: true,
                typeof(Character),
                propertyInfo: typeof(MiniGameRankingEntry).GetProperty("RawCharacter", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Works like CreateForeignKey1, but for MiniGameId pointing at a MiniGameDefinition
        /// through RawMiniGame. It also uses cascade delete, so removing a mini game definition
        /// removes its ranking entries.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MiniGameId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            declaringEntityType.AddNavigation("RawMiniGame",
                runtimeForeignKey,
                onDependent: true,
                typeof(MiniGameDefinition),
                propertyInfo: typeof(MiniGameRankingEntry).GetProperty("RawMiniGame", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the relational mapping so that the entity reads from and writes to table
        /// MiniGameRankingEntry in schema data.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view entries record that the type maps to none of
            // those sources, leaving the table as its only mapping.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "MiniGameRankingEntry");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

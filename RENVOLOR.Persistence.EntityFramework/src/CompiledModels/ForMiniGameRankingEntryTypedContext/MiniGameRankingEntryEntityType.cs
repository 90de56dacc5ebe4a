/*
 * Describes, as EF Core runtime metadata, how a ranking entry for a mini game maps onto the
 * PostgreSQL table data."MiniGameRankingEntry". The owning model must call the three steps in
 * order: Create registers the seven columns, the primary key and two indexes. CreateForeignKey1
 * and CreateForeignKey2 then link CharacterId and MiniGameId to the Id keys of the character and
 * mini-game definition types. CreateAnnotations last sets the schema and table name. The
 * entity-type object returned by Create is the state the later steps read and extend.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForMiniGameRankingEntryTypedContext
{
    using global::System.Reflection;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

    [EntityFrameworkInternal]
    public class MiniGameRankingEntryEntityType
    {
        /// <summary>
        /// Builds the entity type with its scalar properties, key and indexes. The relationships
        /// are added later by the CreateForeignKey methods, because they need the principal types
        /// to exist first. baseEntityType stays null unless a caller passes a base type.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // These counts give the builder its capacity up front. Seven AddProperty calls, one
            // key and two indexes follow here, while the two foreign keys and their two
            // navigations come from CreateForeignKey1 and CreateForeignKey2. Changing the
            // properties or relations means keeping these numbers in step.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry),
                baseEntityType,
                propertyCount: 7,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is the primary key and gets a value on insert from GuidV7ValueGeneratorFactory
            // whenever it still holds its sentinel. Because afterSaveBehavior is Throw, changing
            // Id on an entity that has already been saved makes SaveChanges throw.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Setting the strategy to None keeps the model-wide IdentityByDefaultColumn setting
            // from applying here, so the database never produces this Guid; the client-side
            // generator above does.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterId is nullable, so an entry may exist without a character. It is the
            // dependent column for the relationship built in CreateForeignKey1.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry).GetProperty("CharacterId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry).GetField("<CharacterId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GameInstanceId, Rank, Score and Timestamp are looked up on
            // RENVOLOR.DataModel.Statistics.MiniGameRankingEntry rather than on the persistence
            // type. DeclaredOnly finds only members declared on the exact type searched, so the
            // lookup must name the type that declares each member.
            var gameInstanceId = runtimeEntityType.AddProperty(
                "GameInstanceId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Statistics.MiniGameRankingEntry).GetProperty("GameInstanceId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Statistics.MiniGameRankingEntry).GetField("<GameInstanceId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            gameInstanceId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var miniGameId = runtimeEntityType.AddProperty(
                "MiniGameId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry).GetProperty("MiniGameId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry).GetField("<MiniGameId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            miniGameId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Rank and Score are non-nullable ints whose sentinel is 0, the default for int.
            var rank = runtimeEntityType.AddProperty(
                "Rank",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Statistics.MiniGameRankingEntry).GetProperty("Rank", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Statistics.MiniGameRankingEntry).GetField("<Rank>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0);
            rank.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var score = runtimeEntityType.AddProperty(
                "Score",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Statistics.MiniGameRankingEntry).GetProperty("Score", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Statistics.MiniGameRankingEntry).GetField("<Score>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0);
            score.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var timestamp = runtimeEntityType.AddProperty(
                "Timestamp",
                typeof(global::System.Nullable<global::System.DateTime>),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Statistics.MiniGameRankingEntry).GetProperty("Timestamp", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Statistics.MiniGameRankingEntry).GetField("<Timestamp>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            timestamp.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The single-column key on Id is registered and then made the primary key.
            // CreateForeignKey1 and CreateForeignKey2 resolve keys on the other types in the same
            // way with FindKey, which needs the key to be registered first.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each foreign-key column gets its own unnamed index. The two indexes here match the
            // unnamedIndexCount of 2 and back the lookups by character and by mini game.
            var index = runtimeEntityType.AddIndex(
                new[] { characterId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { miniGameId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links CharacterId on the ranking entry to the principal's Id key. FindProperty and
        /// FindKey expect that key to exist already, which Initialize ensures by creating every
        /// entity type before any foreign key. With Cascade, deleting a character also deletes its
        /// ranking entries. When CharacterId is null, the entry has no character.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // RawCharacter is the navigation on the dependent side, the entry itself. Only this
            // navigation is declared, so Character gets no collection back to its entries.
            declaringEntityType.AddNavigation("RawCharacter",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry).GetProperty("RawCharacter", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same pattern as CreateForeignKey1, here for MiniGameId against the mini-game
        /// definition's Id. Cascade removes a definition's ranking entries when the definition is
        /// deleted, and RawMiniGame is the navigation on the entry.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MiniGameId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            declaringEntityType.AddNavigation("RawMiniGame",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry).GetProperty("RawMiniGame", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Runs after the keys and relationships are in place. It sets the relational mapping: a
        /// table rather than a view, SQL query or function.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // Together with the schema above, rows live in data."MiniGameRankingEntry". The null
            // view, query and function annotations keep the type mapped to that table only.
            runtimeEntityType.AddAnnotation("Relational:TableName", "MiniGameRankingEntry");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

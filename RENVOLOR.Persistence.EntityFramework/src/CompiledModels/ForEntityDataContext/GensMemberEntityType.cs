/*
 * Describes the GensMember entity to EF Core's runtime model for PostgreSQL: its nine properties
 * with their reflection accessors, an Id primary key, a unique index on CharacterId, a required
 * cascading foreign key from CharacterId to a principal's Id, and its table mapping. Create
 * registers the type and its properties on the RuntimeModel passed in. CreateForeignKey1 can only
 * run after Create has been called for both this type and the principal, because it finds
 * properties and keys by name. CreateAnnotations attaches the relational table settings.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class GensMemberEntityType
    {
        /// <summary>
        /// Adds the entity type to the model and returns it; baseEntityType stays null unless the
        /// caller passes one. The four counts size the type's collections and match what is added:
        /// nine AddProperty calls, one key and one index here, and one foreign key added later by
        /// CreateForeignKey1.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GensMember",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GensMember),
                baseEntityType,
                propertyCount: 9,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Each property is bound to both the public property and its auto-property backing
            // field, found by reflection on RENVOLOR.DataModel.Entities.GensMember with
            // DeclaredOnly. The members must therefore be declared on that type itself, not
            // inherited, and GetProperty or GetField return null once a name stops matching. Id is
            // filled by the factory's generator on add while it still equals the sentinel, and
            // Throw makes any change to it after saving fail.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // None tells Npgsql to use no identity or serial column for this property, so the
            // value comes only from the client-side generator. The same annotation is repeated on
            // every property.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterId is never generated, so callers must set it themselves. It is the column
            // used by the unique index and the foreign key below.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetProperty("CharacterId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetField("<CharacterId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Contribution, Rank and RankingPosition use their type's default as the sentinel, the
            // value EF Core treats as not set.
            var contribution = runtimeEntityType.AddProperty(
                "Contribution",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetProperty("Contribution", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetField("<Contribution>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            contribution.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var gens = runtimeEntityType.AddProperty(
                "Gens",
                typeof(global::RENVOLOR.DataModel.Entities.GensType),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetProperty("Gens", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetField("<Gens>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            // Gens is an enum type, so its sentinel is given as the provider-side value 0 and
            // converted to the enum, rather than as a CLR literal.
            gens.SetSentinelFromProviderValue(0);
            gens.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // JoinedAt, LeftAt and RewardClaimedAt are DateTime? with nullable: true and no
            // sentinel, so their columns accept NULL.
            var joinedAt = runtimeEntityType.AddProperty(
                "JoinedAt",
                typeof(DateTime?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetProperty("JoinedAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetField("<JoinedAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            joinedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var leftAt = runtimeEntityType.AddProperty(
                "LeftAt",
                typeof(DateTime?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetProperty("LeftAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetField("<LeftAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            leftAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var rank = runtimeEntityType.AddProperty(
                "Rank",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetProperty("Rank", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetField("<Rank>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            rank.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var rankingPosition = runtimeEntityType.AddProperty(
                "RankingPosition",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetProperty("RankingPosition", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetField("<RankingPosition>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            rankingPosition.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var rewardClaimedAt = runtimeEntityType.AddProperty(
                "RewardClaimedAt",
                typeof(DateTime?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetProperty("RewardClaimedAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.GensMember).GetField("<RewardClaimedAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            rewardClaimedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The single-column key on Id must be added before SetPrimaryKey can mark it as the
            // primary key.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Unique index: at most one GensMember row can exist per CharacterId. For example,
            // inserting a second row for the same character is rejected by the database.
            var index = runtimeEntityType.AddIndex(
                new[] { characterId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Links this type's CharacterId to the principal's key on Id. Both entity types must
        /// already hold those properties, which Create on each type supplies, because the lookups
        /// are by name. Required means every member needs an existing principal, and Cascade
        /// deletes the members along with that principal.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CharacterId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: true);
            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the type to the GensMember table in the data schema. The null function, SQL query
        /// and view entries mean it is read from and written to that table only.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "GensMember");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

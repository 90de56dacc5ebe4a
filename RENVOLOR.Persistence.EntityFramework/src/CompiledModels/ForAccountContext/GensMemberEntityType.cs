/*
 * Tells EF Core at runtime how the GensMember entity maps onto a PostgreSQL table through Npgsql:
 * nine scalar properties, a Guid primary key, a unique index and one required foreign key. Create
 * registers the entity type and its properties on a RuntimeModel. CreateForeignKey1 then links
 * CharacterId to another entity type's Id key, and CreateAnnotations attaches the table and schema
 * names. Create must run for both entity types before CreateForeignKey1, because that method looks
 * up properties and keys by name, and those exist only after registration. The class holds no
 * state, and each method works only on the model objects passed in.
 */
using System;
using System.Reflection;
using RENVOLOR.DataModel.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    /// <summary>
    /// Static builder with no instance members. The EntityFrameworkInternal attribute marks it as
    /// part of EF Core's internal surface, not an API for application code.
    /// </summary>
    [EntityFrameworkInternal]
    public class GensMemberEntityType
    {
        /// <summary>
        /// Registers the entity type, then its properties, then the key and the index, in that
        /// order, because the key and index take the property objects that AddProperty returns.
        /// baseEntityType stays null unless a caller places this type in a hierarchy. The returned
        /// type is what a caller hands on to CreateForeignKey1 and CreateAnnotations.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // These counts size the type's collections up front and match what follows: nine
            // AddProperty calls, one AddForeignKey in CreateForeignKey1, one unnamed index and one
            // key. Adding or removing a property therefore means changing propertyCount too.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GensMember",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GensMember),
                baseEntityType,
                propertyCount: 9,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is the primary key. PreferField makes EF read and write the auto-property's
            // backing field directly, bypassing the setter, so if Id stops being an auto-property,
            // GetField finds nothing. With ValueGenerated.OnAdd, adding an entity whose Id still
            // equals the sentinel lets the generator from GuidV7ValueGeneratorFactory.Create
            // supply the value. afterSaveBehavior Throw makes any change to Id after the row is
            // saved raise an exception.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(GensMember).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensMember).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // Strategy None keeps Npgsql from turning this column into an identity or serial
            // column. The same annotation on every property below keeps all of them plain columns
            // whose values come from the application side.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CharacterId is never generated, so callers must set it before saving. It is both the
            // unique index column and the dependent column of the foreign key built in
            // CreateForeignKey1.
            var characterId = runtimeEntityType.AddProperty(
                "CharacterId",
                typeof(Guid),
                propertyInfo: typeof(GensMember).GetProperty("CharacterId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensMember).GetField("<CharacterId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            characterId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Contribution, Rank and RankingPosition pass no save behaviors, so EF's defaults
            // apply. Their sentinels are the default values of their CLR types.
            var contribution = runtimeEntityType.AddProperty(
                "Contribution",
                typeof(int),
                propertyInfo: typeof(GensMember).GetProperty("Contribution", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensMember).GetField("<Contribution>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                sentinel: 0);
            contribution.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Gens passes no sentinel argument because its sentinel is set separately from a
            // provider value just below.
            var gens = runtimeEntityType.AddProperty(
                "Gens",
                typeof(GensType),
                propertyInfo: typeof(GensMember).GetProperty("Gens", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensMember).GetField("<Gens>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            // The sentinel is given as the provider-side value 0, which EF converts to a GensType,
            // instead of as a GensType constant.
            gens.SetSentinelFromProviderValue(0);
            gens.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // JoinedAt, LeftAt and RewardClaimedAt are nullable, so their columns accept NULL, and
            // a null in the entity is stored as NULL.
            var joinedAt = runtimeEntityType.AddProperty(
                "JoinedAt",
                typeof(DateTime?),
                propertyInfo: typeof(GensMember).GetProperty("JoinedAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensMember).GetField("<JoinedAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            joinedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var leftAt = runtimeEntityType.AddProperty(
                "LeftAt",
                typeof(DateTime?),
                propertyInfo: typeof(GensMember).GetProperty("LeftAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensMember).GetField("<LeftAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            leftAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var rank = runtimeEntityType.AddProperty(
                "Rank",
                typeof(byte),
                propertyInfo: typeof(GensMember).GetProperty("Rank", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensMember).GetField("<Rank>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                sentinel: (byte)0);
            rank.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var rankingPosition = runtimeEntityType.AddProperty(
                "RankingPosition",
                typeof(int),
                propertyInfo: typeof(GensMember).GetProperty("RankingPosition", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensMember).GetField("<RankingPosition>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                sentinel: 0);
            rankingPosition.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var rewardClaimedAt = runtimeEntityType.AddProperty(
                "RewardClaimedAt",
                typeof(DateTime?),
                propertyInfo: typeof(GensMember).GetProperty("RewardClaimedAt", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(GensMember).GetField("<RewardClaimedAt>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            rewardClaimedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // AddKey only declares a key; SetPrimaryKey makes it the key EF uses for entity
            // identity and change tracking.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The unique index allows at most one GensMember row per CharacterId value, so a
            // second row for the same value is rejected by the database. The returned index object
            // is not used further.
            var index = runtimeEntityType.AddIndex(
                new[] { characterId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// Points GensMember.CharacterId at the principal type's key on its Id property. That key
        /// must already exist, so the principal's Create must have run first. Required means every
        /// GensMember must reference an existing principal. Cascade deletes GensMember rows
        /// together with the principal they reference.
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
        /// Maps the entity to the GensMember table in the "data" schema. The null annotations state
        /// that it is not mapped to a database function, a raw SQL query or a view, so EF reads and
        /// writes the table directly.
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

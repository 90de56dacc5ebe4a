/*
 * Describes the castle siege configuration entity to Entity Framework Core's runtime model: its 21
 * scalar properties, primary key, six indexes, six foreign keys with their navigations, and the
 * PostgreSQL table it maps to. Create builds the entity type and all its properties. It must run
 * before any CreateForeignKeyN method, because those methods look up the foreign key properties by
 * name on the declaring type and the Id key on the principal type. CreateAnnotations then attaches
 * the relational table and schema names. The class keeps no state of its own; every method writes
 * into the RuntimeModel or RuntimeEntityType it is handed. Several integer settings carry database
 * defaults that take effect when the property is left at its sentinel on insert.
 */
using System;
using System.Reflection;
using System.Text.Json;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Holds only static methods; all metadata they produce lives in the model objects passed in,
    /// so the caller decides when and in what order each method runs.
    /// </summary>
    [EntityFrameworkInternal]
    public class CastleSiegeConfigurationEntityType
    {
        /// <summary>
        /// Passing null for baseEntityType registers the configuration as a root type with no
        /// inheritance parent. The returned entity type is the object the caller later passes to
        /// the CreateForeignKeyN methods as declaringEntityType and to CreateAnnotations.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The entity is registered under its full type name with the persistence model CLR
            // type. The counts declare how many properties, navigations, foreign keys, unnamed
            // indexes and keys the type will hold; the 21 properties and one key match what Create
            // adds below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration",
                typeof(CastleSiegeConfiguration),
                baseEntityType,
                propertyCount: 21,
                navigationCount: 15,
                foreignKeyCount: 6,
                unnamedIndexCount: 6,
                keyCount: 1);

            // The key is produced on the client when an entity is added: if Id still equals its
            // sentinel, the generator returned by GuidV7ValueGeneratorFactory.Create supplies the
            // value before insert. Because afterSaveBehavior is Throw, changing Id on an entity
            // that has already been saved makes SaveChanges throw instead of issuing an update.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // The Npgsql strategy is set to the enum's default. The key value therefore comes from
            // the client-side generator configured above, not from a strategy chosen here.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));

            // This is a nullable foreign key to a zone definition, wired up in CreateForeignKey1.
            // Null means no attack respawn area is set, and such a row is not tied to any zone.
            var attackRespawnAreaId = runtimeEntityType.AddProperty(
                "AttackRespawnAreaId",
                typeof(Guid?),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("AttackRespawnAreaId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<AttackRespawnAreaId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            // Foreign key columns get an explicit None strategy, so Npgsql never tries to generate
            // these values; they only ever hold an existing zone or map Id, or null.
            attackRespawnAreaId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var castleSiegeMapDefinitionId = runtimeEntityType.AddProperty(
                "CastleSiegeMapDefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("CastleSiegeMapDefinitionId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<CastleSiegeMapDefinitionId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            castleSiegeMapDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // In this property the lookup runs against
            // RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration, not the persistence type
            // used for Id. DeclaredOnly finds only members declared directly on the type it is
            // given. With ValueGenerated.OnAdd and sentinel 0, an insert where the value is still
            // 0 leaves the column out. For example, a new row with CrownHoldTimeSeconds = 0 is
            // stored as 30 by the database default below, so an explicit 0 cannot be saved on
            // insert.
            var crownHoldTimeSeconds = runtimeEntityType.AddProperty(
                "CrownHoldTimeSeconds",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("CrownHoldTimeSeconds", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<CrownHoldTimeSeconds>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                sentinel: 0);
            crownHoldTimeSeconds.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));
            // This default only matters together with the OnAdd and sentinel settings above. It
            // also becomes the column's DEFAULT when the schema is built from this model.
            crownHoldTimeSeconds.AddAnnotation("Relational:DefaultValue", 30);

            var defenseRespawnAreaId = runtimeEntityType.AddProperty(
                "DefenseRespawnAreaId",
                typeof(Guid?),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("DefenseRespawnAreaId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<DefenseRespawnAreaId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            defenseRespawnAreaId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // There is no value generation and no database default here, so false is written as
            // false. Unlike the defaulted integers, the sentinel does not change what is stored.
            var enabled = runtimeEntityType.AddProperty(
                "Enabled",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("Enabled", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<Enabled>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            enabled.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));

            // This property has no ValueGenerated setting. A 0 price is therefore inserted as 0
            // instead of being replaced by a database default.
            var gateBuyPrice = runtimeEntityType.AddProperty(
                "GateBuyPrice",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("GateBuyPrice", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<GateBuyPrice>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            gateBuyPrice.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));

            // The value is kept as a plain int per health point, with no default. Any scaling by
            // gate health happens outside this mapping.
            var gateRepairCostPerHealthPoint = runtimeEntityType.AddProperty(
                "GateRepairCostPerHealthPoint",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("GateRepairCostPerHealthPoint", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<GateRepairCostPerHealthPoint>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            gateRepairCostPerHealthPoint.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));

            // This is a plain int with no default, so a new row keeps whatever value the entity
            // holds, including 0.
            var guildScoreCastleSiege = runtimeEntityType.AddProperty(
                "GuildScoreCastleSiege",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("GuildScoreCastleSiege", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<GuildScoreCastleSiege>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            guildScoreCastleSiege.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));

            // The value is stored separately from GuildScoreCastleSiege, and both are written
            // exactly as set.
            var guildScoreCastleSiegeMembers = runtimeEntityType.AddProperty(
                "GuildScoreCastleSiegeMembers",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("GuildScoreCastleSiegeMembers", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<GuildScoreCastleSiegeMembers>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            guildScoreCastleSiegeMembers.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));

            // This is a nullable reference to a map definition, wired up in CreateForeignKey4. Its
            // index is not unique, so many configurations may point at the same map.
            var landOfTrialsMapDefinitionId = runtimeEntityType.AddProperty(
                "LandOfTrialsMapDefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("LandOfTrialsMapDefinitionId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<LandOfTrialsMapDefinitionId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            landOfTrialsMapDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // It follows the same rule as CrownHoldTimeSeconds. A new row left at 0 gets the
            // database default of 3 rather than 0.
            var maxAttackingGuilds = runtimeEntityType.AddProperty(
                "MaxAttackingGuilds",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("MaxAttackingGuilds", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<MaxAttackingGuilds>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                sentinel: 0);
            maxAttackingGuilds.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));
            // The default is applied by the database only when the insert omitted the column
            // because the value equalled the sentinel.
            maxAttackingGuilds.AddAnnotation("Relational:DefaultValue", 3);

            // There is no generation or default, so 0 is stored literally on insert.
            var participantRewardMinSeconds = runtimeEntityType.AddProperty(
                "ParticipantRewardMinSeconds",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("ParticipantRewardMinSeconds", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<ParticipantRewardMinSeconds>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            participantRewardMinSeconds.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));

            // Under the sentinel rule, a new configuration with RegisterMinLevel = 0 is inserted
            // as 200. A caller who really wants 0 has to update the row after it is inserted.
            var registerMinLevel = runtimeEntityType.AddProperty(
                "RegisterMinLevel",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("RegisterMinLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<RegisterMinLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                sentinel: 0);
            registerMinLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));
            registerMinLevel.AddAnnotation("Relational:DefaultValue", 200);

            // The same sentinel rule applies. A value of 0 on insert becomes 20 through the
            // default below.
            var registerMinMembers = runtimeEntityType.AddProperty(
                "RegisterMinMembers",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("RegisterMinMembers", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<RegisterMinMembers>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                sentinel: 0);
            registerMinMembers.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));
            registerMinMembers.AddAnnotation("Relational:DefaultValue", 20);

            // This is a plain int with no default, written as set.
            var repairCostPerUpgradeLevel = runtimeEntityType.AddProperty(
                "RepairCostPerUpgradeLevel",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("RepairCostPerUpgradeLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<RepairCostPerUpgradeLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            repairCostPerUpgradeLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));

            // This is a nullable link to an item definition, wired up in CreateForeignKey5 with
            // Restrict delete behaviour and a non-unique index.
            var rewardItemDefinitionId = runtimeEntityType.AddProperty(
                "RewardItemDefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RewardItemDefinitionId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<RewardItemDefinitionId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            rewardItemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // This is a nullable link to an item definition, wired up in CreateForeignKey6.
            // SignOfLordItemLevel below is a separate byte column, not part of this foreign key.
            var signOfLordItemDefinitionId = runtimeEntityType.AddProperty(
                "SignOfLordItemDefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("SignOfLordItemDefinitionId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(CastleSiegeConfiguration).GetField("<SignOfLordItemDefinitionId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            signOfLordItemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The CLR type is byte, so values run from 0 to 255. The sentinel and default are cast
            // to byte so that their types match the property's. On insert, 0 is omitted and the
            // database stores 3.
            var signOfLordItemLevel = runtimeEntityType.AddProperty(
                "SignOfLordItemLevel",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("SignOfLordItemLevel", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<SignOfLordItemLevel>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                sentinel: (byte)0);
            signOfLordItemLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));
            // The cast keeps the annotation value the same type as the property, like the sentinel
            // above.
            signOfLordItemLevel.AddAnnotation("Relational:DefaultValue", (byte)3);

            // This property has no database default, so 0 is persisted as 0.
            var statueBuyPrice = runtimeEntityType.AddProperty(
                "StatueBuyPrice",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("StatueBuyPrice", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<StatueBuyPrice>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            statueBuyPrice.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));

            // It is stored independently of GateRepairCostPerHealthPoint, and both are written as
            // set.
            var statueRepairCostPerHealthPoint = runtimeEntityType.AddProperty(
                "StatueRepairCostPerHealthPoint",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetProperty("StatueRepairCostPerHealthPoint", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration).GetField("<StatueRepairCostPerHealthPoint>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            statueRepairCostPerHealthPoint.AddAnnotation("Npgsql:ValueGenerationStrategy", default(NpgsqlValueGenerationStrategy));

            // The key consists of Id alone. Every foreign key that targets this entity, and EF's
            // identity tracking of loaded configurations, rely on it.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            // AddKey only registers the key, and this call makes it the primary one. Other code
            // that uses FindPrimaryKey on this type depends on it.
            runtimeEntityType.SetPrimaryKey(key);

            // The unique index together with the unique foreign key in CreateForeignKey1 makes the
            // link one-to-one: a zone definition can be the attack respawn area of at most one
            // configuration. PostgreSQL treats NULLs as distinct in unique indexes, so any number
            // of rows may leave the column null.
            var index = runtimeEntityType.AddIndex(
                new[] { attackRespawnAreaId },
                unique: true);

            // This index is not unique. It supports lookups and joins by map and lets several
            // configurations share one castle siege map.
            var index0 = runtimeEntityType.AddIndex(
                new[] { castleSiegeMapDefinitionId });

            // It mirrors the attack respawn index: each zone definition can serve as the defense
            // respawn area of at most one configuration, while null stays unrestricted.
            var index1 = runtimeEntityType.AddIndex(
                new[] { defenseRespawnAreaId },
                unique: true);

            // This non-unique index backs the CreateForeignKey4 relationship.
            var index2 = runtimeEntityType.AddIndex(
                new[] { landOfTrialsMapDefinitionId });

            // This non-unique index backs the CreateForeignKey5 relationship, so many
            // configurations may name the same reward item.
            var index3 = runtimeEntityType.AddIndex(
                new[] { rewardItemDefinitionId });

            // This non-unique index backs the CreateForeignKey6 relationship.
            var index4 = runtimeEntityType.AddIndex(
                new[] { signOfLordItemDefinitionId });

            // The type is returned without its foreign keys or table annotations; those come from
            // the other methods here.
            return runtimeEntityType;
        }

        /// <summary>
        /// FindProperty returns null when no property has the given name, so Create must already
        /// have run on declaringEntityType. The principal type must already have a key on its Id
        /// property, or FindKey finds nothing. The null-forgiving operators only silence warnings
        /// and do not check either condition.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Unique together with Cascade means that deleting the referenced zone definition also
            // deletes the configuration that uses it as its attack respawn area.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AttackRespawnAreaId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true);

            // The navigation sits on the dependent side and is bound to the RawAttackRespawnArea
            // property of the persistence type. EF fills it with the tracked zone definition whose
            // Id matches AttackRespawnAreaId.
            var rawAttackRespawnArea = declaringEntityType.AddNavigation("RawAttackRespawnArea",
                runtimeForeignKey,
                onDependent: true,
                typeof(CastleSiegeZoneDefinition),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawAttackRespawnArea", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // By this point the navigation is already attached to the declaring type; only the
            // foreign key is handed back.
            return runtimeForeignKey;
        }

        /// <summary>
        /// This sets up a many-to-one link from configurations to a game map definition, used as
        /// the castle siege map.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Restrict means a map definition that a configuration still references cannot be
            // deleted through EF or the database constraint; the delete is refused instead of
            // cascading.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeMapDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Restrict);

            // This reference navigation is typed as GameMapDefinition and bound to the
            // RawCastleSiegeMapDefinition property.
            var rawCastleSiegeMapDefinition = declaringEntityType.AddNavigation("RawCastleSiegeMapDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(GameMapDefinition),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawCastleSiegeMapDefinition", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // Only the foreign key is returned; the navigation is already registered.
            return runtimeForeignKey;
        }

        /// <summary>
        /// It has the same preconditions and one-to-one shape as CreateForeignKey1, but for
        /// DefenseRespawnAreaId.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Deleting the referenced zone definition cascades to this configuration, just as for
            // the attack respawn area.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("DefenseRespawnAreaId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true);

            // This navigation is typed as CastleSiegeZoneDefinition and bound to
            // RawDefenseRespawnArea.
            var rawDefenseRespawnArea = declaringEntityType.AddNavigation("RawDefenseRespawnArea",
                runtimeForeignKey,
                onDependent: true,
                typeof(CastleSiegeZoneDefinition),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawDefenseRespawnArea", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // The caller receives the foreign key, with the navigation already added.
            return runtimeForeignKey;
        }

        /// <summary>
        /// This is a many-to-one link to the land of trials map. It needs Create to have run and
        /// the principal to have its Id key.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey4(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Restrict blocks deleting a map definition that is still referenced here.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("LandOfTrialsMapDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Restrict);

            // This navigation is typed as GameMapDefinition and bound to
            // RawLandOfTrialsMapDefinition.
            var rawLandOfTrialsMapDefinition = declaringEntityType.AddNavigation("RawLandOfTrialsMapDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(GameMapDefinition),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawLandOfTrialsMapDefinition", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // Only the foreign key is returned.
            return runtimeForeignKey;
        }

        /// <summary>
        /// This is a many-to-one link to the reward item definition, with the same preconditions as
        /// the other foreign key methods.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey5(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Restrict blocks deleting an item definition that is still used as the reward.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("RewardItemDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Restrict);

            // This navigation is typed as ItemDefinition and bound to RawRewardItemDefinition.
            var rawRewardItemDefinition = declaringEntityType.AddNavigation("RawRewardItemDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(ItemDefinition),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawRewardItemDefinition", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // Only the foreign key is returned.
            return runtimeForeignKey;
        }

        /// <summary>
        /// This is a many-to-one link to the item definition used as the sign of lord. The item
        /// level is held separately in SignOfLordItemLevel.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey6(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Restrict blocks deleting this item definition while a configuration still refers to
            // it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SignOfLordItemDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Restrict);

            // This navigation is typed as ItemDefinition and bound to RawSignOfLordItemDefinition.
            var rawSignOfLordItemDefinition = declaringEntityType.AddNavigation("RawSignOfLordItemDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(ItemDefinition),
                propertyInfo: typeof(CastleSiegeConfiguration).GetProperty("RawSignOfLordItemDefinition", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            // The navigation is registered on the declaring type and only the foreign key is
            // returned.
            return runtimeForeignKey;
        }

        /// <summary>
        /// Attaches the relational mapping, so it can run whenever the entity type exists; it does
        /// not depend on the foreign keys.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function name means the entity is not mapped to a database function.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The table lives in the config schema, not the database's default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            // The null SQL query means rows are read from the table, not from a custom query.
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // Both reads and writes use this table name within the config schema.
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeConfiguration");
            // The null view name means queries go to the table itself, not to a view.
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            // Because no view is mapped, no view schema is set either.
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

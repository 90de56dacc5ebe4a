/*
 * Records the complete relational model of EntityDataContext for EF Core's migrations tooling:
 * every entity's PostgreSQL table and schema, column types, nullability, keys, indexes, foreign
 * keys and delete rules. BuildModel works in three passes that must stay in this order. The first
 * declares each entity's scalar properties, key, indexes and table. The second adds every
 * relationship between those entities. The third names the principal-side collection navigations,
 * which exist only once the second pass has created them. When a migration is added, the tooling
 * diffs the context's current model against this one and emits operations only for the
 * differences, so an edit here changes what the next migration does.
 */
using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using NpgsqlTypes;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    partial class EntityDataContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // ProductVersion records the EF Core release that wrote the snapshot.
            // MaxIdentifierLength 63 is PostgreSQL's identifier limit. Index and constraint names
            // longer than 63 characters are cut short, and EF appends ~ and a number to keep the
            // shortened names distinct, which is why several foreign key names in the relationship
            // pass end in ~1 to ~4.
            modelBuilder
                .HasAnnotation("ProductVersion", "10.0.15")
                .HasAnnotation("Relational:MaxIdentifierLength", 63);

            // Sets identity-by-default as the value strategy for integer key columns. Every key
            // declared in this snapshot is a uuid column, so the setting changes none of them; it
            // would apply only to an integer key added later.
            NpgsqlModelBuilderExtensions.UseIdentityByDefaultColumns(modelBuilder);

            // Account lives in the data schema. Its Id is generated when the entity is added, so
            // inserts need not supply one. Strings marked IsRequired become NOT NULL text with no
            // length limit, while unmarked strings and the DateTime? and Guid? columns accept
            // NULL. VaultId is the only foreign key column on the row. Its link to ItemStorage is
            // declared in the second pass, and characters, attributes and grants point back at
            // Account from their own tables.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Account", b =>
                {
                    // The key pattern repeated on almost every entity: a Guid mapped to uuid and
                    // marked ValueGeneratedOnAdd, so EF fills it in when a new entity is added
                    // without an assigned key and the database never generates it.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    // Stored as timestamp with time zone. With Npgsql's default behaviour, only
                    // DateTime values of kind Utc can be written to such a column, so a local or
                    // unspecified time fails on save. NULL stores no ban end at all.
                    b.Property<DateTime?>("ChatBanUntil")
                        .HasColumnType("timestamp with time zone");

                    b.Property<string>("EMail")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("GoblinPoints")
                        .HasColumnType("integer");

                    b.Property<bool>("IsBot")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsNetworkObservationActive")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsTemplate")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsVaultExtended")
                        .HasColumnType("boolean");

                    b.Property<string>("LanguageIsoCode")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<string>("LoginName")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<string>("PasswordHash")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<DateTime>("RegistrationDate")
                        .HasColumnType("timestamp with time zone");

                    b.Property<string>("SecurityCode")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("State")
                        .HasColumnType("integer");

                    // A short stored as smallint, range -32768 to 32767. Any short the code
                    // assigns fits, and the database adds no narrower check.
                    b.Property<short>("TimeZone")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("VaultId")
                        .HasColumnType("uuid");

                    b.Property<string>("VaultPassword")
                        .IsRequired()
                        .HasColumnType("text");

                    // WCoinC and WCoinP are int columns capped at 2,147,483,647. Adding 1 to that
                    // value in unchecked C# wraps to -2,147,483,648 before the database sees it,
                    // and no check constraint here rejects a negative value.
                    b.Property<int>("WCoinC")
                        .HasColumnType("integer");

                    b.Property<int>("WCoinP")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    // The index is not unique, so as far as the database is concerned several
                    // accounts may reference the same ItemStorage row through VaultId. It also
                    // lets the database find those accounts quickly when a storage row is deleted.
                    b.HasIndex("VaultId");

                    // The second argument is the PostgreSQL schema. Tables here are split across
                    // data, config, friend and guild, and moving an entity to another schema makes
                    // the next migration move its table.
                    b.ToTable("Account", "data");
                });

            // AccountAttributeGrant attaches to an account through the nullable AccountId and
            // names an AttributeDefinition through AttributeId. Both columns may be NULL, so the
            // database accepts a row attached to nothing. Each foreign key has its own index,
            // which keeps the cascade from Account and joins to AttributeDefinition from scanning
            // the whole table.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AccountAttributeGrant", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("AccountId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("AttributeId")
                        .HasColumnType("uuid");

                    // A nullable timestamptz. NULL stores no end time, a different state from any
                    // past or future timestamp.
                    b.Property<DateTime?>("ValidUntil")
                        .HasColumnType("timestamp with time zone");

                    // real is 4-byte floating point with about 7 significant digits, so a value
                    // such as 1234567.8 may read back as 1234568.
                    b.Property<float>("Value")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.HasIndex("AccountId");

                    b.HasIndex("AttributeId");

                    b.ToTable("AccountAttributeGrant", "data");
                });

            // AccountCharacterClass is the join table between Account and CharacterClass. Its
            // composite key (AccountId, CharacterClassId) both identifies a row and stops the same
            // pair from being stored twice: inserting (A, C) again violates the key. Neither
            // column is generated; both come from the related rows.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AccountCharacterClass", b =>
                {
                    b.Property<Guid>("AccountId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("CharacterClassId")
                        .HasColumnType("uuid");

                    b.HasKey("AccountId", "CharacterClassId");

                    // The key's own index serves lookups that start with AccountId, its leading
                    // column. Searches and cascades from the CharacterClass side need this
                    // separate index.
                    b.HasIndex("CharacterClassId");

                    b.ToTable("AccountCharacterClass", "data");
                });

            // AccountExternalLink has a non-nullable AccountId, so each row must point at an
            // existing account. Provider is the only required text column; the remaining strings
            // and both timestamps may be NULL. The AccountId index is not unique, so one account
            // may hold several links, including several with the same Provider.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AccountExternalLink", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid>("AccountId")
                        .HasColumnType("uuid");

                    b.Property<string>("CharacterName")
                        .HasColumnType("text");

                    b.Property<DateTime?>("CodeExpiresAt")
                        .HasColumnType("timestamp with time zone");

                    b.Property<string>("CodeHash")
                        .HasColumnType("text");

                    b.Property<string>("ExternalUserId")
                        .HasColumnType("text");

                    b.Property<string>("ExternalUserName")
                        .HasColumnType("text");

                    b.Property<DateTime?>("LinkedAt")
                        .HasColumnType("timestamp with time zone");

                    b.Property<int>("Notifications")
                        .HasColumnType("integer");

                    b.Property<string>("Provider")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.HasIndex("AccountId");

                    b.ToTable("AccountExternalLink", "data");
                });

            // AppearanceData stores integer CharacterStatus and Pose values, a full-ancient-set
            // flag and an optional CharacterClassId. The items shown with it live in
            // ItemAppearance rows that point back here. Letter bodies reference an AppearanceData
            // row as the sender's appearance.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AppearanceData", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CharacterClassId")
                        .HasColumnType("uuid");

                    // An int column holds the raw integer of the CLR value. If the property is an
                    // enum, renumbering its members changes what existing rows mean without
                    // producing any migration.
                    b.Property<int>("CharacterStatus")
                        .HasColumnType("integer");

                    b.Property<bool>("FullAncientSetEquipped")
                        .HasColumnType("boolean");

                    b.Property<int>("Pose")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("CharacterClassId");

                    b.ToTable("AppearanceData", "data");
                });

            // AreaSkillSettings is a standalone config row that Skill references through
            // AreaSkillSettingsId. The minimum and maximum hit counts are separate integer
            // columns, and the database does not check that a minimum stays at or below its
            // maximum. The frustum and target-area values are real, and the Use flags are plain
            // booleans.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AreaSkillSettings", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    // TimeSpan maps to PostgreSQL interval, whose resolution is one microsecond. A
                    // delay of 250 milliseconds round-trips exactly, but a TimeSpan of 15 ticks
                    // (1.5 microseconds) cannot be stored exactly.
                    b.Property<TimeSpan>("DelayBetweenHits")
                        .HasColumnType("interval");

                    b.Property<TimeSpan>("DelayPerOneDistance")
                        .HasColumnType("interval");

                    b.Property<int>("EffectRange")
                        .HasColumnType("integer");

                    b.Property<float>("FrustumDistance")
                        .HasColumnType("real");

                    b.Property<float>("FrustumEndWidth")
                        .HasColumnType("real");

                    b.Property<float>("FrustumStartWidth")
                        .HasColumnType("real");

                    b.Property<float>("HitChancePerDistanceMultiplier")
                        .HasColumnType("real");

                    // MaximumNumberOfHitsPerAttack and its sibling counts are plain integers. A
                    // value of 0 or a negative number is storable; only the code that uses the
                    // settings gives such values a meaning.
                    b.Property<int>("MaximumNumberOfHitsPerAttack")
                        .HasColumnType("integer");

                    b.Property<int>("MaximumNumberOfHitsPerTarget")
                        .HasColumnType("integer");

                    b.Property<int>("MinimumNumberOfHitsPerAttack")
                        .HasColumnType("integer");

                    b.Property<int>("MinimumNumberOfHitsPerTarget")
                        .HasColumnType("integer");

                    b.Property<int>("ProjectileCount")
                        .HasColumnType("integer");

                    b.Property<float>("TargetAreaDiameter")
                        .HasColumnType("real");

                    b.Property<bool>("UseDeferredHits")
                        .HasColumnType("boolean");

                    b.Property<bool>("UseFrustumFilter")
                        .HasColumnType("boolean");

                    b.Property<bool>("UseTargetAreaFilter")
                        .HasColumnType("boolean");

                    b.HasKey("Id");

                    b.ToTable("AreaSkillSettings", "config");
                });

            // AssetOperation requires an account (a non-nullable AccountId with a required
            // relationship in the second pass), a Kind, a Source and a PayloadHash; Detail and
            // PendingKey may be NULL. PendingCount is an unconstrained integer, so negatives are
            // storable. The AccountId index backs lookups per account and the cascade when an
            // account is removed.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AssetOperation", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid>("AccountId")
                        .HasColumnType("uuid");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("timestamp with time zone");

                    b.Property<string>("Detail")
                        .HasColumnType("text");

                    b.Property<string>("Kind")
                        .IsRequired()
                        .HasColumnType("text");

                    // PayloadHash is required text without a unique index, so the database accepts
                    // two operations with the same hash for one account.
                    b.Property<string>("PayloadHash")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("PendingCount")
                        .HasColumnType("integer");

                    b.Property<string>("PendingKey")
                        .HasColumnType("text");

                    b.Property<string>("Source")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.HasIndex("AccountId");

                    b.ToTable("AssetOperation", "data");
                });

            // AttributeDefinition lives in the config schema under an optional GameConfiguration.
            // Many tables point here, including relationships, requirements, stat attributes and
            // item terms, mostly through optional foreign keys with no delete rule. Deleting a
            // definition that is still referenced therefore fails at the database unless EF has
            // already nulled those references on tracked rows.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<string>("Designation")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    // A nullable real. NULL stores no maximum, which differs from a maximum of 0.
                    b.Property<float?>("MaximumValue")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.ToTable("AttributeDefinition", "config");
                });

            // AttributeRelationship can belong to a character class, a game configuration, a
            // power-up value or a skill, each through its own nullable foreign key. The database
            // neither requires one of them to be set nor stops several being set. The input,
            // operand and target attribute references are all optional. Each foreign key has its
            // own index, which keeps owner cascades and joins to AttributeDefinition from scanning
            // the table.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AttributeRelationship", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("AggregateType")
                        .HasColumnType("integer");

                    b.Property<Guid?>("CharacterClassId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("InputAttributeId")
                        .HasColumnType("uuid");

                    // InputOperand is real and InputOperator an integer. The database stores the
                    // two independently and never evaluates them.
                    b.Property<float>("InputOperand")
                        .HasColumnType("real");

                    b.Property<int>("InputOperator")
                        .HasColumnType("integer");

                    b.Property<Guid?>("OperandAttributeId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("PowerUpDefinitionValueId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("SkillId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("TargetAttributeId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("CharacterClassId");

                    b.HasIndex("GameConfigurationId");

                    b.HasIndex("InputAttributeId");

                    b.HasIndex("OperandAttributeId");

                    b.HasIndex("PowerUpDefinitionValueId");

                    b.HasIndex("SkillId");

                    b.HasIndex("TargetAttributeId");

                    b.ToTable("AttributeRelationship", "config");
                });

            // AttributeRequirement rows are shared by several owners: a map, a game server, an
            // item definition, and a skill in two different roles. Skill owns two separate
            // collections of this type, so EF names the second foreign key SkillId1 to keep it
            // apart from SkillId. A row added to one of those collections gets only the matching
            // column filled.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AttributeRequirement", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("AttributeId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GameMapDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GameServerDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    // byte? maps to nullable smallint because PostgreSQL has no one-byte integer
                    // type. smallint holds -32768 to 32767, so every byte from 0 to 255 fits. A
                    // value above 255 written directly in SQL could not be read back into a byte.
                    b.Property<byte?>("MinimumItemLevel")
                        .HasColumnType("smallint");

                    b.Property<int>("MinimumValue")
                        .HasColumnType("integer");

                    b.Property<Guid?>("SkillId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("SkillId1")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("AttributeId");

                    b.HasIndex("GameMapDefinitionId");

                    b.HasIndex("GameServerDefinitionId");

                    b.HasIndex("ItemDefinitionId");

                    b.HasIndex("SkillId");

                    b.HasIndex("SkillId1");

                    b.ToTable("AttributeRequirement", "config");
                });

            // BattleZoneDefinition points at up to three Rectangle rows, the ground and two goals,
            // and stores spawn coordinates as small integers. Type is an integer column. The three
            // Rectangle foreign keys are indexed for the cascades declared in the second pass.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.BattleZoneDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GroundId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("LeftGoalId")
                        .HasColumnType("uuid");

                    b.Property<byte?>("LeftTeamSpawnPointX")
                        .HasColumnType("smallint");

                    b.Property<byte>("LeftTeamSpawnPointY")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("RightGoalId")
                        .HasColumnType("uuid");

                    b.Property<byte?>("RightTeamSpawnPointX")
                        .HasColumnType("smallint");

                    b.Property<byte>("RightTeamSpawnPointY")
                        .HasColumnType("smallint");

                    b.Property<int>("Type")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("GroundId");

                    b.HasIndex("LeftGoalId");

                    b.HasIndex("RightGoalId");

                    b.ToTable("BattleZoneDefinition", "config");
                });

            // Buff links a MagicEffectDefinition to a MonsterDefinition, with optional
            // MinimumLevel and MaximumLevel integers; NULL in either stores no bound on that side.
            // The monster link cascades, so removing a monster removes its buffs. Removing an
            // effect still in use fails at the database unless EF has cleared the references.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Buff", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("MagicEffectDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<int?>("MaximumLevel")
                        .HasColumnType("integer");

                    b.Property<int?>("MinimumLevel")
                        .HasColumnType("integer");

                    b.Property<Guid?>("MonsterDefinitionId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("MagicEffectDefinitionId");

                    b.HasIndex("MonsterDefinitionId");

                    b.ToTable("Buff", "config");
                });

            // CashShopCoinGrant requires an account and a CreatedAt timestamp; AppliedAt,
            // GrantedBy, Reason and Reference may be NULL. Amount and CoinType are unconstrained
            // integer columns, so the database accepts a zero or negative Amount.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CashShopCoinGrant", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid>("AccountId")
                        .HasColumnType("uuid");

                    b.Property<int>("Amount")
                        .HasColumnType("integer");

                    // A nullable timestamptz. NULL and a stored time are distinct states, and code
                    // can query on IS NULL to separate them.
                    b.Property<DateTime?>("AppliedAt")
                        .HasColumnType("timestamp with time zone");

                    b.Property<int>("CoinType")
                        .HasColumnType("integer");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("timestamp with time zone");

                    b.Property<string>("GrantedBy")
                        .HasColumnType("text");

                    b.Property<string>("Reason")
                        .HasColumnType("text");

                    b.Property<string>("Reference")
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.HasIndex("AccountId");

                    b.ToTable("CashShopCoinGrant", "data");
                });

            // CashShopConfiguration holds six smallint settings and is referenced from
            // GameConfiguration. Packages point back at it through
            // CashShopPackage.CashShopConfigurationId.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CashShopConfiguration", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<short>("BannerSaleZone")
                        .HasColumnType("smallint");

                    b.Property<short>("BannerYear")
                        .HasColumnType("smallint");

                    b.Property<short>("BannerYearId")
                        .HasColumnType("smallint");

                    b.Property<short>("ScriptSaleZone")
                        .HasColumnType("smallint");

                    b.Property<short>("ScriptYear")
                        .HasColumnType("smallint");

                    b.Property<short>("ScriptYearId")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.ToTable("CashShopConfiguration", "config");
                });

            // CashShopPackage belongs to at most one CashShopConfiguration and owns
            // CashShopProduct rows. Name is required, the flags are booleans, and Price and
            // PackageSequence are integers. Removing the configuration removes its packages, and
            // through their cascade, the packages' products.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CashShopPackage", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CashShopConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<int>("CoinType")
                        .HasColumnType("integer");

                    b.Property<bool>("IsBundle")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsForSale")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsGiftable")
                        .HasColumnType("boolean");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    // PackageSequence is not covered by any unique index, so two packages in one
                    // configuration may share a sequence number.
                    b.Property<int>("PackageSequence")
                        .HasColumnType("integer");

                    b.Property<int>("Price")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("CashShopConfigurationId");

                    b.ToTable("CashShopPackage", "config");
                });

            // CashShopProduct belongs to a package and names an ItemDefinition through an optional
            // reference with no delete rule. Duration is an interval, so a TimeSpan such as 7 days
            // is stored and read back as that interval. ItemLevel is a byte stored as smallint.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CashShopProduct", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CashShopPackageId")
                        .HasColumnType("uuid");

                    b.Property<TimeSpan>("Duration")
                        .HasColumnType("interval");

                    b.Property<Guid?>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<byte>("ItemLevel")
                        .HasColumnType("smallint");

                    b.Property<int>("Price")
                        .HasColumnType("integer");

                    // PriceSequence and ProductSequence are plain integers; nothing here makes
                    // either unique.
                    b.Property<int>("PriceSequence")
                        .HasColumnType("integer");

                    b.Property<int>("ProductSequence")
                        .HasColumnType("integer");

                    b.Property<int>("Quantity")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("CashShopPackageId");

                    b.HasIndex("ItemDefinitionId");

                    b.ToTable("CashShopProduct", "config");
                });

            // CashShopStorageItem holds per-account entries identified by the integer
            // ProductSequence and PriceSequence pair. No foreign key links those numbers to
            // CashShopProduct, so the database does not check that they match any product. The
            // required AccountId cascades, so an account's stored entries are deleted with it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CashShopStorageItem", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid>("AccountId")
                        .HasColumnType("uuid");

                    b.Property<DateTime>("AddedAt")
                        .HasColumnType("timestamp with time zone");

                    // GiftMessage and GiftSenderName are optional text, so a non-gift row may
                    // leave them NULL.
                    b.Property<string>("GiftMessage")
                        .HasColumnType("text");

                    b.Property<string>("GiftSenderName")
                        .HasColumnType("text");

                    b.Property<bool>("IsGift")
                        .HasColumnType("boolean");

                    b.Property<int>("PriceSequence")
                        .HasColumnType("integer");

                    b.Property<int>("ProductSequence")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("AccountId");

                    b.ToTable("CashShopStorageItem", "data");
                });

            // CastleSiegeConfiguration references two zone definitions, two maps and two item
            // definitions. It owns NPC definitions, a state schedule, upgrade lists and machine
            // zones that point back at it. Its many integer settings carry no range checks. Each
            // foreign key column is indexed so that deleting a referenced row can find dependents
            // quickly, which matters for the Restrict rules declared in the second pass.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("AttackRespawnAreaId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeMapDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<int>("CrownHoldTimeSeconds")
                        .HasColumnType("integer");

                    b.Property<Guid?>("DefenseRespawnAreaId")
                        .HasColumnType("uuid");

                    b.Property<bool>("Enabled")
                        .HasColumnType("boolean");

                    b.Property<int>("GateBuyPrice")
                        .HasColumnType("integer");

                    b.Property<int>("GateRepairCostPerHealthPoint")
                        .HasColumnType("integer");

                    b.Property<int>("GuildScoreCastleSiege")
                        .HasColumnType("integer");

                    b.Property<int>("GuildScoreCastleSiegeMembers")
                        .HasColumnType("integer");

                    b.Property<Guid?>("LandOfTrialsMapDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<int>("MaxAttackingGuilds")
                        .HasColumnType("integer");

                    b.Property<int>("ParticipantRewardMinSeconds")
                        .HasColumnType("integer");

                    b.Property<int>("RegisterMinLevel")
                        .HasColumnType("integer");

                    b.Property<int>("RegisterMinMembers")
                        .HasColumnType("integer");

                    b.Property<int>("RepairCostPerUpgradeLevel")
                        .HasColumnType("integer");

                    b.Property<Guid?>("RewardItemDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("SignOfLordItemDefinitionId")
                        .HasColumnType("uuid");

                    // A byte stored as smallint, so values 0 to 255 round-trip unchanged.
                    b.Property<byte>("SignOfLordItemLevel")
                        .HasColumnType("smallint");

                    b.Property<int>("StatueBuyPrice")
                        .HasColumnType("integer");

                    b.Property<int>("StatueRepairCostPerHealthPoint")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("AttackRespawnAreaId");

                    b.HasIndex("CastleSiegeMapDefinitionId");

                    b.HasIndex("DefenseRespawnAreaId");

                    b.HasIndex("LandOfTrialsMapDefinitionId");

                    b.HasIndex("RewardItemDefinitionId");

                    b.HasIndex("SignOfLordItemDefinitionId");

                    b.ToTable("CastleSiegeConfiguration", "config");
                });

            // CastleSiegeData is stored state in the data schema rather than configuration.
            // OwnerGuildId is optional, and its relationship uses SetNull, so removing the owning
            // guild leaves this row in place with no owner. NPC states and siege guilds point back
            // at it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<bool>("IsHuntZoneEnabled")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsOccupied")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("OwnerGuildId")
                        .HasColumnType("uuid");

                    b.Property<byte>("TaxChaos")
                        .HasColumnType("smallint");

                    b.Property<int>("TaxHunt")
                        .HasColumnType("integer");

                    b.Property<byte>("TaxStore")
                        .HasColumnType("smallint");

                    // A long stored as bigint, whose range reaches 9,223,372,036,854,775,807, far
                    // beyond the int used for TaxHunt.
                    b.Property<long>("TributeMoney")
                        .HasColumnType("bigint");

                    b.HasKey("Id");

                    b.HasIndex("OwnerGuildId");

                    b.ToTable("CastleSiegeData", "data");
                });

            // CastleSiegeGuild belongs to a CastleSiegeData row through a nullable foreign key and
            // must reference a Guild through the non-nullable GuildId. GuildName is stored here as
            // required text alongside the link, so it keeps whatever value was written even if the
            // guild row's name later changes. Score and Side are integers.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeGuild", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeDataId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("GuildId")
                        .HasColumnType("uuid");

                    b.Property<string>("GuildName")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<bool>("IsAllianceMaster")
                        .HasColumnType("boolean");

                    b.Property<int>("Score")
                        .HasColumnType("integer");

                    b.Property<int>("Side")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("CastleSiegeDataId");

                    b.HasIndex("GuildId");

                    b.ToTable("CastleSiegeGuild", "data");
                });

            // CastleSiegeGuildRegistration declares no relationships. GuildId is a plain uuid
            // column with no foreign key and no index, so the database neither checks that the
            // guild exists nor removes registrations when a guild is deleted.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeGuildRegistration", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid>("GuildId")
                        .HasColumnType("uuid");

                    b.Property<string>("GuildName")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("Marks")
                        .HasColumnType("integer");

                    // RegistrationOrder is an unconstrained integer with no unique index, so two
                    // registrations may hold the same order value.
                    b.Property<int>("RegistrationOrder")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.ToTable("CastleSiegeGuildRegistration", "data");
                });

            // CastleSiegeNpcDefinition belongs to a siege configuration and names a
            // MonsterDefinition. Spawn coordinates and InstanceId are bytes stored as smallint,
            // and DefaultSide and Direction are integers. Removing the configuration removes these
            // definitions. Removing a referenced monster fails at the database unless EF has
            // cleared the reference.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<int>("DefaultSide")
                        .HasColumnType("integer");

                    b.Property<int>("Direction")
                        .HasColumnType("integer");

                    b.Property<byte>("InstanceId")
                        .HasColumnType("smallint");

                    b.Property<bool>("IsPersistedToDatabase")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("MonsterDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<byte>("SpawnX")
                        .HasColumnType("smallint");

                    b.Property<byte>("SpawnY")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("CastleSiegeConfigurationId");

                    b.HasIndex("MonsterDefinitionId");

                    b.ToTable("CastleSiegeNpcDefinition", "config");
                });

            // CastleSiegeNpcState stores per-NPC levels and hit points under a CastleSiegeData
            // row. MonsterNumber is a short with no foreign key, so the database does not tie it
            // to any monster row, unlike the definition table's MonsterDefinitionId.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeDataId")
                        .HasColumnType("uuid");

                    // CurrentHp is a full integer with no lower bound, so a negative value is
                    // storable.
                    b.Property<int>("CurrentHp")
                        .HasColumnType("integer");

                    b.Property<byte>("DefenseLevel")
                        .HasColumnType("smallint");

                    b.Property<byte>("InstanceId")
                        .HasColumnType("smallint");

                    b.Property<byte>("LifeLevel")
                        .HasColumnType("smallint");

                    b.Property<short>("MonsterNumber")
                        .HasColumnType("smallint");

                    b.Property<byte>("RegenLevel")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("CastleSiegeDataId");

                    b.ToTable("CastleSiegeNpcState", "data");
                });

            // CastleSiegePendingReward requires both a character and an item definition, and both
            // relationships cascade: deleting the character or the item definition deletes the
            // pending rows that point at it. Each of the two foreign keys has its own index.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegePendingReward", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid>("CharacterId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("CharacterId");

                    b.HasIndex("ItemDefinitionId");

                    b.ToTable("CastleSiegePendingReward", "data");
                });

            // CastleSiegeStateScheduleEntry stores a DayOfWeek integer and Hour and Minute bytes
            // for each state. No constraint keeps Hour within 0 to 23 or Minute within 0 to 59;
            // smallint accepts 99 just as readily.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeStateScheduleEntry", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<int>("DayOfWeek")
                        .HasColumnType("integer");

                    b.Property<byte>("Hour")
                        .HasColumnType("smallint");

                    b.Property<byte>("Minute")
                        .HasColumnType("smallint");

                    b.Property<int>("State")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("CastleSiegeConfigurationId");

                    b.ToTable("CastleSiegeStateScheduleEntry", "config");
                });

            // CastleSiegeUpgradeDefinition is the target of five separate collections on
            // CastleSiegeConfiguration, one per upgrade list. It therefore carries five nullable
            // foreign key columns, CastleSiegeConfigurationId through CastleSiegeConfigurationId4.
            // A row placed in one list fills the matching column, and the database does not stop a
            // row from sitting in more than one. Level is a byte; Value and the two cost columns
            // are unconstrained integers.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeConfigurationId1")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeConfigurationId2")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeConfigurationId3")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeConfigurationId4")
                        .HasColumnType("uuid");

                    b.Property<byte>("Level")
                        .HasColumnType("smallint");

                    b.Property<int>("RequiredJewelOfGuardianCount")
                        .HasColumnType("integer");

                    b.Property<int>("RequiredZen")
                        .HasColumnType("integer");

                    b.Property<int>("Value")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("CastleSiegeConfigurationId");

                    b.HasIndex("CastleSiegeConfigurationId1");

                    b.HasIndex("CastleSiegeConfigurationId2");

                    b.HasIndex("CastleSiegeConfigurationId3");

                    b.HasIndex("CastleSiegeConfigurationId4");

                    b.ToTable("CastleSiegeUpgradeDefinition", "config");
                });

            // CastleSiegeZoneDefinition uses the same scheme for two collections, attack and
            // defense machine zones, hence CastleSiegeConfigurationId and
            // CastleSiegeConfigurationId1. The configuration also references zone rows directly as
            // its two respawn areas. X1, X2, Y1 and Y2 are bytes in smallint, with no check that
            // X1 is at most X2.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeConfigurationId1")
                        .HasColumnType("uuid");

                    b.Property<byte>("X1")
                        .HasColumnType("smallint");

                    b.Property<byte>("X2")
                        .HasColumnType("smallint");

                    b.Property<byte>("Y1")
                        .HasColumnType("smallint");

                    b.Property<byte>("Y2")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("CastleSiegeConfigurationId");

                    b.HasIndex("CastleSiegeConfigurationId1");

                    b.ToTable("CastleSiegeZoneDefinition", "config");
                });

            // Character belongs to an account through a nullable AccountId and references its
            // class, current map and inventory ItemStorage, all optional. Many tables hang off a
            // character, including quest states, learned skills, attributes, letters, drop-group
            // links, Gens records and castle siege rewards. Name is required text without a unique
            // index, so the database accepts two characters with the same name.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Character", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("AccountId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CharacterClassId")
                        .HasColumnType("uuid");

                    // CharacterSlot is a byte without a unique index over (AccountId,
                    // CharacterSlot), so the database allows two characters in one slot of the
                    // same account.
                    b.Property<byte>("CharacterSlot")
                        .HasColumnType("smallint");

                    b.Property<int>("CharacterStatus")
                        .HasColumnType("integer");

                    b.Property<DateTime>("CreateDate")
                        .HasColumnType("timestamp with time zone");

                    b.Property<Guid?>("CurrentMapId")
                        .HasColumnType("uuid");

                    // Experience and MasterExperience are long values in bigint columns. The other
                    // counters, such as LevelUpPoints, are int and capped at 2,147,483,647.
                    b.Property<long>("Experience")
                        .HasColumnType("bigint");

                    b.Property<int>("InventoryExtensions")
                        .HasColumnType("integer");

                    b.Property<Guid?>("InventoryId")
                        .HasColumnType("uuid");

                    b.Property<bool>("IsStoreOpened")
                        .HasColumnType("boolean");

                    // A nullable bytea stored opaquely, so changing how code encodes this blob
                    // needs no migration, and old rows keep their old encoding.
                    b.Property<byte[]>("KeyConfiguration")
                        .HasColumnType("bytea");

                    b.Property<int>("LevelUpPoints")
                        .HasColumnType("integer");

                    b.Property<long>("MasterExperience")
                        .HasColumnType("bigint");

                    b.Property<int>("MasterLevelUpPoints")
                        .HasColumnType("integer");

                    b.Property<byte[]>("MuHelperConfiguration")
                        .HasColumnType("bytea");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("PlayerKillCount")
                        .HasColumnType("integer");

                    b.Property<int>("Pose")
                        .HasColumnType("integer");

                    b.Property<byte>("PositionX")
                        .HasColumnType("smallint");

                    b.Property<byte>("PositionY")
                        .HasColumnType("smallint");

                    b.Property<int>("State")
                        .HasColumnType("integer");

                    b.Property<int>("StateRemainingSeconds")
                        .HasColumnType("integer");

                    b.Property<string>("StoreName")
                        .HasColumnType("text");

                    b.Property<int>("UsedFruitPoints")
                        .HasColumnType("integer");

                    b.Property<int>("UsedNegFruitPoints")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("AccountId");

                    b.HasIndex("CharacterClassId");

                    b.HasIndex("CurrentMapId");

                    b.HasIndex("InventoryId");

                    b.ToTable("Character", "data");
                });

            // CharacterClass belongs to a GameConfiguration and may name another CharacterClass as
            // its next generation. That self-reference has no delete rule, so a class still named
            // by another cannot be deleted at the database level until the reference is cleared.
            // ComboDefinitionId and HomeMapId are optional. Accounts, items and skills link to
            // classes through separate join tables.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<bool>("CanGetCreated")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("ComboDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<byte>("CreationAllowedFlag")
                        .HasColumnType("smallint");

                    b.Property<int>("FruitCalculation")
                        .HasColumnType("integer");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("HomeMapId")
                        .HasColumnType("uuid");

                    b.Property<int>("IntroducedIn")
                        .HasColumnType("integer");

                    b.Property<bool>("IsActive")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsMasterClass")
                        .HasColumnType("boolean");

                    b.Property<short>("LevelRequirementByCreation")
                        .HasColumnType("smallint");

                    b.Property<int>("LevelWarpRequirementReductionPercent")
                        .HasColumnType("integer");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("NextGenerationClassId")
                        .HasColumnType("uuid");

                    // Number is a byte in smallint, and no unique index makes it unique per game
                    // configuration.
                    b.Property<byte>("Number")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("ComboDefinitionId");

                    b.HasIndex("GameConfigurationId");

                    b.HasIndex("HomeMapId");

                    b.HasIndex("NextGenerationClassId");

                    b.ToTable("CharacterClass", "config");
                });

            // CharacterDropItemGroup joins characters to drop item groups with the composite key
            // (CharacterId, DropItemGroupId), so a character lists a group at most once.
            // DropItemGroupId gets its own index because the key index only helps searches that
            // start with CharacterId.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup", b =>
                {
                    b.Property<Guid>("CharacterId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("DropItemGroupId")
                        .HasColumnType("uuid");

                    b.HasKey("CharacterId", "DropItemGroupId");

                    b.HasIndex("DropItemGroupId");

                    b.ToTable("CharacterDropItemGroup", "data");
                });

            // CharacterQuestState ties a character to a quest Group number and two optional quest
            // definitions, the active one and the last finished one. Per-requirement kill counts
            // live in QuestMonsterKillRequirementState rows that point back here and are deleted
            // with the state.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ActiveQuestId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CharacterId")
                        .HasColumnType("uuid");

                    b.Property<bool>("ClientActionPerformed")
                        .HasColumnType("boolean");

                    // Group is a short without a unique index over (CharacterId, Group), so the
                    // database allows two states with the same group for one character.
                    b.Property<short>("Group")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("LastFinishedQuestId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("ActiveQuestId");

                    b.HasIndex("CharacterId");

                    b.HasIndex("LastFinishedQuestId");

                    b.ToTable("CharacterQuestState", "data");
                });

            // ChatServerDefinition is a standalone config row whose timeout and clean-up settings
            // are interval columns. Endpoints point at it through
            // ChatServerEndpoint.ChatServerDefinitionId.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ChatServerDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<TimeSpan>("ClientCleanUpInterval")
                        .HasColumnType("interval");

                    b.Property<TimeSpan>("ClientTimeout")
                        .HasColumnType("interval");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("MaximumConnections")
                        .HasColumnType("integer");

                    b.Property<TimeSpan>("RoomCleanUpInterval")
                        .HasColumnType("interval");

                    b.Property<byte>("ServerId")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.ToTable("ChatServerDefinition", "config");
                });

            // ChatServerEndpoint links an optional chat server definition and an optional
            // GameClientDefinition with an integer port. Neither relationship has a delete rule,
            // so removing a server definition or client still used by an endpoint fails at the
            // database unless EF has nulled the references first.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ChatServerEndpoint", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ChatServerDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ClientId")
                        .HasColumnType("uuid");

                    // A full int. TCP ports run 0 to 65535, and nothing here restricts the column
                    // to that range.
                    b.Property<int>("NetworkPort")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("ChatServerDefinitionId");

                    b.HasIndex("ClientId");

                    b.ToTable("ChatServerEndpoint", "config");
                });

            // CombinationBonusRequirement belongs to an ItemOptionCombinationBonus and names an
            // ItemOptionType, with a MinimumCount and a SubOptionType integer. Deleting the bonus
            // deletes its requirements.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CombinationBonusRequirement", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ItemOptionCombinationBonusId")
                        .HasColumnType("uuid");

                    b.Property<int>("MinimumCount")
                        .HasColumnType("integer");

                    b.Property<Guid?>("OptionTypeId")
                        .HasColumnType("uuid");

                    b.Property<int>("SubOptionType")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("ItemOptionCombinationBonusId");

                    b.HasIndex("OptionTypeId");

                    b.ToTable("CombinationBonusRequirement", "config");
                });

            // ConfigurationUpdate stores a Key uuid that is not generated, since it lacks
            // ValueGeneratedOnAdd, so the code that adds a row must supply it, unlike Id. Version
            // is an integer, and the three timestamps are nullable.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ConfigurationUpdate", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<DateTime?>("CreatedAt")
                        .HasColumnType("timestamp with time zone");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<DateTime?>("InstalledAt")
                        .HasColumnType("timestamp with time zone");

                    // Key has no unique index, so the database accepts two updates with the same
                    // key.
                    b.Property<Guid>("Key")
                        .HasColumnType("uuid");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<DateTime?>("UpdatedAt")
                        .HasColumnType("timestamp with time zone");

                    b.Property<int>("Version")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.ToTable("ConfigurationUpdate", "config");
                });

            // ConfigurationUpdateState holds only an optional InitializationKey and has no
            // relationships.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ConfigurationUpdateState", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("InitializationKey")
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.ToTable("ConfigurationUpdateState", "config");
                });

            // ConnectServerDefinition carries listener and request limits as integers, a patch
            // version as nullable bytea and a required PatchAddress. Its optional client reference
            // has no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ConnectServerDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<bool>("CheckMaxConnectionsPerAddress")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("ClientId")
                        .HasColumnType("uuid");

                    b.Property<int>("ClientListenerPort")
                        .HasColumnType("integer");

                    b.Property<byte[]>("CurrentPatchVersion")
                        .HasColumnType("bytea");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<bool>("DisconnectOnUnknownPacket")
                        .HasColumnType("boolean");

                    b.Property<int>("ListenerBacklog")
                        .HasColumnType("integer");

                    b.Property<int>("MaxConnections")
                        .HasColumnType("integer");

                    b.Property<int>("MaxConnectionsPerAddress")
                        .HasColumnType("integer");

                    b.Property<int>("MaxFtpRequests")
                        .HasColumnType("integer");

                    b.Property<int>("MaxIpRequests")
                        .HasColumnType("integer");

                    b.Property<int>("MaxServerListRequests")
                        .HasColumnType("integer");

                    // MaximumReceiveSize is a byte, so through EF it can only hold 0 to 255, even
                    // though smallint could store more.
                    b.Property<byte>("MaximumReceiveSize")
                        .HasColumnType("smallint");

                    b.Property<string>("PatchAddress")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<byte>("ServerId")
                        .HasColumnType("smallint");

                    b.Property<TimeSpan>("Timeout")
                        .HasColumnType("interval");

                    b.HasKey("Id");

                    b.HasIndex("ClientId");

                    b.ToTable("ConnectServerDefinition", "config");
                });

            // ConstValueAttribute holds a real Value for an AttributeDefinition under a character
            // class or a game configuration, each through a nullable cascading foreign key. Unlike
            // most owned rows here, it has named navigations back to both possible owners.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("AggregateType")
                        .HasColumnType("integer");

                    b.Property<Guid?>("CharacterClassId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("DefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<float>("Value")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.HasIndex("CharacterClassId");

                    b.HasIndex("DefinitionId");

                    b.HasIndex("GameConfigurationId");

                    b.ToTable("ConstValueAttribute", "config");
                });

            // CrywolfData is a standalone data row of two flags and two nullable timestamps, and
            // nothing else references it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CrywolfData", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<bool>("IsOccupied")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsWarRunning")
                        .HasColumnType("boolean");

                    b.Property<DateTime?>("LastBattleEnd")
                        .HasColumnType("timestamp with time zone");

                    b.Property<DateTime?>("WarStart")
                        .HasColumnType("timestamp with time zone");

                    b.HasKey("Id");

                    b.ToTable("CrywolfData", "data");
                });

            // DropItemGroup belongs to a GameConfiguration and may name one MonsterDefinition
            // through MonsterId. Characters, maps and monsters also link to groups through join
            // tables. The nullable excellent-option columns and monster level bounds store NULL
            // when unset.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    // double precision keeps about 15 significant digits, so a small chance such
                    // as 0.0001 survives far better than in the real columns used elsewhere.
                    b.Property<double>("Chance")
                        .HasColumnType("double precision");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<float?>("ExcellentOptionsAddChance")
                        .HasColumnType("real");

                    b.Property<int?>("ExcellentOptionsMaximumOptionsPerItem")
                        .HasColumnType("integer");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<byte?>("ItemLevel")
                        .HasColumnType("smallint");

                    b.Property<int>("ItemType")
                        .HasColumnType("integer");

                    b.Property<byte?>("MaximumMonsterLevel")
                        .HasColumnType("smallint");

                    b.Property<byte?>("MinimumMonsterLevel")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("MonsterId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.HasIndex("MonsterId");

                    b.ToTable("DropItemGroup", "config");
                });

            // DropItemGroupItemDefinition lists the item definitions a drop group may yield. The
            // composite key forbids listing the same definition twice in one group, and the
            // separate ItemDefinitionId index serves lookups and cascades from the item side.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.DropItemGroupItemDefinition", b =>
                {
                    b.Property<Guid>("DropItemGroupId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    b.HasKey("DropItemGroupId", "ItemDefinitionId");

                    b.HasIndex("ItemDefinitionId");

                    b.ToTable("DropItemGroupItemDefinition", "config");
                });

            // DuelArea belongs to a DuelConfiguration and names three ExitGate rows, for the two
            // players and the spectators, plus a short Index. The gate references have no delete
            // rule, so a gate still used by an area cannot be deleted at the database level until
            // the reference is cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.DuelArea", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("DuelConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("FirstPlayerGateId")
                        .HasColumnType("uuid");

                    b.Property<short>("Index")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("SecondPlayerGateId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("SpectatorsGateId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("DuelConfigurationId");

                    b.HasIndex("FirstPlayerGateId");

                    b.HasIndex("SecondPlayerGateId");

                    b.HasIndex("SpectatorsGateId");

                    b.ToTable("DuelArea", "config");
                });

            // DuelConfiguration holds the entrance fee, score and spectator limits as integers and
            // names an optional exit gate. GameConfiguration references it, and its areas point
            // back at it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("EntranceFee")
                        .HasColumnType("integer");

                    b.Property<Guid?>("ExitId")
                        .HasColumnType("uuid");

                    b.Property<int>("MaximumScore")
                        .HasColumnType("integer");

                    b.Property<int>("MaximumSpectatorsPerDuelRoom")
                        .HasColumnType("integer");

                    b.Property<int>("MinimumCharacterLevel")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("ExitId");

                    b.ToTable("DuelConfiguration", "config");
                });

            // EnterGate belongs to a map and names an ExitGate as its target. The area coordinates
            // are bytes in smallint, and LevelRequirement and Number are shorts.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.EnterGate", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GameMapDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<short>("LevelRequirement")
                        .HasColumnType("smallint");

                    b.Property<short>("Number")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("TargetGateId")
                        .HasColumnType("uuid");

                    b.Property<byte>("X1")
                        .HasColumnType("smallint");

                    b.Property<byte>("X2")
                        .HasColumnType("smallint");

                    b.Property<byte>("Y1")
                        .HasColumnType("smallint");

                    b.Property<byte>("Y2")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("GameMapDefinitionId");

                    b.HasIndex("TargetGateId");

                    b.ToTable("EnterGate", "config");
                });

            // ExitGate belongs to a map through MapId with a cascade. Enter gates, duel areas,
            // duel configurations, mini-game entrances and warp entries reference it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ExitGate", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("Direction")
                        .HasColumnType("integer");

                    b.Property<bool>("IsSpawnGate")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("MapId")
                        .HasColumnType("uuid");

                    b.Property<byte>("X1")
                        .HasColumnType("smallint");

                    b.Property<byte>("X2")
                        .HasColumnType("smallint");

                    b.Property<byte>("Y1")
                        .HasColumnType("smallint");

                    b.Property<byte>("Y2")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("MapId");

                    b.ToTable("ExitGate", "config");
                });

            // Friend lives in its own friend schema and declares no relationships and no index
            // besides the key. CharacterId and FriendId are plain uuid columns, so the database
            // does not check that either names a character, and deleting a character leaves these
            // rows in place. Searching by CharacterId scans the table.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Friend", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<bool>("Accepted")
                        .HasColumnType("boolean");

                    b.Property<Guid>("CharacterId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("FriendId")
                        .HasColumnType("uuid");

                    b.Property<bool>("RequestOpen")
                        .HasColumnType("boolean");

                    b.HasKey("Id");

                    b.ToTable("Friend", "friend");
                });

            // GameClientDefinition stores Episode and Season bytes, an integer Language, and
            // nullable bytea Serial and Version. Connect, chat and game server endpoints reference
            // it without a delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameClientDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<byte>("Episode")
                        .HasColumnType("smallint");

                    b.Property<int>("Language")
                        .HasColumnType("integer");

                    b.Property<byte>("Season")
                        .HasColumnType("smallint");

                    b.Property<byte[]>("Serial")
                        .HasColumnType("bytea");

                    b.Property<byte[]>("Version")
                        .HasColumnType("bytea");

                    b.HasKey("Id");

                    b.ToTable("GameClientDefinition", "config");
                });

            // GameConfiguration is the root of the config schema. Most config entities point back
            // at it through a nullable GameConfigurationId with a cascade, so deleting a game
            // configuration removes its items, maps, monsters, skills and the rest. It also holds
            // foreign keys to the cash shop, castle siege and duel configurations, and those
            // relationships cascade the other way, from the referenced row to this one.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<byte>("AncientDropLevelBonus")
                        .HasColumnType("smallint");

                    b.Property<bool>("AreaSkillHitsPlayer")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("CashShopConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CastleSiegeConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<string>("CharacterNameRegex")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<bool>("ClampMoneyOnPickup")
                        .HasColumnType("boolean");

                    b.Property<double>("DamagePerOneItemDurability")
                        .HasColumnType("double precision");

                    b.Property<double>("DamagePerOnePetDurability")
                        .HasColumnType("double precision");

                    b.Property<Guid?>("DuelConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<byte>("ExcellentDropLevelBonus")
                        .HasColumnType("smallint");

                    b.Property<byte>("ExcellentItemDropLevelDelta")
                        .HasColumnType("smallint");

                    // ExperienceFormula and MasterExperienceFormula are required text; the
                    // database stores them as plain strings and never parses them.
                    b.Property<string>("ExperienceFormula")
                        .IsRequired()
                        .HasColumnType("text");

                    // ExperienceRate is real, a 4-byte float; a rate of 1.1 is stored as the
                    // nearest single-precision value, not exactly 1.1.
                    b.Property<float>("ExperienceRate")
                        .HasColumnType("real");

                    b.Property<double>("HitsPerOneItemDurability")
                        .HasColumnType("double precision");

                    b.Property<byte>("InfoRange")
                        .HasColumnType("smallint");

                    b.Property<TimeSpan>("ItemDropDuration")
                        .HasColumnType("interval");

                    b.Property<int>("LetterSendPrice")
                        .HasColumnType("integer");

                    b.Property<string>("MasterExperienceFormula")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<float>("MasterExperienceRate")
                        .HasColumnType("real");

                    // MaximumCharactersPerAccount is a byte, so through EF it ranges 0 to 255.
                    b.Property<byte>("MaximumCharactersPerAccount")
                        .HasColumnType("smallint");

                    b.Property<int>("MaximumInventoryMoney")
                        .HasColumnType("integer");

                    b.Property<byte>("MaximumItemOptionLevelDrop")
                        .HasColumnType("smallint");

                    b.Property<int>("MaximumLetters")
                        .HasColumnType("integer");

                    b.Property<short>("MaximumLevel")
                        .HasColumnType("smallint");

                    b.Property<short>("MaximumMasterLevel")
                        .HasColumnType("smallint");

                    b.Property<byte>("MaximumPartySize")
                        .HasColumnType("smallint");

                    b.Property<int>("MaximumPasswordLength")
                        .HasColumnType("integer");

                    b.Property<int>("MaximumVaultMoney")
                        .HasColumnType("integer");

                    b.Property<byte>("MinimumMonsterLevelForMasterExperience")
                        .HasColumnType("smallint");

                    // ItemDropDuration and MoneyDropDuration are intervals; a TimeSpan of one
                    // minute is stored as the interval 00:01:00.
                    b.Property<TimeSpan>("MoneyDropDuration")
                        .HasColumnType("interval");

                    b.Property<bool>("PreventExperienceOverflow")
                        .HasColumnType("boolean");

                    b.Property<int>("RecoveryInterval")
                        .HasColumnType("integer");

                    b.Property<bool>("ShouldDropMoney")
                        .HasColumnType("boolean");

                    b.HasKey("Id");

                    b.HasIndex("CashShopConfigurationId");

                    b.HasIndex("CastleSiegeConfigurationId");

                    b.HasIndex("DuelConfigurationId");

                    b.ToTable("GameConfiguration", "config");
                });

            // GameMapDefinition belongs to a GameConfiguration and may reference a
            // BattleZoneDefinition and another map as its safe zone. It owns enter and exit gates,
            // spawn areas, requirements, terrain variants and power-ups. TerrainData is nullable
            // bytea.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("BattleZoneId")
                        .HasColumnType("uuid");

                    // An ordinary integer column; this snapshot configures no inheritance
                    // hierarchy that would use it as a discriminator.
                    b.Property<int>("Discriminator")
                        .HasColumnType("integer");

                    b.Property<double>("ExpMultiplier")
                        .HasColumnType("double precision");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<int>("IntroducedIn")
                        .HasColumnType("integer");

                    b.Property<bool>("IsActive")
                        .HasColumnType("boolean");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    // Number is a short without a unique index, so two maps in one configuration
                    // may share a number as far as the database is concerned.
                    b.Property<short>("Number")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("SafezoneMapId")
                        .HasColumnType("uuid");

                    b.Property<byte[]>("TerrainData")
                        .HasColumnType("bytea");

                    b.HasKey("Id");

                    b.HasIndex("BattleZoneId");

                    b.HasIndex("GameConfigurationId");

                    b.HasIndex("SafezoneMapId");

                    b.ToTable("GameMapDefinition", "config");
                });

            // GameMapDefinitionDropItemGroup joins maps to drop item groups. The key
            // (GameMapDefinitionId, DropItemGroupId) forbids duplicates, and both sides cascade,
            // so deleting the map or the group removes the link row.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinitionDropItemGroup", b =>
                {
                    b.Property<Guid>("GameMapDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("DropItemGroupId")
                        .HasColumnType("uuid");

                    b.HasKey("GameMapDefinitionId", "DropItemGroupId");

                    b.HasIndex("DropItemGroupId");

                    b.ToTable("GameMapDefinitionDropItemGroup", "config");
                });

            // GameMapTerrainVariant belongs to a map and, unlike GameMapDefinition.TerrainData,
            // requires both its TerrainData bytes and a Description. Number is a short that the
            // database does not make unique per map.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameMapTerrainVariant", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("GameMapDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<short>("Number")
                        .HasColumnType("smallint");

                    b.Property<byte[]>("TerrainData")
                        .IsRequired()
                        .HasColumnType("bytea");

                    b.HasKey("Id");

                    b.HasIndex("GameMapDefinitionId");

                    b.ToTable("GameMapTerrainVariant", "config");
                });

            // GameServerConfiguration holds only MaximumPlayers. Its maps come from the join table
            // below, and game server definitions reference it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameServerConfiguration", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<short>("MaximumPlayers")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.ToTable("GameServerConfiguration", "config");
                });

            // GameServerConfigurationGameMapDefinition joins server configurations to maps. The
            // composite key forbids listing a map twice for one configuration, and the extra index
            // on GameMapDefinitionId supports the cascade from the map side.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition", b =>
                {
                    b.Property<Guid>("GameServerConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("GameMapDefinitionId")
                        .HasColumnType("uuid");

                    b.HasKey("GameServerConfigurationId", "GameMapDefinitionId");

                    b.HasIndex("GameMapDefinitionId");

                    b.ToTable("GameServerConfigurationGameMapDefinition", "config");
                });

            // GameServerDefinition references a GameConfiguration and a GameServerConfiguration,
            // both optional and without a delete rule, and owns endpoints and join requirements.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameServerDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<float>("ExperienceRate")
                        .HasColumnType("real");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<bool>("PvpEnabled")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("ServerConfigurationId")
                        .HasColumnType("uuid");

                    // ServerID is a byte, so through EF it ranges 0 to 255, and nothing makes it
                    // unique across definitions.
                    b.Property<byte>("ServerID")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.HasIndex("ServerConfigurationId");

                    b.ToTable("GameServerDefinition", "config");
                });

            // GameServerEndpoint links a server definition and a client definition with two
            // integer ports. Removing the server definition removes its endpoints. Removing a
            // client still referenced fails at the database unless EF has cleared the reference.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameServerEndpoint", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("AlternativePublishedPort")
                        .HasColumnType("integer");

                    b.Property<Guid?>("ClientId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GameServerDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<int>("NetworkPort")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("ClientId");

                    b.HasIndex("GameServerDefinitionId");

                    b.ToTable("GameServerEndpoint", "config");
                });

            // Gate holds only four coordinate bytes; no relationship in this snapshot points at
            // Gate or leaves from it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Gate", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<byte>("X1")
                        .HasColumnType("smallint");

                    b.Property<byte>("X2")
                        .HasColumnType("smallint");

                    b.Property<byte>("Y1")
                        .HasColumnType("smallint");

                    b.Property<byte>("Y2")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.ToTable("Gate", "config");
                });

            // GensAbuse counts kills between a killer and a victim, both required references to
            // Character with cascades, so deleting either character deletes the rows involving it.
            // Both columns are indexed for those cascades. No unique index covers the pair, so two
            // rows for the same killer and victim are possible.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GensAbuse", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("KillCount")
                        .HasColumnType("integer");

                    b.Property<Guid>("KillerId")
                        .HasColumnType("uuid");

                    b.Property<DateTime>("LastKillAt")
                        .HasColumnType("timestamp with time zone");

                    b.Property<Guid>("VictimId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("KillerId");

                    b.HasIndex("VictimId");

                    b.ToTable("GensAbuse", "data");
                });

            // GensMember requires a character and cascades from it. Gens, Contribution and
            // RankingPosition are integers, Rank is a byte, and the three timestamps may be NULL.
            // The CharacterId index is not unique, so one character may have several rows.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GensMember", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid>("CharacterId")
                        .HasColumnType("uuid");

                    b.Property<int>("Contribution")
                        .HasColumnType("integer");

                    b.Property<int>("Gens")
                        .HasColumnType("integer");

                    b.Property<DateTime?>("JoinedAt")
                        .HasColumnType("timestamp with time zone");

                    b.Property<DateTime?>("LeftAt")
                        .HasColumnType("timestamp with time zone");

                    b.Property<byte>("Rank")
                        .HasColumnType("smallint");

                    b.Property<int>("RankingPosition")
                        .HasColumnType("integer");

                    b.Property<DateTime?>("RewardClaimedAt")
                        .HasColumnType("timestamp with time zone");

                    b.HasKey("Id");

                    b.HasIndex("CharacterId");

                    b.ToTable("GensMember", "data");
                });

            // Guild lives in the guild schema. It may name one guild as its alliance and another
            // as its hostility, both self-references without a delete rule, so the database will
            // not remove a guild still named by another until those references are cleared. Logo,
            // Name and Notice are all required.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Guild", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("AllianceGuildId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("HostilityId")
                        .HasColumnType("uuid");

                    b.Property<byte[]>("Logo")
                        .IsRequired()
                        .HasColumnType("bytea");

                    // Name is required text without a unique index, so the database accepts two
                    // guilds with the same name.
                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<string>("Notice")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("Score")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("AllianceGuildId");

                    b.HasIndex("HostilityId");

                    b.ToTable("Guild", "guild");
                });

            // GuildChatBinding requires a guild and cascades from it. Provider, ExternalServerId
            // and ExternalChannelId are required text, while BoundBy is optional. Scope is an
            // integer and IsHosted a flag. The GuildId index is not unique, so a guild may have
            // several bindings.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GuildChatBinding", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<DateTime>("BoundAt")
                        .HasColumnType("timestamp with time zone");

                    b.Property<string>("BoundBy")
                        .HasColumnType("text");

                    b.Property<string>("ExternalChannelId")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<string>("ExternalServerId")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid>("GuildId")
                        .HasColumnType("uuid");

                    b.Property<bool>("IsHosted")
                        .HasColumnType("boolean");

                    b.Property<string>("Provider")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("Scope")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("GuildId");

                    b.ToTable("GuildChatBinding", "data");
                });

            // GuildMember's Id also serves as its foreign key to Character, as the relationship
            // pass declares. A member row therefore shares its key with a character, and each
            // character has at most one member row. GuildId is optional, and Status is a byte.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GuildMember", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GuildId")
                        .HasColumnType("uuid");

                    b.Property<byte>("Status")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("GuildId");

                    b.ToTable("GuildMember", "data");
                });

            // IncreasableItemOption belongs to an ItemOptionDefinition and names an option type
            // and a power-up definition. Level-specific variants live in ItemOptionOfLevel rows
            // under it. Weight is a byte; Number, LevelType and SubOptionType are integers.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ItemOptionDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<int>("LevelType")
                        .HasColumnType("integer");

                    b.Property<int>("Number")
                        .HasColumnType("integer");

                    b.Property<Guid?>("OptionTypeId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("PowerUpDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<int>("SubOptionType")
                        .HasColumnType("integer");

                    b.Property<byte>("Weight")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("ItemOptionDefinitionId");

                    b.HasIndex("OptionTypeId");

                    b.HasIndex("PowerUpDefinitionId");

                    b.ToTable("IncreasableItemOption", "config");
                });

            // Item sits in an ItemStorage through ItemStorageId and points at its ItemDefinition.
            // Its options and set memberships live in ItemOptionLink and ItemItemOfItemSet rows.
            // The store price columns are nullable, so NULL stores no price, and
            // StorePriceItemDefinitionId may name a second item definition.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Item", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("DefinitionId")
                        .HasColumnType("uuid");

                    // double precision, unlike the byte ItemDefinition.Durability, so fractional
                    // values round-trip.
                    b.Property<double>("Durability")
                        .HasColumnType("double precision");

                    b.Property<bool>("HasSkill")
                        .HasColumnType("boolean");

                    b.Property<byte>("ItemSlot")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("ItemStorageId")
                        .HasColumnType("uuid");

                    b.Property<byte>("Level")
                        .HasColumnType("smallint");

                    b.Property<byte>("PentagramElement")
                        .HasColumnType("smallint");

                    // PentagramErrtels is optional text whose content the database stores without
                    // interpreting.
                    b.Property<string>("PentagramErrtels")
                        .HasColumnType("text");

                    b.Property<int>("PetExperience")
                        .HasColumnType("integer");

                    // Serial is a nullable uuid that is neither a key nor indexed. Nothing in the
                    // database keeps two items from sharing a serial, and searching by it scans
                    // the table.
                    b.Property<Guid?>("Serial")
                        .HasColumnType("uuid");

                    b.Property<int>("SocketCount")
                        .HasColumnType("integer");

                    b.Property<int?>("StorePrice")
                        .HasColumnType("integer");

                    b.Property<int?>("StorePriceCoinType")
                        .HasColumnType("integer");

                    b.Property<Guid?>("StorePriceItemDefinitionId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("DefinitionId");

                    b.HasIndex("ItemStorageId");

                    b.HasIndex("StorePriceItemDefinitionId");

                    b.ToTable("Item", "data");
                });

            // ItemAppearance belongs to an AppearanceData row and names an ItemDefinition, with
            // ItemSlot and Level bytes. Its visible option types come from the join table below.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("AppearanceDataId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("DefinitionId")
                        .HasColumnType("uuid");

                    b.Property<byte>("ItemSlot")
                        .HasColumnType("smallint");

                    b.Property<byte>("Level")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("AppearanceDataId");

                    b.HasIndex("DefinitionId");

                    b.ToTable("ItemAppearance", "data");
                });

            // ItemAppearanceItemOptionType joins appearance entries to option types. Its composite
            // key forbids the same option type twice on one appearance entry.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType", b =>
                {
                    b.Property<Guid>("ItemAppearanceId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("ItemOptionTypeId")
                        .HasColumnType("uuid");

                    b.HasKey("ItemAppearanceId", "ItemOptionTypeId");

                    b.HasIndex("ItemOptionTypeId");

                    b.ToTable("ItemAppearanceItemOptionType", "data");
                });

            // ItemBasePowerUpDefinition belongs to an ItemDefinition and combines a real BaseValue
            // with an optional ItemLevelBonusTable and a target AttributeDefinition. AggregateType
            // is an integer.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemBasePowerUpDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("AggregateType")
                        .HasColumnType("integer");

                    b.Property<float>("BaseValue")
                        .HasColumnType("real");

                    b.Property<Guid?>("BonusPerLevelTableId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("TargetAttributeId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("BonusPerLevelTableId");

                    b.HasIndex("ItemDefinitionId");

                    b.HasIndex("TargetAttributeId");

                    b.ToTable("ItemBasePowerUpDefinition", "config");
                });

            // ItemCrafting belongs to a MonsterDefinition and references a SimpleCraftingSettings
            // row. ItemCraftingHandlerClassName is required text stored verbatim and not checked
            // against any type.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemCrafting", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("ItemCraftingHandlerClassName")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("MonsterDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<byte>("Number")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("SimpleCraftingSettingsId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("MonsterDefinitionId");

                    b.HasIndex("SimpleCraftingSettingsId");

                    b.ToTable("ItemCrafting", "config");
                });

            // ItemCraftingRequiredItem belongs to a SimpleCraftingSettings row and stores amount
            // and level bounds as bytes, plus integer results and a price divisor. Its allowed
            // item definitions and required option types come from two join tables. No constraint
            // keeps minimums at or below maximums.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItem", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<byte>("AddPercentage")
                        .HasColumnType("smallint");

                    b.Property<int>("FailResult")
                        .HasColumnType("integer");

                    b.Property<byte>("MaximumAmount")
                        .HasColumnType("smallint");

                    b.Property<byte>("MaximumItemLevel")
                        .HasColumnType("smallint");

                    b.Property<byte>("MinimumAmount")
                        .HasColumnType("smallint");

                    b.Property<byte>("MinimumItemLevel")
                        .HasColumnType("smallint");

                    // NpcPriceDivisor is an unconstrained integer, so 0 is a storable value.
                    b.Property<int>("NpcPriceDivisor")
                        .HasColumnType("integer");

                    b.Property<byte>("Reference")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("SimpleCraftingSettingsId")
                        .HasColumnType("uuid");

                    b.Property<int>("SuccessResult")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("SimpleCraftingSettingsId");

                    b.ToTable("ItemCraftingRequiredItem", "config");
                });

            // ItemCraftingRequiredItemItemDefinition lists which item definitions satisfy a
            // required item. The composite key prevents listing one definition twice for the same
            // requirement.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition", b =>
                {
                    b.Property<Guid>("ItemCraftingRequiredItemId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    b.HasKey("ItemCraftingRequiredItemId", "ItemDefinitionId");

                    b.HasIndex("ItemDefinitionId");

                    b.ToTable("ItemCraftingRequiredItemItemDefinition", "config");
                });

            // ItemCraftingRequiredItemItemOptionType lists the option types a required item must
            // carry, again keyed by the pair so duplicates are rejected.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType", b =>
                {
                    b.Property<Guid>("ItemCraftingRequiredItemId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("ItemOptionTypeId")
                        .HasColumnType("uuid");

                    b.HasKey("ItemCraftingRequiredItemId", "ItemOptionTypeId");

                    b.HasIndex("ItemOptionTypeId");

                    b.ToTable("ItemCraftingRequiredItemItemOptionType", "config");
                });

            // ItemCraftingResultItem belongs to a SimpleCraftingSettings row and names an optional
            // ItemDefinition. Durability is a nullable byte, so NULL is distinct from 0.
            // RandomMinimumLevel and RandomMaximumLevel are unchecked bytes.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<byte>("AddLevel")
                        .HasColumnType("smallint");

                    b.Property<byte?>("Durability")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<byte>("RandomMaximumLevel")
                        .HasColumnType("smallint");

                    b.Property<byte>("RandomMinimumLevel")
                        .HasColumnType("smallint");

                    b.Property<byte>("Reference")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("SimpleCraftingSettingsId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("ItemDefinitionId");

                    b.HasIndex("SimpleCraftingSettingsId");

                    b.ToTable("ItemCraftingResultItem", "config");
                });

            // ItemDefinition belongs to a GameConfiguration and references an optional consume
            // effect, slot type, price definition, skill and stat profile. Requirements, base
            // power-ups, drop groups and several join tables point back at it. Its flags are
            // non-nullable booleans, so each row stores an explicit true or false for every flag.
            // Name and PetExperienceFormula are required.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ConsumeEffectId")
                        .HasColumnType("uuid");

                    b.Property<byte>("DropLevel")
                        .HasColumnType("smallint");

                    b.Property<bool>("DropsFromMonsters")
                        .HasColumnType("boolean");

                    b.Property<byte>("Durability")
                        .HasColumnType("smallint");

                    b.Property<byte>("ExcellentBonus")
                        .HasColumnType("smallint");

                    b.Property<bool>("ExcellentRaisesLevel")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    // Group is a byte and Number a short. No unique index covers the pair, so the
                    // database allows two definitions with the same group and number.
                    b.Property<byte>("Group")
                        .HasColumnType("smallint");

                    b.Property<byte>("Height")
                        .HasColumnType("smallint");

                    b.Property<int>("IntroducedIn")
                        .HasColumnType("integer");

                    b.Property<bool>("IsActive")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsAmmunition")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsBoundToCharacter")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsDroppable")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsPersonalStoreSellable")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsQuestItem")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsRepairable")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsSellableToNpc")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsStorable")
                        .HasColumnType("boolean");

                    b.Property<bool>("IsTradable")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("ItemSlotId")
                        .HasColumnType("uuid");

                    b.Property<byte?>("MaximumDropLevel")
                        .HasColumnType("smallint");

                    b.Property<byte>("MaximumItemLevel")
                        .HasColumnType("smallint");

                    b.Property<int>("MaximumSockets")
                        .HasColumnType("integer");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<short>("Number")
                        .HasColumnType("smallint");

                    b.Property<string>("PetExperienceFormula")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("PriceDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("SkillId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("StatProfileId")
                        .HasColumnType("uuid");

                    // StorageLimitPerCharacter and Value are unconstrained integers; 0 and
                    // negatives are storable.
                    b.Property<int>("StorageLimitPerCharacter")
                        .HasColumnType("integer");

                    b.Property<int>("Value")
                        .HasColumnType("integer");

                    b.Property<byte>("Width")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("ConsumeEffectId");

                    b.HasIndex("GameConfigurationId");

                    b.HasIndex("ItemSlotId");

                    b.HasIndex("PriceDefinitionId");

                    b.HasIndex("SkillId");

                    b.HasIndex("StatProfileId");

                    b.ToTable("ItemDefinition", "config");
                });

            // ItemDefinitionCharacterClass lists the classes qualified for an item definition. The
            // composite key forbids duplicates, and both sides cascade.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinitionCharacterClass", b =>
                {
                    b.Property<Guid>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("CharacterClassId")
                        .HasColumnType("uuid");

                    b.HasKey("ItemDefinitionId", "CharacterClassId");

                    b.HasIndex("CharacterClassId");

                    b.ToTable("ItemDefinitionCharacterClass", "config");
                });

            // ItemDefinitionItemOptionDefinition lists the option definitions possible on an item
            // definition, keyed by the pair so each combination appears once.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinitionItemOptionDefinition", b =>
                {
                    b.Property<Guid>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("ItemOptionDefinitionId")
                        .HasColumnType("uuid");

                    b.HasKey("ItemDefinitionId", "ItemOptionDefinitionId");

                    b.HasIndex("ItemOptionDefinitionId");

                    b.ToTable("ItemDefinitionItemOptionDefinition", "config");
                });

            // ItemDefinitionItemSetGroup lists the set groups an item definition can belong to,
            // keyed by the pair.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinitionItemSetGroup", b =>
                {
                    b.Property<Guid>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("ItemSetGroupId")
                        .HasColumnType("uuid");

                    b.HasKey("ItemDefinitionId", "ItemSetGroupId");

                    b.HasIndex("ItemSetGroupId");

                    b.ToTable("ItemDefinitionItemSetGroup", "config");
                });

            // ItemDropItemGroup belongs to an ItemDefinition and may name a MonsterDefinition. It
            // carries a money amount, level bounds and a required character level, and Chance is
            // double precision. Its item definitions come from the ItemDropItemGroupItemDefinition
            // join table.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<double>("Chance")
                        .HasColumnType("double precision");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("DropEffect")
                        .HasColumnType("integer");

                    b.Property<float?>("ExcellentOptionsAddChance")
                        .HasColumnType("real");

                    b.Property<int?>("ExcellentOptionsMaximumOptionsPerItem")
                        .HasColumnType("integer");

                    b.Property<Guid?>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<byte?>("ItemLevel")
                        .HasColumnType("smallint");

                    b.Property<int>("ItemType")
                        .HasColumnType("integer");

                    b.Property<byte>("MaximumLevel")
                        .HasColumnType("smallint");

                    b.Property<byte?>("MaximumMonsterLevel")
                        .HasColumnType("smallint");

                    b.Property<byte>("MinimumLevel")
                        .HasColumnType("smallint");

                    b.Property<byte?>("MinimumMonsterLevel")
                        .HasColumnType("smallint");

                    b.Property<int>("MoneyAmount")
                        .HasColumnType("integer");

                    b.Property<Guid?>("MonsterId")
                        .HasColumnType("uuid");

                    b.Property<short>("RequiredCharacterLevel")
                        .HasColumnType("smallint");

                    b.Property<byte>("SourceItemLevel")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("ItemDefinitionId");

                    b.HasIndex("MonsterId");

                    b.ToTable("ItemDropItemGroup", "config");
                });

            // ItemDropItemGroupItemDefinition joins these groups to item definitions with a
            // composite key. The extra index on ItemDefinitionId serves the cascade from the item
            // side.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition", b =>
                {
                    b.Property<Guid>("ItemDropItemGroupId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    b.HasKey("ItemDropItemGroupId", "ItemDefinitionId");

                    b.HasIndex("ItemDefinitionId");

                    b.ToTable("ItemDropItemGroupItemDefinition", "config");
                });

            // ItemItemOfItemSet joins stored items in the data schema to ItemOfItemSet config
            // rows. Its composite key keeps one row per item and set entry, and deleting either
            // side removes the link.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet", b =>
                {
                    b.Property<Guid>("ItemId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("ItemOfItemSetId")
                        .HasColumnType("uuid");

                    b.HasKey("ItemId", "ItemOfItemSetId");

                    b.HasIndex("ItemOfItemSetId");

                    b.ToTable("ItemItemOfItemSet", "data");
                });

            // ItemLevelBonusTable belongs to a GameConfiguration and owns LevelBonus rows. Base
            // power-ups and stat terms reference it without a delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemLevelBonusTable", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.ToTable("ItemLevelBonusTable", "config");
                });

            // ItemLevelPrice belongs to an ItemPriceDefinition and stores a Price for each integer
            // Level. Nothing makes Level unique within one price definition.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemLevelPrice", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ItemPriceDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<int>("Level")
                        .HasColumnType("integer");

                    // A bigint, so prices beyond 2,147,483,647 fit here even though most other
                    // amounts in this model are int.
                    b.Property<long>("Price")
                        .HasColumnType("bigint");

                    b.HasKey("Id");

                    b.HasIndex("ItemPriceDefinitionId");

                    b.ToTable("ItemLevelPrice", "config");
                });

            // ItemOfItemSet belongs to an ItemSetGroup and names an ItemDefinition and an optional
            // IncreasableItemOption as its bonus. AncientSetDiscriminator is a plain integer
            // column.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOfItemSet", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("AncientSetDiscriminator")
                        .HasColumnType("integer");

                    b.Property<Guid?>("BonusOptionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ItemDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ItemSetGroupId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("BonusOptionId");

                    b.HasIndex("ItemDefinitionId");

                    b.HasIndex("ItemSetGroupId");

                    b.ToTable("ItemOfItemSet", "config");
                });

            // ItemOption names an option type and a PowerUpDefinition, with integer Number and
            // SubOptionType. No collection on another entity in this snapshot owns it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOption", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("Number")
                        .HasColumnType("integer");

                    b.Property<Guid?>("OptionTypeId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("PowerUpDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<int>("SubOptionType")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("OptionTypeId");

                    b.HasIndex("PowerUpDefinitionId");

                    b.ToTable("ItemOption", "config");
                });

            // ItemOptionCombinationBonus belongs to a GameConfiguration, names a PowerUpDefinition
            // as its bonus and owns CombinationBonusRequirement rows. AppliesMultipleTimes is a
            // flag, and Description is required.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionCombinationBonus", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<bool>("AppliesMultipleTimes")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("BonusId")
                        .HasColumnType("uuid");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<int>("Number")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("BonusId");

                    b.HasIndex("GameConfigurationId");

                    b.ToTable("ItemOptionCombinationBonus", "config");
                });

            // ItemOptionDefinition belongs to a GameConfiguration and owns IncreasableItemOption
            // rows. AddChance is real and MaximumOptionsPerItem an integer. Item definitions and
            // set groups reference it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<float>("AddChance")
                        .HasColumnType("real");

                    b.Property<bool>("AddsRandomly")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<int>("MaximumOptionsPerItem")
                        .HasColumnType("integer");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.ToTable("ItemOptionDefinition", "config");
                });

            // ItemOptionLink attaches an IncreasableItemOption to an item, with integer Index and
            // Level. ItemId cascades, so deleting an item removes its option links; the option
            // reference has no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("Index")
                        .HasColumnType("integer");

                    b.Property<Guid?>("ItemId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ItemOptionId")
                        .HasColumnType("uuid");

                    b.Property<int>("Level")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("ItemId");

                    b.HasIndex("ItemOptionId");

                    b.ToTable("ItemOptionLink", "data");
                });

            // ItemOptionOfLevel belongs to an IncreasableItemOption and carries a power-up
            // definition for a given Level and RequiredItemLevel.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionOfLevel", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("IncreasableItemOptionId")
                        .HasColumnType("uuid");

                    b.Property<int>("Level")
                        .HasColumnType("integer");

                    b.Property<Guid?>("PowerUpDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<int>("RequiredItemLevel")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("IncreasableItemOptionId");

                    b.HasIndex("PowerUpDefinitionId");

                    b.ToTable("ItemOptionOfLevel", "config");
                });

            // ItemOptionType belongs to a GameConfiguration. Appearances, crafting requirements,
            // combination bonuses and options reference it, and IsVisible is stored per type.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<bool>("IsVisible")
                        .HasColumnType("boolean");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.ToTable("ItemOptionType", "config");
                });

            // ItemPriceDefinition belongs to a GameConfiguration and owns ItemLevelPrice rows.
            // BasePriceFormula is optional text, and CraftingReferencePrice is an optional bigint.
            // Modifiers, QuantityScaling and SellingPriceRounding are integers.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemPriceDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("BasePriceFormula")
                        .HasColumnType("text");

                    b.Property<long?>("CraftingReferencePrice")
                        .HasColumnType("bigint");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<int>("Modifiers")
                        .HasColumnType("integer");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("QuantityScaling")
                        .HasColumnType("integer");

                    b.Property<int>("SellingPriceRounding")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.ToTable("ItemPriceDefinition", "config");
                });

            // ItemRequirementFormula belongs to an ItemStatProfile and names an
            // AttributeDefinition. It stores integer Add, LevelWeight and Percent, and two flags.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemRequirementFormula", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("Add")
                        .HasColumnType("integer");

                    b.Property<Guid?>("AttributeId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ItemStatProfileId")
                        .HasColumnType("uuid");

                    b.Property<bool>("KeepBase")
                        .HasColumnType("boolean");

                    b.Property<bool>("LevelRequirementBasis")
                        .HasColumnType("boolean");

                    b.Property<int>("LevelWeight")
                        .HasColumnType("integer");

                    b.Property<int>("Percent")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("AttributeId");

                    b.HasIndex("ItemStatProfileId");

                    b.ToTable("ItemRequirementFormula", "config");
                });

            // ItemSetGroup belongs to a GameConfiguration, names an ItemOptionDefinition as its
            // options and owns ItemOfItemSet rows. MinimumItemCount and SetLevel are integers.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<bool>("AlwaysApplies")
                        .HasColumnType("boolean");

                    b.Property<bool>("CountDistinct")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<int>("MinimumItemCount")
                        .HasColumnType("integer");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("OptionsId")
                        .HasColumnType("uuid");

                    b.Property<int>("SetLevel")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.HasIndex("OptionsId");

                    b.ToTable("ItemSetGroup", "config");
                });

            // ItemSlotType belongs to a GameConfiguration. RawItemSlots is optional text, so the
            // slot list is stored as a string the database does not interpret.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemSlotType", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<string>("RawItemSlots")
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.ToTable("ItemSlotType", "config");
                });

            // ItemStatProfile belongs to a GameConfiguration and owns requirement formulas and
            // stat terms. Its three integer settings are nullable, so NULL stores no value for
            // that setting.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemStatProfile", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int?>("ExcellentLevelAdd")
                        .HasColumnType("integer");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<int?>("LevelPerItemLevel")
                        .HasColumnType("integer");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int?>("StrengthPerOptionLevel")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.ToTable("ItemStatProfile", "config");
                });

            // ItemStatTerms belongs to an ItemStatProfile and names an attribute and an optional
            // ItemLevelBonusTable. The Ancient, Excellent and Table groups each keep their own
            // integer state and factor columns, and PerLevelAfterHalving is the only nullable
            // integer.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemStatTerms", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("AncientAdd")
                        .HasColumnType("integer");

                    b.Property<bool>("AncientAfterLevelBonus")
                        .HasColumnType("boolean");

                    b.Property<int>("AncientDropLevelDivisor")
                        .HasColumnType("integer");

                    b.Property<int>("AncientState")
                        .HasColumnType("integer");

                    b.Property<int>("AncientTimes")
                        .HasColumnType("integer");

                    b.Property<Guid?>("AttributeId")
                        .HasColumnType("uuid");

                    b.Property<int>("ExcellentAdd")
                        .HasColumnType("integer");

                    b.Property<int>("ExcellentDropLevelDivisor")
                        .HasColumnType("integer");

                    b.Property<int>("ExcellentState")
                        .HasColumnType("integer");

                    b.Property<int>("ExcellentTimes")
                        .HasColumnType("integer");

                    b.Property<Guid?>("ItemStatProfileId")
                        .HasColumnType("uuid");

                    b.Property<int?>("PerLevelAfterHalving")
                        .HasColumnType("integer");

                    b.Property<Guid?>("TableId")
                        .HasColumnType("uuid");

                    b.Property<int>("TableState")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("AttributeId");

                    b.HasIndex("ItemStatProfileId");

                    b.HasIndex("TableId");

                    b.ToTable("ItemStatTerms", "config");
                });

            // ItemStorage is a container row with only Money. Items point at it, and accounts
            // (vault), characters (inventory) and monster definitions (merchant store) reference
            // it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemStorage", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    // An int, so a stored balance tops out at 2,147,483,647, and no check keeps it
                    // non-negative.
                    b.Property<int>("Money")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.ToTable("ItemStorage", "data");
                });

            // JewelBankBalance requires an account and a JewelKey, and Count is an integer. The
            // AccountId index is not unique, and no index covers (AccountId, JewelKey), so the
            // database allows two balances for the same key on one account.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.JewelBankBalance", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid>("AccountId")
                        .HasColumnType("uuid");

                    b.Property<int>("Count")
                        .HasColumnType("integer");

                    b.Property<string>("JewelKey")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.HasIndex("AccountId");

                    b.ToTable("JewelBankBalance", "data");
                });

            // JewelMix belongs to a GameConfiguration and names two item definitions, the single
            // jewel and the mixed one, neither with a delete rule. Number is a byte.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.JewelMix", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("MixedJewelId")
                        .HasColumnType("uuid");

                    b.Property<byte>("Number")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("SingleJewelId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.HasIndex("MixedJewelId");

                    b.HasIndex("SingleJewelId");

                    b.ToTable("JewelMix", "config");
                });

            // LetterBody names its LetterHeader through an optional HeaderId and a sender
            // AppearanceData. Message is required. The header link has no delete rule, so removing
            // a header that still has a body fails unless EF clears HeaderId first. The appearance
            // link cascades from the appearance to the body.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.LetterBody", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<byte>("Animation")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("HeaderId")
                        .HasColumnType("uuid");

                    b.Property<string>("Message")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<byte>("Rotation")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("SenderAppearanceId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("HeaderId");

                    b.HasIndex("SenderAppearanceId");

                    b.ToTable("LetterBody", "data");
                });

            // LetterHeader requires a receiving character and cascades from it, so a character's
            // letter headers are deleted with the character. ReceiverName, SenderName and Subject
            // are required text, and LetterDate is non-nullable timestamptz.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.LetterHeader", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<DateTime>("LetterDate")
                        .HasColumnType("timestamp with time zone");

                    b.Property<bool>("ReadFlag")
                        .HasColumnType("boolean");

                    b.Property<Guid>("ReceiverId")
                        .HasColumnType("uuid");

                    b.Property<string>("ReceiverName")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<string>("SenderName")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<string>("Subject")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.HasIndex("ReceiverId");

                    b.ToTable("LetterHeader", "data");
                });

            // LevelBonus belongs to an ItemLevelBonusTable and stores a real AdditionalValue for
            // an integer Level. Level is not unique within a table.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.LevelBonus", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<float>("AdditionalValue")
                        .HasColumnType("real");

                    b.Property<Guid?>("ItemLevelBonusTableId")
                        .HasColumnType("uuid");

                    b.Property<int>("Level")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("ItemLevelBonusTableId");

                    b.ToTable("LevelBonus", "config");
                });

            // LevelDependentDamage stores Level and Damage integers and takes part in no
            // relationships; no entity in this snapshot references it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.LevelDependentDamage", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("Damage")
                        .HasColumnType("integer");

                    b.Property<int>("Level")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.ToTable("LevelDependentDamage", "config");
                });

            // MagicEffectDefinition belongs to a GameConfiguration and references four
            // PowerUpDefinitionValue rows: chance, chance in PvP, duration and duration in PvP. It
            // owns two collections of PowerUpDefinition through the separate columns
            // MagicEffectDefinitionId and MagicEffectDefinitionId1 on that table. The two divisors
            // are real, and SubType is a byte.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MagicEffectDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ChanceId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ChancePvpId")
                        .HasColumnType("uuid");

                    b.Property<bool>("DurationDependsOnTargetLevel")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("DurationId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("DurationPvpId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<bool>("InformObservers")
                        .HasColumnType("boolean");

                    b.Property<float>("MonsterTargetLevelDivisor")
                        .HasColumnType("real");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<short>("Number")
                        .HasColumnType("smallint");

                    b.Property<float>("PlayerTargetLevelDivisor")
                        .HasColumnType("real");

                    b.Property<bool>("SendDuration")
                        .HasColumnType("boolean");

                    b.Property<bool>("StopByDeath")
                        .HasColumnType("boolean");

                    b.Property<byte>("SubType")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("ChanceId");

                    b.HasIndex("ChancePvpId");

                    b.HasIndex("DurationId");

                    b.HasIndex("DurationPvpId");

                    b.HasIndex("GameConfigurationId");

                    b.ToTable("MagicEffectDefinition", "config");
                });

            // MasterSkillDefinition references a replaced skill, a MasterSkillRoot and a target
            // attribute, and owns passive power-ups; its required skills come from a join table.
            // ValueFormula and DisplayValueFormula are required text the database does not
            // evaluate. Rank and the level bounds are bytes.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("Aggregation")
                        .HasColumnType("integer");

                    b.Property<string>("DisplayValueFormula")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<bool>("ExtendsDuration")
                        .HasColumnType("boolean");

                    b.Property<byte>("MaximumLevel")
                        .HasColumnType("smallint");

                    b.Property<byte>("MinimumLevel")
                        .HasColumnType("smallint");

                    b.Property<byte>("Rank")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("ReplacedSkillId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("RootId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("TargetAttributeId")
                        .HasColumnType("uuid");

                    b.Property<string>("ValueFormula")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.HasIndex("ReplacedSkillId");

                    b.HasIndex("RootId");

                    b.HasIndex("TargetAttributeId");

                    b.ToTable("MasterSkillDefinition", "config");
                });

            // MasterSkillDefinitionSkill lists the skills a master skill definition requires. The
            // composite key forbids the same skill twice for one definition.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill", b =>
                {
                    b.Property<Guid>("MasterSkillDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("SkillId")
                        .HasColumnType("uuid");

                    b.HasKey("MasterSkillDefinitionId", "SkillId");

                    b.HasIndex("SkillId");

                    b.ToTable("MasterSkillDefinitionSkill", "config");
                });

            // MasterSkillRoot belongs to a GameConfiguration and holds only a required Name;
            // master skill definitions reference it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MasterSkillRoot", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.ToTable("MasterSkillRoot", "config");
                });

            // MiniGameChangeEvent belongs to a MiniGameDefinition and names a spawn area and a
            // target monster definition, along with kill counts and a message. MinimumTargetLevel
            // is nullable. Its terrain changes live in MiniGameTerrainChange rows that are deleted
            // with it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<int>("Index")
                        .HasColumnType("integer");

                    b.Property<string>("Message")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("MiniGameDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<short?>("MinimumTargetLevel")
                        .HasColumnType("smallint");

                    b.Property<bool>("MultiplyKillsByPlayers")
                        .HasColumnType("boolean");

                    // NumberOfKills is a short, range -32768 to 32767; it is stored as set whether
                    // or not MultiplyKillsByPlayers is true.
                    b.Property<short>("NumberOfKills")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("SpawnAreaId")
                        .HasColumnType("uuid");

                    b.Property<int>("Target")
                        .HasColumnType("integer");

                    b.Property<Guid?>("TargetDefinitionId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("MiniGameDefinitionId");

                    b.HasIndex("SpawnAreaId");

                    b.HasIndex("TargetDefinitionId");

                    b.ToTable("MiniGameChangeEvent", "config");
                });

            // MiniGameDefinition belongs to a GameConfiguration and references an entrance
            // ExitGate and two ticket item definitions. Durations are intervals, and level and
            // player bounds are unconstrained integers. Change events, rewards and spawn waves
            // point back at it and cascade from it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<bool>("AllowParty")
                        .HasColumnType("boolean");

                    b.Property<bool>("ArePlayerKillersAllowedToEnter")
                        .HasColumnType("boolean");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<TimeSpan>("EnterDuration")
                        .HasColumnType("interval");

                    b.Property<int>("EntranceFee")
                        .HasColumnType("integer");

                    b.Property<Guid?>("EntranceId")
                        .HasColumnType("uuid");

                    b.Property<TimeSpan>("ExitDuration")
                        .HasColumnType("interval");

                    b.Property<Guid?>("FreeTicketItemId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<TimeSpan>("GameDuration")
                        .HasColumnType("interval");

                    b.Property<byte>("GameLevel")
                        .HasColumnType("smallint");

                    b.Property<int>("IntroducedIn")
                        .HasColumnType("integer");

                    b.Property<bool>("IsActive")
                        .HasColumnType("boolean");

                    b.Property<int>("MapCreationPolicy")
                        .HasColumnType("integer");

                    b.Property<int>("MaximumCharacterLevel")
                        .HasColumnType("integer");

                    b.Property<int>("MaximumPlayerCount")
                        .HasColumnType("integer");

                    b.Property<int>("MaximumSpecialCharacterLevel")
                        .HasColumnType("integer");

                    b.Property<int>("MinimumCharacterLevel")
                        .HasColumnType("integer");

                    b.Property<int>("MinimumPlayerCount")
                        .HasColumnType("integer");

                    b.Property<int>("MinimumSpecialCharacterLevel")
                        .HasColumnType("integer");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<bool>("RequiresMasterClass")
                        .HasColumnType("boolean");

                    b.Property<bool>("SaveRankingStatistics")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("TicketItemId")
                        .HasColumnType("uuid");

                    b.Property<int>("TicketItemLevel")
                        .HasColumnType("integer");

                    b.Property<int>("Type")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("EntranceId");

                    b.HasIndex("FreeTicketItemId");

                    b.HasIndex("GameConfigurationId");

                    b.HasIndex("TicketItemId");

                    b.ToTable("MiniGameDefinition", "config");
                });

            // MiniGameRankingEntry stores GameInstanceId as a required uuid with no foreign key.
            // CharacterId and MiniGameId are optional references that cascade, so deleting the
            // character or the mini game removes the entries naming it. Timestamp may be NULL.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CharacterId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("GameInstanceId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("MiniGameId")
                        .HasColumnType("uuid");

                    b.Property<int>("Rank")
                        .HasColumnType("integer");

                    b.Property<int>("Score")
                        .HasColumnType("integer");

                    b.Property<DateTime?>("Timestamp")
                        .HasColumnType("timestamp with time zone");

                    b.HasKey("Id");

                    b.HasIndex("CharacterId");

                    b.HasIndex("MiniGameId");

                    b.ToTable("MiniGameRankingEntry", "data");
                });

            // MiniGameReward belongs to a MiniGameDefinition and may name a DropItemGroup as its
            // item reward and a monster as a required kill. Rank is nullable, so NULL stores no
            // rank.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ItemRewardId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("MiniGameDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<int?>("Rank")
                        .HasColumnType("integer");

                    b.Property<Guid?>("RequiredKillId")
                        .HasColumnType("uuid");

                    b.Property<int>("RequiredSuccess")
                        .HasColumnType("integer");

                    b.Property<int>("RewardAmount")
                        .HasColumnType("integer");

                    b.Property<int>("RewardType")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("ItemRewardId");

                    b.HasIndex("MiniGameDefinitionId");

                    b.HasIndex("RequiredKillId");

                    b.ToTable("MiniGameReward", "config");
                });

            // MiniGameSpawnWave belongs to a MiniGameDefinition. StartTime and EndTime are
            // intervals, WaveNumber is a byte, and no constraint keeps StartTime before EndTime.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameSpawnWave", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<TimeSpan>("EndTime")
                        .HasColumnType("interval");

                    b.Property<string>("Message")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("MiniGameDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<TimeSpan>("StartTime")
                        .HasColumnType("interval");

                    b.Property<byte>("WaveNumber")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("MiniGameDefinitionId");

                    b.ToTable("MiniGameSpawnWave", "config");
                });

            // MiniGameTerrainChange belongs to a change event and stores a coordinate range as
            // bytes, plus an integer TerrainAttribute and two flags.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameTerrainChange", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<byte>("EndX")
                        .HasColumnType("smallint");

                    b.Property<byte>("EndY")
                        .HasColumnType("smallint");

                    b.Property<bool>("IsClientUpdateRequired")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("MiniGameChangeEventId")
                        .HasColumnType("uuid");

                    b.Property<bool>("SetTerrainAttribute")
                        .HasColumnType("boolean");

                    b.Property<byte>("StartX")
                        .HasColumnType("smallint");

                    b.Property<byte>("StartY")
                        .HasColumnType("smallint");

                    b.Property<int>("TerrainAttribute")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("MiniGameChangeEventId");

                    b.ToTable("MiniGameTerrainChange", "config");
                });

            // MonsterAttribute belongs to a MonsterDefinition and stores a real Value for an
            // AttributeDefinition.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MonsterAttribute", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("AttributeDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("MonsterDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<float>("Value")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.HasIndex("AttributeDefinitionId");

                    b.HasIndex("MonsterDefinitionId");

                    b.ToTable("MonsterAttribute", "config");
                });

            // MonsterDefinition belongs to a GameConfiguration. It references an attack skill and
            // an ItemStorage used as its merchant store, and owns attributes, buffs, craftings and
            // quests. Delays are intervals, ranges are bytes, and NpcWindow and ObjectKind are
            // integers. Designation is required, while IntelligenceTypeName may be NULL.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<TimeSpan>("AttackDelay")
                        .HasColumnType("interval");

                    b.Property<byte>("AttackRange")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("AttackSkillId")
                        .HasColumnType("uuid");

                    b.Property<byte>("Attribute")
                        .HasColumnType("smallint");

                    b.Property<string>("Designation")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<string>("IntelligenceTypeName")
                        .HasColumnType("text");

                    b.Property<int>("IntroducedIn")
                        .HasColumnType("integer");

                    b.Property<bool>("IsActive")
                        .HasColumnType("boolean");

                    b.Property<Guid?>("MerchantStoreId")
                        .HasColumnType("uuid");

                    b.Property<TimeSpan>("MoveDelay")
                        .HasColumnType("interval");

                    b.Property<byte>("MoveRange")
                        .HasColumnType("smallint");

                    b.Property<int>("NpcWindow")
                        .HasColumnType("integer");

                    // Number is a short without a unique index; other tables link to monsters by
                    // MonsterDefinitionId, not by this number.
                    b.Property<short>("Number")
                        .HasColumnType("smallint");

                    b.Property<int>("NumberOfMaximumItemDrops")
                        .HasColumnType("integer");

                    b.Property<int>("ObjectKind")
                        .HasColumnType("integer");

                    b.Property<TimeSpan>("RespawnDelay")
                        .HasColumnType("interval");

                    b.Property<short>("ViewRange")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("AttackSkillId");

                    b.HasIndex("GameConfigurationId");

                    b.HasIndex("MerchantStoreId");

                    b.ToTable("MonsterDefinition", "config");
                });

            // MonsterDefinitionDropItemGroup joins monsters to drop item groups, keyed by the pair
            // so each group is listed at most once per monster.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup", b =>
                {
                    b.Property<Guid>("MonsterDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("DropItemGroupId")
                        .HasColumnType("uuid");

                    b.HasKey("MonsterDefinitionId", "DropItemGroupId");

                    b.HasIndex("DropItemGroupId");

                    b.ToTable("MonsterDefinitionDropItemGroup", "config");
                });

            // MonsterSpawnArea belongs to a map through GameMapId and names a monster definition.
            // MaximumHealthOverride is a nullable integer, so NULL stores no override.
            // SpawnTrigger is an integer and WaveNumber a byte.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MonsterSpawnArea", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("Direction")
                        .HasColumnType("integer");

                    b.Property<Guid?>("GameMapId")
                        .HasColumnType("uuid");

                    b.Property<int?>("MaximumHealthOverride")
                        .HasColumnType("integer");

                    b.Property<Guid?>("MonsterDefinitionId")
                        .HasColumnType("uuid");

                    // Quantity is a short, so a single area holds at most 32767 as stored, and no
                    // check keeps it positive.
                    b.Property<short>("Quantity")
                        .HasColumnType("smallint");

                    b.Property<int>("SpawnTrigger")
                        .HasColumnType("integer");

                    b.Property<byte>("WaveNumber")
                        .HasColumnType("smallint");

                    b.Property<byte>("X1")
                        .HasColumnType("smallint");

                    b.Property<byte>("X2")
                        .HasColumnType("smallint");

                    b.Property<byte>("Y1")
                        .HasColumnType("smallint");

                    b.Property<byte>("Y2")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("GameMapId");

                    b.HasIndex("MonsterDefinitionId");

                    b.ToTable("MonsterSpawnArea", "config");
                });

            // PlugInConfiguration belongs to a GameConfiguration. TypeId is a required uuid that
            // is neither generated nor a foreign key, so the code adding a row must supply it.
            // CustomConfiguration, CustomPlugInSource and ExternalAssemblyName are optional text
            // stored verbatim.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.PlugInConfiguration", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<string>("CustomConfiguration")
                        .HasColumnType("text");

                    b.Property<string>("CustomPlugInSource")
                        .HasColumnType("text");

                    b.Property<string>("ExternalAssemblyName")
                        .HasColumnType("text");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<bool>("IsActive")
                        .HasColumnType("boolean");

                    b.Property<Guid>("TypeId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.ToTable("PlugInConfiguration", "config");
                });

            // PowerUpDefinition can hang off a map, a magic effect in two roles, or a master skill
            // definition, each through its own nullable column. MagicEffectDefinitionId1 exists
            // because MagicEffectDefinition owns two collections of this type. The row also names
            // a boost value and a target attribute.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("BoostId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GameMapDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("MagicEffectDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("MagicEffectDefinitionId1")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("MasterSkillDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("TargetAttributeId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("BoostId");

                    b.HasIndex("GameMapDefinitionId");

                    b.HasIndex("MagicEffectDefinitionId");

                    b.HasIndex("MagicEffectDefinitionId1");

                    b.HasIndex("MasterSkillDefinitionId");

                    b.HasIndex("TargetAttributeId");

                    b.ToTable("PowerUpDefinition", "config");
                });

            // PowerUpDefinitionValue stores a real Value, an optional real MaximumValue and an
            // integer AggregateType, and owns related AttributeRelationship rows. Magic effects
            // and power-ups reference it without a delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinitionValue", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("AggregateType")
                        .HasColumnType("integer");

                    b.Property<float?>("MaximumValue")
                        .HasColumnType("real");

                    b.Property<float>("Value")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.ToTable("PowerUpDefinitionValue", "config");
                });

            // QuestDefinition belongs to a MonsterDefinition through MonsterDefinitionId. It
            // separately names a monster as quest giver and a character class as qualified
            // character, and owns required items, monster kill requirements and rewards. Group,
            // Number, StartingNumber and RefuseNumber are shorts.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<short>("Group")
                        .HasColumnType("smallint");

                    b.Property<int>("MaximumCharacterLevel")
                        .HasColumnType("integer");

                    b.Property<int>("MinimumCharacterLevel")
                        .HasColumnType("integer");

                    b.Property<Guid?>("MonsterDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<short>("Number")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("QualifiedCharacterId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("QuestGiverId")
                        .HasColumnType("uuid");

                    b.Property<short>("RefuseNumber")
                        .HasColumnType("smallint");

                    b.Property<bool>("Repeatable")
                        .HasColumnType("boolean");

                    b.Property<int>("RequiredStartMoney")
                        .HasColumnType("integer");

                    b.Property<bool>("RequiresClientAction")
                        .HasColumnType("boolean");

                    b.Property<short>("StartingNumber")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.HasIndex("MonsterDefinitionId");

                    b.HasIndex("QualifiedCharacterId");

                    b.HasIndex("QuestGiverId");

                    b.ToTable("QuestDefinition", "config");
                });

            // QuestItemRequirement belongs to a quest and names an item definition and an optional
            // drop group; MinimumNumber is an integer.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.QuestItemRequirement", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("DropItemGroupId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ItemId")
                        .HasColumnType("uuid");

                    b.Property<int>("MinimumNumber")
                        .HasColumnType("integer");

                    b.Property<Guid?>("QuestDefinitionId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("DropItemGroupId");

                    b.HasIndex("ItemId");

                    b.HasIndex("QuestDefinitionId");

                    b.ToTable("QuestItemRequirement", "config");
                });

            // QuestMonsterKillRequirement belongs to a quest and names the monster to kill, with
            // an integer MinimumNumber.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirement", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("MinimumNumber")
                        .HasColumnType("integer");

                    b.Property<Guid?>("MonsterId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("QuestDefinitionId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("MonsterId");

                    b.HasIndex("QuestDefinitionId");

                    b.ToTable("QuestMonsterKillRequirement", "config");
                });

            // QuestMonsterKillRequirementState stores a character's KillCount for one kill
            // requirement. It belongs to a CharacterQuestState and cascades from it, while the
            // requirement reference has no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirementState", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CharacterQuestStateId")
                        .HasColumnType("uuid");

                    b.Property<int>("KillCount")
                        .HasColumnType("integer");

                    b.Property<Guid?>("RequirementId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("CharacterQuestStateId");

                    b.HasIndex("RequirementId");

                    b.ToTable("QuestMonsterKillRequirementState", "data");
                });

            // QuestReward belongs to a quest and may name an attribute, an item and a skill;
            // RewardType and Value are integers. The ItemRewardId relationship cascades from the
            // Item row to the reward.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.QuestReward", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("AttributeRewardId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("ItemRewardId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("QuestDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<int>("RewardType")
                        .HasColumnType("integer");

                    b.Property<Guid?>("SkillRewardId")
                        .HasColumnType("uuid");

                    b.Property<int>("Value")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("AttributeRewardId");

                    b.HasIndex("ItemRewardId");

                    b.HasIndex("QuestDefinitionId");

                    b.HasIndex("SkillRewardId");

                    b.ToTable("QuestReward", "config");
                });

            // Rectangle stores four coordinate bytes; battle zones reference rectangles for their
            // ground and goals.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Rectangle", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<byte>("X1")
                        .HasColumnType("smallint");

                    b.Property<byte>("X2")
                        .HasColumnType("smallint");

                    b.Property<byte>("Y1")
                        .HasColumnType("smallint");

                    b.Property<byte>("Y2")
                        .HasColumnType("smallint");

                    b.HasKey("Id");

                    b.ToTable("Rectangle", "config");
                });

            // SimpleCraftingSettings is referenced from ItemCrafting and owns required and result
            // items. The percent and chance settings are bytes, 0 to 255, and nothing caps them at
            // 100. Money values and percentage additions are integers.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.SimpleCraftingSettings", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<byte>("MaximumSuccessPercent")
                        .HasColumnType("smallint");

                    b.Property<int>("Money")
                        .HasColumnType("integer");

                    b.Property<int>("MoneyPerFinalSuccessPercentage")
                        .HasColumnType("integer");

                    b.Property<bool>("MultipleAllowed")
                        .HasColumnType("boolean");

                    b.Property<int>("NpcPriceDivisor")
                        .HasColumnType("integer");

                    b.Property<byte>("ResultItemExcellentOptionChance")
                        .HasColumnType("smallint");

                    b.Property<byte>("ResultItemLuckOptionChance")
                        .HasColumnType("smallint");

                    b.Property<byte>("ResultItemMaxExcOptionCount")
                        .HasColumnType("smallint");

                    b.Property<int>("ResultItemSelect")
                        .HasColumnType("integer");

                    b.Property<byte>("ResultItemSkillChance")
                        .HasColumnType("smallint");

                    b.Property<byte>("SuccessPercent")
                        .HasColumnType("smallint");

                    b.Property<int>("SuccessPercentageAdditionForAncientItem")
                        .HasColumnType("integer");

                    b.Property<int>("SuccessPercentageAdditionForExcellentItem")
                        .HasColumnType("integer");

                    b.Property<int>("SuccessPercentageAdditionForGuardianItem")
                        .HasColumnType("integer");

                    b.Property<int>("SuccessPercentageAdditionForLuck")
                        .HasColumnType("integer");

                    b.Property<int>("SuccessPercentageAdditionForSocketItem")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.ToTable("SimpleCraftingSettings", "config");
                });

            // Skill belongs to a GameConfiguration and references area settings, an elemental
            // modifier attribute, a magic effect and a master skill definition. It owns attribute
            // relationships and two kinds of requirements, and its qualified classes come from a
            // join table. Number, Range and NumberOfHitsPerAttack are shorts, and Name is
            // required.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Skill", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("AreaSkillSettingsId")
                        .HasColumnType("uuid");

                    b.Property<int>("AttackDamage")
                        .HasColumnType("integer");

                    b.Property<int>("DamageType")
                        .HasColumnType("integer");

                    b.Property<Guid?>("ElementalModifierTargetId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<short>("ImplicitTargetRange")
                        .HasColumnType("smallint");

                    b.Property<Guid?>("MagicEffectDefId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("MasterDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<bool>("MovesTarget")
                        .HasColumnType("boolean");

                    b.Property<bool>("MovesToTarget")
                        .HasColumnType("boolean");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.Property<short>("Number")
                        .HasColumnType("smallint");

                    b.Property<short>("NumberOfHitsPerAttack")
                        .HasColumnType("smallint");

                    b.Property<short>("Range")
                        .HasColumnType("smallint");

                    b.Property<int>("SkillType")
                        .HasColumnType("integer");

                    b.Property<bool>("SkipElementalModifier")
                        .HasColumnType("boolean");

                    b.Property<int>("Target")
                        .HasColumnType("integer");

                    b.Property<int>("TargetRestriction")
                        .HasColumnType("integer");

                    b.HasKey("Id");

                    b.HasIndex("AreaSkillSettingsId");

                    b.HasIndex("ElementalModifierTargetId");

                    b.HasIndex("GameConfigurationId");

                    b.HasIndex("MagicEffectDefId");

                    b.HasIndex("MasterDefinitionId");

                    b.ToTable("Skill", "config");
                });

            // SkillCharacterClass lists the classes qualified for a skill, keyed by the pair. The
            // extra index on CharacterClassId supports the cascade from the class side.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.SkillCharacterClass", b =>
                {
                    b.Property<Guid>("SkillId")
                        .HasColumnType("uuid");

                    b.Property<Guid>("CharacterClassId")
                        .HasColumnType("uuid");

                    b.HasKey("SkillId", "CharacterClassId");

                    b.HasIndex("CharacterClassId");

                    b.ToTable("SkillCharacterClass", "config");
                });

            // SkillComboDefinition holds a Name and a MaximumCompletionTime interval. Its steps
            // point back at it, and character classes reference it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.SkillComboDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<TimeSpan>("MaximumCompletionTime")
                        .HasColumnType("interval");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.ToTable("SkillComboDefinition", "config");
                });

            // SkillComboStep belongs to a combo definition, names a skill and stores an integer
            // Order and an IsFinalStep flag. Order is not unique per combo.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.SkillComboStep", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<bool>("IsFinalStep")
                        .HasColumnType("boolean");

                    b.Property<int>("Order")
                        .HasColumnType("integer");

                    b.Property<Guid?>("SkillComboDefinitionId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("SkillId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("SkillComboDefinitionId");

                    b.HasIndex("SkillId");

                    b.ToTable("SkillComboStep", "config");
                });

            // SkillEntry records a learned skill with an integer Level. CharacterId cascades, so a
            // character's entries are deleted with it. No unique index covers (CharacterId,
            // SkillId).
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.SkillEntry", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("CharacterId")
                        .HasColumnType("uuid");

                    b.Property<int>("Level")
                        .HasColumnType("integer");

                    b.Property<Guid?>("SkillId")
                        .HasColumnType("uuid");

                    b.HasKey("Id");

                    b.HasIndex("CharacterId");

                    b.HasIndex("SkillId");

                    b.ToTable("SkillEntry", "data");
                });

            // StatAttribute stores a real Value for an AttributeDefinition owned by an account or
            // a character, each through a nullable cascading foreign key. The database prevents
            // neither both keys being NULL nor both being set.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.StatAttribute", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("AccountId")
                        .HasColumnType("uuid");

                    b.Property<int>("AggregateType")
                        .HasColumnType("integer");

                    b.Property<Guid?>("CharacterId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("DefinitionId")
                        .HasColumnType("uuid");

                    b.Property<float>("Value")
                        .HasColumnType("real");

                    b.HasKey("Id");

                    b.HasIndex("AccountId");

                    b.HasIndex("CharacterId");

                    b.HasIndex("DefinitionId");

                    b.ToTable("StatAttribute", "data");
                });

            // StatAttributeDefinition belongs to a CharacterClass and names an attribute, with a
            // real BaseValue and an IncreasableByPlayer flag.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.StatAttributeDefinition", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<Guid?>("AttributeId")
                        .HasColumnType("uuid");

                    b.Property<float>("BaseValue")
                        .HasColumnType("real");

                    b.Property<Guid?>("CharacterClassId")
                        .HasColumnType("uuid");

                    b.Property<bool>("IncreasableByPlayer")
                        .HasColumnType("boolean");

                    b.HasKey("Id");

                    b.HasIndex("AttributeId");

                    b.HasIndex("CharacterClassId");

                    b.ToTable("StatAttributeDefinition", "config");
                });

            // SystemConfiguration is a standalone row of start-up and network observation
            // settings. The size, buffer and retention values are unconstrained integers, and
            // TimeZoneId, IpResolverParameter and NetworkObservationArchivePath are optional text
            // stored verbatim.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.SystemConfiguration", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<bool>("AutoStart")
                        .HasColumnType("boolean");

                    b.Property<bool>("AutoUpdateSchema")
                        .HasColumnType("boolean");

                    b.Property<int>("IpResolver")
                        .HasColumnType("integer");

                    b.Property<string>("IpResolverParameter")
                        .HasColumnType("text");

                    b.Property<int>("NetworkAnalyzerLiveBufferSize")
                        .HasColumnType("integer");

                    b.Property<string>("NetworkObservationArchivePath")
                        .HasColumnType("text");

                    b.Property<int>("NetworkObservationMaxSessionSizeMb")
                        .HasColumnType("integer");

                    b.Property<int>("NetworkObservationMaxTotalSizeMb")
                        .HasColumnType("integer");

                    b.Property<int>("NetworkObservationRetentionDays")
                        .HasColumnType("integer");

                    b.Property<bool>("ReadConsoleInput")
                        .HasColumnType("boolean");

                    b.Property<string>("TimeZoneId")
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.ToTable("SystemConfiguration", "config");
                });

            // WarpInfo belongs to a GameConfiguration and names an ExitGate as its target, with
            // integer Costs, Index and LevelRequirement. Index is not unique per configuration.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.WarpInfo", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uuid");

                    b.Property<int>("Costs")
                        .HasColumnType("integer");

                    b.Property<Guid?>("GameConfigurationId")
                        .HasColumnType("uuid");

                    b.Property<Guid?>("GateId")
                        .HasColumnType("uuid");

                    b.Property<int>("Index")
                        .HasColumnType("integer");

                    b.Property<int>("LevelRequirement")
                        .HasColumnType("integer");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("text");

                    b.HasKey("Id");

                    b.HasIndex("GameConfigurationId");

                    b.HasIndex("GateId");

                    b.ToTable("WarpInfo", "config");
                });

            // Second pass: relationships. Each block reopens an entity from the first pass and
            // adds foreign keys. HasOne names the principal and, when given, the dependent's
            // reference navigation; WithMany names the principal's collection or none;
            // HasForeignKey picks the column. An optional relationship without OnDelete gets EF's
            // default: SaveChanges nulls the key on tracked dependents, and the database takes no
            // action of its own. Deleting an ItemStorage still used as a vault by an untracked
            // account therefore fails.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Account", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemStorage", "RawVault")
                        .WithMany()
                        .HasForeignKey("VaultId");

                    // Registers RawVault as a navigation on the snapshot model. It must follow the
                    // HasOne that creates it, because the name does not exist before that call.
                    b.Navigation("RawVault");
                });

            // Grants cascade from their account, so deleting an account removes them, while grants
            // with a NULL AccountId are untouched. The attribute link has no delete rule, so an
            // AttributeDefinition that is still granted cannot be removed until AttributeId is
            // cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AccountAttributeGrant", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Account", null)
                        .WithMany("RawAttributeGrants")
                        .HasForeignKey("AccountId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawAttribute")
                        .WithMany()
                        .HasForeignKey("AttributeId");

                    b.Navigation("RawAttribute");
                });

            // Both sides of the join are required and cascade, so deleting the account or the
            // character class removes the link rows. Account exposes the links as
            // JoinedUnlockedCharacterClasses, and the join entity keeps navigations to both ends.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AccountCharacterClass", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Account", "Account")
                        .WithMany("JoinedUnlockedCharacterClasses")
                        .HasForeignKey("AccountId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", "CharacterClass")
                        .WithMany()
                        .HasForeignKey("CharacterClassId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Account");

                    b.Navigation("CharacterClass");
                });

            // Required and cascading, with no navigation on either end: AccountExternalLink rows
            // are deleted with their account, and the link is reached only through the AccountId
            // column.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AccountExternalLink", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Account", null)
                        .WithMany()
                        .HasForeignKey("AccountId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // The class reference is optional with no delete rule, so a class still used by an
            // appearance row cannot be removed until CharacterClassId is cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AppearanceData", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", "RawCharacterClass")
                        .WithMany()
                        .HasForeignKey("CharacterClassId");

                    b.Navigation("RawCharacterClass");
                });

            // Same shape as the external links: required, cascading, no navigations, so asset
            // operations are deleted with their account.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AssetOperation", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Account", null)
                        .WithMany()
                        .HasForeignKey("AccountId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Attribute definitions fill the game configuration's RawAttributes collection and
            // cascade from it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawAttributes")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Four owners, a class, a game configuration, a power-up value and a skill, each
            // cascade into their own collection, so deleting any of them removes the relationships
            // attached to it. The three attribute references have no delete rule, so a definition
            // still used as input, operand or target cannot be deleted until cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AttributeRelationship", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", null)
                        .WithMany("RawAttributeCombinations")
                        .HasForeignKey("CharacterClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawGlobalAttributeCombinations")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawInputAttribute")
                        .WithMany()
                        .HasForeignKey("InputAttributeId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawOperandAttribute")
                        .WithMany()
                        .HasForeignKey("OperandAttributeId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinitionValue", null)
                        .WithMany("RawRelatedValues")
                        .HasForeignKey("PowerUpDefinitionValueId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Skill", null)
                        .WithMany("RawAttributeRelationships")
                        .HasForeignKey("SkillId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawTargetAttribute")
                        .WithMany()
                        .HasForeignKey("TargetAttributeId");

                    b.Navigation("RawInputAttribute");

                    b.Navigation("RawOperandAttribute");

                    b.Navigation("RawTargetAttribute");
                });

            // The two Skill relationships differ only in column and collection: SkillId feeds
            // RawConsumeRequirements and SkillId1 feeds RawRequirements. All four owners cascade,
            // and the attribute reference has no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AttributeRequirement", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawAttribute")
                        .WithMany()
                        .HasForeignKey("AttributeId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", null)
                        .WithMany("RawMapRequirements")
                        .HasForeignKey("GameMapDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameServerDefinition", null)
                        .WithMany("RawJoinRequirements")
                        .HasForeignKey("GameServerDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", null)
                        .WithMany("RawRequirements")
                        .HasForeignKey("ItemDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Skill", null)
                        .WithMany("RawConsumeRequirements")
                        .HasForeignKey("SkillId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Skill", null)
                        .WithMany("RawRequirements")
                        .HasForeignKey("SkillId1")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawAttribute");
                });

            // The foreign keys sit on BattleZoneDefinition, so each cascade runs from the
            // Rectangle to the zone. Deleting a ground or goal rectangle deletes the battle zone
            // that uses it, while deleting the zone leaves the rectangles in place.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.BattleZoneDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Rectangle", "RawGround")
                        .WithMany()
                        .HasForeignKey("GroundId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Rectangle", "RawLeftGoal")
                        .WithMany()
                        .HasForeignKey("LeftGoalId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Rectangle", "RawRightGoal")
                        .WithMany()
                        .HasForeignKey("RightGoalId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawGround");

                    b.Navigation("RawLeftGoal");

                    b.Navigation("RawRightGoal");
                });

            // Deleting a monster definition removes its buffs; the magic effect reference has no
            // delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Buff", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MagicEffectDefinition", "RawMagicEffectDefinition")
                        .WithMany()
                        .HasForeignKey("MagicEffectDefinitionId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", null)
                        .WithMany("RawBuffs")
                        .HasForeignKey("MonsterDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawMagicEffectDefinition");
                });

            // Coin grants require an account and are deleted with it, and no navigation exists in
            // either direction.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CashShopCoinGrant", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Account", null)
                        .WithMany()
                        .HasForeignKey("AccountId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Packages cascade from the cash shop configuration's RawPackages collection.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CashShopPackage", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CashShopConfiguration", null)
                        .WithMany("RawPackages")
                        .HasForeignKey("CashShopConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Products cascade from their package. The item definition reference has no delete
            // rule, so an item still sold as a product cannot be deleted at the database level
            // until the reference is cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CashShopProduct", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CashShopPackage", null)
                        .WithMany("RawProducts")
                        .HasForeignKey("CashShopPackageId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawItemDefinition")
                        .WithMany()
                        .HasForeignKey("ItemDefinitionId");

                    b.Navigation("RawItemDefinition");
                });

            // Storage items require an account and are deleted with it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CashShopStorageItem", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Account", null)
                        .WithMany()
                        .HasForeignKey("AccountId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // The rules are mixed. The two respawn zones use Cascade, so deleting a referenced
            // zone definition deletes this configuration. The map and item references use
            // Restrict, so the database refuses to delete a map or item definition this
            // configuration still names, and EF does not null the reference for tracked rows
            // either.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition", "RawAttackRespawnArea")
                        .WithMany()
                        .HasForeignKey("AttackRespawnAreaId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", "RawCastleSiegeMapDefinition")
                        .WithMany()
                        .HasForeignKey("CastleSiegeMapDefinitionId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition", "RawDefenseRespawnArea")
                        .WithMany()
                        .HasForeignKey("DefenseRespawnAreaId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", "RawLandOfTrialsMapDefinition")
                        .WithMany()
                        .HasForeignKey("LandOfTrialsMapDefinitionId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawRewardItemDefinition")
                        .WithMany()
                        .HasForeignKey("RewardItemDefinitionId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawSignOfLordItemDefinition")
                        .WithMany()
                        .HasForeignKey("SignOfLordItemDefinitionId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("RawAttackRespawnArea");

                    b.Navigation("RawCastleSiegeMapDefinition");

                    b.Navigation("RawDefenseRespawnArea");

                    b.Navigation("RawLandOfTrialsMapDefinition");

                    b.Navigation("RawRewardItemDefinition");

                    b.Navigation("RawSignOfLordItemDefinition");
                });

            // SetNull: deleting the owning guild clears OwnerGuildId in the database and keeps the
            // siege data row.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Guild", null)
                        .WithMany()
                        .HasForeignKey("OwnerGuildId")
                        .OnDelete(DeleteBehavior.SetNull);
                });

            // Siege guilds cascade from the siege data and, through the required GuildId, from the
            // Guild itself, so either deletion removes the row.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeGuild", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData", null)
                        .WithMany("RawGuilds")
                        .HasForeignKey("CastleSiegeDataId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Guild", null)
                        .WithMany()
                        .HasForeignKey("GuildId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // NPC definitions cascade from the siege configuration; the monster reference has no
            // delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", null)
                        .WithMany("RawNpcDefinitions")
                        .HasForeignKey("CastleSiegeConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", "RawMonsterDefinition")
                        .WithMany()
                        .HasForeignKey("MonsterDefinitionId");

                    b.Navigation("RawMonsterDefinition");
                });

            // NPC states cascade from the siege data's RawNpcStates collection.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData", null)
                        .WithMany("RawNpcStates")
                        .HasForeignKey("CastleSiegeDataId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Two required cascading references without navigations: deleting a character or an
            // item definition removes the pending rewards naming it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegePendingReward", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Character", null)
                        .WithMany()
                        .HasForeignKey("CharacterId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", null)
                        .WithMany()
                        .HasForeignKey("ItemDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Schedule entries cascade from the siege configuration's RawStateSchedule collection.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeStateScheduleEntry", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", null)
                        .WithMany("RawStateSchedule")
                        .HasForeignKey("CastleSiegeConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Five relationships from the same principal, one per upgrade collection, each on its
            // own column. EF's default constraint names for the last four would exceed 63
            // characters, so they are cut and end in ~1 to ~4; the stored names must match these
            // for later migrations to find the constraints.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeUpgradeDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", null)
                        .WithMany("RawGateDefenseUpgrades")
                        .HasForeignKey("CastleSiegeConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", null)
                        .WithMany("RawGateLifeUpgrades")
                        .HasForeignKey("CastleSiegeConfigurationId1")
                        .OnDelete(DeleteBehavior.Cascade)
                        .HasConstraintName("FK_CastleSiegeUpgradeDefinition_CastleSiegeConfiguration_Cast~1");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", null)
                        .WithMany("RawStatueDefenseUpgrades")
                        .HasForeignKey("CastleSiegeConfigurationId2")
                        .OnDelete(DeleteBehavior.Cascade)
                        .HasConstraintName("FK_CastleSiegeUpgradeDefinition_CastleSiegeConfiguration_Cast~2");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", null)
                        .WithMany("RawStatueLifeUpgrades")
                        .HasForeignKey("CastleSiegeConfigurationId3")
                        .OnDelete(DeleteBehavior.Cascade)
                        .HasConstraintName("FK_CastleSiegeUpgradeDefinition_CastleSiegeConfiguration_Cast~3");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", null)
                        .WithMany("RawStatueRegenUpgrades")
                        .HasForeignKey("CastleSiegeConfigurationId4")
                        .OnDelete(DeleteBehavior.Cascade)
                        .HasConstraintName("FK_CastleSiegeUpgradeDefinition_CastleSiegeConfiguration_Cast~4");
                });

            // Two zone collections on the same configuration: CastleSiegeConfigurationId fills
            // RawAttackMachineZones and CastleSiegeConfigurationId1 fills RawDefenseMachineZones.
            // The second constraint name is shortened to fit 63 characters.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeZoneDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", null)
                        .WithMany("RawAttackMachineZones")
                        .HasForeignKey("CastleSiegeConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", null)
                        .WithMany("RawDefenseMachineZones")
                        .HasForeignKey("CastleSiegeConfigurationId1")
                        .OnDelete(DeleteBehavior.Cascade)
                        .HasConstraintName("FK_CastleSiegeZoneDefinition_CastleSiegeConfiguration_CastleS~1");
                });

            // Characters cascade from their account. The class, current map and inventory
            // references are optional without a delete rule, so the database refuses to delete a
            // map, class or ItemStorage still used by a character unless EF has cleared the
            // reference.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Character", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Account", null)
                        .WithMany("RawCharacters")
                        .HasForeignKey("AccountId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", "RawCharacterClass")
                        .WithMany()
                        .HasForeignKey("CharacterClassId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", "RawCurrentMap")
                        .WithMany()
                        .HasForeignKey("CurrentMapId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemStorage", "RawInventory")
                        .WithMany()
                        .HasForeignKey("InventoryId");

                    b.Navigation("RawCharacterClass");

                    b.Navigation("RawCurrentMap");

                    b.Navigation("RawInventory");
                });

            // Classes cascade from the game configuration. The combo definition link cascades from
            // SkillComboDefinition to the class, because the key lives on the class. The home map
            // and next generation class references have no delete rule, and the latter points back
            // at CharacterClass itself.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.SkillComboDefinition", "RawComboDefinition")
                        .WithMany()
                        .HasForeignKey("ComboDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawCharacterClasses")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", "RawHomeMap")
                        .WithMany()
                        .HasForeignKey("HomeMapId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", "RawNextGenerationClass")
                        .WithMany()
                        .HasForeignKey("NextGenerationClassId");

                    b.Navigation("RawComboDefinition");

                    b.Navigation("RawHomeMap");

                    b.Navigation("RawNextGenerationClass");
                });

            // Character–drop group links are required on both sides and cascade from each, and
            // Character exposes them as JoinedDropItemGroups.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CharacterDropItemGroup", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Character", "Character")
                        .WithMany("JoinedDropItemGroups")
                        .HasForeignKey("CharacterId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup", "DropItemGroup")
                        .WithMany()
                        .HasForeignKey("DropItemGroupId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Character");

                    b.Navigation("DropItemGroup");
                });

            // Quest states cascade from the character. The active and last finished quest
            // references have no delete rule, so a quest definition still named by a state cannot
            // be deleted until cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition", "RawActiveQuest")
                        .WithMany()
                        .HasForeignKey("ActiveQuestId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Character", null)
                        .WithMany("RawQuestStates")
                        .HasForeignKey("CharacterId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition", "RawLastFinishedQuest")
                        .WithMany()
                        .HasForeignKey("LastFinishedQuestId");

                    b.Navigation("RawActiveQuest");

                    b.Navigation("RawLastFinishedQuest");
                });

            // Neither relationship has a delete rule, and the server definition side has no
            // collection, so endpoints are found through ChatServerDefinitionId rather than
            // through a navigation.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ChatServerEndpoint", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ChatServerDefinition", null)
                        .WithMany()
                        .HasForeignKey("ChatServerDefinitionId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameClientDefinition", "RawClient")
                        .WithMany()
                        .HasForeignKey("ClientId");

                    b.Navigation("RawClient");
                });

            // Requirements cascade from their combination bonus; the option type reference has no
            // delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CombinationBonusRequirement", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionCombinationBonus", null)
                        .WithMany("RawRequirements")
                        .HasForeignKey("ItemOptionCombinationBonusId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType", "RawOptionType")
                        .WithMany()
                        .HasForeignKey("OptionTypeId");

                    b.Navigation("RawOptionType");
                });

            // The client reference is optional without a delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ConnectServerDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameClientDefinition", "RawClient")
                        .WithMany()
                        .HasForeignKey("ClientId");

                    b.Navigation("RawClient");
                });

            // Both owner relationships carry a named navigation back to the owner, CharacterClass
            // or GameConfiguration, so a value row can reach its owner directly. Both cascade from
            // the owner.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", "CharacterClass")
                        .WithMany("RawBaseAttributeValues")
                        .HasForeignKey("CharacterClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawDefinition")
                        .WithMany()
                        .HasForeignKey("DefinitionId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", "GameConfiguration")
                        .WithMany("RawGlobalBaseAttributeValues")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("CharacterClass");

                    b.Navigation("GameConfiguration");

                    b.Navigation("RawDefinition");
                });

            // Drop groups cascade from the game configuration; MonsterId is a plain optional
            // reference with no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawDropItemGroups")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", "RawMonster")
                        .WithMany()
                        .HasForeignKey("MonsterId");

                    b.Navigation("RawMonster");
                });

            // Both ends of the join are required and cascade, and the group exposes the links as
            // JoinedPossibleItems.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.DropItemGroupItemDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup", "DropItemGroup")
                        .WithMany("JoinedPossibleItems")
                        .HasForeignKey("DropItemGroupId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "ItemDefinition")
                        .WithMany()
                        .HasForeignKey("ItemDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("DropItemGroup");

                    b.Navigation("ItemDefinition");
                });

            // Areas cascade from the duel configuration; the three gate references have no delete
            // rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.DuelArea", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration", null)
                        .WithMany("RawDuelAreas")
                        .HasForeignKey("DuelConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ExitGate", "RawFirstPlayerGate")
                        .WithMany()
                        .HasForeignKey("FirstPlayerGateId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ExitGate", "RawSecondPlayerGate")
                        .WithMany()
                        .HasForeignKey("SecondPlayerGateId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ExitGate", "RawSpectatorsGate")
                        .WithMany()
                        .HasForeignKey("SpectatorsGateId");

                    b.Navigation("RawFirstPlayerGate");

                    b.Navigation("RawSecondPlayerGate");

                    b.Navigation("RawSpectatorsGate");
                });

            // The exit gate reference is optional without a delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ExitGate", "RawExit")
                        .WithMany()
                        .HasForeignKey("ExitId");

                    b.Navigation("RawExit");
                });

            // Enter gates cascade from their map. The target exit gate has no delete rule, so a
            // gate still targeted cannot be deleted until the reference is cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.EnterGate", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", null)
                        .WithMany("RawEnterGates")
                        .HasForeignKey("GameMapDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ExitGate", "RawTargetGate")
                        .WithMany()
                        .HasForeignKey("TargetGateId");

                    b.Navigation("RawTargetGate");
                });

            // Exit gates cascade from their map and, unlike enter gates, keep a RawMap navigation
            // back to it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ExitGate", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", "RawMap")
                        .WithMany("RawExitGates")
                        .HasForeignKey("MapId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawMap");
                });

            // GameConfiguration holds the keys, so each cascade here runs from the referenced cash
            // shop, castle siege or duel configuration to this row. Deleting the DuelConfiguration
            // a game configuration points at deletes that game configuration, and through its own
            // cascades, everything it owns.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CashShopConfiguration", "RawCashShopConfiguration")
                        .WithMany()
                        .HasForeignKey("CashShopConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", "RawCastleSiegeConfiguration")
                        .WithMany()
                        .HasForeignKey("CastleSiegeConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration", "RawDuelConfiguration")
                        .WithMany()
                        .HasForeignKey("DuelConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawCashShopConfiguration");

                    b.Navigation("RawCastleSiegeConfiguration");

                    b.Navigation("RawDuelConfiguration");
                });

            // Maps cascade from the game configuration. BattleZoneId cascades from the battle zone
            // to the map, because the key is on the map. The safe zone map is an optional
            // self-reference with no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.BattleZoneDefinition", "RawBattleZone")
                        .WithMany()
                        .HasForeignKey("BattleZoneId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawMaps")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", "RawSafezoneMap")
                        .WithMany()
                        .HasForeignKey("SafezoneMapId");

                    b.Navigation("RawBattleZone");

                    b.Navigation("RawSafezoneMap");
                });

            // Map–drop group links are required on both sides and cascade, and the map exposes
            // them as JoinedDropItemGroups.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinitionDropItemGroup", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup", "DropItemGroup")
                        .WithMany()
                        .HasForeignKey("DropItemGroupId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", "GameMapDefinition")
                        .WithMany("JoinedDropItemGroups")
                        .HasForeignKey("GameMapDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("DropItemGroup");

                    b.Navigation("GameMapDefinition");
                });

            // Terrain variants cascade from their map's RawTerrainVariants collection.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameMapTerrainVariant", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", null)
                        .WithMany("RawTerrainVariants")
                        .HasForeignKey("GameMapDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Server configuration–map links cascade from both sides, and the server configuration
            // exposes them as JoinedMaps.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameServerConfigurationGameMapDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", "GameMapDefinition")
                        .WithMany()
                        .HasForeignKey("GameMapDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameServerConfiguration", "GameServerConfiguration")
                        .WithMany("JoinedMaps")
                        .HasForeignKey("GameServerConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("GameMapDefinition");

                    b.Navigation("GameServerConfiguration");
                });

            // Both references are optional with no delete rule, so a game configuration or server
            // configuration still used by a server definition cannot be deleted until cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameServerDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", "RawGameConfiguration")
                        .WithMany()
                        .HasForeignKey("GameConfigurationId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameServerConfiguration", "RawServerConfiguration")
                        .WithMany()
                        .HasForeignKey("ServerConfigurationId");

                    b.Navigation("RawGameConfiguration");

                    b.Navigation("RawServerConfiguration");
                });

            // Endpoints cascade from their server definition; the client reference has no delete
            // rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameServerEndpoint", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameClientDefinition", "RawClient")
                        .WithMany()
                        .HasForeignKey("ClientId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameServerDefinition", null)
                        .WithMany("RawEndpoints")
                        .HasForeignKey("GameServerDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawClient");
                });

            // Two required relationships from this entity to Character, one per column. Both
            // cascade, so the row is deleted when either the killer or the victim character is
            // deleted.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GensAbuse", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Character", null)
                        .WithMany()
                        .HasForeignKey("KillerId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Character", null)
                        .WithMany()
                        .HasForeignKey("VictimId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Gens membership requires a character and is deleted with it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GensMember", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Character", null)
                        .WithMany()
                        .HasForeignKey("CharacterId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Both are self-references with no delete rule, so one guild can point at another
            // without any cascade between guilds.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Guild", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Guild", "RawAllianceGuild")
                        .WithMany()
                        .HasForeignKey("AllianceGuildId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Guild", "RawHostility")
                        .WithMany()
                        .HasForeignKey("HostilityId");

                    b.Navigation("RawAllianceGuild");

                    b.Navigation("RawHostility");
                });

            // Chat bindings require a guild and are deleted with it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GuildChatBinding", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Guild", null)
                        .WithMany()
                        .HasForeignKey("GuildId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Members cascade from their guild through the optional GuildId. The second
            // relationship uses the primary key Id as its foreign key to Character, so a member's
            // Id must equal an existing character's Id, and deleting the character deletes the
            // member row.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GuildMember", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Guild", null)
                        .WithMany("RawMembers")
                        .HasForeignKey("GuildId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Character", "Character")
                        .WithMany()
                        .HasForeignKey("Id")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Character");
                });

            // Options cascade from their ItemOptionDefinition. The PowerUpDefinition key lives
            // here, so that cascade runs from the power-up definition to this option.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionDefinition", null)
                        .WithMany("RawPossibleOptions")
                        .HasForeignKey("ItemOptionDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType", "RawOptionType")
                        .WithMany()
                        .HasForeignKey("OptionTypeId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition", "RawPowerUpDefinition")
                        .WithMany()
                        .HasForeignKey("PowerUpDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawOptionType");

                    b.Navigation("RawPowerUpDefinition");
                });

            // Items cascade from their storage and keep a RawItemStorage navigation back to it.
            // The definition and store-price definition references have no delete rule, so an item
            // definition still used by a stored item cannot be deleted at the database level until
            // the reference is cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Item", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawDefinition")
                        .WithMany()
                        .HasForeignKey("DefinitionId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemStorage", "RawItemStorage")
                        .WithMany("RawItems")
                        .HasForeignKey("ItemStorageId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawStorePriceItemDefinition")
                        .WithMany()
                        .HasForeignKey("StorePriceItemDefinitionId");

                    b.Navigation("RawDefinition");

                    b.Navigation("RawItemStorage");

                    b.Navigation("RawStorePriceItemDefinition");
                });

            // Appearance items cascade from their AppearanceData; the item definition reference
            // has no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AppearanceData", null)
                        .WithMany("RawEquippedItems")
                        .HasForeignKey("AppearanceDataId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawDefinition")
                        .WithMany()
                        .HasForeignKey("DefinitionId");

                    b.Navigation("RawDefinition");
                });

            // Both ends are required and cascade, and the appearance exposes the links as
            // JoinedVisibleOptions.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemAppearanceItemOptionType", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance", "ItemAppearance")
                        .WithMany("JoinedVisibleOptions")
                        .HasForeignKey("ItemAppearanceId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType", "ItemOptionType")
                        .WithMany()
                        .HasForeignKey("ItemOptionTypeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ItemAppearance");

                    b.Navigation("ItemOptionType");
                });

            // Base power-ups cascade from their item definition; the bonus table and target
            // attribute references have no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemBasePowerUpDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemLevelBonusTable", "RawBonusPerLevelTable")
                        .WithMany()
                        .HasForeignKey("BonusPerLevelTableId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", null)
                        .WithMany("RawBasePowerUpAttributes")
                        .HasForeignKey("ItemDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawTargetAttribute")
                        .WithMany()
                        .HasForeignKey("TargetAttributeId");

                    b.Navigation("RawBonusPerLevelTable");

                    b.Navigation("RawTargetAttribute");
                });

            // Craftings cascade from their monster. SimpleCraftingSettingsId cascades from the
            // settings row to the crafting, because the key is on ItemCrafting.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemCrafting", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", null)
                        .WithMany("RawItemCraftings")
                        .HasForeignKey("MonsterDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.SimpleCraftingSettings", "RawSimpleCraftingSettings")
                        .WithMany()
                        .HasForeignKey("SimpleCraftingSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawSimpleCraftingSettings");
                });

            // Required items cascade from their crafting settings.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItem", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.SimpleCraftingSettings", null)
                        .WithMany("RawRequiredItems")
                        .HasForeignKey("SimpleCraftingSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Both ends are required and cascade, and the requirement exposes these rows as
            // JoinedPossibleItems.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItem", "ItemCraftingRequiredItem")
                        .WithMany("JoinedPossibleItems")
                        .HasForeignKey("ItemCraftingRequiredItemId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "ItemDefinition")
                        .WithMany()
                        .HasForeignKey("ItemDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ItemCraftingRequiredItem");

                    b.Navigation("ItemDefinition");
                });

            // Both ends are required and cascade, and the requirement exposes these rows as
            // JoinedRequiredItemOptions.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItemItemOptionType", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItem", "ItemCraftingRequiredItem")
                        .WithMany("JoinedRequiredItemOptions")
                        .HasForeignKey("ItemCraftingRequiredItemId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType", "ItemOptionType")
                        .WithMany()
                        .HasForeignKey("ItemOptionTypeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ItemCraftingRequiredItem");

                    b.Navigation("ItemOptionType");
                });

            // Result items cascade from their crafting settings; the item definition reference has
            // no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawItemDefinition")
                        .WithMany()
                        .HasForeignKey("ItemDefinitionId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.SimpleCraftingSettings", null)
                        .WithMany("RawResultItems")
                        .HasForeignKey("SimpleCraftingSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawItemDefinition");
                });

            // Item definitions cascade from the game configuration. The other five references have
            // no delete rule, so a magic effect, slot type, price definition, skill or stat
            // profile still used by an item definition cannot be deleted until the reference is
            // cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MagicEffectDefinition", "RawConsumeEffect")
                        .WithMany()
                        .HasForeignKey("ConsumeEffectId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawItems")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemSlotType", "RawItemSlot")
                        .WithMany()
                        .HasForeignKey("ItemSlotId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemPriceDefinition", "RawPriceDefinition")
                        .WithMany()
                        .HasForeignKey("PriceDefinitionId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Skill", "RawSkill")
                        .WithMany()
                        .HasForeignKey("SkillId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemStatProfile", "RawStatProfile")
                        .WithMany()
                        .HasForeignKey("StatProfileId");

                    b.Navigation("RawConsumeEffect");

                    b.Navigation("RawItemSlot");

                    b.Navigation("RawPriceDefinition");

                    b.Navigation("RawSkill");

                    b.Navigation("RawStatProfile");
                });

            // Both ends are required and cascade, and the item definition exposes the links as
            // JoinedQualifiedCharacters.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinitionCharacterClass", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", "CharacterClass")
                        .WithMany()
                        .HasForeignKey("CharacterClassId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "ItemDefinition")
                        .WithMany("JoinedQualifiedCharacters")
                        .HasForeignKey("ItemDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("CharacterClass");

                    b.Navigation("ItemDefinition");
                });

            // Both ends are required and cascade, and the item definition exposes the links as
            // JoinedPossibleItemOptions.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinitionItemOptionDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "ItemDefinition")
                        .WithMany("JoinedPossibleItemOptions")
                        .HasForeignKey("ItemDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionDefinition", "ItemOptionDefinition")
                        .WithMany()
                        .HasForeignKey("ItemOptionDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ItemDefinition");

                    b.Navigation("ItemOptionDefinition");
                });

            // Both ends are required and cascade, and the item definition exposes the links as
            // JoinedPossibleItemSetGroups.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinitionItemSetGroup", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "ItemDefinition")
                        .WithMany("JoinedPossibleItemSetGroups")
                        .HasForeignKey("ItemDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup", "ItemSetGroup")
                        .WithMany()
                        .HasForeignKey("ItemSetGroupId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ItemDefinition");

                    b.Navigation("ItemSetGroup");
                });

            // Item drop groups cascade from their item definition; MonsterId has no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", null)
                        .WithMany("RawDropItems")
                        .HasForeignKey("ItemDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", "RawMonster")
                        .WithMany()
                        .HasForeignKey("MonsterId");

                    b.Navigation("RawMonster");
                });

            // Both ends are required and cascade, and the group exposes the links as
            // JoinedPossibleItems.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroupItemDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "ItemDefinition")
                        .WithMany()
                        .HasForeignKey("ItemDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup", "ItemDropItemGroup")
                        .WithMany("JoinedPossibleItems")
                        .HasForeignKey("ItemDropItemGroupId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("ItemDefinition");

                    b.Navigation("ItemDropItemGroup");
                });

            // Links cascade from the stored item and from the set entry, and the item exposes them
            // as JoinedItemSetGroups.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemItemOfItemSet", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Item", "Item")
                        .WithMany("JoinedItemSetGroups")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemOfItemSet", "ItemOfItemSet")
                        .WithMany()
                        .HasForeignKey("ItemOfItemSetId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Item");

                    b.Navigation("ItemOfItemSet");
                });

            // Bonus tables cascade from the game configuration.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemLevelBonusTable", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawItemLevelBonusTables")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Level prices cascade from their price definition's RawPricePerLevel collection.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemLevelPrice", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemPriceDefinition", null)
                        .WithMany("RawPricePerLevel")
                        .HasForeignKey("ItemPriceDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // The set entry cascades from its ItemSetGroup and keeps RawItemSetGroup back to it.
            // The bonus option and item definition references have no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOfItemSet", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption", "RawBonusOption")
                        .WithMany()
                        .HasForeignKey("BonusOptionId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawItemDefinition")
                        .WithMany()
                        .HasForeignKey("ItemDefinitionId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup", "RawItemSetGroup")
                        .WithMany("RawItems")
                        .HasForeignKey("ItemSetGroupId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawBonusOption");

                    b.Navigation("RawItemDefinition");

                    b.Navigation("RawItemSetGroup");
                });

            // ItemOption has no owner relationship here. Its power-up link cascades from the
            // PowerUpDefinition to the option, and the option type reference has no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOption", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType", "RawOptionType")
                        .WithMany()
                        .HasForeignKey("OptionTypeId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition", "RawPowerUpDefinition")
                        .WithMany()
                        .HasForeignKey("PowerUpDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawOptionType");

                    b.Navigation("RawPowerUpDefinition");
                });

            // BonusId cascades from the PowerUpDefinition to the bonus, while the bonus itself
            // cascades from the game configuration.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionCombinationBonus", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition", "RawBonus")
                        .WithMany()
                        .HasForeignKey("BonusId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawItemOptionCombinationBonuses")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawBonus");
                });

            // Option definitions cascade from the game configuration.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawItemOptions")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Links cascade from their item. The IncreasableItemOption reference has no delete
            // rule, so an option still linked to an item cannot be deleted until the link is
            // cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionLink", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Item", null)
                        .WithMany("RawItemOptions")
                        .HasForeignKey("ItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption", "RawItemOption")
                        .WithMany()
                        .HasForeignKey("ItemOptionId");

                    b.Navigation("RawItemOption");
                });

            // Level options cascade from their IncreasableItemOption, and the power-up link
            // cascades from the PowerUpDefinition to this row.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionOfLevel", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption", null)
                        .WithMany("RawLevelDependentOptions")
                        .HasForeignKey("IncreasableItemOptionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition", "RawPowerUpDefinition")
                        .WithMany()
                        .HasForeignKey("PowerUpDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawPowerUpDefinition");
                });

            // Option types cascade from the game configuration.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawItemOptionTypes")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Price definitions cascade from the game configuration.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemPriceDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawItemPriceDefinitions")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Formulas cascade from their stat profile; the attribute reference has no delete
            // rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemRequirementFormula", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawAttribute")
                        .WithMany()
                        .HasForeignKey("AttributeId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemStatProfile", null)
                        .WithMany("RawRequirementFormulas")
                        .HasForeignKey("ItemStatProfileId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawAttribute");
                });

            // Set groups cascade from the game configuration; the options reference has no delete
            // rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawItemSetGroups")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionDefinition", "RawOptions")
                        .WithMany()
                        .HasForeignKey("OptionsId");

                    b.Navigation("RawOptions");
                });

            // Slot types cascade from the game configuration.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemSlotType", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawItemSlotTypes")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Stat profiles cascade from the game configuration.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemStatProfile", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawItemStatProfiles")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Stat terms cascade from their profile; the attribute and bonus table references have
            // no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemStatTerms", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawAttribute")
                        .WithMany()
                        .HasForeignKey("AttributeId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemStatProfile", null)
                        .WithMany("RawStatTerms")
                        .HasForeignKey("ItemStatProfileId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemLevelBonusTable", "RawTable")
                        .WithMany()
                        .HasForeignKey("TableId");

                    b.Navigation("RawAttribute");

                    b.Navigation("RawTable");
                });

            // Jewel balances require an account and are deleted with it, and no navigation exists
            // on either end.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.JewelBankBalance", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Account", null)
                        .WithMany()
                        .HasForeignKey("AccountId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Jewel mixes cascade from the game configuration. Neither jewel item reference has a
            // delete rule, so neither item definition can be deleted while a mix still names it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.JewelMix", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawJewelMixes")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawMixedJewel")
                        .WithMany()
                        .HasForeignKey("MixedJewelId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawSingleJewel")
                        .WithMany()
                        .HasForeignKey("SingleJewelId");

                    b.Navigation("RawMixedJewel");

                    b.Navigation("RawSingleJewel");
                });

            // HeaderId has no delete rule, so the database refuses to delete a header that a body
            // still references unless EF has cleared HeaderId. SenderAppearanceId cascades from
            // the appearance to the body.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.LetterBody", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.LetterHeader", "RawHeader")
                        .WithMany()
                        .HasForeignKey("HeaderId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AppearanceData", "RawSenderAppearance")
                        .WithMany()
                        .HasForeignKey("SenderAppearanceId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawHeader");

                    b.Navigation("RawSenderAppearance");
                });

            // Headers require a receiving character and are deleted with it. The header keeps a
            // Receiver navigation, and Character exposes the headers as RawLetters.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.LetterHeader", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Character", "Receiver")
                        .WithMany("RawLetters")
                        .HasForeignKey("ReceiverId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Receiver");
                });

            // Level bonuses cascade from their bonus table.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.LevelBonus", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemLevelBonusTable", null)
                        .WithMany("RawBonusPerLevel")
                        .HasForeignKey("ItemLevelBonusTableId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Four separate references to PowerUpDefinitionValue, none with a delete rule, so a
            // value row still used as a chance or duration cannot be deleted at the database level
            // until cleared. The effect itself cascades from the game configuration.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MagicEffectDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinitionValue", "RawChance")
                        .WithMany()
                        .HasForeignKey("ChanceId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinitionValue", "RawChancePvp")
                        .WithMany()
                        .HasForeignKey("ChancePvpId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinitionValue", "RawDuration")
                        .WithMany()
                        .HasForeignKey("DurationId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinitionValue", "RawDurationPvp")
                        .WithMany()
                        .HasForeignKey("DurationPvpId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawMagicEffects")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawChance");

                    b.Navigation("RawChancePvp");

                    b.Navigation("RawDuration");

                    b.Navigation("RawDurationPvp");
                });

            // All three references are optional without a delete rule, so a skill, root or
            // attribute still named here cannot be deleted until cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Skill", "RawReplacedSkill")
                        .WithMany()
                        .HasForeignKey("ReplacedSkillId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MasterSkillRoot", "RawRoot")
                        .WithMany()
                        .HasForeignKey("RootId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawTargetAttribute")
                        .WithMany()
                        .HasForeignKey("TargetAttributeId");

                    b.Navigation("RawReplacedSkill");

                    b.Navigation("RawRoot");

                    b.Navigation("RawTargetAttribute");
                });

            // Both ends are required and cascade, and the master skill exposes the links as
            // JoinedRequiredMasterSkills.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinitionSkill", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinition", "MasterSkillDefinition")
                        .WithMany("JoinedRequiredMasterSkills")
                        .HasForeignKey("MasterSkillDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Skill", "Skill")
                        .WithMany()
                        .HasForeignKey("SkillId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("MasterSkillDefinition");

                    b.Navigation("Skill");
                });

            // Roots cascade from the game configuration.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MasterSkillRoot", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawMasterSkillRoots")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Change events cascade from the mini game. SpawnAreaId cascades from the
            // MonsterSpawnArea to the event, because the key is on the event; the target monster
            // reference has no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition", null)
                        .WithMany("RawChangeEvents")
                        .HasForeignKey("MiniGameDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterSpawnArea", "RawSpawnArea")
                        .WithMany()
                        .HasForeignKey("SpawnAreaId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", "RawTargetDefinition")
                        .WithMany()
                        .HasForeignKey("TargetDefinitionId");

                    b.Navigation("RawSpawnArea");

                    b.Navigation("RawTargetDefinition");
                });

            // Mini games cascade from the game configuration; the entrance gate and both ticket
            // item references have no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ExitGate", "RawEntrance")
                        .WithMany()
                        .HasForeignKey("EntranceId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawFreeTicketItem")
                        .WithMany()
                        .HasForeignKey("FreeTicketItemId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawMiniGameDefinitions")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawTicketItem")
                        .WithMany()
                        .HasForeignKey("TicketItemId");

                    b.Navigation("RawEntrance");

                    b.Navigation("RawFreeTicketItem");

                    b.Navigation("RawTicketItem");
                });

            // Both references cascade toward the ranking entry, so deleting the character or the
            // mini game definition removes its entries.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameRankingEntry", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Character", "RawCharacter")
                        .WithMany()
                        .HasForeignKey("CharacterId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition", "RawMiniGame")
                        .WithMany()
                        .HasForeignKey("MiniGameId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawCharacter");

                    b.Navigation("RawMiniGame");
                });

            // Rewards cascade from the mini game; the item reward and required kill references
            // have no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup", "RawItemReward")
                        .WithMany()
                        .HasForeignKey("ItemRewardId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition", null)
                        .WithMany("RawRewards")
                        .HasForeignKey("MiniGameDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", "RawRequiredKill")
                        .WithMany()
                        .HasForeignKey("RequiredKillId");

                    b.Navigation("RawItemReward");

                    b.Navigation("RawRequiredKill");
                });

            // Spawn waves cascade from the mini game's RawSpawnWaves collection.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameSpawnWave", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition", null)
                        .WithMany("RawSpawnWaves")
                        .HasForeignKey("MiniGameDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Terrain changes cascade from their change event.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameTerrainChange", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent", null)
                        .WithMany("RawTerrainChanges")
                        .HasForeignKey("MiniGameChangeEventId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Monster attributes cascade from their monster; the attribute definition reference
            // has no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MonsterAttribute", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawAttributeDefinition")
                        .WithMany()
                        .HasForeignKey("AttributeDefinitionId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", null)
                        .WithMany("RawAttributes")
                        .HasForeignKey("MonsterDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawAttributeDefinition");
                });

            // Monsters cascade from the game configuration. MerchantStoreId cascades from the
            // ItemStorage to the monster, because the key is on MonsterDefinition; the attack
            // skill reference has no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Skill", "RawAttackSkill")
                        .WithMany()
                        .HasForeignKey("AttackSkillId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawMonsters")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemStorage", "RawMerchantStore")
                        .WithMany()
                        .HasForeignKey("MerchantStoreId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawAttackSkill");

                    b.Navigation("RawMerchantStore");
                });

            // Both ends are required and cascade, and the monster exposes the links as
            // JoinedDropItemGroups.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup", "DropItemGroup")
                        .WithMany()
                        .HasForeignKey("DropItemGroupId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", "MonsterDefinition")
                        .WithMany("JoinedDropItemGroups")
                        .HasForeignKey("MonsterDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("DropItemGroup");

                    b.Navigation("MonsterDefinition");
                });

            // Spawn areas cascade from their map and keep RawGameMap back to it; the monster
            // reference has no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MonsterSpawnArea", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", "RawGameMap")
                        .WithMany("RawMonsterSpawns")
                        .HasForeignKey("GameMapId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", "RawMonsterDefinition")
                        .WithMany()
                        .HasForeignKey("MonsterDefinitionId");

                    b.Navigation("RawGameMap");

                    b.Navigation("RawMonsterDefinition");
                });

            // Plug-in configurations cascade from the game configuration.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.PlugInConfiguration", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawPlugInConfigurations")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Four owners can cascade into a power-up definition. The two magic effect
            // relationships use separate columns, and the second constraint name is shortened to
            // 63 characters. The boost and target attribute references have no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinitionValue", "RawBoost")
                        .WithMany()
                        .HasForeignKey("BoostId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", null)
                        .WithMany("RawCharacterPowerUpDefinitions")
                        .HasForeignKey("GameMapDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MagicEffectDefinition", null)
                        .WithMany("RawPowerUpDefinitions")
                        .HasForeignKey("MagicEffectDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MagicEffectDefinition", null)
                        .WithMany("RawPowerUpDefinitionsPvp")
                        .HasForeignKey("MagicEffectDefinitionId1")
                        .OnDelete(DeleteBehavior.Cascade)
                        .HasConstraintName("FK_PowerUpDefinition_MagicEffectDefinition_MagicEffectDefinit~1");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinition", null)
                        .WithMany("RawPassivePowerUps")
                        .HasForeignKey("MasterSkillDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawTargetAttribute")
                        .WithMany()
                        .HasForeignKey("TargetAttributeId");

                    b.Navigation("RawBoost");

                    b.Navigation("RawTargetAttribute");
                });

            // Quests cascade from the MonsterDefinition named in MonsterDefinitionId. The quest
            // giver, also a MonsterDefinition, and the qualified class have no delete rule, so the
            // two monster links behave differently on delete.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", null)
                        .WithMany("RawQuests")
                        .HasForeignKey("MonsterDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", "RawQualifiedCharacter")
                        .WithMany()
                        .HasForeignKey("QualifiedCharacterId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", "RawQuestGiver")
                        .WithMany()
                        .HasForeignKey("QuestGiverId");

                    b.Navigation("RawQualifiedCharacter");

                    b.Navigation("RawQuestGiver");
                });

            // Item requirements cascade from their quest; the drop group and item references have
            // no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.QuestItemRequirement", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup", "RawDropItemGroup")
                        .WithMany()
                        .HasForeignKey("DropItemGroupId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", "RawItem")
                        .WithMany()
                        .HasForeignKey("ItemId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition", null)
                        .WithMany("RawRequiredItems")
                        .HasForeignKey("QuestDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawDropItemGroup");

                    b.Navigation("RawItem");
                });

            // Kill requirements cascade from their quest; the monster reference has no delete
            // rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirement", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", "RawMonster")
                        .WithMany()
                        .HasForeignKey("MonsterId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition", null)
                        .WithMany("RawRequiredMonsterKills")
                        .HasForeignKey("QuestDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawMonster");
                });

            // Requirement states cascade from the character quest state. RequirementId has no
            // delete rule, so a kill requirement still tracked by a state cannot be deleted at the
            // database level until cleared.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirementState", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState", null)
                        .WithMany("RawRequirementStates")
                        .HasForeignKey("CharacterQuestStateId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.QuestMonsterKillRequirement", "RawRequirement")
                        .WithMany()
                        .HasForeignKey("RequirementId");

                    b.Navigation("RawRequirement");
                });

            // Rewards cascade from their quest. ItemRewardId cascades from the Item row to the
            // reward, while the attribute and skill references have no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.QuestReward", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawAttributeReward")
                        .WithMany()
                        .HasForeignKey("AttributeRewardId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Item", "RawItemReward")
                        .WithMany()
                        .HasForeignKey("ItemRewardId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition", null)
                        .WithMany("RawRewards")
                        .HasForeignKey("QuestDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Skill", "RawSkillReward")
                        .WithMany()
                        .HasForeignKey("SkillRewardId");

                    b.Navigation("RawAttributeReward");

                    b.Navigation("RawItemReward");

                    b.Navigation("RawSkillReward");
                });

            // Skills cascade from the game configuration. AreaSkillSettingsId and
            // MasterDefinitionId cascade from the referenced rows to the skill, because the keys
            // are on Skill; the elemental target and magic effect references have no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Skill", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AreaSkillSettings", "RawAreaSkillSettings")
                        .WithMany()
                        .HasForeignKey("AreaSkillSettingsId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawElementalModifierTarget")
                        .WithMany()
                        .HasForeignKey("ElementalModifierTargetId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawSkills")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MagicEffectDefinition", "RawMagicEffectDef")
                        .WithMany()
                        .HasForeignKey("MagicEffectDefId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinition", "RawMasterDefinition")
                        .WithMany()
                        .HasForeignKey("MasterDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawAreaSkillSettings");

                    b.Navigation("RawElementalModifierTarget");

                    b.Navigation("RawMagicEffectDef");

                    b.Navigation("RawMasterDefinition");
                });

            // Both ends are required and cascade, and the skill exposes the links as
            // JoinedQualifiedCharacters.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.SkillCharacterClass", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", "CharacterClass")
                        .WithMany()
                        .HasForeignKey("CharacterClassId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Skill", "Skill")
                        .WithMany("JoinedQualifiedCharacters")
                        .HasForeignKey("SkillId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("CharacterClass");

                    b.Navigation("Skill");
                });

            // Steps cascade from their combo definition; the skill reference has no delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.SkillComboStep", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.SkillComboDefinition", null)
                        .WithMany("RawSteps")
                        .HasForeignKey("SkillComboDefinitionId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Skill", "RawSkill")
                        .WithMany()
                        .HasForeignKey("SkillId");

                    b.Navigation("RawSkill");
                });

            // Learned skill entries cascade from their character; the skill reference has no
            // delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.SkillEntry", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Character", null)
                        .WithMany("RawLearnedSkills")
                        .HasForeignKey("CharacterId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Skill", "RawSkill")
                        .WithMany()
                        .HasForeignKey("SkillId");

                    b.Navigation("RawSkill");
                });

            // Account and Character both name their collection RawAttributes. Each relationship
            // uses its own column and cascades from its owner, and the definition reference has no
            // delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.StatAttribute", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Account", null)
                        .WithMany("RawAttributes")
                        .HasForeignKey("AccountId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.Character", null)
                        .WithMany("RawAttributes")
                        .HasForeignKey("CharacterId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawDefinition")
                        .WithMany()
                        .HasForeignKey("DefinitionId");

                    b.Navigation("RawDefinition");
                });

            // Stat attribute definitions cascade from their class; the attribute reference has no
            // delete rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.StatAttributeDefinition", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition", "RawAttribute")
                        .WithMany()
                        .HasForeignKey("AttributeId");

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", null)
                        .WithMany("RawStatAttributes")
                        .HasForeignKey("CharacterClassId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("RawAttribute");
                });

            // Warp entries cascade from the game configuration; the gate reference has no delete
            // rule.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.WarpInfo", b =>
                {
                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", null)
                        .WithMany("RawWarpList")
                        .HasForeignKey("GameConfigurationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("RENVOLOR.Persistence.EntityFramework.Model.ExitGate", "RawGate")
                        .WithMany()
                        .HasForeignKey("GateId");

                    b.Navigation("RawGate");
                });

            // Third pass: principal-side collection navigations. Each name was introduced by a
            // WithMany in the second pass, so these blocks must come after it. Relationships
            // declared with an unnamed WithMany, such as external links, coin grants, jewel
            // balances, storage items and asset operations, have no collection on Account and so
            // do not appear here.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Account", b =>
                {
                    b.Navigation("JoinedUnlockedCharacterClasses");

                    b.Navigation("RawAttributeGrants");

                    b.Navigation("RawAttributes");

                    b.Navigation("RawCharacters");
                });

            // AppearanceData's equipped items come from ItemAppearance rows through
            // AppearanceDataId.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.AppearanceData", b =>
                {
                    b.Navigation("RawEquippedItems");
                });

            // The cash shop configuration's packages, filled from
            // CashShopPackage.CashShopConfigurationId.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CashShopConfiguration", b =>
                {
                    b.Navigation("RawPackages");
                });

            // A package's products, filled from CashShopProduct.CashShopPackageId.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CashShopPackage", b =>
                {
                    b.Navigation("RawProducts");
                });

            // The siege configuration's collections. The upgrade and zone lists each map to a
            // different foreign key column on the same child table, so a child row shows up in a
            // list only when that list's column holds this configuration's key.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration", b =>
                {
                    b.Navigation("RawAttackMachineZones");

                    b.Navigation("RawDefenseMachineZones");

                    b.Navigation("RawGateDefenseUpgrades");

                    b.Navigation("RawGateLifeUpgrades");

                    b.Navigation("RawNpcDefinitions");

                    b.Navigation("RawStateSchedule");

                    b.Navigation("RawStatueDefenseUpgrades");

                    b.Navigation("RawStatueLifeUpgrades");

                    b.Navigation("RawStatueRegenUpgrades");
                });

            // Siege data's guilds and NPC states, both deleted with it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeData", b =>
                {
                    b.Navigation("RawGuilds");

                    b.Navigation("RawNpcStates");
                });

            // Character's collections cover drop-group links, attributes, learned skills, letters
            // and quest states. Gens rows, pending rewards, ranking entries and abuse rows point
            // at characters without a named collection, so they are absent here.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Character", b =>
                {
                    b.Navigation("JoinedDropItemGroups");

                    b.Navigation("RawAttributes");

                    b.Navigation("RawLearnedSkills");

                    b.Navigation("RawLetters");

                    b.Navigation("RawQuestStates");
                });

            // CharacterClass's collections: attribute combinations, base attribute values and stat
            // attributes. Skills, items and accounts reach classes only through join tables whose
            // class side has no collection.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CharacterClass", b =>
                {
                    b.Navigation("RawAttributeCombinations");

                    b.Navigation("RawBaseAttributeValues");

                    b.Navigation("RawStatAttributes");
                });

            // The per-requirement kill counts of a quest state.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.CharacterQuestState", b =>
                {
                    b.Navigation("RawRequirementStates");
                });

            // A drop group's item links, through DropItemGroupItemDefinition.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup", b =>
                {
                    b.Navigation("JoinedPossibleItems");
                });

            // The duel configuration's areas.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration", b =>
                {
                    b.Navigation("RawDuelAreas");
                });

            // GameConfiguration's collections, one per config entity it owns. Each is filled from
            // that entity's GameConfigurationId, and each cascades on delete.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration", b =>
                {
                    b.Navigation("RawAttributes");

                    b.Navigation("RawCharacterClasses");

                    b.Navigation("RawDropItemGroups");

                    b.Navigation("RawGlobalAttributeCombinations");

                    b.Navigation("RawGlobalBaseAttributeValues");

                    b.Navigation("RawItemLevelBonusTables");

                    b.Navigation("RawItemOptionCombinationBonuses");

                    b.Navigation("RawItemOptionTypes");

                    b.Navigation("RawItemOptions");

                    b.Navigation("RawItemPriceDefinitions");

                    b.Navigation("RawItemSetGroups");

                    b.Navigation("RawItemSlotTypes");

                    b.Navigation("RawItemStatProfiles");

                    b.Navigation("RawItems");

                    b.Navigation("RawJewelMixes");

                    b.Navigation("RawMagicEffects");

                    b.Navigation("RawMaps");

                    b.Navigation("RawMasterSkillRoots");

                    b.Navigation("RawMiniGameDefinitions");

                    b.Navigation("RawMonsters");

                    b.Navigation("RawPlugInConfigurations");

                    b.Navigation("RawSkills");

                    b.Navigation("RawWarpList");
                });

            // Map collections: drop-group links, power-ups, enter and exit gates, requirements,
            // spawn areas and terrain variants.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition", b =>
                {
                    b.Navigation("JoinedDropItemGroups");

                    b.Navigation("RawCharacterPowerUpDefinitions");

                    b.Navigation("RawEnterGates");

                    b.Navigation("RawExitGates");

                    b.Navigation("RawMapRequirements");

                    b.Navigation("RawMonsterSpawns");

                    b.Navigation("RawTerrainVariants");
                });

            // A server configuration's map links.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameServerConfiguration", b =>
                {
                    b.Navigation("JoinedMaps");
                });

            // A server definition's endpoints and join requirements.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.GameServerDefinition", b =>
                {
                    b.Navigation("RawEndpoints");

                    b.Navigation("RawJoinRequirements");
                });

            // A guild's members, from GuildMember.GuildId.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Guild", b =>
                {
                    b.Navigation("RawMembers");
                });

            // An increasable option's level-dependent variants.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.IncreasableItemOption", b =>
                {
                    b.Navigation("RawLevelDependentOptions");
                });

            // An item's set memberships and option links, both deleted with the item.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Item", b =>
                {
                    b.Navigation("JoinedItemSetGroups");

                    b.Navigation("RawItemOptions");
                });

            // An appearance entry's visible option links.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemAppearance", b =>
                {
                    b.Navigation("JoinedVisibleOptions");
                });

            // A crafting requirement's allowed item definitions and required option types, each
            // through its own join table.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItem", b =>
                {
                    b.Navigation("JoinedPossibleItems");

                    b.Navigation("JoinedRequiredItemOptions");
                });

            // ItemDefinition's collections: joins to option definitions, set groups and classes,
            // plus base power-ups, item drop groups and requirements.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition", b =>
                {
                    b.Navigation("JoinedPossibleItemOptions");

                    b.Navigation("JoinedPossibleItemSetGroups");

                    b.Navigation("JoinedQualifiedCharacters");

                    b.Navigation("RawBasePowerUpAttributes");

                    b.Navigation("RawDropItems");

                    b.Navigation("RawRequirements");
                });

            // An item drop group's item links.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup", b =>
                {
                    b.Navigation("JoinedPossibleItems");
                });

            // A bonus table's per-level entries.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemLevelBonusTable", b =>
                {
                    b.Navigation("RawBonusPerLevel");
                });

            // A combination bonus's requirements.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionCombinationBonus", b =>
                {
                    b.Navigation("RawRequirements");
                });

            // An option definition's increasable options.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemOptionDefinition", b =>
                {
                    b.Navigation("RawPossibleOptions");
                });

            // A price definition's per-level prices.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemPriceDefinition", b =>
                {
                    b.Navigation("RawPricePerLevel");
                });

            // A set group's entries.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup", b =>
                {
                    b.Navigation("RawItems");
                });

            // A stat profile's requirement formulas and stat terms.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemStatProfile", b =>
                {
                    b.Navigation("RawRequirementFormulas");

                    b.Navigation("RawStatTerms");
                });

            // A storage's items; ItemStorage has no collection for the accounts, characters or
            // monsters that reference it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.ItemStorage", b =>
                {
                    b.Navigation("RawItems");
                });

            // A magic effect's two power-up collections, one per foreign key column on
            // PowerUpDefinition.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MagicEffectDefinition", b =>
                {
                    b.Navigation("RawPowerUpDefinitions");

                    b.Navigation("RawPowerUpDefinitionsPvp");
                });

            // A master skill's required-skill links and passive power-ups.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinition", b =>
                {
                    b.Navigation("JoinedRequiredMasterSkills");

                    b.Navigation("RawPassivePowerUps");
                });

            // A change event's terrain changes.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent", b =>
                {
                    b.Navigation("RawTerrainChanges");
                });

            // A mini game's change events, rewards and spawn waves.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition", b =>
                {
                    b.Navigation("RawChangeEvents");

                    b.Navigation("RawRewards");

                    b.Navigation("RawSpawnWaves");
                });

            // MonsterDefinition's collections: drop-group links, attributes, buffs, craftings and
            // quests.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition", b =>
                {
                    b.Navigation("JoinedDropItemGroups");

                    b.Navigation("RawAttributes");

                    b.Navigation("RawBuffs");

                    b.Navigation("RawItemCraftings");

                    b.Navigation("RawQuests");
                });

            // A power-up value's related attribute relationships.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinitionValue", b =>
                {
                    b.Navigation("RawRelatedValues");
                });

            // A quest's required items, kill requirements and rewards.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition", b =>
                {
                    b.Navigation("RawRequiredItems");

                    b.Navigation("RawRequiredMonsterKills");

                    b.Navigation("RawRewards");
                });

            // Crafting settings' required and result items.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.SimpleCraftingSettings", b =>
                {
                    b.Navigation("RawRequiredItems");

                    b.Navigation("RawResultItems");
                });

            // Skill's collections: qualified-class links, attribute relationships, and the two
            // requirement collections kept apart by SkillId and SkillId1.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.Skill", b =>
                {
                    b.Navigation("JoinedQualifiedCharacters");

                    b.Navigation("RawAttributeRelationships");

                    b.Navigation("RawConsumeRequirements");

                    b.Navigation("RawRequirements");
                });

            // A combo definition's steps; Order is stored per step, and nothing here sorts or
            // constrains it.
            modelBuilder.Entity("RENVOLOR.Persistence.EntityFramework.Model.SkillComboDefinition", b =>
                {
                    b.Navigation("RawSteps");
                });
#pragma warning restore 612, 618
        }
    }
}

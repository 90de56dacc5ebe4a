/*
 * Builds the runtime Entity Framework Core metadata for the GameConfiguration entity in stages
 * that share no state beyond the RuntimeEntityType passed between them. Create registers the type
 * in the RuntimeModel with its 34 scalar properties, a Guid primary key and three unique indexes.
 * CreateForeignKey1, CreateForeignKey2 and CreateForeignKey3 each link one nullable
 * configuration-id column to the Id key of a principal type and attach a navigation on this type.
 * CreateAnnotations maps the type to the GameConfiguration table in the config schema. The
 * foreign-key methods find properties by name, so Create must already have run on the declaring
 * type.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Persistence.EntityFramework.Model;

#pragma warning disable 219, 612, 618
#nullable enable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Has no fields: each static method acts only on the model or entity type passed in. Create's
    /// return value is the entity type that the other three methods expect as their declaring or
    /// annotated type.
    /// </summary>
    [EntityFrameworkInternal]
    public class GameConfigurationEntityType
    {
        /// <summary>
        /// Adds the type with baseEntityType as its base, which is null unless the caller supplies
        /// one. It then adds every scalar property, the primary key and the unique indexes, and
        /// returns the type without foreign keys, navigations or table mapping.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // The counts agree with what this class adds. There are 34 AddProperty calls below,
            // one key, three AddIndex calls, and three foreign keys from the CreateForeignKey
            // methods.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration",
                typeof(GameConfiguration),
                baseEntityType,
                propertyCount: 34,
                navigationCount: 26,
                foreignKeyCount: 3,
                unnamedIndexCount: 3,
                keyCount: 1);

            // OnAdd together with the factory's Create means that a newly added entity whose Id is
            // still at the sentinel value is treated as unset and gets its key from that
            // generator. Throw makes any change to Id after the row is saved raise an exception,
            // so the key is fixed once persisted.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(GameConfiguration).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(GameConfiguration).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With the Npgsql strategy None, the column gets no identity or serial default, so new
            // key values come only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Data columns are looked up on RENVOLOR.DataModel.Configuration.GameConfiguration
            // with DeclaredOnly. Each property must therefore be declared on that exact type; if
            // it moves elsewhere, GetProperty returns null, and the ! only silences the warning.
            // The backing-field lookup finds a field only while the member stays an auto-property.
            // Unlike the lookups on the persistence type, its result is passed on without !, so a
            // null field is accepted.
            var ancientDropLevelBonus = runtimeEntityType.AddProperty(
                "AncientDropLevelBonus",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "AncientDropLevelBonus",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<AncientDropLevelBonus>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            // Every data column below repeats this annotation, so none of them gets an identity or
            // serial default in PostgreSQL. The CLR byte type limits this value to 0 through 255.
            ancientDropLevelBonus.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // This bool has no value generation, so its false sentinel does not change what is
            // saved. An explicit false is written exactly like true.
            var areaSkillHitsPlayer = runtimeEntityType.AddProperty(
                "AreaSkillHitsPlayer",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "AreaSkillHitsPlayer",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<AreaSkillHitsPlayer>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            areaSkillHitsPlayer.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // First of three nullable foreign-key columns, and null means no linked cash shop
            // configuration. CreateForeignKey1 finds this property by the string
            // CashShopConfigurationId, so a rename must change both places.
            var cashShopConfigurationId = runtimeEntityType.AddProperty(
                "CashShopConfigurationId",
                typeof(Guid?),
                propertyInfo: typeof(GameConfiguration).GetProperty("CashShopConfigurationId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(GameConfiguration).GetField("<CashShopConfigurationId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: true);
            cashShopConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // CreateForeignKey2 resolves this nullable link by name. The unique index index0 built
            // below allows at most one row per non-null value.
            var castleSiegeConfigurationId = runtimeEntityType.AddProperty(
                "CastleSiegeConfigurationId",
                typeof(Guid?),
                propertyInfo: typeof(GameConfiguration).GetProperty("CastleSiegeConfigurationId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(GameConfiguration).GetField("<CastleSiegeConfigurationId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: true);
            castleSiegeConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // This nullable string has a null sentinel and no maxLength argument. No length limit
            // is recorded for it here.
            var characterNameRegex = runtimeEntityType.AddProperty(
                "CharacterNameRegex",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "CharacterNameRegex",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<CharacterNameRegex>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                sentinel: null);
            characterNameRegex.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Plain bool without value generation or database default, so its value is written on
            // every insert and update.
            var clampMoneyOnPickup = runtimeEntityType.AddProperty(
                "ClampMoneyOnPickup",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "ClampMoneyOnPickup",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<ClampMoneyOnPickup>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            clampMoneyOnPickup.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Without value generation, a 0.0 set on this double is stored as 0.0 and is not
            // replaced by any default.
            var damagePerOneItemDurability = runtimeEntityType.AddProperty(
                "DamagePerOneItemDurability",
                typeof(double),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "DamagePerOneItemDurability",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<DamagePerOneItemDurability>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0.0);
            damagePerOneItemDurability.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Same shape as DamagePerOneItemDurability: a non-nullable double written as given.
            var damagePerOnePetDurability = runtimeEntityType.AddProperty(
                "DamagePerOnePetDurability",
                typeof(double),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "DamagePerOnePetDurability",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<DamagePerOnePetDurability>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0.0);
            damagePerOnePetDurability.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Third nullable foreign-key column. CreateForeignKey3 resolves it by its name string,
            // and index1 keeps non-null values unique.
            var duelConfigurationId = runtimeEntityType.AddProperty(
                "DuelConfigurationId",
                typeof(Guid?),
                propertyInfo: typeof(GameConfiguration).GetProperty("DuelConfigurationId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(GameConfiguration).GetField("<DuelConfigurationId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                nullable: true);
            duelConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Byte column without default. Values above 255 cannot be represented by the CLR type,
            // so they never reach the database.
            var excellentDropLevelBonus = runtimeEntityType.AddProperty(
                "ExcellentDropLevelBonus",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "ExcellentDropLevelBonus",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<ExcellentDropLevelBonus>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            excellentDropLevelBonus.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // OnAdd plus the Relational:DefaultValue of 25 means the database fills this column
            // when an insert omits it. EF omits it while the value equals the sentinel 0, so an
            // entity added with 0, set explicitly or left alone, is stored as 25. Later updates
            // write 0 normally.
            var excellentItemDropLevelDelta = runtimeEntityType.AddProperty(
                "ExcellentItemDropLevelDelta",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "ExcellentItemDropLevelDelta",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<ExcellentItemDropLevelDelta>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                sentinel: (byte)0);
            excellentItemDropLevelDelta.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The default is part of the table definition. Because the property is OnAdd, EF reads
            // the database-supplied value back after the insert.
            excellentItemDropLevelDelta.AddAnnotation("Relational:DefaultValue", (byte)25);

            // Same default pattern as ExcellentItemDropLevelDelta, but with null as the sentinel.
            // A new entity whose formula is null receives the default expression below. Because
            // nullable is true, an update can still set it to null.
            var experienceFormula = runtimeEntityType.AddProperty(
                "ExperienceFormula",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "ExperienceFormula",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<ExperienceFormula>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.OnAdd,
                sentinel: null);
            experienceFormula.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The expression is stored as plain text, and this class does not evaluate it. As
            // written, level 0 gives 0 and level 2 gives 10 * 10 * 1 * 1 = 100. From level 256 the
            // second term is added: it is 0 at 256 and adds 1000 * 10 * 1 * 1 = 10000 at 257.
            experienceFormula.AddAnnotation("Relational:DefaultValue", "if(level == 0, 0, if(level < 256, 10 * (level + 8) * (level - 1) * (level - 1), (10 * (level + 8) * (level - 1) * (level - 1)) + (1000 * (level - 247) * (level - 256) * (level - 256))))");

            // The float sentinel 0f only marks the CLR default. With no value generation, a rate
            // of 0 is saved as 0.
            var experienceRate = runtimeEntityType.AddProperty(
                "ExperienceRate",
                typeof(float),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "ExperienceRate",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<ExperienceRate>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0f);
            experienceRate.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Another non-nullable double without a default, written exactly as the entity holds
            // it.
            var hitsPerOneItemDurability = runtimeEntityType.AddProperty(
                "HitsPerOneItemDurability",
                typeof(double),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "HitsPerOneItemDurability",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<HitsPerOneItemDurability>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0.0);
            hitsPerOneItemDurability.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Byte column limited to 0 through 255 by its CLR type, with no default.
            var infoRange = runtimeEntityType.AddProperty(
                "InfoRange",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "InfoRange",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<InfoRange>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            infoRange.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // TimeSpan column with OnAdd and a database default. While the value equals the
            // sentinel TimeSpan.Zero, the insert omits it. A new entity therefore cannot be stored
            // with a zero duration, because it receives the default instead.
            var itemDropDuration = runtimeEntityType.AddProperty(
                "ItemDropDuration",
                typeof(TimeSpan),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "ItemDropDuration",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<ItemDropDuration>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                sentinel: new TimeSpan(0, 0, 0, 0, 0));
            itemDropDuration.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The TimeSpan constructor arguments are days, hours, minutes, seconds and
            // milliseconds. So the default here is one minute.
            itemDropDuration.AddAnnotation("Relational:DefaultValue", new TimeSpan(0, 0, 1, 0, 0));

            // Int column without default. The sentinel 0 has no effect on saves because nothing
            // generates this value.
            var letterSendPrice = runtimeEntityType.AddProperty(
                "LetterSendPrice",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "LetterSendPrice",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<LetterSendPrice>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            letterSendPrice.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Handled like ExperienceFormula: a null value on insert leaves the column to the
            // database default below.
            var masterExperienceFormula = runtimeEntityType.AddProperty(
                "MasterExperienceFormula",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MasterExperienceFormula",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MasterExperienceFormula>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.OnAdd,
                sentinel: null);
            masterExperienceFormula.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // Stored as text and not evaluated here. As written, level 0 gives 0, and level 1
            // gives 505 + 35278500 + 228045 = 35507050.
            masterExperienceFormula.AddAnnotation("Relational:DefaultValue", "(505 * level * level * level) + (35278500 * level) + (228045 * level * level)");

            // Float rate saved as given, since no generation or default is configured for it.
            var masterExperienceRate = runtimeEntityType.AddProperty(
                "MasterExperienceRate",
                typeof(float),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MasterExperienceRate",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MasterExperienceRate>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0f);
            masterExperienceRate.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Byte column, so the stored limit can be at most 255.
            var maximumCharactersPerAccount = runtimeEntityType.AddProperty(
                "MaximumCharactersPerAccount",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MaximumCharactersPerAccount",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MaximumCharactersPerAccount>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            maximumCharactersPerAccount.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Int column, so the largest representable value is int.MaxValue, 2147483647.
            var maximumInventoryMoney = runtimeEntityType.AddProperty(
                "MaximumInventoryMoney",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MaximumInventoryMoney",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MaximumInventoryMoney>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            maximumInventoryMoney.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Byte column without default, limited to 0 through 255.
            var maximumItemOptionLevelDrop = runtimeEntityType.AddProperty(
                "MaximumItemOptionLevelDrop",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MaximumItemOptionLevelDrop",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MaximumItemOptionLevelDrop>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            maximumItemOptionLevelDrop.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Int column written as given; 0 is a storable value here.
            var maximumLetters = runtimeEntityType.AddProperty(
                "MaximumLetters",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MaximumLetters",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MaximumLetters>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            maximumLetters.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Short column, limited by its CLR type to -32768 through 32767.
            var maximumLevel = runtimeEntityType.AddProperty(
                "MaximumLevel",
                typeof(short),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MaximumLevel",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MaximumLevel>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (short)0);
            maximumLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Short column with the same range and behaviour as MaximumLevel.
            var maximumMasterLevel = runtimeEntityType.AddProperty(
                "MaximumMasterLevel",
                typeof(short),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MaximumMasterLevel",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MaximumMasterLevel>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (short)0);
            maximumMasterLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Byte column, so the stored size can be at most 255.
            var maximumPartySize = runtimeEntityType.AddProperty(
                "MaximumPartySize",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MaximumPartySize",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MaximumPartySize>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            maximumPartySize.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Int column with no default. The sentinel 0 does not stop 0 from being saved.
            var maximumPasswordLength = runtimeEntityType.AddProperty(
                "MaximumPasswordLength",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MaximumPasswordLength",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MaximumPasswordLength>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            maximumPasswordLength.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Int column limited to int.MaxValue, with no default.
            var maximumVaultMoney = runtimeEntityType.AddProperty(
                "MaximumVaultMoney",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MaximumVaultMoney",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MaximumVaultMoney>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            maximumVaultMoney.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Byte column without default, limited to 0 through 255.
            var minimumMonsterLevelForMasterExperience = runtimeEntityType.AddProperty(
                "MinimumMonsterLevelForMasterExperience",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MinimumMonsterLevelForMasterExperience",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MinimumMonsterLevelForMasterExperience>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (byte)0);
            minimumMonsterLevelForMasterExperience.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Same default pattern as ItemDropDuration: a zero TimeSpan on insert is replaced by
            // the database default below.
            var moneyDropDuration = runtimeEntityType.AddProperty(
                "MoneyDropDuration",
                typeof(TimeSpan),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "MoneyDropDuration",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<MoneyDropDuration>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                sentinel: new TimeSpan(0, 0, 0, 0, 0));
            moneyDropDuration.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The arguments read as 0 days, 0 hours, 0 minutes, 15 seconds and 0 milliseconds,
            // which gives a fifteen-second default.
            moneyDropDuration.AddAnnotation("Relational:DefaultValue", new TimeSpan(0, 0, 0, 15, 0));

            // Plain bool with no default, so false is saved as false on insert.
            var preventExperienceOverflow = runtimeEntityType.AddProperty(
                "PreventExperienceOverflow",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "PreventExperienceOverflow",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<PreventExperienceOverflow>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            preventExperienceOverflow.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Int column with no unit recorded here. It is written as given, with no default.
            var recoveryInterval = runtimeEntityType.AddProperty(
                "RecoveryInterval",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "RecoveryInterval",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<RecoveryInterval>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            recoveryInterval.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Last scalar property, bringing the total to the 34 declared in AddEntityType.
            var shouldDropMoney = runtimeEntityType.AddProperty(
                "ShouldDropMoney",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetProperty(
                    "ShouldDropMoney",
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameConfiguration).GetField(
                    "<ShouldDropMoney>k__BackingField",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            shouldDropMoney.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The single-column key on Id is the only key, matching keyCount 1. SetPrimaryKey must
            // follow AddKey, because it takes the key that AddKey returns.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Unique index on the nullable CashShopConfigurationId. PostgreSQL treats NULLs as
            // distinct in unique indexes by default, so many rows may have no link, but two rows
            // cannot share a non-null id. This backs the unique: true in CreateForeignKey1.
            var index = runtimeEntityType.AddIndex(
                new[] { cashShopConfigurationId },
                unique: true);

            // Same uniqueness rule for CastleSiegeConfigurationId, backing CreateForeignKey2.
            var index0 = runtimeEntityType.AddIndex(
                new[] { castleSiegeConfigurationId },
                unique: true);

            // Same uniqueness rule for DuelConfigurationId, backing CreateForeignKey3.
            var index1 = runtimeEntityType.AddIndex(
                new[] { duelConfigurationId },
                unique: true);

            // The type is returned before foreign keys and the table mapping exist. It is complete
            // only after the other three methods have been applied to it.
            return runtimeEntityType;
        }

        /// <summary>
        /// Links this type's CashShopConfigurationId to the key on Id of principalEntityType.
        /// Preconditions: declaringEntityType must be the type built by Create, and the principal
        /// must have a key on exactly its Id property. The ! after both lookups does not handle a
        /// missing result.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // With Cascade, deleting the referenced cash shop configuration deletes this game
            // configuration row too. required: false lets the column stay null. unique: true makes
            // the link one-to-one, and requiredDependent: false lets a cash shop configuration
            // exist with no game configuration pointing to it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CashShopConfigurationId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true,
                required: false,
                requiredDependent: false,
                ownership: false);

            // The navigation sits on the dependent side, this type. Its property is looked up
            // without ! on the persistence GameConfiguration type, and fieldInfo is null, so no
            // backing field is registered for it.
            var rawCashShopConfiguration = declaringEntityType.AddNavigation("RawCashShopConfiguration",
                runtimeForeignKey,
                onDependent: true,
                typeof(CashShopConfiguration),
                propertyInfo: typeof(GameConfiguration).GetProperty("RawCashShopConfiguration", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null);

            // The foreign key is returned to the caller. The navigation just added stays attached
            // to it through declaringEntityType.
            return runtimeForeignKey;
        }

        /// <summary>
        /// Same construction as CreateForeignKey1, for CastleSiegeConfigurationId and the
        /// CastleSiegeConfiguration principal. The same preconditions on the declaring and
        /// principal types apply.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Cascade delete, optional and one-to-one, matching the unique index index0 from
            // Create.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeConfigurationId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true,
                required: false,
                requiredDependent: false,
                ownership: false);

            // Dependent-side navigation RawCastleSiegeConfiguration, with no backing field
            // registered.
            var rawCastleSiegeConfiguration = declaringEntityType.AddNavigation("RawCastleSiegeConfiguration",
                runtimeForeignKey,
                onDependent: true,
                typeof(CastleSiegeConfiguration),
                propertyInfo: typeof(GameConfiguration).GetProperty("RawCastleSiegeConfiguration", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same construction as CreateForeignKey1, for DuelConfigurationId and the
        /// DuelConfiguration principal.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Cascade delete, optional and one-to-one. The unique index index1 from Create
            // enforces one row per non-null DuelConfigurationId.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("DuelConfigurationId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true,
                required: false,
                requiredDependent: false,
                ownership: false);

            // Dependent-side navigation RawDuelConfiguration, looked up on the persistence type
            // without a backing field.
            var rawDuelConfiguration = declaringEntityType.AddNavigation("RawDuelConfiguration",
                runtimeForeignKey,
                onDependent: true,
                typeof(DuelConfiguration),
                propertyInfo: typeof(GameConfiguration).GetProperty("RawDuelConfiguration", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity type to the table GameConfiguration in schema config. The null function,
        /// SQL query and view annotations mean that reads and writes both target that table only.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The schema and the table name together give config.GameConfiguration. Changing
            // either changes which table queries and saves use.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "GameConfiguration");
            // With no view name, queries are not redirected to a view and use the table set above.
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }

    }
}

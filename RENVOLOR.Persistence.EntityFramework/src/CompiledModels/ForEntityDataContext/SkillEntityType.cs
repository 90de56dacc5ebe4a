/*
 * Builds the Entity Framework Core runtime metadata for the Skill entity: its nineteen columns,
 * its primary key, five indexes, five foreign keys with their navigations, and its table mapping.
 * Create registers the entity type on a RuntimeModel and must run first. Each CreateForeignKeyN
 * then receives that same RuntimeEntityType as the declaring side, finds its columns by the string
 * names Create used, and finds the principal's key on its Id property. The principal types must
 * therefore already have their keys. CreateAnnotations then attaches the schema and table name to
 * the same object. Renaming a property in Create without updating the matching foreign key method
 * breaks the lookup.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext;

[global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
[global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]

public class SkillEntityType
{
    /// <summary>
    /// Returns the Skill entity type after adding its scalar properties, key and indexes;
    /// relationships are not added here. baseEntityType is passed straight to AddEntityType and
    /// defaults to null, which registers Skill as a root type with no base in the model.
    /// </summary>
    public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType? baseEntityType = null)
    {
        // The counts presize the entity type's member collections. This method adds 19 properties,
        // 1 key and 5 indexes, and the CreateForeignKeyN methods add 5 foreign keys, so adding or
        // removing a column, index or relationship needs the matching count changed here too.
        var runtimeEntityType = model.AddEntityType(
            "RENVOLOR.Persistence.EntityFramework.Model.Skill",
            typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill),
            baseEntityType,
            propertyCount: 19,
            navigationCount: 8,
            foreignKeyCount: 5,
            unnamedIndexCount: 5,
            keyCount: 1);

        // The primary key column. ValueGenerated.OnAdd with the value generator factory means EF
        // assigns the Guid on the client when a new Skill is added while Id still equals the
        // sentinel. afterSaveBehavior Throw makes SaveChanges fail if the Id of an already saved
        // row is modified.
        var id = runtimeEntityType.AddProperty(
            "Id",
            typeof(global::System.Guid),
            propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
            sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
            valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
        // Strategy None tells the Npgsql provider not to use an identity or serial column. The
        // database never creates the key, so the client-side generator above is the only source of
        // Id values.
        id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // Nullable foreign key column for the AreaSkillSettings relationship wired in
        // CreateForeignKey1. Its unique index below limits each settings row to at most one Skill.
        var areaSkillSettingsId = runtimeEntityType.AddProperty(
            "AreaSkillSettingsId",
            typeof(global::System.Nullable<global::System.Guid>),
            propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetProperty("AreaSkillSettingsId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetField("<AreaSkillSettingsId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: true,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        areaSkillSettingsId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // The plain data columns are looked up on RENVOLOR.DataModel.Configuration.Skill, while
        // the Id and foreign key columns use RENVOLOR.Persistence.EntityFramework.Model.Skill.
        // DeclaredOnly finds a member only on the exact type named, so moving a property to
        // another type in the hierarchy makes GetProperty return null.
        var attackDamage = runtimeEntityType.AddProperty(
            "AttackDamage",
            typeof(int),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("AttackDamage", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<AttackDamage>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            sentinel: 0);
        attackDamage.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // Enum column. The sentinel is not passed as an argument here; it is set after creation
        // from the stored value instead, as the next lines do.
        var damageType = runtimeEntityType.AddProperty(
            "DamageType",
            typeof(global::RENVOLOR.DataModel.Configuration.DamageType),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("DamageType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<DamageType>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        damageType.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
        // The sentinel is given as the provider-side value 0, so EF converts it to a DamageType
        // when comparing, rather than naming an enum member.
        damageType.SetSentinelFromProviderValue(0);

        // Nullable foreign key to AttributeDefinition, used by CreateForeignKey2. Its non-unique
        // index lets many skills share one target.
        var elementalModifierTargetId = runtimeEntityType.AddProperty(
            "ElementalModifierTargetId",
            typeof(global::System.Nullable<global::System.Guid>),
            propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetProperty("ElementalModifierTargetId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetField("<ElementalModifierTargetId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: true,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        elementalModifierTargetId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // No propertyInfo or fieldInfo is given, so this is a shadow property. The Skill CLR type
        // has no member for it, and EF keeps the value only in its change tracker. It is set
        // through the GameConfiguration.RawSkills collection relationship built in
        // CreateForeignKey3, or through the entry's property API.
        var gameConfigurationId = runtimeEntityType.AddProperty(
            "GameConfigurationId",
            typeof(global::System.Nullable<global::System.Guid>),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: true,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // The sentinel must be boxed as a short. A boxed int 0 would not compare equal to the
        // short 0 stored in the property, so a plain 0 here would never match the unset value.
        var implicitTargetRange = runtimeEntityType.AddProperty(
            "ImplicitTargetRange",
            typeof(short),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("ImplicitTargetRange", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<ImplicitTargetRange>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            sentinel: (short)0);
        implicitTargetRange.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // Nullable foreign key to MagicEffectDefinition, used by CreateForeignKey4. It is indexed
        // but not unique, so several skills can point to the same effect definition.
        var magicEffectDefId = runtimeEntityType.AddProperty(
            "MagicEffectDefId",
            typeof(global::System.Nullable<global::System.Guid>),
            propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetProperty("MagicEffectDefId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetField("<MagicEffectDefId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: true,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        magicEffectDefId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // Nullable foreign key to MasterSkillDefinition, used by CreateForeignKey5. Both the index
        // and the foreign key are unique, which makes this an optional one-to-one link from Skill.
        var masterDefinitionId = runtimeEntityType.AddProperty(
            "MasterDefinitionId",
            typeof(global::System.Nullable<global::System.Guid>),
            propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetProperty("MasterDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetField("<MasterDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: true,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        masterDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // Boolean flags use false as the sentinel, matching the CLR default for a non-nullable
        // bool.
        var movesTarget = runtimeEntityType.AddProperty(
            "MovesTarget",
            typeof(bool),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("MovesTarget", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<MovesTarget>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            sentinel: false);
        movesTarget.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        var movesToTarget = runtimeEntityType.AddProperty(
            "MovesToTarget",
            typeof(bool),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("MovesToTarget", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<MovesToTarget>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            sentinel: false);
        movesToTarget.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // The CLR type is LocalizedString, which the provider cannot store directly. The converter
        // set next maps it to a text column, and nullable false keeps that column NOT NULL.
        var name = runtimeEntityType.AddProperty(
            "Name",
            typeof(global::RENVOLOR.Interfaces.LocalizedString),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("Name", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<Name>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        // When writing, the string in Value is stored, and a null Value becomes an empty string.
        // When reading, a new LocalizedString is built from the column text. A Skill saved with a
        // null Value therefore comes back holding an empty string, not null.
        name.SetValueConverter(new global::Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter<global::RENVOLOR.Interfaces.LocalizedString, string>((global::System.Linq.Expressions.Expression<global::System.Func<global::RENVOLOR.Interfaces.LocalizedString, string>>)(v => v.Value ?? string.Empty), (global::System.Linq.Expressions.Expression<global::System.Func<string, global::RENVOLOR.Interfaces.LocalizedString>>)(v => new global::RENVOLOR.Interfaces.LocalizedString(v))));
        // The sentinel is expressed in provider terms (a string). EF runs it back through the
        // converter above to get the LocalizedString it compares against.
        name.SetSentinelFromProviderValue("");
        name.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // Number, NumberOfHitsPerAttack and Range are all short columns that share the boxed short
        // sentinel.
        var number = runtimeEntityType.AddProperty(
            "Number",
            typeof(short),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("Number", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<Number>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            sentinel: (short)0);
        number.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        var numberOfHitsPerAttack = runtimeEntityType.AddProperty(
            "NumberOfHitsPerAttack",
            typeof(short),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("NumberOfHitsPerAttack", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<NumberOfHitsPerAttack>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            sentinel: (short)0);
        numberOfHitsPerAttack.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        var range = runtimeEntityType.AddProperty(
            "Range",
            typeof(short),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("Range", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<Range>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            sentinel: (short)0);
        range.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // Enum column handled like DamageType. Its sentinel is set just below from the stored
        // value 0 rather than in AddProperty.
        var skillType = runtimeEntityType.AddProperty(
            "SkillType",
            typeof(global::RENVOLOR.DataModel.Configuration.SkillType),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("SkillType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<SkillType>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        skillType.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
        skillType.SetSentinelFromProviderValue(0);

        var skipElementalModifier = runtimeEntityType.AddProperty(
            "SkipElementalModifier",
            typeof(bool),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("SkipElementalModifier", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<SkipElementalModifier>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            sentinel: false);
        skipElementalModifier.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // Target and TargetRestriction follow the same enum pattern. Each is non-nullable and gets
        // a provider-side sentinel of 0 after creation.
        var target = runtimeEntityType.AddProperty(
            "Target",
            typeof(global::RENVOLOR.DataModel.Configuration.SkillTarget),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("Target", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<Target>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        target.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
        target.SetSentinelFromProviderValue(0);

        var targetRestriction = runtimeEntityType.AddProperty(
            "TargetRestriction",
            typeof(global::RENVOLOR.DataModel.Configuration.SkillTargetRestriction),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetProperty("TargetRestriction", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Skill).GetField("<TargetRestriction>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        targetRestriction.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
        targetRestriction.SetSentinelFromProviderValue(0);

        // The single key for Skill, covering only Id. The CreateForeignKeyN methods of other
        // entity types that point at Skill find this key through FindKey.
        var key = runtimeEntityType.AddKey(
            new[] { id });
        // Making this key primary is what lets other entity types' FindKey lookups on Id resolve
        // to it.
        runtimeEntityType.SetPrimaryKey(key);


        // The unique index backs the one-to-one foreign key in CreateForeignKey1. In PostgreSQL a
        // unique index allows any number of NULLs, so many skills can still have no settings row.
        var index = runtimeEntityType.AddIndex(
            new[] { areaSkillSettingsId },
            unique: true);

        // The three non-unique indexes support lookups and joins on the many-to-one foreign keys:
        // ElementalModifierTargetId, GameConfigurationId and MagicEffectDefId.
        var index0 = runtimeEntityType.AddIndex(
            new[] { elementalModifierTargetId });

        var index1 = runtimeEntityType.AddIndex(
            new[] { gameConfigurationId });

        var index2 = runtimeEntityType.AddIndex(
            new[] { magicEffectDefId });

        // Unique, like the AreaSkillSettingsId index. It pairs with the unique foreign key in
        // CreateForeignKey5.
        var index3 = runtimeEntityType.AddIndex(
            new[] { masterDefinitionId },
            unique: true);


        // The returned type has no relationships or table annotations yet. The caller adds those
        // with the methods below, using this same instance.
        return runtimeEntityType;
    }

    /// <summary>
    /// Links Skill.AreaSkillSettingsId to the principal's Id as a unique, cascading relationship,
    /// and adds the RawAreaSkillSettings reference navigation on Skill. declaringEntityType must be
    /// the type returned by Create. principalEntityType must already have its primary key on Id.
    /// </summary>
    public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
    {
        // The null-forgiving operators only silence the compiler. If either name is missing, a
        // null reaches AddForeignKey and model building fails. Cascade means deleting the
        // referenced AreaSkillSettings row also deletes the Skill that points to it.
        var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AreaSkillSettingsId")! },
            principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
            principalEntityType,
            deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
            unique: true);

        // onDependent true places this reference navigation on Skill, the side that holds the
        // foreign key. No inverse navigation is added to AreaSkillSettings here.
        var areaSkillSettings = declaringEntityType.AddNavigation("RawAreaSkillSettings",
            runtimeForeignKey,
            onDependent: true,
            typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AreaSkillSettings),
            propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetProperty("RawAreaSkillSettings", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

        return runtimeForeignKey;
    }

    /// <summary>
    /// Links Skill.ElementalModifierTargetId to an AttributeDefinition's Id and adds the
    /// RawElementalModifierTarget reference on Skill.
    /// </summary>
    public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
    {
        // No deleteBehavior or unique argument is passed, so this relationship keeps
        // AddForeignKey's defaults. Unlike keys 1, 3 and 5 it does not cascade, and many skills
        // may share one target.
        var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ElementalModifierTargetId")! },
            principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
            principalEntityType);

        var rawElementalModifierTarget = declaringEntityType.AddNavigation("RawElementalModifierTarget",
            runtimeForeignKey,
            onDependent: true,
            typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition),
            propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetProperty("RawElementalModifierTarget", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

        return runtimeForeignKey;
    }

    /// <summary>
    /// Links the GameConfigurationId shadow column to a GameConfiguration's Id. This is the only
    /// relationship in the file whose navigation lives on the principal side.
    /// </summary>
    public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey3(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
    {
        // With cascade, deleting a GameConfiguration deletes every Skill whose GameConfigurationId
        // points to it.
        var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId")! },
            principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
            principalEntityType,
            deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

        // onDependent false adds RawSkills to GameConfiguration as an ICollection<Skill>. Adding a
        // Skill to that collection is how the shadow foreign key gets its value. The backing field
        // is named explicitly so that PreferField can write the collection without calling the
        // property.
        var rawSkills = principalEntityType.AddNavigation("RawSkills",
            runtimeForeignKey,
            onDependent: false,
            typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.Skill>),
            propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetProperty("RawSkills", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetField("<RawSkills>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

        return runtimeForeignKey;
    }

    /// <summary>
    /// Links Skill.MagicEffectDefId to a MagicEffectDefinition's Id and adds the RawMagicEffectDef
    /// reference on Skill.
    /// </summary>
    public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey4(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
    {
        // Like CreateForeignKey2, this keeps the default delete behaviour and is not unique, so
        // one effect definition can serve many skills.
        var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MagicEffectDefId")! },
            principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
            principalEntityType);

        var rawMagicEffectDef = declaringEntityType.AddNavigation("RawMagicEffectDef",
            runtimeForeignKey,
            onDependent: true,
            typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MagicEffectDefinition),
            propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetProperty("RawMagicEffectDef", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

        return runtimeForeignKey;
    }

    /// <summary>
    /// Links Skill.MasterDefinitionId to a MasterSkillDefinition's Id as a unique, cascading
    /// one-to-one relationship, and adds the RawMasterDefinition reference on Skill.
    /// </summary>
    public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey5(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
    {
        // unique true must agree with the unique index created in Create. Cascade means deleting
        // the MasterSkillDefinition removes the Skill that references it.
        var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MasterDefinitionId")! },
            principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
            principalEntityType,
            deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
            unique: true);

        // As with the other dependent-side navigations, only the property is given. Reading and
        // writing go through RawMasterDefinition on Skill, and no inverse is declared here.
        var rawMasterDefinition = declaringEntityType.AddNavigation("RawMasterDefinition",
            runtimeForeignKey,
            onDependent: true,
            typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MasterSkillDefinition),
            propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill).GetProperty("RawMasterDefinition", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

        return runtimeForeignKey;
    }

    /// <summary>
    /// Attaches the relational mapping to the Skill type returned by Create. It only adds
    /// annotations, so it does not depend on the foreign keys existing.
    /// </summary>
    public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
    {
        // The null function, SQL query and view annotations state that Skill maps to no function,
        // raw query or view, leaving the table below as its only mapping.
        runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
        // All Skill rows live in the config schema, so generated SQL qualifies the table with that
        // schema name.
        runtimeEntityType.AddAnnotation("Relational:Schema", "config");
        runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
        // The table name is given explicitly, so queries target the Skill table no matter how the
        // entity set is named on the context.
        runtimeEntityType.AddAnnotation("Relational:TableName", "Skill");
        runtimeEntityType.AddAnnotation("Relational:ViewName", null);
        runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
    }
}

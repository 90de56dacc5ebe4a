/*
 * Describes the MonsterDefinition entity to Entity Framework Core as prebuilt runtime metadata.
 * This covers its nineteen scalar properties, the primary key, three indexes, three foreign keys
 * with their navigations, and its table mapping. Create registers the entity type and its
 * properties on a RuntimeModel. The CreateForeignKey methods then look those properties up by name
 * and link them to principal entity types, so Create must run for this type and for each principal
 * type before any foreign key is added. CreateAnnotations finally attaches the relational table
 * and schema settings.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Stateless holder for the MonsterDefinition metadata builders: every piece of metadata it
    /// produces lives on the RuntimeModel and RuntimeEntityType objects passed in, so calling a
    /// builder twice on the same model would try to register the same members twice. The attribute
    /// marks the class as part of Entity Framework Core's internal API surface.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class MonsterDefinitionEntityType
    {
        /// <summary>
        /// Registers MonsterDefinition on the model, adds its properties, then its key and indexes,
        /// and returns the entity type so the caller can hand it to the CreateForeignKey methods
        /// and CreateAnnotations. baseEntityType is forwarded unchanged; with the default null the
        /// entity is registered without a base entity type.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType? baseEntityType = null)
        {
            // The counts size the entity type's member collections up front and line up with what
            // this class adds: 19 AddProperty calls, 3 CreateForeignKey methods, 3 AddIndex calls
            // and 1 AddKey call. Keep them in step whenever a member is added or removed.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition),
                baseEntityType,
                propertyCount: 19,
                navigationCount: 7,
                foreignKeyCount: 3,
                unnamedIndexCount: 3,
                keyCount: 1);

            // Id is the primary key, as set by the AddKey call at the end of Create. Unlike most
            // properties it is declared on the persistence-layer MonsterDefinition, and the
            // DeclaredOnly lookup only finds members declared on the exact type named, so the type
            // here has to match where Id lives. With ValueGenerated.OnAdd, EF calls the generator
            // from GuidV7ValueGeneratorFactory.Create when an added entity's Id still equals the
            // sentinel given last. afterSaveBehavior Throw makes EF reject any change to Id once
            // the row has been saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new global::RENVOLOR.Persistence.EntityFramework.GuidV7ValueGeneratorFactory().Create,
                valueConverter: null,
                jsonValueReaderWriter: null,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                maxLength: null,
                unicode: null,
                precision: null,
                scale: null,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // NpgsqlValueGenerationStrategy.None keeps the PostgreSQL provider from configuring an
            // identity or serial column for Id. The key value is therefore produced on the client
            // by the generator set above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // AttackDelay and most properties that follow are declared on the
            // DataModel.Configuration MonsterDefinition type, so their reflection lookups target
            // that type. PreferField makes EF read and write the auto-property backing field named
            // in fieldInfo instead of calling the accessors. The sentinel of zero ticks is the
            // value EF treats as "not set" for this non-nullable TimeSpan.
            var attackDelay = runtimeEntityType.AddProperty(
                "AttackDelay",
                typeof(global::System.TimeSpan),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("AttackDelay", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<AttackDelay>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new global::System.TimeSpan(0L));
            // Each property in this entity gets this same annotation, so none of the columns
            // receives a PostgreSQL-side generation strategy.
            attackDelay.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // AttackRange is a single byte, so values are limited to 0 through 255. The sentinel
            // (byte)0 equals the type's default value.
            var attackRange = runtimeEntityType.AddProperty(
                "AttackRange",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("AttackRange", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<AttackRange>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: (byte)0);
            attackRange.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // AttackSkillId is the nullable foreign key that CreateForeignKey1 finds by this exact
            // name. Like Id and MerchantStoreId, it is declared on the persistence-layer
            // MonsterDefinition. No sentinel is passed, so null is its unset state and means the
            // monster has no attack skill.
            var attackSkillId = runtimeEntityType.AddProperty(
                "AttackSkillId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetProperty("AttackSkillId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetField("<AttackSkillId>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            attackSkillId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Attribute is stored as a plain byte without a converter, and its sentinel (byte)0 is
            // the CLR default.
            var attribute = runtimeEntityType.AddProperty(
                "Attribute",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("Attribute", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<Attribute>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: (byte)0);
            attribute.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Designation is a LocalizedString, which has no direct column mapping, so the value
            // converter set below maps it to a string column. The sentinel argument here is null;
            // the effective sentinel is supplied afterwards in provider form.
            var designation = runtimeEntityType.AddProperty(
                "Designation",
                typeof(global::RENVOLOR.Interfaces.LocalizedString),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("Designation", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<Designation>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: null);
            // This one parameter expression serves both as the constructor argument and as the
            // lambda's parameter, which an expression tree requires so both refer to the same
            // value. ValueConverter takes expression trees rather than delegates, which is why the
            // read direction is assembled by hand.
            var designationProviderValue = global::System.Linq.Expressions.Expression.Parameter(typeof(string), "value");
            // Writing uses value.Value ?? string.Empty, so a LocalizedString with a null Value
            // becomes an empty string and the non-nullable column never receives null. Reading
            // calls the LocalizedString constructor that takes one string; it is found with Public
            // and NonPublic flags, so the lookup succeeds whether or not that constructor is
            // public. Example: a Designation whose Value is null is saved as an empty string and
            // reads back as a LocalizedString built from that empty string, not one with a null
            // Value.
            designation.SetValueConverter(new global::Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter<global::RENVOLOR.Interfaces.LocalizedString, string>(
                value => value.Value ?? string.Empty,
                global::System.Linq.Expressions.Expression.Lambda<global::System.Func<string, global::RENVOLOR.Interfaces.LocalizedString>>(
                    global::System.Linq.Expressions.Expression.New(
                        typeof(global::RENVOLOR.Interfaces.LocalizedString).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, new[] { typeof(string) }, null)!,
                        designationProviderValue),
                    designationProviderValue)));
            // The sentinel is given as a provider value, and EF converts it through this
            // property's conversion to obtain the LocalizedString it compares against.
            designation.SetSentinelFromProviderValue("");
            // Same annotation as on every other property, here applied to the converted string
            // column.
            designation.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // GameConfigurationId has neither a property nor a field on the CLR type, which makes
            // it a shadow property. EF keeps its value in the change tracker and fills it from the
            // RawMonsters relationship built in CreateForeignKey2. PreferField has no member to
            // act on here. Because nullable is true, a monster definition can exist without a game
            // configuration.
            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(global::System.Guid?),
                propertyInfo: null,
                fieldInfo: null,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // IntelligenceTypeName is a nullable string. No maxLength is set, so no length limit
            // applies beyond the provider's default string mapping, and null is its unset state.
            var intelligenceTypeName = runtimeEntityType.AddProperty(
                "IntelligenceTypeName",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("IntelligenceTypeName", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<IntelligenceTypeName>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            intelligenceTypeName.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // No sentinel argument is passed for IntroducedIn. Instead, the call below supplies
            // provider value 0, which EF converts to a GameVersion through the property's type
            // mapping.
            var introducedIn = runtimeEntityType.AddProperty(
                "IntroducedIn",
                typeof(global::RENVOLOR.DataModel.Configuration.GameVersion),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("IntroducedIn", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<IntroducedIn>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            // The same provider-value sentinel pattern is used for NpcWindow and ObjectKind
            // further down.
            introducedIn.SetSentinelFromProviderValue(0);
            introducedIn.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // IsActive is a non-nullable bool, and false is both its CLR default and its sentinel.
            var isActive = runtimeEntityType.AddProperty(
                "IsActive",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("IsActive", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<IsActive>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: false);
            isActive.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // MerchantStoreId is the nullable foreign key of the one-to-one relationship in
            // CreateForeignKey3. The unique index at the end of Create lets a given store be
            // referenced by at most one monster definition.
            var merchantStoreId = runtimeEntityType.AddProperty(
                "MerchantStoreId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetProperty("MerchantStoreId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetField("<MerchantStoreId>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            merchantStoreId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // MoveDelay follows the AttackDelay pattern: a non-nullable TimeSpan whose sentinel is
            // zero ticks.
            var moveDelay = runtimeEntityType.AddProperty(
                "MoveDelay",
                typeof(global::System.TimeSpan),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("MoveDelay", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<MoveDelay>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new global::System.TimeSpan(0L));
            moveDelay.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // MoveRange, like AttackRange, is a byte and so limited to 0 through 255.
            var moveRange = runtimeEntityType.AddProperty(
                "MoveRange",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("MoveRange", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<MoveRange>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: (byte)0);
            moveRange.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // NpcWindow gets its sentinel from provider value 0 below instead of from a sentinel
            // argument, the same as IntroducedIn.
            var npcWindow = runtimeEntityType.AddProperty(
                "NpcWindow",
                typeof(global::RENVOLOR.DataModel.Configuration.NpcWindow),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("NpcWindow", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<NpcWindow>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            npcWindow.SetSentinelFromProviderValue(0);
            npcWindow.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Number is a 16-bit short with range -32768 to 32767. It is neither part of the key
            // nor indexed in this type.
            var number = runtimeEntityType.AddProperty(
                "Number",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("Number", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<Number>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: (short)0);
            number.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // NumberOfMaximumItemDrops is a 32-bit int with sentinel 0, the CLR default.
            var numberOfMaximumItemDrops = runtimeEntityType.AddProperty(
                "NumberOfMaximumItemDrops",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("NumberOfMaximumItemDrops", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<NumberOfMaximumItemDrops>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: 0);
            numberOfMaximumItemDrops.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // ObjectKind also takes its sentinel from provider value 0, converted to NpcObjectKind
            // through the property's type mapping.
            var objectKind = runtimeEntityType.AddProperty(
                "ObjectKind",
                typeof(global::RENVOLOR.DataModel.Configuration.NpcObjectKind),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("ObjectKind", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<ObjectKind>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            objectKind.SetSentinelFromProviderValue(0);
            objectKind.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // RespawnDelay is another non-nullable TimeSpan with a zero-tick sentinel.
            var respawnDelay = runtimeEntityType.AddProperty(
                "RespawnDelay",
                typeof(global::System.TimeSpan),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("RespawnDelay", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<RespawnDelay>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new global::System.TimeSpan(0L));
            respawnDelay.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // ViewRange is a short with sentinel 0; it is the last property, bringing the total to
            // the 19 announced in AddEntityType.
            var viewRange = runtimeEntityType.AddProperty(
                "ViewRange",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetProperty("ViewRange", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterDefinition).GetField("<ViewRange>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: (short)0);
            viewRange.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // AddKey takes the property object returned by AddProperty, so Id must be added before
            // this call. SetPrimaryKey makes this the key EF uses for identity resolution, and the
            // key other entities' foreign keys reference when they point at MonsterDefinition.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // A non-unique index on AttackSkillId, since many monster definitions may share one
            // skill. It matches the relationship built in CreateForeignKey1.
            var index = runtimeEntityType.AddIndex(
                new[] { attackSkillId });

            // A non-unique index on the shadow GameConfigurationId, matching the one-to-many
            // relationship in CreateForeignKey2.
            var index0 = runtimeEntityType.AddIndex(
                new[] { gameConfigurationId });

            // unique: true agrees with unique: true on the foreign key in CreateForeignKey3. In
            // PostgreSQL a unique index still accepts any number of NULLs, so many definitions can
            // have no merchant store.
            var index1 = runtimeEntityType.AddIndex(
                new[] { merchantStoreId },
                unique: true);

            // The caller needs this instance for the foreign key methods and CreateAnnotations,
            // because they all work on the same entity type object.
            return runtimeEntityType;
        }

        /// <summary>
        /// Links AttackSkillId to the Id key of principalEntityType, which is expected to be the
        /// Skill entity type since the navigation below is typed as Skill. The null-forgiving
        /// operators do not check anything, so the named properties and the key must already exist:
        /// Create has to have run for both entity types. ClientSetNull means that when a tracked
        /// principal is deleted, EF sets AttackSkillId to null on loaded dependents, while the
        /// database constraint gets no cascading action.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AttackSkillId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.ClientSetNull);

            // RawAttackSkill sits on the dependent side (onDependent true) and has no fieldInfo,
            // so EF accesses it through the property itself even though PreferField is requested.
            // lazyLoadingEnabled lets it be loaded on first access when lazy loading is configured
            // for the context.
            var monster = declaringEntityType.AddNavigation("RawAttackSkill",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetProperty("RawAttackSkill", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: null,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links the shadow GameConfigurationId to the GameConfiguration Id key, with the same
        /// precondition that Create has already run for both types. Cascade means deleting a game
        /// configuration also deletes its monster definitions, both for tracked entities and
        /// through the database constraint. Only the principal side gets a navigation in this
        /// relationship.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

            // RawMonsters is a collection navigation on GameConfiguration (onDependent false),
            // reached through its backing field. During fix-up, EF places each tracked
            // MonsterDefinition whose GameConfigurationId matches a configuration's Id into that
            // configuration's collection.
            var gameConfiguration = principalEntityType.AddNavigation("RawMonsters",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetProperty("RawMonsters", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetField("<RawMonsters>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links MerchantStoreId to the Id key of principalEntityType, expected to be ItemStorage
        /// as the navigation type shows. unique: true makes this one-to-one and must agree with the
        /// unique index from Create. Cascade means removing the referenced storage row also removes
        /// the monster definition that points to it.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey3(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MerchantStoreId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: true);

            // RawMerchantStore is on the dependent side without a backing field, so, like
            // RawAttackSkill, it is accessed through the property.
            var monsterDefinition = declaringEntityType.AddNavigation("RawMerchantStore",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemStorage),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetProperty("RawMerchantStore", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: null,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the relational mapping for the entity type returned by Create. The table is
        /// MonsterDefinition in the config schema, so SQL targets config.MonsterDefinition.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // The null FunctionName, SqlQuery, ViewName and ViewSchema entries state explicitly
            // that the type is mapped to no function, SQL query or view, so queries and saves go
            // against the table alone.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Changing the schema or table name here changes where every query and save for this
            // entity goes, so the database has to have a matching table.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "MonsterDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Describes the CharacterClass entity to Entity Framework Core's runtime model: its columns,
 * primary key, indexes, relationships and table mapping, all built by hand rather than found by
 * convention. Create registers the entity type with its 15 properties, the key on Id and four
 * indexes, and returns the entity type. The four CreateForeignKey methods then link each nullable
 * id column to the Id key of another entity type and attach the navigation that follows that link.
 * They find columns by name with FindProperty, so Create must run on the dependent side first, and
 * the principal type must already have its Id key. CreateAnnotations maps the entity to the table
 * "CharacterClass" in the "config" schema.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.EntityFramework.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Infrastructure.Internal;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using ValueGenerator = Microsoft.EntityFrameworkCore.ValueGeneration.ValueGenerator;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Holds static builders only, with no instance state; each call adds to the RuntimeModel
    /// passed in. Calling Create twice on the same model would try to register the same entity name
    /// twice.
    /// </summary>
    [EntityFrameworkInternal]
    public class CharacterClassEntityType
    {
        /// <summary>
        /// Registers CharacterClass on the model and returns the entity type, which the foreign-key
        /// and annotation methods below then extend. baseEntityType is passed through unchanged, so
        /// it is null unless the caller places CharacterClass in an inheritance hierarchy.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts tell the runtime entity type how many properties, navigations, foreign
            // keys, unnamed indexes and keys to expect. They cover members added later by the
            // CreateForeignKey methods, and not only those added in this method.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CharacterClass",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass),
                baseEntityType,
                propertyCount: 15,
                navigationCount: 6,
                foreignKeyCount: 4,
                unnamedIndexCount: 4,
                keyCount: 1);

            // Primary key column. ValueGenerated.OnAdd with the GuidV7 factory means a new entity
            // whose Id still equals the sentinel gets a generated Guid when it is added.
            // PropertySaveBehavior.Throw makes a change to Id after the first save fail instead of
            // writing it. PreferField makes EF read and write the backing field rather than the
            // property.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // With the strategy set to None, Npgsql gives this column no identity or serial
            // default, so every value must come from the client side. The same annotation is
            // repeated on each property below.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The reflection lookup uses DeclaredOnly, so it finds only members declared on the
            // exact type named. For that reason this and the other inherited columns are looked up
            // on the configuration-model CharacterClass, while Id and the foreign-key ids are
            // looked up on the persistence-model class.
            var canGetCreated = runtimeEntityType.AddProperty(
                "CanGetCreated",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetProperty("CanGetCreated", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetField("<CanGetCreated>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                sentinel: false);
            canGetCreated.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Nullable foreign-key column that CreateForeignKey1 uses. A null value means the
            // class has no combo definition.
            var comboDefinitionId = runtimeEntityType.AddProperty(
                "ComboDefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass).GetProperty("ComboDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass).GetField("<ComboDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.Never);
            comboDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var creationAllowedFlag = runtimeEntityType.AddProperty(
                "CreationAllowedFlag",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetProperty("CreationAllowedFlag", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetField("<CreationAllowedFlag>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                sentinel: (byte)0);
            creationAllowedFlag.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The enum column has no CLR sentinel literal here, so SetSentinelFromProviderValue
            // supplies it below.
            var fruitCalculation = runtimeEntityType.AddProperty(
                "FruitCalculation",
                typeof(FruitCalculationStrategy),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetProperty("FruitCalculation", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetField("<FruitCalculation>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never);
            // The sentinel is given as the stored provider value 0 rather than as an enum member.
            // EF maps it back through the property's value conversion.
            fruitCalculation.SetSentinelFromProviderValue(0);
            fruitCalculation.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // No propertyInfo or fieldInfo is passed, so this is a shadow property: EF keeps its
            // value in the change tracker only, and it can be set only through EF, for example
            // through the RawCharacterClasses navigation in CreateForeignKey2.
            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(Guid?),
                nullable: true,
                valueGenerated: ValueGenerated.Never);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var homeMapId = runtimeEntityType.AddProperty(
                "HomeMapId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass).GetProperty("HomeMapId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass).GetField("<HomeMapId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.Never);
            homeMapId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var introducedIn = runtimeEntityType.AddProperty(
                "IntroducedIn",
                typeof(GameVersion),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetProperty("IntroducedIn", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetField("<IntroducedIn>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never);
            // As with FruitCalculation, the enum's sentinel is stated as the provider value 0.
            introducedIn.SetSentinelFromProviderValue(0);
            introducedIn.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var isActive = runtimeEntityType.AddProperty(
                "IsActive",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetProperty("IsActive", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetField("<IsActive>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                sentinel: false);
            isActive.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var isMasterClass = runtimeEntityType.AddProperty(
                "IsMasterClass",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetProperty("IsMasterClass", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetField("<IsMasterClass>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                sentinel: false);
            isMasterClass.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var levelRequirementByCreation = runtimeEntityType.AddProperty(
                "LevelRequirementByCreation",
                typeof(short),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetProperty("LevelRequirementByCreation", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetField("<LevelRequirementByCreation>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                sentinel: (short)0);
            levelRequirementByCreation.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var levelWarpRequirementReductionPercent = runtimeEntityType.AddProperty(
                "LevelWarpRequirementReductionPercent",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetProperty("LevelWarpRequirementReductionPercent", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetField("<LevelWarpRequirementReductionPercent>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                sentinel: 0);
            levelWarpRequirementReductionPercent.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // LocalizedString is not a type the database provider can store directly, so the
            // converter below stores it as a text column.
            var name = runtimeEntityType.AddProperty(
                "Name",
                typeof(LocalizedString),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetProperty("Name", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetField("<Name>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never);
            // When writing, the wrapped Value is stored, and a null Value is stored as an empty
            // string. When reading, the stored text is wrapped in a new LocalizedString. A Name
            // whose Value is null therefore reads back as a LocalizedString holding an empty
            // string, not null.
            name.SetValueConverter(new ValueConverter<LocalizedString, string>(
                convertToProviderExpression: value => value.Value ?? string.Empty,
                convertFromProviderExpression: value => new LocalizedString(value)));
            // The sentinel is given in provider form, the string, because the converter above
            // changes the column type.
            name.SetSentinelFromProviderValue("");
            name.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var nextGenerationClassId = runtimeEntityType.AddProperty(
                "NextGenerationClassId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass).GetProperty("NextGenerationClassId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass).GetField("<NextGenerationClassId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true,
                valueGenerated: ValueGenerated.Never);
            nextGenerationClassId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var number = runtimeEntityType.AddProperty(
                "Number",
                typeof(byte),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetProperty("Number", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.CharacterClass).GetField("<Number>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.Never,
                sentinel: (byte)0);
            number.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Single-column primary key on Id. FindKey in the CreateForeignKey methods looks up
            // this key when CharacterClass is the principal, as in CreateForeignKey4.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The unique index lets at most one class point to any given combo definition, which
            // backs the one-to-one relationship in CreateForeignKey1. The column is nullable, and
            // PostgreSQL by default treats NULLs as distinct in a unique index, so many classes
            // may have no combo definition.
            var index = runtimeEntityType.AddIndex(
                new[] { comboDefinitionId },
                unique: true);

            // This index and the two after it are non-unique and support lookups and joins on the
            // other three foreign-key columns. Many classes may share one game configuration, home
            // map or next-generation class.
            var index0 = runtimeEntityType.AddIndex(
                new[] { gameConfigurationId });

            var index1 = runtimeEntityType.AddIndex(
                new[] { homeMapId });

            var index2 = runtimeEntityType.AddIndex(
                new[] { nextGenerationClassId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Makes ComboDefinitionId a foreign key to the principal's Id key. unique: true makes it
        /// one-to-one, matching the unique index from Create. With Cascade, deleting the principal
        /// deletes the class that points to it. The principal passed in must already have its Id
        /// key, or FindKey fails.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ComboDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true);

            // Navigation on the dependent side only. The class can reach its combo definition
            // through RawComboDefinition, and this method adds no inverse navigation.
            declaringEntityType.AddNavigation("RawComboDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.SkillComboDefinition),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass).GetProperty("RawComboDefinition", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links the shadow GameConfigurationId column to the principal's Id key. Cascade means
        /// deleting a game configuration also deletes its character classes.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // Unlike the other relationships, this navigation is added to the principal:
            // GameConfiguration.RawCharacterClasses holds the classes. Because GameConfigurationId
            // has no CLR member, adding a class to this collection is how its foreign key gets
            // set.
            principalEntityType.AddNavigation("RawCharacterClasses",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<RENVOLOR.Persistence.EntityFramework.Model.CharacterClass>),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetProperty("RawCharacterClasses", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetField("<RawCharacterClasses>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// ClientSetNull does not delete dependents. When a referenced map is deleted, EF sets
        /// HomeMapId to null only on classes it is tracking. Untracked rows are left to the
        /// database's own constraint.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("HomeMapId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            declaringEntityType.AddNavigation("RawHomeMap",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass).GetProperty("RawHomeMap", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Self-referencing link: the navigation type is CharacterClass, so the principal passed in
        /// is expected to be CharacterClass itself. Its Id key must exist before this runs, which
        /// Create ensures. ClientSetNull clears NextGenerationClassId on tracked classes when their
        /// successor class is deleted, rather than deleting them.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey4(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("NextGenerationClassId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            // Only the forward direction is mapped. No navigation from a class to the classes that
            // name it as their next generation is added here.
            declaringEntityType.AddNavigation("RawNextGenerationClass",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass),
                typeof(RENVOLOR.Persistence.EntityFramework.Model.CharacterClass).GetProperty("RawNextGenerationClass", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Adds the relational mapping for the entity. It takes the entity type returned by Create.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function name, SQL query and view entries mean the entity maps to a table
            // only, not to a function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CharacterClass");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

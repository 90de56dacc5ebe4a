/*
 * Registers the QuestDefinition entity with Entity Framework Core's runtime model: its fourteen
 * scalar properties, primary key, three indexes, three optional foreign keys and the table it maps
 * to. Create adds the entity type and its properties to a RuntimeModel and returns it. The three
 * CreateForeignKey methods then link its nullable Guid columns to the Id key of another entity
 * type and attach navigations. CreateAnnotations sets the schema and table name. The foreign key
 * methods look up columns and keys by name, so Create must already have run for both the declaring
 * type and the principal type. Otherwise FindProperty or FindKey finds nothing to link.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Marked as an internal Entity Framework API. It holds only static methods that take the model
    /// or entity types they work on, and keeps no state between calls.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class QuestDefinitionEntityType
    {
        /// <summary>
        /// Builds the entity type and returns it, so the caller can pass it to the foreign key
        /// methods as declaringEntityType and to CreateAnnotations. A null baseEntityType registers
        /// QuestDefinition with no base entity type.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The CLR type given here is the persistence model class, which later navigation
            // lookups reflect against. The count arguments match what this type declares: fourteen
            // properties, three foreign keys, three unnamed indexes and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition),
                baseEntityType,
                propertyCount: 14,
                navigationCount: 5,
                foreignKeyCount: 3,
                unnamedIndexCount: 3,
                keyCount: 1);

            // The key column. Because it is ValueGenerated.OnAdd with an all-zero sentinel, a new
            // QuestDefinition whose Id still equals that sentinel gets a value from the factory's
            // Create when it is added, while one whose Id is already set keeps it.
            // AfterSaveBehavior.Throw makes a save fail if Id is changed on an entity that is
            // already persisted.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps Npgsql from making the column an identity or serial column. The
            // Id value comes from the client-side factory above, not the database.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Looked up on the DataModel QuestDefinition type rather than the persistence type.
            // DeclaredOnly only finds members declared on the type that is searched. With
            // ValueGenerated.Never, the sentinel of 0 just matches the CLR default, and 0 is saved
            // as given.
            var group = runtimeEntityType.AddProperty(
                "Group",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetProperty("Group", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetField("<Group>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (short)0);
            // Every scalar property in this type carries the same None strategy, so the database
            // generates none of these columns.
            group.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Stored as a non-null int. This metadata holds no rule tying it to
            // MinimumCharacterLevel, so any pair of values is accepted here.
            var maximumCharacterLevel = runtimeEntityType.AddProperty(
                "MaximumCharacterLevel",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetProperty("MaximumCharacterLevel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetField("<MaximumCharacterLevel>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            maximumCharacterLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var minimumCharacterLevel = runtimeEntityType.AddProperty(
                "MinimumCharacterLevel",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetProperty("MinimumCharacterLevel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetField("<MinimumCharacterLevel>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            minimumCharacterLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A shadow property: it has no CLR property or field, so Entity Framework keeps its
            // value only in its own tracking state. It is the foreign key column used by
            // CreateForeignKey1, and being nullable lets a quest row exist without that principal.
            var monsterDefinitionId = runtimeEntityType.AddProperty(
                "MonsterDefinitionId",
                typeof(System.Guid?),
                propertyInfo: null,
                fieldInfo: null,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            monsterDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The CLR type is LocalizedString, but the column holds a plain string through the
            // converter set on the next line.
            var name = runtimeEntityType.AddProperty(
                "Name",
                typeof(global::RENVOLOR.Interfaces.LocalizedString),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetProperty("Name", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetField("<Name>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            // Writing takes value.Value and replaces null with an empty string, so the
            // non-nullable column never receives NULL. Reading wraps the column text in a new
            // LocalizedString. Example: a LocalizedString whose Value is null is saved as "" and
            // comes back as new LocalizedString(""), not with a null Value.
            name.SetValueConverter(new global::Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter<global::RENVOLOR.Interfaces.LocalizedString, string>((global::System.Linq.Expressions.Expression<global::System.Func<global::RENVOLOR.Interfaces.LocalizedString, string>>)(value => value.Value ?? string.Empty), (global::System.Linq.Expressions.Expression<global::System.Func<string, global::RENVOLOR.Interfaces.LocalizedString>>)(value => new global::RENVOLOR.Interfaces.LocalizedString(value)), (global::Microsoft.EntityFrameworkCore.Storage.ValueConversion.ConverterMappingHints)null));
            // The sentinel is given on the provider side, so Entity Framework converts "" through
            // the from-provider lambda above to get the model-side sentinel.
            name.SetSentinelFromProviderValue("");
            name.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Short column with sentinel 0. As with the other non-generated columns, the value is
            // saved exactly as set.
            var number = runtimeEntityType.AddProperty(
                "Number",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetProperty("Number", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetField("<Number>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (short)0);
            number.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Declared on the persistence type, so it is reflected there. It is nullable and backs
            // the optional foreign key in CreateForeignKey2, and has its own index below.
            var qualifiedCharacterId = runtimeEntityType.AddProperty(
                "QualifiedCharacterId",
                typeof(System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition).GetProperty("QualifiedCharacterId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition).GetField("<QualifiedCharacterId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            qualifiedCharacterId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable column that backs the optional foreign key in CreateForeignKey3. It is
            // declared on the persistence type like QualifiedCharacterId.
            var questGiverId = runtimeEntityType.AddProperty(
                "QuestGiverId",
                typeof(System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition).GetProperty("QuestGiverId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition).GetField("<QuestGiverId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save);
            questGiverId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Non-null short reflected from the DataModel type. Like Number and StartingNumber, it
            // uses sentinel 0 and no generation.
            var refuseNumber = runtimeEntityType.AddProperty(
                "RefuseNumber",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetProperty("RefuseNumber", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetField("<RefuseNumber>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (short)0);
            refuseNumber.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Non-null bool whose sentinel false equals the CLR default, so an unset flag is saved
            // as false.
            var repeatable = runtimeEntityType.AddProperty(
                "Repeatable",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetProperty("Repeatable", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetField("<Repeatable>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: false);
            repeatable.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Non-null int with no generation. Whatever value the entity holds, including 0, is
            // written as is.
            var requiredStartMoney = runtimeEntityType.AddProperty(
                "RequiredStartMoney",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetProperty("RequiredStartMoney", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetField("<RequiredStartMoney>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            requiredStartMoney.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Non-null bool configured the same way as Repeatable.
            var requiresClientAction = runtimeEntityType.AddProperty(
                "RequiresClientAction",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetProperty("RequiresClientAction", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetField("<RequiresClientAction>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: false);
            requiresClientAction.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Last scalar property. It brings the total to the fourteen declared in propertyCount.
            var startingNumber = runtimeEntityType.AddProperty(
                "StartingNumber",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetProperty("StartingNumber", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition).GetField("<StartingNumber>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (short)0);
            startingNumber.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A single-column key on Id. Foreign keys in other entity types that point at
            // QuestDefinition would find it through FindKey on Id, in the same way the methods
            // below find their principals' keys.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            // Makes that key the primary key, which is what makes AfterSaveBehavior.Throw on Id
            // meaningful.
            runtimeEntityType.SetPrimaryKey(key);

            // One unnamed single-column index per foreign key column. This gives the three indexes
            // declared in unnamedIndexCount, and each matches one of the foreign keys created
            // below.
            var index = runtimeEntityType.AddIndex(
                new[] { monsterDefinitionId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { qualifiedCharacterId });

            var index1 = runtimeEntityType.AddIndex(
                new[] { questGiverId });

            // At this point only properties, key and indexes exist. Foreign keys and table
            // annotations are added by the later calls.
            return runtimeEntityType;
        }

        /// <summary>
        /// Links MonsterDefinitionId to the principal's Id key. The navigation reflects on
        /// MonsterDefinition, so the principal passed in must be that entity type.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Optional, with cascade delete. A null MonsterDefinitionId means no principal, and
            // deleting a principal row deletes the quest rows that reference it. FindProperty
            // depends on Create having added the shadow property under exactly this name.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MonsterDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                required: false);

            // The navigation sits only on the principal side (onDependent false) as the RawQuests
            // collection. QuestDefinition itself has no navigation for this key, since its foreign
            // key column is a shadow property.
            var rawQuests = principalEntityType.AddNavigation("RawQuests",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetProperty("RawQuests", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetField("<RawQuests>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links QualifiedCharacterId to the Id key of the principal. The navigation type shows
        /// that the principal must be the CharacterClass entity type.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // No deleteBehavior is passed, so the method's default applies instead of the Cascade
            // used in CreateForeignKey1. required false allows a null QualifiedCharacterId.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("QualifiedCharacterId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                required: false);

            // Reference navigation on the dependent side (onDependent true). No backing field is
            // supplied, so Entity Framework reaches it through the RawQualifiedCharacter property
            // itself.
            var rawQualifiedCharacter = declaringEntityType.AddNavigation("RawQualifiedCharacter",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterClass),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition).GetProperty("RawQualifiedCharacter", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// A second relationship to MonsterDefinition, separate from CreateForeignKey1. Entity
        /// Framework keeps the two apart by their columns, QuestGiverId here versus
        /// MonsterDefinitionId there, and by their navigations.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Optional with the default delete behavior. A quest whose QuestGiverId is null has no
            // giver, and deleting the giver does not cascade through this key.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("QuestGiverId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                required: false);

            // The reference navigation RawQuestGiver lives on QuestDefinition, not on
            // MonsterDefinition. This is the reverse of CreateForeignKey1, where only the
            // principal gets a collection.
            var rawQuestGiver = declaringEntityType.AddNavigation("RawQuestGiver",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition).GetProperty("RawQuestGiver", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Adds the relational mapping annotations. It takes the entity type returned by Create and
        /// does not depend on the foreign key methods.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function name, SQL query and view settings here and below leave the entity
            // mapped only to its table, not to a function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Puts the table in the config schema instead of the provider's default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // The table name equals the entity's short name, QuestDefinition.
            runtimeEntityType.AddAnnotation("Relational:TableName", "QuestDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

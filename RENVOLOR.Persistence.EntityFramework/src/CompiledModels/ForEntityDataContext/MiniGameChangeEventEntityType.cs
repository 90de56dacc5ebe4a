/*
 * Builds the runtime Entity Framework Core metadata for the persisted MiniGameChangeEvent entity
 * and maps it to the table "MiniGameChangeEvent" in the "config" schema. Create registers all
 * eleven properties, the Id primary key and three indexes. Only after that can CreateForeignKey1
 * to CreateForeignKey3 run, because they look up the foreign-key properties by name on the type
 * Create returns. They also need the principal types to already expose their Id key.
 * CreateAnnotations then attaches the relational table mapping. Property metadata comes partly
 * from the persistence model class and partly from the configuration class, each resolved with
 * DeclaredOnly reflection.
 */
using RENVOLOR.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion.Internal;

#pragma warning disable 219, 612, 618
#nullable enable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Marks the class as Entity Framework Core infrastructure rather than API meant for
    /// application code.
    /// </summary>
    [EntityFrameworkInternal]
    public class MiniGameChangeEventEntityType
    {
        /// <summary>
        /// Returns the entity type with scalar properties, key and indexes but no relationships.
        /// baseEntityType defaults to null, which registers a type with no base in the model.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // The counts up front cover the properties, navigations, foreign keys, unnamed indexes
            // and keys this type receives. Keep them in step with the Add calls here and in the
            // foreign-key methods when members change.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent),
                baseEntityType,
                propertyCount: 11,
                navigationCount: 3,
                foreignKeyCount: 3,
                unnamedIndexCount: 3,
                keyCount: 1);

            // Id is bound through its compiler backing field, and PreferField makes EF read and
            // write that field directly. A new entity whose Id still equals the sentinel is
            // treated as unset and gets a value from the Guid version 7 generator on add. Because
            // afterSaveBehavior is Throw, changing Id on an already saved entity throws on save.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // Strategy None keeps PostgreSQL from generating Id itself, so the only source of new
            // keys is the client-side factory above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The property and its backing field are looked up on the configuration
            // MiniGameChangeEvent with DeclaredOnly, so they must be declared on that exact type.
            // The trailing ! suppresses the null warning and does not check the lookup.
            var description = runtimeEntityType.AddProperty(
                "Description",
                typeof(LocalizedString),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetProperty("Description", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetField("<Description>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField);
            // LocalizedString is stored as a plain string column. On write its Value is used, with
            // null replaced by an empty string. On read the string is wrapped in a new
            // LocalizedString. A null Value therefore comes back as an empty one, not as null.
            description.SetValueConverter(new ValueConverter<RENVOLOR.Interfaces.LocalizedString, string>(
                value => value.Value ?? string.Empty,
                value => new RENVOLOR.Interfaces.LocalizedString(value)));
            // The sentinel is given as a provider value and passes back through the converter to
            // get the CLR value EF compares against.
            description.SetSentinelFromProviderValue("");
            description.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Index is a non-nullable int with sentinel 0, the CLR default that EF compares
            // against to decide whether the value was set.
            var index = runtimeEntityType.AddProperty(
                "Index",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetProperty("Index", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetField("<Index>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0);
            index.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Message uses the same string conversion as Description, with the same loss of a null
            // Value on round trip.
            var message = runtimeEntityType.AddProperty(
                "Message",
                typeof(LocalizedString),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetProperty("Message", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetField("<Message>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField);
            message.SetValueConverter(new ValueConverter<RENVOLOR.Interfaces.LocalizedString, string>(
                value => value.Value ?? string.Empty,
                value => new RENVOLOR.Interfaces.LocalizedString(value)));
            message.SetSentinelFromProviderValue("");
            message.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // No property or field info is given, so MiniGameDefinitionId is a shadow property
            // whose value lives only in the change tracker. It is set through the relationship
            // built in CreateForeignKey1. Being nullable, a change event can exist without a
            // definition.
            var miniGameDefinitionId = runtimeEntityType.AddProperty(
                "MiniGameDefinitionId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            miniGameDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // A nullable short, so a missing minimum level is stored as NULL rather than as 0.
            var minimumTargetLevel = runtimeEntityType.AddProperty(
                "MinimumTargetLevel",
                typeof(short?),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetProperty("MinimumTargetLevel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetField("<MinimumTargetLevel>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            minimumTargetLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Sentinel false equals the CLR default for bool.
            var multiplyKillsByPlayers = runtimeEntityType.AddProperty(
                "MultiplyKillsByPlayers",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetProperty("MultiplyKillsByPlayers", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetField("<MultiplyKillsByPlayers>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false);
            multiplyKillsByPlayers.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The sentinel is cast to short so its type matches the property type exactly.
            var numberOfKills = runtimeEntityType.AddProperty(
                "NumberOfKills",
                typeof(short),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetProperty("NumberOfKills", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetField("<NumberOfKills>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: (short)0);
            numberOfKills.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Unlike MiniGameDefinitionId, this foreign-key property is a real member of the
            // persistence model class. It pairs with the unique index below and the one-to-one
            // relationship in CreateForeignKey2.
            var spawnAreaId = runtimeEntityType.AddProperty(
                "SpawnAreaId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent).GetProperty("SpawnAreaId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent).GetField("<SpawnAreaId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            spawnAreaId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Target is the KillTarget enum with no converter set here.
            var target = runtimeEntityType.AddProperty(
                "Target",
                typeof(RENVOLOR.DataModel.Configuration.KillTarget),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetProperty("Target", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MiniGameChangeEvent).GetField("<Target>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField);
            // The sentinel is expressed as provider value 0, so the enum member that stores as 0
            // counts as the unset value.
            target.SetSentinelFromProviderValue(0);
            target.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable foreign key to the target definition, wired up in CreateForeignKey3.
            var targetDefinitionId = runtimeEntityType.AddProperty(
                "TargetDefinitionId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent).GetProperty("TargetDefinitionId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent).GetField("<TargetDefinitionId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            targetDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The single-column key on id becomes the primary key. All three principal lookups in
            // the foreign-key methods use the same Id-only key shape on their own types.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Non-unique, so one definition can own many change events.
            var index0 = runtimeEntityType.AddIndex(
                new[] { miniGameDefinitionId });

            // Unique on SpawnAreaId, so no two change events can reference the same spawn area. In
            // PostgreSQL several rows may still hold NULL here, because NULLs do not collide in a
            // unique index.
            var index1 = runtimeEntityType.AddIndex(
                new[] { spawnAreaId },
                unique: true);

            // Non-unique, so many change events may share one target definition.
            var index2 = runtimeEntityType.AddIndex(
                new[] { targetDefinitionId });

            // Relationships are not attached yet. Callers must still invoke the foreign-key
            // methods and CreateAnnotations on this instance.
            return runtimeEntityType;
        }

        /// <summary>
        /// Links MiniGameDefinitionId to the principal's Id key. The ! on FindProperty and FindKey
        /// assumes Create and the principal's own setup have already run.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Cascade means deleting a mini game definition also deletes its change events.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MiniGameDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // The only navigation for this relationship is the RawChangeEvents collection on the
            // principal, since onDependent is false. The change event holds no reference back to
            // its definition. Here the lookups have no !, so a missing member yields null info.
            var rawChangeEvents = principalEntityType.AddNavigation("RawChangeEvents",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent>),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition).GetProperty("RawChangeEvents", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition).GetField("<RawChangeEvents>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Builds a one-to-one relationship to the principal through SpawnAreaId. The unique flag
        /// matches the unique index added in Create.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // Cascade here runs from spawn area to change event: deleting the spawn area deletes
            // the change event that references it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SpawnAreaId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true);

            // The navigation sits on the change event, with onDependent true. Only property info
            // is given, so EF reaches RawSpawnArea through the property's accessors.
            var rawSpawnArea = declaringEntityType.AddNavigation("RawSpawnArea",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.MonsterSpawnArea),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent).GetProperty("RawSpawnArea", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links TargetDefinitionId to the principal's Id and adds the RawTargetDefinition
        /// reference on the dependent side.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey3(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // No delete behavior is passed, so the parameter's default applies. Unlike the other
            // two relationships, deleting a target definition does not cascade here.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("TargetDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType);

            // Typed as MonsterDefinition, the principal this relationship expects. The principal
            // side gets no inverse navigation.
            var rawTargetDefinition = declaringEntityType.AddNavigation("RawTargetDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.MiniGameChangeEvent).GetProperty("RawTargetDefinition", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Stores the relational mapping as annotations on the finished entity type.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The function, SQL query and view annotations are null, so the type maps only to the
            // table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Schema "config" and table "MiniGameChangeEvent" together name the table all the
            // columns above belong to.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "MiniGameChangeEvent");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Describes to Entity Framework Core how the persistence EnterGate entity maps onto PostgreSQL by
 * building its runtime metadata directly. Create registers the entity type with its nine
 * properties, its primary key and two indexes. CreateForeignKey1 and CreateForeignKey2 then link
 * it to a map definition and to an exit gate. CreateAnnotations supplies the table and schema. The
 * foreign key methods look properties up by name, so Create must already have run on the declaring
 * type, and the principal type must already own a key on its Id property.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Holds only static builders; the EntityFrameworkInternal attribute marks it as EF Core
    /// infrastructure rather than application API.
    /// </summary>
    [EntityFrameworkInternal]
    public class EnterGateEntityType
    {
        /// <summary>
        /// Adds the type to the model and returns it so the caller can hand it to the foreign key
        /// and annotation methods below; baseEntityType stays null unless the caller supplies an
        /// inheritance parent.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts presize the type's collections and match what follows: nine AddProperty
            // calls, one key, two AddIndex calls and two foreign keys from the methods below.
            // navigationCount is 1 because only RawTargetGate is declared on this type, while
            // RawEnterGates belongs to the principal. Snapshot tracking detects changes by
            // comparing entities against stored original values.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.EnterGate",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.EnterGate),
                baseEntityType,
                propertyBag: false,
                sharedClrType: false,
                indexerPropertyInfo: null,
                changeTrackingStrategy: ChangeTrackingStrategy.Snapshot,
                discriminatorProperty: null,
                discriminatorValue: null,
                propertyCount: 9,
                navigationCount: 1,
                complexPropertyCount: 0,
                namedIndexCount: 0,
                keyCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                servicePropertyCount: 0);

            // Id is generated on add whenever it still equals the sentinel Guid.Empty, using the
            // generator from GuidV7ValueGeneratorFactory.Create. afterSaveBehavior Throw makes any
            // change to an already saved key an error. PreferField makes EF read and write the
            // auto-property's backing field rather than the setter.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.EnterGate).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.EnterGate).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: default(Guid));

            // Strategy None keeps PostgreSQL from adding identity or serial generation, so the
            // value comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // GameMapDefinitionId has no CLR property or field, so it is a shadow property: its
            // value exists only in the change tracker and is set through the relationship to the
            // map definition. Being nullable lets a gate exist without a map.
            var gameMapDefinitionId = runtimeEntityType.AddProperty(
                "GameMapDefinitionId",
                typeof(Guid?),
                propertyInfo: null,
                fieldInfo: null,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: null);

            gameMapDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // LevelRequirement and Number are reflected from DataModel.Configuration.EnterGate
            // because DeclaredOnly finds members only on the type that declares them, so looking
            // them up on the persistence EnterGate would return null. A sentinel of 0 marks the
            // CLR default value.
            var levelRequirement = runtimeEntityType.AddProperty(
                "LevelRequirement",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.EnterGate).GetProperty("LevelRequirement", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.EnterGate).GetField("<LevelRequirement>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (short)0);

            levelRequirement.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var number = runtimeEntityType.AddProperty(
                "Number",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.EnterGate).GetProperty("Number", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.EnterGate).GetField("<Number>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (short)0);

            number.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // TargetGateId is the nullable column behind the second foreign key; null means the
            // gate has no target exit gate.
            var targetGateId = runtimeEntityType.AddProperty(
                "TargetGateId",
                typeof(Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.EnterGate).GetProperty("TargetGateId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.EnterGate).GetField("<TargetGateId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: null);

            targetGateId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The four coordinates are reflected from DataModel.Configuration.Gate for the same
            // DeclaredOnly reason. Each is a non-null byte, so its stored value ranges from 0 to
            // 255.
            var x1 = runtimeEntityType.AddProperty(
                "X1",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetProperty("X1", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetField("<X1>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);

            x1.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var x2 = runtimeEntityType.AddProperty(
                "X2",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetProperty("X2", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetField("<X2>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);

            x2.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var y1 = runtimeEntityType.AddProperty(
                "Y1",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetProperty("Y1", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetField("<Y1>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);

            y1.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var y2 = runtimeEntityType.AddProperty(
                "Y2",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetProperty("Y2", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Gate).GetField("<Y2>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);

            y2.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key on Id alone becomes the primary key; FindKey on Id in the foreign key
            // methods relies on principals having a key like this one.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Unnamed, non-unique indexes on each foreign key column, so many gates may share one
            // map or one target; a null name leaves the index name to EF's relational conventions.
            var index = runtimeEntityType.AddIndex(
                new[] { gameMapDefinitionId },
                name: null,
                unique: false);

            var index0 = runtimeEntityType.AddIndex(
                new[] { targetGateId },
                name: null,
                unique: false);

            return runtimeEntityType;
        }

        /// <summary>
        /// Links GameMapDefinitionId to the Id key of the map definition passed as principal.
        /// Cascade means deleting a map definition deletes its enter gates as well.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameMapDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: false);

            // The navigation lives on the principal (onDependent false) as the collection
            // GameMapDefinition.RawEnterGates. No navigation leads back from the gate to its map,
            // and lazy loading may fill the collection on first access.
            var nRawEnterGates = principalEntityType.AddNavigation("RawEnterGates",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.EnterGate>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition).GetProperty("RawEnterGates", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition).GetField("<RawEnterGates>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links TargetGateId to the Id key of the principal, which the navigation type below shows
        /// to be ExitGate. ClientSetNull clears TargetGateId on tracked gates when their exit gate
        /// is deleted, without asking the database to cascade.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey2(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("TargetGateId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull,
                unique: false);

            // RawTargetGate sits on the gate itself. Because no backing field is given, EF goes
            // through the property even though PreferField is set.
            var nRawTargetGate = declaringEntityType.AddNavigation("RawTargetGate",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.EnterGate).GetProperty("RawTargetGate", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                propertyAccessMode: PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the type to table EnterGate in schema config, and the null function, query and view
        /// annotations state that no other mapping is used. Call it after Create on the same type.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "EnterGate");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Builds a prebuilt EF Core runtime description of how the AppearanceData entity maps to
 * PostgreSQL through Npgsql, so this part of the model does not have to be assembled from
 * conventions at startup. Create registers the entity type on a RuntimeModel, adds its four scalar
 * properties and makes Id the primary key, then returns the type. CreateAnnotations then attaches
 * the relational settings for table and schema to that returned type, so it must run after Create.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using RENVOLOR.Persistence.EntityFramework.Model;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [EntityFrameworkInternal]
    public class AppearanceDataEntityType
    {
        /// <summary>
        /// Returns the registered type so the caller can keep building on it; the navigation
        /// counted below is not added in this method.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts describe the finished shape of the type: four properties, one key, one
            // navigation and no indexes or foreign keys. Snapshot tracking means EF finds changes
            // by comparing against copies taken at load time.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.AppearanceData",
                typeof(AppearanceData),
                baseEntityType,
                sharedClrType: false,
                changeTrackingStrategy: ChangeTrackingStrategy.Snapshot,
                indexerPropertyInfo: null,
                propertyBag: false,
                discriminatorProperty: null,
                discriminatorValue: null,
                derivedTypesCount: 0,
                propertyCount: 4,
                complexPropertyCount: 0,
                navigationCount: 1,
                skipNavigationCount: 0,
                servicePropertyCount: 0,
                foreignKeyCount: 0,
                unnamedIndexCount: 0,
                namedIndexCount: 0,
                keyCount: 1,
                triggerCount: 0);

            // Id is required and gets a value on add from the factory below, so a new entity has
            // its key on the client before the insert. afterSaveBehavior Throw makes EF reject any
            // change to Id once the row is saved. PreferField makes EF read and write the compiler
            // backing field instead of the property accessors.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(AppearanceData).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AppearanceData).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                maxLength: null,
                unicode: null,
                precision: null,
                scale: null,
                providerValueComparer: null,
                valueComparer: null,
                keyValueComparer: null,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                jsonValueReaderWriter: null,
                valueConverter: null,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));

            // Strategy None keeps Npgsql from making the column an identity or serial column, so
            // the client-generated value is the one stored.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The optional Guid has no generator, and null is its unset value.
            var characterClassId = runtimeEntityType.AddProperty(
                "CharacterClassId",
                typeof(Guid?),
                propertyInfo: typeof(AppearanceData).GetProperty("CharacterClassId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AppearanceData).GetField("<CharacterClassId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);

            characterClassId.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // This required bool has no generator, and false is the value EF treats as unset.
            var fullAncientSetEquipped = runtimeEntityType.AddProperty(
                "FullAncientSetEquipped",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AppearanceData).GetProperty("FullAncientSetEquipped", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AppearanceData).GetField("<FullAncientSetEquipped>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: false);

            fullAncientSetEquipped.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Pose is required and typed as the CharacterPose enum.
            var pose = runtimeEntityType.AddProperty(
                "Pose",
                typeof(RENVOLOR.DataModel.Entities.CharacterPose),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.AppearanceData).GetProperty("Pose", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.AppearanceData).GetField("<Pose>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false);
            // The sentinel is given in stored form, byte 0, so EF converts it back through the
            // property's mapping to get the CharacterPose value that counts as unset.
            pose.SetSentinelFromProviderValue(((byte)(0)));
            pose.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The key covers Id alone, so one Guid identifies each AppearanceData row.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            // Making this the primary key is what change tracking and identity resolution use to
            // tell entities apart.
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        /// <summary>
        /// Decorates the type returned by Create, so it needs that instance.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, query and view annotations leave the entity mapped only to a
            // table.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Puts the table in the "data" schema instead of the database's default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "AppearanceData");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Builds the compiled EF Core metadata for the PlugInConfiguration entity, so the model is not
 * assembled from conventions at startup. Create registers the entity type with its six properties
 * and the Id primary key and returns it. CreateAnnotations then takes that returned type and maps
 * it to a table, so it must run after Create. Each property is tied to a public property and a
 * backing field: EF writes the field when it materializes rows and uses the property otherwise.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    /// <summary>
    /// Runtime model of the config.PlugInConfiguration table. Every column except Id is read
    /// through members of RENVOLOR.PlugIns.PlugInConfiguration.
    /// </summary>
    [EntityFrameworkInternal]
    public class PlugInConfigurationEntityType
    {
        /// <summary>
        /// Returns the new entity type so it can later be handed to CreateAnnotations;
        /// baseEntityType stays null unless the caller supplies a parent type.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // propertyCount and keyCount size the entity's collections for the six AddProperty
            // calls and the one AddKey call below, so they should change with them.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.PlugInConfiguration",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PlugInConfiguration),
                baseEntityType,
                propertyCount: 6,
                keyCount: 1);

            // When an entity is added while its Id still equals the sentinel, EF generates the Id
            // on the client through the factory's Create. Throw means that changing Id on an
            // already saved, tracked entity makes SaveChanges fail.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PlugInConfiguration).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PlugInConfiguration).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferFieldDuringConstruction,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // None keeps Npgsql from using an identity or serial column, because the key value
            // comes from the client-side generator.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // These lookups use DeclaredOnly, which finds only members declared by the named type
            // itself. That is why they name RENVOLOR.PlugIns.PlugInConfiguration rather than the
            // mapped type. Pointing them at the mapped type would find nothing.
            var customConfiguration = runtimeEntityType.AddProperty(
                "CustomConfiguration",
                typeof(string),
                typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("CustomConfiguration", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetField("_customConfiguration", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferFieldDuringConstruction,
                nullable: true);
            // CustomConfiguration is backed by the named field _customConfiguration, not a
            // compiler-generated one. EF writes that field directly when loading rows, so the
            // property's setter does not run on load.
            customConfiguration.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var customPlugInSource = runtimeEntityType.AddProperty(
                "CustomPlugInSource",
                typeof(string),
                typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("CustomPlugInSource", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetField("<CustomPlugInSource>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferFieldDuringConstruction,
                nullable: true);
            customPlugInSource.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Auto-properties are found through their compiler-generated <Name>k__BackingField, so
            // renaming the property also changes the field name this lookup needs.
            var externalAssemblyName = runtimeEntityType.AddProperty(
                "ExternalAssemblyName",
                typeof(string),
                typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("ExternalAssemblyName", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetField("<ExternalAssemblyName>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferFieldDuringConstruction,
                nullable: true);
            externalAssemblyName.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // IsActive has no nullable flag, so its column is required; false is bool's default,
            // and like CustomConfiguration it loads through a named field.
            var isActive = runtimeEntityType.AddProperty(
                "IsActive",
                typeof(bool),
                typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("IsActive", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetField("_isActive", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferFieldDuringConstruction,
                sentinel: false);
            isActive.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // TypeId is a required Guid with no value generation, so callers must set it
            // themselves before saving.
            var typeId = runtimeEntityType.AddProperty(
                "TypeId",
                typeof(Guid),
                typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("TypeId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetField("<TypeId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferFieldDuringConstruction,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            typeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        /// <summary>
        /// Adds the relational mapping to the entity type that Create returned.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query and view settings leave the entity mapped only to the
            // table, not to a function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Together with the table name below, this gives config.PlugInConfiguration.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "PlugInConfiguration");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

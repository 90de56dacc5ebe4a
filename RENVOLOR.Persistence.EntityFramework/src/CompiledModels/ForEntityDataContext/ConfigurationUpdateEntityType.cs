/*
 * Builds the runtime EF Core metadata for the ConfigurationUpdate entity, with no model building
 * at startup. Create registers the entity type with its eight scalar properties, their converters
 * and value-generation settings, and makes Id the single primary key. CreateAnnotations then
 * attaches the relational mapping to the entity type that Create returned, placing it in table
 * ConfigurationUpdate of schema config. Every property gets the Npgsql annotation that turns off
 * database-side value generation, so the PostgreSQL provider creates no identity or serial column
 * for any of them.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System.ComponentModel;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.ValueGeneration;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Marked as EF Core internal metadata: the model reads it, and application code is not
    /// expected to call it.
    /// </summary>
    [EntityFrameworkInternal]
    public class ConfigurationUpdateEntityType
    {
        /// <summary>
        /// Returns the new entity type so that the caller can pass the same instance to
        /// CreateAnnotations; baseEntityType stays null unless a parent entity type is supplied.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // The counts size the entity's internal collections and must match what follows: eight
            // AddProperty calls and one AddKey call.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ConfigurationUpdate",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ConfigurationUpdate),
                baseEntityType,
                propertyCount: 8,
                keyCount: 1);

            // Id gets its value on the client. When an added entity still holds the sentinel
            // value, EF Core calls the delegate from the factory's Create method, and the factory
            // instance is made once here. Because afterSaveBehavior is Throw, changing Id after
            // the entity has been saved raises an exception instead of issuing an update.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ConfigurationUpdate).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ConfigurationUpdate).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.OnAdd,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new global::RENVOLOR.Persistence.EntityFramework.GuidV7ValueGeneratorFactory().Create);
            // With strategy None, the generator set up above is the only source of Id values. The
            // database supplies no default of its own.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // Unlike Id, this property and every property after it is found by reflection on
            // RENVOLOR.DataModel.Configuration.ConfigurationUpdate. DeclaredOnly limits each
            // lookup to members declared on that exact type, so the property and its backing field
            // must both be declared there. PreferField makes EF read and write the
            // compiler-generated backing field directly rather than going through the property
            // accessors.
            var createdAt = runtimeEntityType.AddProperty(
                "CreatedAt",
                typeof(global::System.Nullable<global::System.DateTime>),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetProperty("CreatedAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetField("<CreatedAt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                afterSaveBehavior: PropertySaveBehavior.Save);
            createdAt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // No nullable argument is given, so the column's nullability is left to the default
            // for this call. The Description and Name properties do not state it, unlike the
            // DateTime? properties.
            var description = runtimeEntityType.AddProperty(
                "Description",
                typeof(global::RENVOLOR.Interfaces.LocalizedString),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetProperty("Description", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetField("<Description>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Save);
            // The column stores the string in LocalizedString.Value. A null Value is written as
            // string.Empty, so on reading it comes back as a LocalizedString built from
            // string.Empty and not as a null.
            description.SetValueConverter(new ValueConverter<global::RENVOLOR.Interfaces.LocalizedString, string>(value => value.Value ?? string.Empty, value => new global::RENVOLOR.Interfaces.LocalizedString(value), null));
            // The sentinel is given as a provider-side string, not as a LocalizedString. EF runs
            // it back through the converter above to get the model-side value it compares against
            // when it decides whether the property has been set.
            description.SetSentinelFromProviderValue("");
            description.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            var installedAt = runtimeEntityType.AddProperty(
                "InstalledAt",
                typeof(global::System.Nullable<global::System.DateTime>),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetProperty("InstalledAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetField("<InstalledAt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                afterSaveBehavior: PropertySaveBehavior.Save);
            installedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // This Guid named Key is an ordinary column, not part of the primary key, and no value
            // is generated for it. The application has to assign it, because EF treats a value
            // equal to the sentinel as unset.
            var key = runtimeEntityType.AddProperty(
                "Key",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetProperty("Key", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetField("<Key>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
                afterSaveBehavior: PropertySaveBehavior.Save);
            key.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            var name = runtimeEntityType.AddProperty(
                "Name",
                typeof(global::RENVOLOR.Interfaces.LocalizedString),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetProperty("Name", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetField("<Name>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                afterSaveBehavior: PropertySaveBehavior.Save);
            // This has the same converter and sentinel pair as Description. If you change one of
            // them, keep both in step or the two columns will round-trip null Values differently.
            name.SetValueConverter(new ValueConverter<global::RENVOLOR.Interfaces.LocalizedString, string>(value => value.Value ?? string.Empty, value => new global::RENVOLOR.Interfaces.LocalizedString(value), null));
            name.SetSentinelFromProviderValue("");
            name.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            var updatedAt = runtimeEntityType.AddProperty(
                "UpdatedAt",
                typeof(global::System.Nullable<global::System.DateTime>),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetProperty("UpdatedAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetField("<UpdatedAt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                afterSaveBehavior: PropertySaveBehavior.Save);
            updatedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // The property is a non-nullable int, so 0 serves as its unset marker. No generator is
            // attached, and EF does not treat it as a concurrency token, so the application must
            // maintain the value itself.
            var version = runtimeEntityType.AddProperty(
                "Version",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetProperty("Version", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConfigurationUpdate).GetField("<Version>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: 0,
                afterSaveBehavior: PropertySaveBehavior.Save);
            version.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key has one column, Id. This is the single key counted in keyCount
            // above, and it is why Id is configured to throw when changed after a save.
            var key0 = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key0);

            return runtimeEntityType;
        }

        /// <summary>
        /// This method only adds annotations. It adds no properties or keys, so it assumes the
        /// entity type has already been filled in by Create.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view annotations mean the entity maps to a table
            // only, not to a function, a raw query or a view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // Together with the schema above, queries and saves target the table
            // config.ConfigurationUpdate.
            runtimeEntityType.AddAnnotation("Relational:TableName", "ConfigurationUpdate");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// The attribute marks the class as EF Core internal API surface, meant for EF's own
    /// infrastructure and not for application code.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class SystemConfigurationEntityType
    {
        /// <summary>
        /// When baseEntityType is null, the entity is added as a root type. The method returns the
        /// populated entity type, which is the input that CreateAnnotations expects.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // propertyCount and keyCount size the entity's internal collections for the twelve
            // AddProperty calls and the one AddKey call below. Keep them in step when adding or
            // removing a property or key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.SystemConfiguration",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.SystemConfiguration),
                baseEntityType,
                propertyCount: 12,
                keyCount: 1);

            // Id is looked up on the Persistence.EntityFramework.Model type, not on the DataModel
            // type used for the other properties. The fieldInfo names the compiler's auto-property
            // backing field, so EF can set the value directly. PropertySaveBehavior.Throw makes
            // any change to Id after the first save raise an exception. When a new entity's Id
            // still equals the sentinel, EF asks the generator from
            // GuidV7ValueGeneratorFactory.Create for a value on add.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.SystemConfiguration).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.SystemConfiguration).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd);
            // With strategy None, Npgsql sets up no identity or serial column, so the key value
            // comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Each lookup uses DeclaredOnly, so it finds a property only when the DataModel type
            // declares it directly. If the property is moved to a base class, GetProperty returns
            // null. The sentinel false is the bool default, so EF reads an unset flag as false.
            var autoStart = runtimeEntityType.AddProperty(
                "AutoStart",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetProperty("AutoStart", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetField("<AutoStart>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: false);
            autoStart.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var autoUpdateSchema = runtimeEntityType.AddProperty(
                "AutoUpdateSchema",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetProperty("AutoUpdateSchema", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetField("<AutoUpdateSchema>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: false);
            autoUpdateSchema.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // No sentinel is passed here, because the enum property's sentinel is set on the next
            // line from its stored form.
            var ipResolver = runtimeEntityType.AddProperty(
                "IpResolver",
                typeof(global::RENVOLOR.Network.IpResolverType),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetProperty("IpResolver", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetField("<IpResolver>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly));
            // The sentinel is given as the provider-side value 0, the stored representation of the
            // enum, rather than as a CLR IpResolverType value.
            ipResolver.SetSentinelFromProviderValue(0);
            ipResolver.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // nullable: true lets the column hold NULL, so an unset parameter is stored as NULL
            // and not as an empty string.
            var ipResolverParameter = runtimeEntityType.AddProperty(
                "IpResolverParameter",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetProperty("IpResolverParameter", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetField("<IpResolverParameter>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            ipResolverParameter.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // An int sentinel of 0 matches the CLR default. None of these int properties is
            // value-generated, so 0 is saved as written.
            var networkAnalyzerLiveBufferSize = runtimeEntityType.AddProperty(
                "NetworkAnalyzerLiveBufferSize",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetProperty("NetworkAnalyzerLiveBufferSize", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetField("<NetworkAnalyzerLiveBufferSize>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0);
            networkAnalyzerLiveBufferSize.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Like the other string properties, the archive path is nullable, and code that reads
            // it must handle null.
            var networkObservationArchivePath = runtimeEntityType.AddProperty(
                "NetworkObservationArchivePath",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetProperty("NetworkObservationArchivePath", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetField("<NetworkObservationArchivePath>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            networkObservationArchivePath.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var networkObservationMaxSessionSizeMb = runtimeEntityType.AddProperty(
                "NetworkObservationMaxSessionSizeMb",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetProperty("NetworkObservationMaxSessionSizeMb", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetField("<NetworkObservationMaxSessionSizeMb>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0);
            networkObservationMaxSessionSizeMb.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var networkObservationMaxTotalSizeMb = runtimeEntityType.AddProperty(
                "NetworkObservationMaxTotalSizeMb",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetProperty("NetworkObservationMaxTotalSizeMb", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetField("<NetworkObservationMaxTotalSizeMb>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0);
            networkObservationMaxTotalSizeMb.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var networkObservationRetentionDays = runtimeEntityType.AddProperty(
                "NetworkObservationRetentionDays",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetProperty("NetworkObservationRetentionDays", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetField("<NetworkObservationRetentionDays>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0);
            networkObservationRetentionDays.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var readConsoleInput = runtimeEntityType.AddProperty(
                "ReadConsoleInput",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetProperty("ReadConsoleInput", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetField("<ReadConsoleInput>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: false);
            readConsoleInput.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // TimeZoneId is stored as a nullable string, with no conversion or length limit set in
            // this metadata.
            var timeZoneId = runtimeEntityType.AddProperty(
                "TimeZoneId",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetProperty("TimeZoneId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.SystemConfiguration).GetField("<TimeZoneId>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            timeZoneId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The key contains only Id, so each row is identified by a single Guid column.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            // Once Id is the primary key, the Throw behavior above keeps a saved row's identity
            // fixed.
            runtimeEntityType.SetPrimaryKey(key);

            // The returned type has properties and a key but no relational mapping until
            // CreateAnnotations is applied to it.
            return runtimeEntityType;
        }

        /// <summary>
        /// Adds the relational annotations that place this entity in a table. It must receive the
        /// RuntimeEntityType built by Create.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view annotations mean the entity is mapped only to
            // a table, not to a function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // The config schema is the one that the Init migration's Up method ensures exists.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // The table name is set explicitly, so renaming the CLR class does not change the
            // table it maps to.
            runtimeEntityType.AddAnnotation("Relational:TableName", "SystemConfiguration");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Builds the runtime EF Core metadata for the PlugInConfiguration entity in three steps that must
 * run in order. Create registers its seven properties, the primary key on Id and an index on
 * GameConfigurationId. CreateForeignKey1 then finds GameConfigurationId and the principal's Id key
 * by name, links them, and adds the RawPlugInConfigurations collection to the principal.
 * CreateAnnotations maps the type to table PlugInConfiguration in schema config. The only state
 * shared between the steps is the RuntimeEntityType that Create returns.
 */
#pragma warning disable 219, 612, 618
#nullable enable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForPlugInConfigurationTypedContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class PlugInConfigurationEntityType
    {
        /// <summary>
        /// With baseEntityType left null, the entity has no base type in the model. The counts
        /// given to AddEntityType match what this file adds: seven properties (Id,
        /// CustomConfiguration, CustomPlugInSource, ExternalAssemblyName, GameConfigurationId,
        /// IsActive, TypeId), the one foreign key that CreateForeignKey1 adds later, one unnamed
        /// index and one key.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType? baseEntityType = null)
        {
            // The entity is registered under the Model.PlugInConfiguration type, and only Id is
            // looked up on that type. The other mapped members are looked up on
            // RENVOLOR.PlugIns.PlugInConfiguration.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.PlugInConfiguration",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PlugInConfiguration),
                baseEntityType,
                propertyCount: 7,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id takes a new value from the GuidV7ValueGeneratorFactory generator when the entity
            // is added while Id still equals the sentinel. PreferField makes reads and writes go
            // through the auto-property backing field. Because afterSaveBehavior is Throw,
            // changing Id after it has been saved makes SaveChanges fail.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PlugInConfiguration).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PlugInConfiguration).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // The model default set in the model class is IdentityByDefaultColumn. None here
            // overrides it, so no identity column is created and the key value comes from the
            // client-side generator.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // This member is declared on RENVOLOR.PlugIns.PlugInConfiguration. Because lookups use
            // DeclaredOnly, they must name the declaring type; if the member moves to another
            // class, the lookup returns null. A null value is stored as NULL.
            var customConfiguration = runtimeEntityType.AddProperty(
                "CustomConfiguration",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("CustomConfiguration", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetField("_customConfiguration", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            customConfiguration.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // CustomPlugInSource and ExternalAssemblyName bind to compiler-named auto-property
            // fields, while CustomConfiguration and IsActive bind to named fields. If a member
            // switches between these forms, the field name here must change too, or GetField
            // returns null.
            var customPlugInSource = runtimeEntityType.AddProperty(
                "CustomPlugInSource",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("CustomPlugInSource", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetField("<CustomPlugInSource>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            customPlugInSource.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var externalAssemblyName = runtimeEntityType.AddProperty(
                "ExternalAssemblyName",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("ExternalAssemblyName", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetField("<ExternalAssemblyName>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            externalAssemblyName.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // GameConfigurationId is a shadow property: it has no CLR property or field, so its
            // value lives only in the change tracker. CreateForeignKey1 makes it the foreign key.
            // Being a nullable Guid, a row may belong to no game configuration.
            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(global::System.Guid?),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // IsActive cannot be null and is read and written through _isActive. Its sentinel,
            // false, equals the CLR default for bool.
            var isActive = runtimeEntityType.AddProperty(
                "IsActive",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("IsActive", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetField("_isActive", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: false);
            isActive.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Unlike Id, TypeId is never generated, so the caller must set it. Its
            // afterSaveBehavior is Save, so a changed TypeId is written on update instead of
            // causing an error.
            var typeId = runtimeEntityType.AddProperty(
                "TypeId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("TypeId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.PlugIns.PlugInConfiguration).GetField("<TypeId>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            typeId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone. CreateForeignKey1 finds the principal's key the same
            // way, by a single Id property.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The index covers the foreign key column, which serves the lookup from a game
            // configuration to its plug-in configurations.
            var index = runtimeEntityType.AddIndex(
                new[] { gameConfigurationId });

            return runtimeEntityType;
        }

        /// <summary>
        /// declaringEntityType must be the result of Create, and principalEntityType must already
        /// have an Id property with a key on it. Both lookups are by name and use the
        /// null-forgiving operator. With Cascade, deleting a GameConfiguration also deletes the
        /// rows that reference it.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

            // The navigation exists only on the principal: the false argument marks it as not on
            // the dependent, so PlugInConfiguration has no reference back. Because eagerLoaded is
            // false, the collection is filled only when explicitly included or loaded.
            var rawPlugInConfigurations = principalEntityType.AddNavigation("RawPlugInConfigurations",
                runtimeForeignKey,
                false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.PlugInConfiguration>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetProperty("RawPlugInConfigurations", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetField("<RawPlugInConfigurations>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Call this after Create. Null function, SQL query and view annotations leave the entity
        /// mapped only to the config.PlugInConfiguration table.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "PlugInConfiguration");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Describes the CashShopPackage entity to Entity Framework Core as runtime metadata, so the model
 * can be built without scanning the entity classes. Create registers the entity with its nine
 * properties, its primary key on Id and a non-unique index on the nullable
 * CashShopConfigurationId. CreateForeignKey1 then looks up that column and the principal's Id key
 * by name, so both entity types must already have been built by their Create methods. It ties each
 * package to a configuration and gives the configuration a RawPackages collection.
 * CreateAnnotations maps the entity to the CashShopPackage table in the config schema.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Marks the class as Entity Framework Core internal infrastructure, part of the model wiring
    /// rather than an API for application code.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class CashShopPackageEntityType
    {
        /// <summary>
        /// Builds the entity type in the given RuntimeModel and returns it to the caller. With no
        /// base type, no derived types and no discriminator, the entity stands alone in its own
        /// table. The relationship and table annotations are added separately by CreateForeignKey1
        /// and CreateAnnotations.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts describe what this method and CreateForeignKey1 add: propertyCount 9
            // matches the nine AddProperty calls below, and keyCount 1 and unnamedIndexCount 1
            // match the key and index at the end. Snapshot tracking means changes are found by
            // comparing against values captured at load time, so the entity class needs no change
            // notifications.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CashShopPackage",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopPackage),
                baseEntityType,
                sharedClrType: false,
                changeTrackingStrategy: global::Microsoft.EntityFrameworkCore.ChangeTrackingStrategy.Snapshot,
                indexerPropertyInfo: null,
                propertyBag: false,
                discriminatorProperty: null,
                discriminatorValue: null,
                derivedTypesCount: 0,
                propertyCount: 9,
                complexPropertyCount: 0,
                navigationCount: 1,
                skipNavigationCount: 0,
                servicePropertyCount: 0,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                namedIndexCount: 0,
                keyCount: 1,
                triggerCount: 0);

            // PreferField makes EF read and write the compiler backing field directly instead of
            // going through the property accessors. Because the value is generated on add, an Id
            // that still equals the sentinel on insert is filled in on the client by the generator
            // from GuidV7ValueGeneratorFactory. afterSaveBehavior Throw makes SaveChanges fail if
            // Id is modified after the row has been saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopPackage).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopPackage).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None tells the Npgsql provider not to create an identity or serial column,
            // so the database never supplies Id; the value always comes from the client-side
            // generator.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // No property or field info is passed, so this is a shadow property: its value lives
            // only in EF's change tracker, not on the class. Being nullable, it lets a package row
            // exist without a configuration. It serves as the foreign key column that
            // CreateForeignKey1 looks up by this exact name.
            var cashShopConfigurationId = runtimeEntityType.AddProperty(
                "CashShopConfigurationId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            cashShopConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // CoinType and the members after it are looked up with DeclaredOnly on
            // RENVOLOR.DataModel.Configuration.CashShopPackage rather than on the mapped type.
            // Moving or renaming one of them there makes that lookup return null.
            var coinType = runtimeEntityType.AddProperty(
                "CoinType",
                typeof(global::RENVOLOR.DataModel.Configuration.CashShopCoinType),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetProperty("CoinType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetField("<CoinType>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            // The sentinel is given in provider terms, so the 0 is turned into a CashShopCoinType
            // through the property's mapping. A coin type whose underlying value is 0 is then
            // treated as "not set" when EF checks for a store default.
            coinType.SetSentinelFromProviderValue(0);
            coinType.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // The flags below are plain required booleans with a false sentinel. They are never
            // generated and can be saved again after insert, so EF writes whatever value the field
            // holds.
            var isBundle = runtimeEntityType.AddProperty(
                "IsBundle",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetProperty("IsBundle", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetField("<IsBundle>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: false);
            isBundle.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            var isForSale = runtimeEntityType.AddProperty(
                "IsForSale",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetProperty("IsForSale", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetField("<IsForSale>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: false);
            isForSale.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            var isGiftable = runtimeEntityType.AddProperty(
                "IsGiftable",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetProperty("IsGiftable", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetField("<IsGiftable>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: false);
            isGiftable.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // Name is stored as a single string column even though the property type is
            // LocalizedString; the value converter set next handles both directions.
            var name = runtimeEntityType.AddProperty(
                "Name",
                typeof(global::RENVOLOR.Interfaces.LocalizedString),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetProperty("Name", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetField("<Name>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            // Writing takes value.Value and turns null into string.Empty; reading wraps the column
            // text in a new LocalizedString. For example, a LocalizedString whose Value is null is
            // stored as an empty string and read back as a LocalizedString built from that empty
            // string, so null does not survive the round trip.
            name.SetValueConverter(new global::Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter<global::RENVOLOR.Interfaces.LocalizedString, string>((global::RENVOLOR.Interfaces.LocalizedString value) => value.Value ?? string.Empty, (string value) => new global::RENVOLOR.Interfaces.LocalizedString(value)));
            // Because the sentinel is set as a provider value, EF passes it through the
            // converter's read side to get the LocalizedString it compares against.
            name.SetSentinelFromProviderValue("");
            name.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // PackageSequence and Price are required ints with a sentinel of 0 that are never
            // generated. Nothing in this model limits their range or sign; any int the field holds
            // is saved as is.
            var packageSequence = runtimeEntityType.AddProperty(
                "PackageSequence",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetProperty("PackageSequence", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetField("<PackageSequence>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: 0);
            packageSequence.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            var price = runtimeEntityType.AddProperty(
                "Price",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetProperty("Price", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopPackage).GetField("<Price>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: 0);
            price.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            // The primary key covers Id alone. CreateForeignKey1 finds the principal's key in the
            // same way, by passing its Id property to FindKey.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The index is non-unique so that many packages can share one configuration id, and it
            // has no name, so the provider's naming convention applies. Null values of the column
            // are indexed too.
            var index = runtimeEntityType.AddIndex(
                new[] { cashShopConfigurationId },
                name: null,
                unique: false);

            return runtimeEntityType;
        }

        /// <summary>
        /// Adds the many-to-one link from this entity, the dependent, to the configuration entity,
        /// the principal. It depends on CashShopConfigurationId on this type and an Id key on the
        /// principal already existing; both are found by name, so renaming either breaks the
        /// lookup. It returns the foreign key after attaching the navigation to it.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // required false together with the nullable column allows packages that have no
            // configuration. unique false makes this one-to-many. Cascade means that deleting a
            // configuration also deletes the packages that point to it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CashShopConfigurationId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: false,
                required: false,
                requiredDependent: false,
                ownership: false);

            // The navigation sits on the principal side (onDependent false) as
            // CashShopConfiguration.RawPackages, reached through its backing field. It is not
            // included automatically in queries (eagerLoaded false), but it may be loaded on first
            // access when lazy loading is turned on for the context.
            var rawPackages = principalEntityType.AddNavigation("RawPackages",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.CashShopPackage>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopConfiguration).GetProperty("RawPackages", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopConfiguration).GetField("<RawPackages>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                eagerLoaded: false,
                lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to the CashShopPackage table in the config schema. The null function,
        /// SQL query and view annotations mark it as mapped to a table only, with no view, function
        /// or raw query.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CashShopPackage");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

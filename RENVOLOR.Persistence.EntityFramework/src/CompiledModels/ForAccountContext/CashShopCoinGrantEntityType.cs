/*
 * Builds the Entity Framework Core runtime metadata for the cash shop coin grant entity, used with
 * the Npgsql PostgreSQL provider. Create registers the entity type with nine properties, a primary
 * key on Id, a unique index on Reference and a composite index on AccountId and AppliedAt.
 * CreateForeignKey1 then links AccountId to the principal entity's Id with cascade delete, and
 * CreateAnnotations maps the type to table CashShopCoinGrant in schema data. Create must run
 * before CreateForeignKey1, because that method looks up the AccountId property by name and
 * expects the principal's Id key to exist already.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext;

#pragma warning disable 219, 612, 618
#nullable disable

/// <summary>
///     Represents the runtime (complied) version of <see cref="T:RENVOLOR.Persistence.EntityFramework.Model.CashShopCoinGrant" />.
/// </summary>
[global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
public class CashShopCoinGrantEntityType
{
    /// <summary>
    /// Registers the entity type and all of its scalar metadata, then returns it so the caller can
    /// add the foreign key and annotations; baseEntityType defaults to null, which registers the
    /// type with no base type.
    /// </summary>
    public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
    {
        // The declared counts match what is added afterwards: nine AddProperty calls, one AddKey,
        // two indexes with a null or omitted name, none with a name, and the single foreign key
        // that CreateForeignKey1 adds later.
        var runtimeEntityType = model.AddEntityType(
            "RENVOLOR.Persistence.EntityFramework.Model.CashShopCoinGrant",
            typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopCoinGrant),
            baseEntityType,
            sharedClrType: false,
            indexerPropertyInfo: null,
            propertyCount: 9,
            complexPropertyCount: 0,
            foreignKeyCount: 1,
            unnamedIndexCount: 2,
            namedIndexCount: 0,
            keyCount: 1);

        // Every property here uses PreferField, so EF reads and writes the compiler-named
        // auto-property backing field found by reflection rather than calling the property
        // accessors. For Id, OnAdd together with the factory's Create lets EF assign a key when an
        // entity is added while still holding the sentinel. The Throw after-save behavior makes
        // any change to Id on an already saved entity raise an exception.
        var id = runtimeEntityType.AddProperty(
            "Id",
            typeof(global::System.Guid),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            concurrencyToken: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
            sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
            valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
        // Strategy None tells Npgsql not to create an identity or serial column, so the key value
        // comes only from the value generator set above and never from the database.
        id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // AccountId is required and never generated, so the caller must set it before saving. It
        // is the dependent column of the foreign key created in CreateForeignKey1 and the leading
        // column of the composite index.
        var accountId = runtimeEntityType.AddProperty(
            "AccountId",
            typeof(global::System.Guid),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("AccountId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<AccountId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            concurrencyToken: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
        accountId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // Amount is a non-nullable int with sentinel 0. It is never generated, so whatever value
        // the entity holds is written as is.
        var amount = runtimeEntityType.AddProperty(
            "Amount",
            typeof(int),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("Amount", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<Amount>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            concurrencyToken: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            sentinel: 0);
        amount.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // AppliedAt is a nullable DateTime with no sentinel argument, because a nullable
        // property's default is null. It forms the second column of the composite index declared
        // below.
        var appliedAt = runtimeEntityType.AddProperty(
            "AppliedAt",
            typeof(global::System.Nullable<global::System.DateTime>),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("AppliedAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<AppliedAt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: true,
            concurrencyToken: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        appliedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // CoinType is stored through the enum's type mapping. Because of that, its sentinel is not
        // given here as an argument and is set separately on the next statement but one.
        var coinType = runtimeEntityType.AddProperty(
            "CoinType",
            typeof(global::RENVOLOR.DataModel.Configuration.CashShopCoinType),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("CoinType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<CoinType>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            concurrencyToken: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        // The sentinel is given in provider form, so the stored value 0 is converted back through
        // the property's mapping to the matching CoinType value, rather than being given as an
        // enum member.
        coinType.SetSentinelFromProviderValue(0);
        coinType.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // CreatedAt is not nullable and never generated, so the application must set it. The
        // sentinel is DateTime's default value, year 1, with Unspecified kind.
        var createdAt = runtimeEntityType.AddProperty(
            "CreatedAt",
            typeof(global::System.DateTime),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("CreatedAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<CreatedAt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: false,
            concurrencyToken: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            sentinel: new global::System.DateTime(1, 1, 1, 0, 0, 0, 0, global::System.DateTimeKind.Unspecified));
        createdAt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // GrantedBy, Reason and Reference are nullable strings. No maximum length annotation is
        // added to any of them here.
        var grantedBy = runtimeEntityType.AddProperty(
            "GrantedBy",
            typeof(string),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("GrantedBy", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<GrantedBy>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: true,
            concurrencyToken: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        grantedBy.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // Reason follows the same shape as GrantedBy: optional text that is written on insert and
        // on update.
        var reason = runtimeEntityType.AddProperty(
            "Reason",
            typeof(string),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("Reason", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<Reason>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: true,
            concurrencyToken: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        reason.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // Reference is the only column covered by the unique index, so any non-null value can
        // appear on at most one grant row.
        var reference = runtimeEntityType.AddProperty(
            "Reference",
            typeof(string),
            propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("Reference", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<Reference>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
            propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
            nullable: true,
            concurrencyToken: false,
            valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
            beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
            afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
        reference.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

        // The primary key consists of Id alone, so an entity's identity depends only on the value
        // that the value generator assigns.
        var key = runtimeEntityType.AddKey(
            new[] { id });
        runtimeEntityType.SetPrimaryKey(key);

        // This is a unique index on Reference with no name set. No NULLS NOT DISTINCT annotation
        // is added here, so under PostgreSQL's default unique-index rules many rows may have a
        // null Reference, while a duplicate non-null value fails on insert or update.
        var index = runtimeEntityType.AddIndex(
            new[] { reference },
            name: null,
            unique: true);

        // This is a non-unique index with AccountId first and AppliedAt second. It can serve
        // lookups by account alone, or by account combined with a condition on AppliedAt, but not
        // lookups on AppliedAt alone.
        var index0 = runtimeEntityType.AddIndex(
            new[] { accountId, appliedAt });

        // Keys and indexes are attached at this point; the foreign key and the table mapping are
        // still to be added through the other two methods.
        return runtimeEntityType;
    }

    /// <summary>
    /// Adds the required relationship from this entity's AccountId to the principal's Id. It
    /// depends on both entity types already having been built by their Create methods, because both
    /// properties and the principal key are found by name.
    /// </summary>
    public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
    {
        // Cascade means that deleting a principal row also deletes its grant rows. Required true
        // matches AccountId being non-nullable, so a grant cannot exist without its principal.
        var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId") },
            principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
            principalEntityType,
            deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
            required: true);

        // The foreign key is returned to the caller, which may then attach navigations or further
        // annotations to it.
        return runtimeForeignKey;
    }

    /// <summary>
    /// Adds the relational annotations that decide where this entity is stored. This runs
    /// separately from Create, and Create does not call it.
    /// </summary>
    public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
    {
        // The null FunctionName, SqlQuery, ViewName and ViewSchema values mean the entity is
        // mapped to a table, not to a database function, a raw SQL query or a view.
        runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
        // With this schema, queries refer to the table as data."CashShopCoinGrant" rather than
        // placing it in the connection's default schema.
        runtimeEntityType.AddAnnotation("Relational:Schema", "data");
        runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
        // The table name is the same as the entity class name and is used as given, with its
        // casing kept.
        runtimeEntityType.AddAnnotation("Relational:TableName", "CashShopCoinGrant");
        runtimeEntityType.AddAnnotation("Relational:ViewName", null);
        runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
    }
}

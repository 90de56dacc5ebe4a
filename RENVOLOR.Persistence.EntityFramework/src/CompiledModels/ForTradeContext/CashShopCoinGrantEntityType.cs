/*
 * Describes, as EF Core runtime metadata, how records with an account id, a coin type, an integer
 * amount, a creation time and optional apply time, granter, reason and reference map to a
 * PostgreSQL table. Create registers the entity type with its nine properties, its primary key and
 * two indexes. CreateForeignKey1 then ties AccountId to the principal entity's Id key, and
 * CreateAnnotations sets the table and schema. CreateForeignKey1 finds AccountId by name, so
 * Create must already have run on the same entity type. The disabled warnings cover assigned but
 * unused locals such as index and index0, and uses of obsolete members.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    /// <summary>
    /// Marks the type as EF Core internal infrastructure rather than API meant for application
    /// code.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Generated code.")]
    public class CashShopCoinGrantEntityType
    {
        /// <summary>
        /// Adds the entity type to the given model and returns it for the later foreign key and
        /// annotation calls; a null baseEntityType leaves it without an inheritance parent.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts match what follows: nine AddProperty calls, one key, two indexes, and the
            // single foreign key that CreateForeignKey1 adds later.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CashShopCoinGrant",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopCoinGrant),
                baseEntityType,
                propertyCount: 9,
                foreignKeyCount: 1,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is generated on add: if it still equals the sentinel Guid.Empty when the entity
            // is added, EF fills it from the GuidV7ValueGeneratorFactory generator, while an Id
            // set by the caller is kept. The Throw save behavior makes a save fail if Id is
            // changed after the entity was stored.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None means no identity or serial column, so the database creates no key and
            // Id comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // AccountId has no value generation, so an unset value is stored as Guid.Empty and
            // must still satisfy the required foreign key added in CreateForeignKey1.
            var accountId = runtimeEntityType.AddProperty(
                "AccountId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("AccountId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<AccountId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            accountId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Amount uses 0 as its sentinel; nothing in this metadata limits its range, so zero or
            // negative amounts pass through.
            var amount = runtimeEntityType.AddProperty(
                "Amount",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("Amount", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<Amount>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: 0);
            amount.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // AppliedAt is nullable, so null is a valid stored value; it is also the second column
            // of the composite index below.
            var appliedAt = runtimeEntityType.AddProperty(
                "AppliedAt",
                typeof(global::System.Nullable<global::System.DateTime>),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("AppliedAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<AppliedAt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            appliedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // CoinType is stored from the CashShopCoinType enum; its sentinel is set on the next
            // line instead of through a sentinel argument.
            var coinType = runtimeEntityType.AddProperty(
                "CoinType",
                typeof(global::RENVOLOR.DataModel.Configuration.CashShopCoinType),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("CoinType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<CoinType>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));
            // The sentinel is given as the stored provider value 0 and is converted to the enum
            // through the property's type mapping.
            coinType.SetSentinelFromProviderValue(0);
            coinType.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // CreatedAt has no value generation, so if the caller never sets it, the default
            // DateTime with Kind Unspecified is what gets stored.
            var createdAt = runtimeEntityType.AddProperty(
                "CreatedAt",
                typeof(global::System.DateTime),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("CreatedAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<CreatedAt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: new global::System.DateTime(1, 1, 1, 0, 0, 0, 0, global::System.DateTimeKind.Unspecified));
            createdAt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // GrantedBy, Reason and Reference are nullable strings, and no maximum length is set
            // for them here.
            var grantedBy = runtimeEntityType.AddProperty(
                "GrantedBy",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("GrantedBy", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<GrantedBy>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            grantedBy.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var reason = runtimeEntityType.AddProperty(
                "Reason",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("Reason", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<Reason>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            reason.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Reference is the only property covered by a unique index.
            var reference = runtimeEntityType.AddProperty(
                "Reference",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetProperty("Reference", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CashShopCoinGrant).GetField("<Reference>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            reference.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key is the single column Id, the same key the generator fills on add.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The database rejects a second row with the same non-null Reference; PostgreSQL
            // unique indexes allow several NULLs by default, so rows without a reference do not
            // collide.
            var index = runtimeEntityType.AddIndex(
                new[] { reference },
                unique: true);

            // With AccountId first, this index serves lookups by AccountId alone or by AccountId
            // together with AppliedAt, but not by AppliedAt alone.
            var index0 = runtimeEntityType.AddIndex(
                new[] { accountId, appliedAt });

            // The same instance must then be passed to CreateForeignKey1 as the declaring type and
            // to CreateAnnotations.
            return runtimeEntityType;
        }

        /// <summary>
        /// Links this entity to the principal entity whose Id key AccountId refers to; the
        /// principal type must already have its Id property and key registered before this call.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // Cascade deletes the dependent rows when their principal row is deleted, and required
            // means every row must point at an existing principal.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                required: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the relational mapping for the entity type built by Create.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query, view name and view schema leave the entity mapped to its
            // table alone.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // Together with the schema above, this places rows in the data."CashShopCoinGrant"
            // table.
            runtimeEntityType.AddAnnotation("Relational:TableName", "CashShopCoinGrant");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

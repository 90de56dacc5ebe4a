#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Marks the type as part of Entity Framework Core's internal surface, meant to be consumed by
    /// the runtime model rather than by application code.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class AccountExternalLinkEntityType
    {
        /// <summary>
        /// Adds the entity type to the given model and returns it. A null baseEntityType makes it a
        /// root type with no inheritance parent. The count arguments (10 properties, 1 foreign key,
        /// 3 unnamed indexes, 1 key) size the metadata collections, so they must stay equal to the
        /// AddProperty, AddIndex, AddKey and foreign-key calls that follow whenever a column or
        /// index is added or removed.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.AccountExternalLink",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AccountExternalLink),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyBag: false,
                propertyCount: 10,
                foreignKeyCount: 1,
                unnamedIndexCount: 3,
                keyCount: 1);

            // Id gets its value when the entity is added, from the generator that
            // GuidV7ValueGeneratorFactory's Create builds. The sentinel is default(Guid), so an Id
            // still holding the default counts as unset and receives a generated value.
            // PropertySaveBehavior.Throw after save means that changing Id on an already saved
            // entity fails on SaveChanges. PreferField makes EF read and write the compiler-backed
            // field directly instead of going through the property accessors.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None tells Npgsql not to create an identity or serial column here, so the
            // database does not generate Id values.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // AccountId is never generated and must be set by the caller. It is the dependent side
            // of the required foreign key added in CreateForeignKey1, and it also leads the unique
            // (AccountId, Provider) index.
            var accountId = runtimeEntityType.AddProperty(
                "AccountId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("AccountId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<AccountId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            accountId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable string with no generated value. It is not part of any key or index.
            var characterName = runtimeEntityType.AddProperty(
                "CharacterName",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("CharacterName", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<CharacterName>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            characterName.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable timestamp with no generated value; null means no expiry has been recorded.
            var codeExpiresAt = runtimeEntityType.AddProperty(
                "CodeExpiresAt",
                typeof(global::System.Nullable<global::System.DateTime>),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("CodeExpiresAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<CodeExpiresAt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            codeExpiresAt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable string that carries the non-unique index below, so several rows may share a
            // hash or leave it null.
            var codeHash = runtimeEntityType.AddProperty(
                "CodeHash",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("CodeHash", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<CodeHash>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            codeHash.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable string that forms the second column of the unique (Provider,
            // ExternalUserId) index.
            var externalUserId = runtimeEntityType.AddProperty(
                "ExternalUserId",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("ExternalUserId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<ExternalUserId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            externalUserId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable string with no generated value and no index.
            var externalUserName = runtimeEntityType.AddProperty(
                "ExternalUserName",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("ExternalUserName", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<ExternalUserName>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            externalUserName.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Nullable timestamp that the code never fills; callers set it.
            var linkedAt = runtimeEntityType.AddProperty(
                "LinkedAt",
                typeof(global::System.Nullable<global::System.DateTime>),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("LinkedAt", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<LinkedAt>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                nullable: true,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            linkedAt.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Enum-typed and non-nullable. Unlike the properties above it passes no save behaviors
            // or access mode, so the model defaults apply to it.
            var notifications = runtimeEntityType.AddProperty(
                "Notifications",
                typeof(global::RENVOLOR.DataModel.Entities.AccountNotificationTypes),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("Notifications", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<Notifications>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            // Sets the sentinel to the enum value whose stored provider value is 0, so that value
            // is what EF treats as unset for this property.
            notifications.SetSentinelFromProviderValue(0);
            notifications.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Non-nullable string, because nullable is not passed. It appears in both unique
            // indexes, so every row must name a provider.
            var provider = runtimeEntityType.AddProperty(
                "Provider",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetProperty("Provider", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.AccountExternalLink).GetField("<Provider>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            provider.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key is Id alone; AccountId plays no part in row identity.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Non-unique index on CodeHash. It serves lookups that filter by the hash without
            // limiting how many rows share a value.
            var index = runtimeEntityType.AddIndex(
                new[] { codeHash });

            // Unique across (AccountId, Provider): an account can hold at most one link per
            // provider. For example, a second row for the same account with Provider "x" conflicts
            // with the first on insert.
            var index0 = runtimeEntityType.AddIndex(
                new[] { accountId, provider },
                unique: true);

            // Unique across (Provider, ExternalUserId): within one provider, a given external user
            // id can belong to only one row, and so to only one account.
            var index1 = runtimeEntityType.AddIndex(
                new[] { provider, externalUserId },
                unique: true);

            // The returned type still has no foreign key or table mapping. Those come from
            // CreateForeignKey1 and CreateAnnotations, which the caller runs next.
            return runtimeEntityType;
        }

        /// <summary>
        /// Builds the single foreign key from this entity's AccountId to the principal's primary
        /// key on Id. It needs the principal's Id key to exist already, so the principal must be
        /// created first. The '!' operators only silence nullable warnings; they do not check that
        /// FindProperty and FindKey actually found anything.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // Cascade removes an account's links when the account is deleted. required: true means
            // every link must point at an existing principal row, which matches the non-nullable
            // Guid AccountId.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AccountId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                required: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Adds the relational mapping. The entity lives in the "AccountExternalLink" table in the
        /// "data" schema. The null function, SQL query and view entries mean it is mapped only to
        /// that table, not to a function, raw query or view.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "AccountExternalLink");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Describes the Account entity to EF Core's runtime model: its nineteen scalar properties, their
 * CLR members, value generation, length limits and sentinels, a primary key on Id and a unique
 * index on LoginName. Create registers the entity type on the RuntimeModel it is given and returns
 * it. CreateAnnotations takes that returned entity type and maps it to the table data.Account.
 * Each property is bound through reflection to a CLR property and its auto-property backing field,
 * and each gets an Npgsql annotation that turns off provider-side identity generation. The class
 * keeps no state of its own; both methods change only the model objects passed to them.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    /// <summary>
    /// Static holder for the Account metadata. It is marked EF-internal, so it describes the
    /// mapping to EF Core and is not an API for application code.
    /// </summary>
    [EntityFrameworkInternal]
    public class AccountEntityType
    {
        /// <summary>
        /// Adds the Account entity type to the model, then its properties, the key and the index in
        /// that order, because the key and the index reference property objects that must already
        /// exist. The optional baseEntityType is passed straight to AddEntityType.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts tell EF Core how many members this entity type will hold. The 19
            // properties match the AddProperty calls below, and the single key and single unnamed
            // index match AddKey and AddIndex.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.Account",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.Account),
                baseEntityType,
                propertyCount: 19,
                navigationCount: 4,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is the key. ValueGenerated.OnAdd with a Guid.Empty sentinel means an Account
            // inserted with an empty Id gets its value from the generator that
            // GuidV7ValueGeneratorFactory.Create builds. PropertySaveBehavior.Throw makes
            // SaveChanges fail if Id is changed after the row has been saved.
            var iD = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Account).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Account).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // NpgsqlValueGenerationStrategy.None keeps Npgsql from giving the column an identity
            // or serial strategy, so the value comes only from the generator set above.
            iD.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Id and VaultId are looked up on the Persistence Model Account, while this and the
            // other properties are looked up on RENVOLOR.DataModel.Entities.Account. With
            // DeclaredOnly, a lookup finds a member only if that exact type declares it.
            // ChatBanUntil is nullable, so a null value is stored as NULL.
            var chatBanUntil = runtimeEntityType.AddProperty(
                "ChatBanUntil",
                typeof(DateTime?),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("ChatBanUntil", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<ChatBanUntil>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            chatBanUntil.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // No nullable argument is passed here, so the EMail string is mapped as required.
            var eMail = runtimeEntityType.AddProperty(
                "EMail",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("EMail", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<EMail>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            eMail.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Integer sentinel 0 is the CLR default. The property has no value generation, so 0 is
            // simply written as a value.
            var goblinPoints = runtimeEntityType.AddProperty(
                "GoblinPoints",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("GoblinPoints", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<GoblinPoints>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            goblinPoints.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Each boolean flag uses false as its sentinel, which is the CLR default, and is
            // stored as written because none of them is generated.
            var isBot = runtimeEntityType.AddProperty(
                "IsBot",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("IsBot", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<IsBot>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            isBot.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var isNetworkObservationActive = runtimeEntityType.AddProperty(
                "IsNetworkObservationActive",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("IsNetworkObservationActive", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<IsNetworkObservationActive>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            isNetworkObservationActive.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var isTemplate = runtimeEntityType.AddProperty(
                "IsTemplate",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("IsTemplate", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<IsTemplate>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            isTemplate.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var isVaultExtended = runtimeEntityType.AddProperty(
                "IsVaultExtended",
                typeof(bool),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("IsVaultExtended", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<IsVaultExtended>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            isVaultExtended.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // LanguageIsoCode holds at most 3 characters. It is marked ValueGenerated.OnAdd
            // together with a database default, so a new Account whose value is still the string
            // sentinel, null, has the column left out of the INSERT.
            var languageIsoCode = runtimeEntityType.AddProperty(
                "LanguageIsoCode",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("LanguageIsoCode", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<LanguageIsoCode>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                maxLength: 3);
            // As on every property here, Npgsql generation is off. The default value below is what
            // fills the column.
            languageIsoCode.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The database default supplies "en" when the INSERT omits the column. For example, an
            // Account saved without a language is read back with LanguageIsoCode "en".
            languageIsoCode.AddAnnotation("Relational:DefaultValue", "en");

            // LoginName is capped at 10 characters. It is also the only column of the unique index
            // added below.
            var loginName = runtimeEntityType.AddProperty(
                "LoginName",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("LoginName", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<LoginName>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                maxLength: 10);
            loginName.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // PasswordHash is a required string with no length limit set here.
            var passwordHash = runtimeEntityType.AddProperty(
                "PasswordHash",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("PasswordHash", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<PasswordHash>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            passwordHash.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The sentinel is the minimum DateTime with Unspecified kind, the CLR default.
            // RegistrationDate is not generated, so an Account inserted without setting it stores
            // that minimum date.
            var registrationDate = runtimeEntityType.AddProperty(
                "RegistrationDate",
                typeof(DateTime),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("RegistrationDate", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<RegistrationDate>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));
            registrationDate.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // SecurityCode, like VaultPassword below, is a required string with no maximum length
            // given.
            var securityCode = runtimeEntityType.AddProperty(
                "SecurityCode",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("SecurityCode", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<SecurityCode>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            securityCode.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // State uses the AccountState enum, so its sentinel is set from the provider side
            // below rather than as a CLR value.
            var state = runtimeEntityType.AddProperty(
                "State",
                typeof(RENVOLOR.DataModel.Entities.AccountState),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("State", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<State>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            // The sentinel is given as provider value 0 and converted back through the property's
            // mapping, so the enum member that maps to 0 counts as unset.
            state.SetSentinelFromProviderValue(0);
            state.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // TimeZone is stored as a 16-bit short with a sentinel of 0. The cast keeps the
            // sentinel's type equal to the property type.
            var timeZone = runtimeEntityType.AddProperty(
                "TimeZone",
                typeof(short),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("TimeZone", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<TimeZone>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: (short)0);
            timeZone.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // VaultId is a nullable Guid declared on the Persistence Model Account. Null means the
            // Account has no vault value stored.
            var vaultId = runtimeEntityType.AddProperty(
                "VaultId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Account).GetProperty("VaultId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.Account).GetField("<VaultId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            vaultId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // VaultPassword is mapped as a required string.
            var vaultPassword = runtimeEntityType.AddProperty(
                "VaultPassword",
                typeof(string),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("VaultPassword", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<VaultPassword>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            vaultPassword.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // WCoinC and WCoinP are plain ints with sentinel 0 and no value generation.
            var wCoinC = runtimeEntityType.AddProperty(
                "WCoinC",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("WCoinC", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<WCoinC>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            wCoinC.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var wCoinP = runtimeEntityType.AddProperty(
                "WCoinP",
                typeof(int),
                propertyInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetProperty("WCoinP", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Entities.Account).GetField("<WCoinP>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: 0);
            wCoinP.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The key holds only Id. It must be created with AddKey before SetPrimaryKey can make
            // it the primary key.
            var key = runtimeEntityType.AddKey(
                new[] { iD });
            // Marking this key as primary makes Id the identity EF Core uses to track and update
            // Account rows.
            runtimeEntityType.SetPrimaryKey(key);

            // The unique index on LoginName lets the database reject a second Account with the
            // same login name. It is unnamed, which matches unnamedIndexCount 1.
            var index = runtimeEntityType.AddIndex(
                new[] { loginName },
                unique: true);

            // The returned entity type is the one CreateAnnotations expects, so callers pass this
            // result on to it.
            return runtimeEntityType;
        }

        /// <summary>
        /// Adds the relational mapping to an entity type that has already been created. It must
        /// receive the object returned by Create for the Account annotations to land on the right
        /// type.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query, view name and view schema mean Account is mapped to none
            // of these and is read only from its table.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Places the table in the PostgreSQL schema "data" rather than the default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // The table name is "Account", so queries go to data.Account.
            runtimeEntityType.AddAnnotation("Relational:TableName", "Account");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

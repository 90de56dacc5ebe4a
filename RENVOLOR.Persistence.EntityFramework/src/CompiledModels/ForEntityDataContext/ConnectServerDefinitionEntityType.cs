/*
 * Describes to Entity Framework Core, at run time, how the ConnectServerDefinition entity maps to
 * a PostgreSQL table through the Npgsql provider. Create registers the entity type on a
 * RuntimeModel with its 17 scalar properties, a Guid primary key and an index on ClientId.
 * CreateForeignKey1 then ties ClientId to another entity type's Id key and adds the RawClient
 * navigation, and CreateAnnotations sets the table and schema. The methods keep no state of their
 * own; they share only the RuntimeEntityType passed between them. Create must run before
 * CreateForeignKey1, which finds ClientId by name on the type Create built, and the principal type
 * must already have a key on Id.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Marks the class as Entity Framework infrastructure whose static methods build model metadata
    /// rather than serve application code.
    /// </summary>
    [EntityFrameworkInternal]
    public class ConnectServerDefinitionEntityType
    {
        /// <summary>
        /// Adds the entity type and everything that belongs to it alone: properties, key and index.
        /// baseEntityType is passed straight through, so null registers a root type with no
        /// inheritance parent. Relationships and table mapping come later from the other two
        /// methods.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The entity is registered under the persistence-layer CLR type, while most properties
            // below are reflected on the data-model type. The counts size the type for what
            // follows: 17 properties, one navigation, one foreign key, one unnamed index and one
            // key, counting what CreateForeignKey1 adds.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ConnectServerDefinition",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ConnectServerDefinition),
                baseEntityType,
                propertyCount: 17,
                navigationCount: 1,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is the primary key. With ValueGenerated.OnAdd and the factory's Create delegate,
            // an entity added while Id still equals the sentinel gets its value from that
            // generator on the client. PropertySaveBehavior.Throw makes a change to Id after the
            // first save fail on saving instead of rewriting the key. PreferField sends reads and
            // writes to the auto-property's backing field directly.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<Id>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps Npgsql from making this an identity or serial column, so the
            // only source of new Ids is the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // DeclaredOnly limits reflection to members declared on the named type itself, so each
            // property must be looked up on the type that declares it. This one comes from the
            // data-model type, unlike ClientId below.
            var checkMaxConnectionsPerAddress = runtimeEntityType.AddProperty(
                "CheckMaxConnectionsPerAddress",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("CheckMaxConnectionsPerAddress", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<CheckMaxConnectionsPerAddress>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: false);
            // Every scalar column carries this same None strategy, so no database-side value
            // generation is configured for any property of this entity.
            checkMaxConnectionsPerAddress.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ClientId is reflected on the persistence-layer type, not the data-model type. It is
            // the dependent column of the foreign key built in CreateForeignKey1, which finds it
            // by this exact name. Being a nullable Guid, a null value means the definition is
            // linked to no client.
            var clientId = runtimeEntityType.AddProperty(
                "ClientId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ConnectServerDefinition).GetProperty("ClientId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ConnectServerDefinition).GetField("<ClientId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: null);
            clientId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Because the value is never generated, the sentinel 0 only records the CLR default; a
            // port of 0 is stored like any other number, and the mapping sets no range on it.
            var clientListenerPort = runtimeEntityType.AddProperty(
                "ClientListenerPort",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("ClientListenerPort", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<ClientListenerPort>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            clientListenerPort.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A nullable byte array, so the column may hold null as well as an empty array, and
            // the two stay distinct.
            var currentPatchVersion = runtimeEntityType.AddProperty(
                "CurrentPatchVersion",
                typeof(byte[]),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("CurrentPatchVersion", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<CurrentPatchVersion>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: null);
            currentPatchVersion.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Description is a string with nullable false, so its column is required and a null
            // Description cannot be stored. The null sentinel is just the reference-type default.
            var description = runtimeEntityType.AddProperty(
                "Description",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("Description", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<Description>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: null);
            description.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Booleans take false as sentinel. With ValueGenerated.Never, a false value is
            // inserted as written and not swapped for a database default.
            var disconnectOnUnknownPacket = runtimeEntityType.AddProperty(
                "DisconnectOnUnknownPacket",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("DisconnectOnUnknownPacket", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<DisconnectOnUnknownPacket>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: false);
            disconnectOnUnknownPacket.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ListenerBacklog and the int limits after it share one shape: required, never
            // generated, and saved both before and after the first insert, so they can be updated
            // freely.
            var listenerBacklog = runtimeEntityType.AddProperty(
                "ListenerBacklog",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("ListenerBacklog", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<ListenerBacklog>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            listenerBacklog.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var maxConnections = runtimeEntityType.AddProperty(
                "MaxConnections",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("MaxConnections", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<MaxConnections>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            maxConnections.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // MaxConnectionsPerAddress is stored independently of the
            // CheckMaxConnectionsPerAddress flag; the mapping places no link or constraint between
            // the two.
            var maxConnectionsPerAddress = runtimeEntityType.AddProperty(
                "MaxConnectionsPerAddress",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("MaxConnectionsPerAddress", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<MaxConnectionsPerAddress>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            maxConnectionsPerAddress.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Like the other counters, this is a plain required int with no check constraint, so
            // negative values are not rejected here.
            var maxFtpRequests = runtimeEntityType.AddProperty(
                "MaxFtpRequests",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("MaxFtpRequests", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<MaxFtpRequests>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            maxFtpRequests.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var maxIpRequests = runtimeEntityType.AddProperty(
                "MaxIpRequests",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("MaxIpRequests", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<MaxIpRequests>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            maxIpRequests.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Each request limit is its own column; none are grouped or indexed, so they are read
            // and written only as part of the whole row.
            var maxServerListRequests = runtimeEntityType.AddProperty(
                "MaxServerListRequests",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("MaxServerListRequests", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<MaxServerListRequests>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            maxServerListRequests.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // MaximumReceiveSize is a byte, so it holds only 0 to 255. The sentinel is cast to
            // byte so its type matches the property's CLR type rather than int.
            var maximumReceiveSize = runtimeEntityType.AddProperty(
                "MaximumReceiveSize",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("MaximumReceiveSize", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<MaximumReceiveSize>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            maximumReceiveSize.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // PatchAddress, like Description, is a required string column whose null sentinel is
            // only the reference-type default.
            var patchAddress = runtimeEntityType.AddProperty(
                "PatchAddress",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("PatchAddress", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<PatchAddress>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: null);
            patchAddress.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // ServerId is also a byte, 0 to 255. It is neither a key nor indexed here, so the
            // mapping does not enforce uniqueness across rows.
            var serverId = runtimeEntityType.AddProperty(
                "ServerId",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("ServerId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<ServerId>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            serverId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Npgsql maps TimeSpan to a PostgreSQL interval by default. The sentinel is a
            // zero-tick span, which is the CLR default for TimeSpan.
            var timeout = runtimeEntityType.AddProperty(
                "Timeout",
                typeof(global::System.TimeSpan),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetProperty("Timeout", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.ConnectServerDefinition).GetField("<Timeout>k__BackingField", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: ValueGenerated.Never,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new global::System.TimeSpan(0L));
            timeout.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The primary key consists of Id alone; this is why Id was given the Throw behavior
            // after saving.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            // Marking this key as primary also makes it the key that other types reach when they
            // look it up by Id.
            runtimeEntityType.SetPrimaryKey(key);

            // The index covers ClientId, the foreign-key column, so lookups and joins by client
            // can use it. It is left unnamed, so no explicit index name is fixed in the model.
            var index = runtimeEntityType.AddIndex(
                new[] { clientId });

            // The returned type is what CreateForeignKey1 expects as declaringEntityType and what
            // CreateAnnotations annotates.
            return runtimeEntityType;
        }

        /// <summary>
        /// Links this type, as the dependent, to principalEntityType through ClientId and adds the
        /// RawClient navigation. The lookups are asserted non-null with !, so both ClientId on this
        /// type and a key on the principal's Id must already exist.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // With ClientSetNull, deleting a tracked principal makes EF set ClientId to null on
            // the dependents it has loaded. For example, deleting a client with two loaded
            // definitions nulls both before the DELETE is sent. The database is not told to
            // cascade, so a referencing row that was not loaded makes the delete fail on the
            // constraint.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ClientId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.ClientSetNull);

            // RawClient sits on the dependent side and is typed GameClientDefinition. It is
            // reflected on the persistence-layer type, and since fieldInfo is null there is no
            // backing field to prefer, so EF falls back to the property's accessors.
            var rawClient = declaringEntityType.AddNavigation("RawClient",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameClientDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ConnectServerDefinition).GetProperty("RawClient", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: null,
                propertyAccessMode: PropertyAccessMode.PreferField);

            // The navigation added above hangs off this key, so the caller can reach both through
            // the returned object.
            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to a single table and states explicitly that no other kind of storage
        /// target is used.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // A null function name, together with the null SQL query and view entries, rules out
            // those alternative mappings, leaving the table as the only source for reads and
            // target for writes.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // With schema config, SQL addresses the table as config."ConnectServerDefinition", so
            // the database must hold the table in that schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // The table name equals the CLR type's short name. Changing it here without a matching
            // database change would point queries at a missing table.
            runtimeEntityType.AddAnnotation("Relational:TableName", "ConnectServerDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            // ViewSchema stays null along with ViewName, since the entity has no view mapping.
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

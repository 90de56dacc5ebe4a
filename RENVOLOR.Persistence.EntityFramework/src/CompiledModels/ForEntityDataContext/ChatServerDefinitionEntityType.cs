/*
 * Builds the runtime Entity Framework Core metadata for the persisted chat server definition.
 * Create adds seven properties to the given RuntimeModel, binds each to a public property and its
 * auto-property backing field through reflection, and makes Id the single primary key.
 * CreateAnnotations maps the entity to its relational table as a separate step, working on an
 * entity type that already exists.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion.Internal;
using RENVOLOR.Persistence.EntityFramework;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class ChatServerDefinitionEntityType
    {
        /// <summary>
        /// Registers the entity type under its full CLR name. baseEntityType defaults to null,
        /// which leaves the type at the root of any hierarchy unless a caller passes a base.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // propertyCount and keyCount match the seven AddProperty calls and the one AddKey call
            // below, so keep them in step whenever a property or key is added or removed.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.ChatServerDefinition",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ChatServerDefinition),
                baseEntityType,
                propertyCount: 7,
                keyCount: 1);

            // Id is generated on the client when an entity is added. A Guid equal to the sentinel,
            // the default Guid, counts as unset and is filled from GuidV7ValueGeneratorFactory,
            // while any other value is kept. Changing Id after it has been saved throws, as it is
            // the primary key.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ChatServerDefinition).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ChatServerDefinition).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None tells the Npgsql provider not to give Id an identity or serial column,
            // so the database does not generate the key.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // From here on, each property is bound through the configuration ChatServerDefinition
            // type. With DeclaredOnly, GetProperty and GetField find only members declared
            // directly on that type, not inherited ones.
            var clientCleanUpInterval = runtimeEntityType.AddProperty(
                "ClientCleanUpInterval",
                typeof(TimeSpan),
                typeof(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition).GetProperty("ClientCleanUpInterval", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition).GetField("<ClientCleanUpInterval>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new TimeSpan(0, 0, 0, 0, 0));
            clientCleanUpInterval.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var clientTimeout = runtimeEntityType.AddProperty(
                "ClientTimeout",
                typeof(TimeSpan),
                typeof(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition).GetProperty("ClientTimeout", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition).GetField("<ClientTimeout>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new TimeSpan(0, 0, 0, 0, 0));
            clientTimeout.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Description gets no sentinel argument, unlike the value-type properties around it,
            // because a string's default is null.
            var description = runtimeEntityType.AddProperty(
                "Description",
                typeof(string),
                typeof(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition).GetProperty("Description", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition).GetField("<Description>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save);
            description.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // MaximumConnections uses 0, the int default, as its sentinel. This metadata declares
            // no range check, so negative values are stored as given.
            var maximumConnections = runtimeEntityType.AddProperty(
                "MaximumConnections",
                typeof(int),
                typeof(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition).GetProperty("MaximumConnections", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition).GetField("<MaximumConnections>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: 0);
            maximumConnections.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var roomCleanUpInterval = runtimeEntityType.AddProperty(
                "RoomCleanUpInterval",
                typeof(TimeSpan),
                typeof(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition).GetProperty("RoomCleanUpInterval", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition).GetField("<RoomCleanUpInterval>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: new TimeSpan(0, 0, 0, 0, 0));
            roomCleanUpInterval.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // ServerId is a byte, so it holds 0 to 255, and 0 is both its sentinel and its
            // default.
            var serverId = runtimeEntityType.AddProperty(
                "ServerId",
                typeof(byte),
                typeof(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition).GetProperty("ServerId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                typeof(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition).GetField("<ServerId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                afterSaveBehavior: PropertySaveBehavior.Save,
                sentinel: (byte)0);
            serverId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The key is built from the Id property object created above, not from its name, and
            // SetPrimaryKey then makes it primary. It is the only key, matching keyCount: 1.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        /// <summary>
        /// Attaches relational mapping data to an entity type such as the one Create returns. The
        /// null entries state that the entity maps to no function, raw SQL query or view.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Together with the table name below, this places rows in config.ChatServerDefinition
            // rather than in the default schema.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "ChatServerDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Builds compiled EF Core metadata for PowerUpDefinition. Create registers three properties, the
 * Id primary key and a unique index on BoostId, and returns the entity type. CreateForeignKey1
 * then links BoostId to the Id key of a principal type passed in and adds the RawBoost navigation.
 * Because it looks up properties and keys by name, both entity types must already have been built
 * by Create. CreateAnnotations maps the finished type to config.PowerUpDefinition.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class PowerUpDefinitionEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts cover everything this class adds across Create and CreateForeignKey1:
            // three properties, the RawBoost navigation, one foreign key, one unnamed index and
            // one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition),
                baseEntityType,
                propertyCount: 3,
                navigationCount: 1,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is generated on the client on add while it equals the sentinel, and SaveChanges
            // fails if it is changed after save.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferFieldDuringConstruction,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // BoostId is a nullable Guid, so a definition can exist without a boost;
            // CreateForeignKey1 makes it the foreign key column.
            var boostId = runtimeEntityType.AddProperty(
                "BoostId",
                typeof(Guid?),
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition).GetProperty("BoostId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition).GetField("<BoostId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferFieldDuringConstruction,
                nullable: true);
            boostId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // TargetAttributeId is nullable as well, so rows may leave it unset.
            var targetAttributeId = runtimeEntityType.AddProperty(
                "TargetAttributeId",
                typeof(Guid?),
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition).GetProperty("TargetAttributeId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition).GetField("<TargetAttributeId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                PropertyAccessMode.PreferFieldDuringConstruction,
                nullable: true);
            targetAttributeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // PostgreSQL unique indexes treat NULLs as distinct by default. For example, two rows
            // with BoostId NULL are both allowed, but two rows sharing one Guid are rejected.
            var index = runtimeEntityType.AddIndex(
                new[] { boostId },
                unique: true);

            return runtimeEntityType;
        }

        /// <summary>
        /// The principal type must already have a key made of its Id property, since FindKey looks
        /// the key up by that property.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            // unique: true makes this a one-to-one relationship, in line with the unique index.
            // Cascade means deleting the principal row also deletes the PowerUpDefinition that
            // points to it.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("BoostId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade,
                unique: true);

            // RawBoost sits on the dependent, is typed as PowerUpDefinitionValue, and holds the
            // row whose Id equals BoostId once it is loaded. It is registered with only its public
            // property, with no backing field.
            var rawBoost = declaringEntityType.AddNavigation("RawBoost",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinitionValue),
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition).GetProperty("RawBoost", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferFieldDuringConstruction);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to the config.PowerUpDefinition table and leaves the function, SQL query
        /// and view settings null.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "PowerUpDefinition");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

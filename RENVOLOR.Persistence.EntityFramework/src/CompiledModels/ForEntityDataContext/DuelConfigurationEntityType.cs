/*
 * Builds the Entity Framework Core runtime metadata for the persistence DuelConfiguration entity:
 * six mapped properties, a primary key on Id, an index on ExitId, an optional link to an ExitGate,
 * and its table mapping. Create registers the entity type and its scalar properties on the
 * RuntimeModel and returns that type. CreateForeignKey1 then ties ExitId to the principal's Id key
 * and adds the RawExit navigation, and CreateAnnotations places the entity in a table. Order
 * matters: CreateForeignKey1 looks up ExitId by name, so Create must already have run for the
 * declaring type, and the principal type must already hold a key on Id.
 */
#pragma warning disable 219, 612, 618
#nullable enable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Holds only static builder methods and keeps no state between calls; every result lives in
    /// the RuntimeModel or entity type passed in.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class DuelConfigurationEntityType
    {
        /// <summary>
        /// A null baseEntityType registers DuelConfiguration as a root type, and the method returns
        /// the new entity type so later steps can attach foreign keys and annotations to it.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType? baseEntityType = null)
        {
            // The counts describe what follows: six AddProperty calls, one key, one index without
            // a name, and one foreign key, which CreateForeignKey1 adds. No discriminator is
            // given, so no type hierarchy is mapped in this table.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyBag: false,
                discriminatorProperty: null,
                discriminatorValue: null,
                derivedTypesCount: 0,
                propertyCount: 6,
                navigationCount: 2,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is filled on insert (OnAdd) by the delegate from
            // GuidV7ValueGeneratorFactory.Create. Its afterSaveBehavior of Throw makes Entity
            // Framework reject a change to the key once the row is saved. PreferField makes Entity
            // Framework read and write the compiler backing field directly, bypassing any setter
            // logic.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // A strategy of None keeps the Npgsql provider from using an identity or serial
            // column, so the key value comes from the client-side generator set above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // EntranceFee and the other integer settings are looked up on
            // RENVOLOR.DataModel.Configuration.DuelConfiguration rather than on the persistence
            // class. With DeclaredOnly, reflection finds a member only on the exact type that
            // declares it, so renaming or moving the property breaks this lookup.
            var entranceFee = runtimeEntityType.AddProperty(
                "EntranceFee",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DuelConfiguration).GetProperty("EntranceFee", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DuelConfiguration).GetField("<EntranceFee>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: 0);
            entranceFee.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // ExitId is the only nullable property, so it carries no sentinel. A null here means
            // the configuration has no exit gate; the matching relationship is optional.
            var exitId = runtimeEntityType.AddProperty(
                "ExitId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration).GetProperty("ExitId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration).GetField("<ExitId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
            exitId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // MaximumScore, like the other integer settings, is never generated and can be updated
            // freely after save (Save for both before and after).
            var maximumScore = runtimeEntityType.AddProperty(
                "MaximumScore",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DuelConfiguration).GetProperty("MaximumScore", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DuelConfiguration).GetField("<MaximumScore>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: 0);
            maximumScore.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Same mapping pattern as MaximumScore; only the property name differs.
            var maximumSpectatorsPerDuelRoom = runtimeEntityType.AddProperty(
                "MaximumSpectatorsPerDuelRoom",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DuelConfiguration).GetProperty("MaximumSpectatorsPerDuelRoom", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DuelConfiguration).GetField("<MaximumSpectatorsPerDuelRoom>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: 0);
            maximumSpectatorsPerDuelRoom.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Same mapping pattern as the other integer settings.
            var minimumCharacterLevel = runtimeEntityType.AddProperty(
                "MinimumCharacterLevel",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DuelConfiguration).GetProperty("MinimumCharacterLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DuelConfiguration).GetField("<MinimumCharacterLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: 0);
            minimumCharacterLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key consists only of Id. CreateForeignKey1 finds the principal key by
            // its property list, so an ExitGate key built the same way is what it expects.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The unnamed, non-unique index on ExitId supports the foreign key defined in
            // CreateForeignKey1. Many configurations may share one exit gate.
            var index = runtimeEntityType.AddIndex(
                new[] { exitId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Takes DuelConfiguration as declaringEntityType and the ExitGate entity type as
        /// principalEntityType. The ! operators assume ExitId exists on the dependent and a key on
        /// Id exists on the principal, so both Create methods must run first.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // ClientSetNull means deleting a tracked ExitGate makes Entity Framework set ExitId to
            // null on tracked configurations in memory; the database itself is not told to
            // cascade. With unique false and required false, a configuration has at most one exit,
            // and an exit may serve many configurations.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ExitId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.ClientSetNull,
                unique: false,
                required: false,
                requiredDependent: false,
                ownership: false);

            // RawExit sits on the dependent side (onDependent: true) and is typed as ExitGate.
            // With fieldInfo null, access goes through the property. Lazy loading is allowed, and
            // the navigation is not eagerly included in queries.
            declaringEntityType.AddNavigation("RawExit", runtimeForeignKey, onDependent: true, typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate), typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration).GetProperty("RawExit", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!, fieldInfo: null, propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField, eagerLoaded: false, lazyLoadingEnabled: true);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the relational mapping for the entity type. It runs separately from Create and only
        /// adds annotations.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view annotations leave the entity mapped to a table
            // only, with no view, function or raw query as its source.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Together with TableName below, this maps rows to config.DuelConfiguration in
            // PostgreSQL.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "DuelConfiguration");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Builds the runtime EF Core metadata for MasterSkillRoot: a client-generated Guid key, a Name
 * stored as text through a value converter, and a nullable GameConfigurationId foreign key. Create
 * adds the three properties, the key and an index on GameConfigurationId. CreateForeignKey1 then
 * ties that column to GameConfiguration's Id and attaches the RawMasterSkillRoots collection
 * there. CreateAnnotations maps the type to config.MasterSkillRoot.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Interfaces;

#pragma warning disable 219, 612, 618

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class MasterSkillRootEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
        {
            // No navigationCount is given because this type declares no navigation itself; the
            // only one, RawMasterSkillRoots, sits on GameConfiguration.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.MasterSkillRoot",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.MasterSkillRoot),
                baseEntityType,
                propertyCount: 3,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // The value is generated on the client when the entity is added, as a version 7 Guid.
            // The database strategy is None, so the database never supplies it, and it cannot
            // change once saved. Id and Name bind to members declared on
            // RENVOLOR.DataModel.Configuration.MasterSkillRoot rather than on the persistence
            // type.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MasterSkillRoot).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MasterSkillRoot).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Shadow property: with no propertyInfo or fieldInfo, its value lives only in EF's
            // change tracker, not on the object, and is reached through the entry. Nullable, so a
            // root need not belong to a configuration.
            var gameConfigurationId = runtimeEntityType.AddProperty(
                "GameConfigurationId",
                typeof(Guid?),
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            gameConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var name = runtimeEntityType.AddProperty(
                "Name",
                typeof(LocalizedString),
                propertyInfo: typeof(RENVOLOR.DataModel.Configuration.MasterSkillRoot).GetProperty("Name", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.DataModel.Configuration.MasterSkillRoot).GetField("<Name>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);
            // Writes LocalizedString.Value to the column and wraps the read text in a new
            // LocalizedString. A null Value is written as an empty string, so it reads back as a
            // LocalizedString around that string, not as null.
            name.SetValueConverter(new ValueConverter<LocalizedString, string>(value => value.Value ?? string.Empty, value => new LocalizedString(value), null));
            // The sentinel is given as stored text and turned into a LocalizedString by the
            // converter above, which is why this follows SetValueConverter.
            name.SetSentinelFromProviderValue("");
            name.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Serves lookups by configuration, such as loading RawMasterSkillRoots or finding
            // dependents during a cascade delete.
            var index = runtimeEntityType.AddIndex(
                new[] { gameConfigurationId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Without required, GameConfigurationId may stay null. Deleting a GameConfiguration still
        /// cascades to the roots that reference it. The principal must already have an Id key.
        /// </summary>
        public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("GameConfigurationId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: DeleteBehavior.Cascade);

            // Typed over the persistence MasterSkillRoot; PreferField binds it to
            // GameConfiguration's backing field.
            var rawMasterSkillRoots = principalEntityType.AddNavigation("RawMasterSkillRoots",
                runtimeForeignKey,
                onDependent: false,
                typeof(ICollection<RENVOLOR.Persistence.EntityFramework.Model.MasterSkillRoot>),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetProperty("RawMasterSkillRoots", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.GameConfiguration).GetField("<RawMasterSkillRoots>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                propertyAccessMode: PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps to table MasterSkillRoot in schema config, with no function, SQL query or view.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "MasterSkillRoot");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

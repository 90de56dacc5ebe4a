/*
 * Builds Entity Framework Core runtime metadata for the AppearanceData entity as part of a
 * precompiled model. Create registers the entity type on the given RuntimeModel with four scalar
 * properties and a primary key. CreateAnnotations then maps that entity type to a relational
 * table. CreateAnnotations needs the object that Create returns, so Create has to run first. Each
 * property is bound through its public getter and its auto-property backing field, both found by
 * reflection.
 */
using System;
using System.Reflection;
using RENVOLOR.DataModel.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForAccountContext
{
    [EntityFrameworkInternal]
    public class AppearanceDataEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // The counts reserve storage for the members of this entity type; propertyCount 4
            // matches the four AddProperty calls below.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.AppearanceData",
                typeof(RENVOLOR.Persistence.EntityFramework.Model.AppearanceData),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyBag: false,
                propertyCount: 4,
                navigationCount: 1,
                keyCount: 1);

            // The key is generated on insert by the GuidV7 factory only while the property still
            // equals its sentinel (the default Guid). PropertySaveBehavior.Throw makes any change
            // to Id after the row is saved fail instead of being written.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.AppearanceData).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.AppearanceData).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                valueGenerated: ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None stops Npgsql from adding identity or serial generation to the column,
            // because values come from the client-side generator set above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // A nullable Guid with no value generation, so it stays null until it is assigned.
            var characterClassId = runtimeEntityType.AddProperty(
                "CharacterClassId",
                typeof(Guid?),
                propertyInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.AppearanceData).GetProperty("CharacterClassId", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(RENVOLOR.Persistence.EntityFramework.Model.AppearanceData).GetField("<CharacterClassId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                nullable: true);
            characterClassId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The false sentinel lets EF Core tell an unset flag apart from one that was set.
            var fullAncientSetEquipped = runtimeEntityType.AddProperty(
                "FullAncientSetEquipped",
                typeof(bool),
                propertyInfo: typeof(AppearanceData).GetProperty("FullAncientSetEquipped", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AppearanceData).GetField("<FullAncientSetEquipped>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                sentinel: false);
            fullAncientSetEquipped.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            var pose = runtimeEntityType.AddProperty(
                "Pose",
                typeof(CharacterPose),
                propertyInfo: typeof(AppearanceData).GetProperty("Pose", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                fieldInfo: typeof(AppearanceData).GetField("<Pose>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            // The sentinel is given as the stored byte 0 and converted back through the property's
            // value converter, so the enum is stored as a byte.
            pose.SetSentinelFromProviderValue((byte)0);
            pose.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);
            // The primary key has only one column, Id, so its uniqueness rests on the generated
            // Guid values.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        /// <summary>
        /// Null function, SQL query and view annotations leave only the table mapping, so queries
        /// and saves use the AppearanceData table in the data schema.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "AppearanceData");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

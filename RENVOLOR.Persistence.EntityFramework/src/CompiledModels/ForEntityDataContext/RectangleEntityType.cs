/*
 * Builds the Entity Framework Core runtime metadata for the Rectangle entity and maps it to a
 * PostgreSQL table. Create adds the entity type to the given RuntimeModel with a Guid key and four
 * byte coordinates, then returns it. CreateAnnotations takes that returned entity type and
 * attaches its table and schema mapping. Each property is bound by reflection to both its public
 * property and its auto-property backing field.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Persistence.EntityFramework.Model;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// The attribute marks the class as infrastructure meant for Entity Framework Core itself
    /// rather than for application code.
    /// </summary>
    [EntityFrameworkInternal]
    public class RectangleEntityType
    {
        /// <summary>
        /// The counts passed to AddEntityType must agree with the calls that follow: five
        /// AddProperty calls, no navigations or complex properties, and one AddKey. Adding or
        /// removing a property here means changing propertyCount to match.
        /// </summary>
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.Rectangle",
                typeof(Rectangle),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyCount: 5,
                navigationCount: 0,
                complexPropertyCount: 0,
                keyCount: 1);

            // The key is generated when an entity is added, by the generator that
            // GuidV7ValueGeneratorFactory.Create produces. Because afterSaveBehavior is Throw, EF
            // Core throws if the key of an already saved entity is changed.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                typeof(Rectangle).GetProperty("Id", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance)!,
                typeof(Rectangle).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                valueGenerated: ValueGenerated.OnAdd,
                beforeSaveBehavior: PropertySaveBehavior.Save,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // With the Npgsql strategy set to None, no identity or serial column behavior is
            // requested from PostgreSQL, so the key value comes only from the client-side
            // generator.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // PreferField makes EF Core read and write the backing field directly instead of going
            // through the property. As a non-nullable byte, each coordinate holds 0 to 255, so a
            // value such as 300 cannot be stored.
            var x1 = runtimeEntityType.AddProperty(
                "X1",
                typeof(byte),
                typeof(RENVOLOR.DataModel.Configuration.Rectangle).GetProperty("X1", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance)!,
                typeof(RENVOLOR.DataModel.Configuration.Rectangle).GetField("<X1>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            // This is the same None strategy as on the key, so the database does not generate
            // coordinate values.
            x1.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var x2 = runtimeEntityType.AddProperty(
                "X2",
                typeof(byte),
                typeof(RENVOLOR.DataModel.Configuration.Rectangle).GetProperty("X2", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance)!,
                typeof(RENVOLOR.DataModel.Configuration.Rectangle).GetField("<X2>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            x2.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var y1 = runtimeEntityType.AddProperty(
                "Y1",
                typeof(byte),
                typeof(RENVOLOR.DataModel.Configuration.Rectangle).GetProperty("Y1", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance)!,
                typeof(RENVOLOR.DataModel.Configuration.Rectangle).GetField("<Y1>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            y1.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var y2 = runtimeEntityType.AddProperty(
                "Y2",
                typeof(byte),
                typeof(RENVOLOR.DataModel.Configuration.Rectangle).GetProperty("Y2", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance)!,
                typeof(RENVOLOR.DataModel.Configuration.Rectangle).GetField("<Y2>k__BackingField", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            y2.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The key holds only Id, so two rectangles may share all four coordinates as long as
            // their Ids differ.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        /// <summary>
        /// This method must receive the entity type returned by Create, so that the annotations
        /// land on the same object.
        /// </summary>
        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null annotations for function, SQL query and view state that the entity maps to
            // none of these, only to the table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Queries and saves therefore target the Rectangle table inside the config schema,
            // that is config.Rectangle on PostgreSQL.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "Rectangle");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Builds the precompiled Entity Framework Core runtime metadata for the CrywolfData entity,
 * describing five columns and the primary key in code rather than by convention at startup. Create
 * adds the entity type to a RuntimeModel, adds its properties and sets Id as the primary key.
 * CreateAnnotations then adds the relational mapping to the type that Create returns, so Create
 * must run first.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [EntityFrameworkInternal]
    public class CrywolfDataEntityType
    {
        public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
        {
            // propertyCount and keyCount size the entity's storage up front and match the five
            // AddProperty calls and the one AddKey call below, so adding or removing a property
            // means changing these counts too.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CrywolfData",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CrywolfData),
                baseEntityType,
                propertyCount: 5,
                keyCount: 1);

            // Id is filled on insert by a client-side generator from GuidV7ValueGeneratorFactory.
            // PreferField makes EF read and write the compiler-generated backing field instead of
            // the property accessors. PropertySaveBehavior.Throw makes a change to Id fail once
            // the row has been saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(Guid),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CrywolfData).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                valueGenerated: ValueGenerated.OnAdd,
                afterSaveBehavior: PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
            // A value generation strategy of None tells Npgsql not to generate this column in the
            // database, leaving generation to the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // The backing field is looked up by its compiler-given name, so if IsOccupied stops
            // being an auto-property, GetField finds nothing. A sentinel of false is the value EF
            // treats as unset for this bool.
            var isOccupied = runtimeEntityType.AddProperty(
                "IsOccupied",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("IsOccupied", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CrywolfData).GetField("<IsOccupied>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false);
            // Like every property here, this one is annotated so that Npgsql does not generate its
            // value in the database.
            isOccupied.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Set up the same way as IsOccupied: a non-nullable bool read through its backing
            // field, with false as the sentinel.
            var isWarRunning = runtimeEntityType.AddProperty(
                "IsWarRunning",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("IsWarRunning", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CrywolfData).GetField("<IsWarRunning>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                sentinel: false);
            isWarRunning.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // nullable: true matches the DateTime? type, so the column accepts NULL and no
            // sentinel is given.
            var lastBattleEnd = runtimeEntityType.AddProperty(
                "LastBattleEnd",
                typeof(DateTime?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("LastBattleEnd", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CrywolfData).GetField("<LastBattleEnd>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            lastBattleEnd.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // Set up the same way as LastBattleEnd: a nullable DateTime read through its backing
            // field.
            var warStart = runtimeEntityType.AddProperty(
                "WarStart",
                typeof(DateTime?),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.CrywolfData).GetProperty("WarStart", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.CrywolfData).GetField("<WarStart>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                propertyAccessMode: PropertyAccessMode.PreferField,
                nullable: true);
            warStart.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

            // A single-column key on Id. SetPrimaryKey then makes it the entity's primary key.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            return runtimeEntityType;
        }

        public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view annotations state that the entity maps only to
            // a table, not to a function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Together with the table name below, this places the rows in table CrywolfData of the
            // PostgreSQL schema data.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CrywolfData");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

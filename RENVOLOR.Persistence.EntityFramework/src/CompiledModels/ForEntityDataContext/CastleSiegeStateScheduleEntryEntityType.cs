/*
 * Builds the runtime Entity Framework Core metadata that maps the castle siege schedule entry
 * entity to a PostgreSQL table. Create registers the entity type with six properties, a primary
 * key on Id and an index on CastleSiegeConfigurationId. CreateForeignKey1 then ties that column to
 * the principal type's Id and adds the RawStateSchedule collection on the principal.
 * CreateAnnotations sets the table and schema. CreateForeignKey1 looks up
 * "CastleSiegeConfigurationId" by name, so it can only find that property after Create has run on
 * the same entity type.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class CastleSiegeStateScheduleEntryEntityType
    {
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts preallocate the entity's metadata and have to match what is added later:
            // six properties (Id, CastleSiegeConfigurationId, DayOfWeek, Hour, Minute, State), one
            // unnamed index and one key in this method, and one foreign key in CreateForeignKey1.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeStateScheduleEntry",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeStateScheduleEntry),
                baseEntityType,
                propertyCount: 6,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is filled on add by the generator from GuidV7ValueGeneratorFactory whenever it
            // still equals the sentinel Guid. It is written on insert, and changing it after a
            // save throws. PreferField makes EF read and write the compiler backing field rather
            // than the property.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeStateScheduleEntry).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeStateScheduleEntry).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // Strategy None asks the database for no identity or serial column, so Id comes only
            // from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // No propertyInfo or fieldInfo is given, so this is a shadow property: the value lives
            // in the change tracker, not on the CLR object. It is nullable, which matches
            // required: false on the foreign key built from it.
            var castleSiegeConfigurationId = runtimeEntityType.AddProperty(
                "CastleSiegeConfigurationId",
                typeof(global::System.Nullable<global::System.Guid>),
                nullable: true,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            castleSiegeConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // DayOfWeek, Hour, Minute and State are reflected from
            // RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry with DeclaredOnly, so
            // those members must be declared on that exact type, not on the mapped Model type.
            var dayOfWeek = runtimeEntityType.AddProperty(
                "DayOfWeek",
                typeof(global::System.DayOfWeek),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry).GetProperty("DayOfWeek", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry).GetField("<DayOfWeek>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            // The sentinel is given in provider form, 0, rather than as a DayOfWeek value, so it
            // is read through the property's value conversion.
            dayOfWeek.SetSentinelFromProviderValue(0);
            dayOfWeek.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Hour is a byte, so the mapping only limits it to 0 to 255; nothing here keeps it
            // within a day.
            var hour = runtimeEntityType.AddProperty(
                "Hour",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry).GetProperty("Hour", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry).GetField("<Hour>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: (byte)0,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            hour.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var minute = runtimeEntityType.AddProperty(
                "Minute",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry).GetProperty("Minute", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry).GetField("<Minute>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                sentinel: (byte)0,
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            minute.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var state = runtimeEntityType.AddProperty(
                "State",
                typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeState),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry).GetProperty("State", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry).GetField("<State>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);
            // State's sentinel is the provider value (byte)0, which shows the enum is stored as a
            // byte.
            state.SetSentinelFromProviderValue((byte)0);
            state.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Single-column key; Id alone identifies an entry.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // The unnamed index on the foreign key column supports lookups of all entries
            // belonging to one configuration.
            var index = runtimeEntityType.AddIndex(
                new[] { castleSiegeConfigurationId });

            return runtimeEntityType;
        }

        /// <summary>
        /// declaringEntityType is the schedule entry type and principalEntityType is the
        /// configuration type. The principal key is found through its "Id" property. Cascade means
        /// deleting a configuration deletes its entries. unique: false lets one configuration own
        /// many entries, and required: false allows entries whose CastleSiegeConfigurationId is
        /// null.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CastleSiegeConfigurationId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                unique: false,
                required: false);

            // The navigation exists only on the principal (onDependent: false), so an entry has no
            // CLR reference back to its configuration. eagerLoaded: false means the collection is
            // filled only when a query asks for it explicitly.
            var rawStateSchedule = principalEntityType.AddNavigation("RawStateSchedule",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeStateScheduleEntry>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration).GetProperty("RawStateSchedule", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeConfiguration).GetField("<RawStateSchedule>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Maps the entity to table CastleSiegeStateScheduleEntry in schema "config". The null
        /// function, SQL query and view annotations leave the table as the only mapping target.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CastleSiegeStateScheduleEntry");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

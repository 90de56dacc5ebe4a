/*
 * Builds the runtime Entity Framework Core metadata for the DuelArea entity: six properties, a
 * primary key, four indexes, four foreign keys with their navigations, and the relational mapping
 * annotations. Create must run on the model before the CreateForeignKey methods, because each of
 * them looks up a property by name on the entity type that Create returned. Each CreateForeignKey
 * method also needs its principal entity type already built with a key on its "Id" property.
 * CreateAnnotations then places the entity in table "DuelArea" of schema "config". All four
 * foreign key columns are nullable Guids, so every relation from a duel area is optional.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class DuelAreaEntityType
    {
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // These counts must agree with the members added below: six properties, four foreign
            // keys, four indexes and one key. Only the three gate navigations are declared on this
            // entity; RawDuelAreas is added to the principal type, so it is not counted here. Keep
            // the counts in step when adding or removing members.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.DuelArea",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea),
                baseEntityType,
                propertyCount: 6,
                navigationCount: 3,
                foreignKeyCount: 4,
                unnamedIndexCount: 4,
                keyCount: 1);

            // The empty-Guid sentinel marks an unset key. Because the value is generated on add, a
            // DuelArea whose Id still equals the sentinel when added gets a value from the
            // GuidV7ValueGeneratorFactory generator. PropertySaveBehavior.Throw makes EF Core
            // reject any change to Id once the entity has been saved.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // Strategy None means PostgreSQL creates no identity or serial column for Id, so its
            // value comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // No CLR property or field is supplied, so EF Core keeps this foreign key as a shadow
            // property in its change tracker and not on the DuelArea object. It is optional (null
            // means no configuration), and it is never generated; CreateForeignKey1 wires it to
            // the configuration's Id.
            var duelConfigurationId = runtimeEntityType.AddProperty(
                "DuelConfigurationId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                sentinel: null,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            duelConfigurationId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // This optional foreign key to an ExitGate is read and written through its
            // auto-property backing field, because of PreferField. It is never generated, so null
            // stays null until a gate is assigned.
            var firstPlayerGateId = runtimeEntityType.AddProperty(
                "FirstPlayerGateId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea).GetProperty("FirstPlayerGateId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea).GetField("<FirstPlayerGateId>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                sentinel: null,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            firstPlayerGateId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Index is looked up on RENVOLOR.DataModel.Configuration.DuelArea rather than on the
            // persistence DuelArea. With DeclaredOnly, reflection finds only members declared
            // directly on the type it searches. The property is a non-nullable short, and its
            // sentinel is 0.
            var index = runtimeEntityType.AddProperty(
                "Index",
                typeof(short),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.DuelArea).GetProperty("Index", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.DuelArea).GetField("<Index>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: (short)0);
            // As with the other properties, the database does not generate this column; the stored
            // number is whatever the application sets.
            index.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // This optional ExitGate foreign key is handled the same way as FirstPlayerGateId and
            // is linked by CreateForeignKey3.
            var secondPlayerGateId = runtimeEntityType.AddProperty(
                "SecondPlayerGateId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea).GetProperty("SecondPlayerGateId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea).GetField("<SecondPlayerGateId>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                sentinel: null,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            secondPlayerGateId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // This is the third optional ExitGate foreign key; CreateForeignKey4 links it to the
            // RawSpectatorsGate navigation.
            var spectatorsGateId = runtimeEntityType.AddProperty(
                "SpectatorsGateId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea).GetProperty("SpectatorsGateId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea).GetField("<SpectatorsGateId>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true,
                sentinel: null,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never);
            spectatorsGateId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The single-column key on Id is the only key, and it becomes the primary key that
            // identifies each row.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each foreign key column gets its own unnamed index, so lookups and cascades by that
            // column avoid a full scan. This gives four indexes in all, matching
            // unnamedIndexCount.
            var index0 = runtimeEntityType.AddIndex(
                new[] { duelConfigurationId });

            var index1 = runtimeEntityType.AddIndex(
                new[] { firstPlayerGateId });

            var index2 = runtimeEntityType.AddIndex(
                new[] { secondPlayerGateId });

            var index3 = runtimeEntityType.AddIndex(
                new[] { spectatorsGateId });

            // The entity type is returned without its foreign keys or annotations; callers add
            // those afterwards with the methods below.
            return runtimeEntityType;
        }

        /// <summary>
        /// Links DuelConfigurationId to the principal's key on "Id". Cascade delete means that
        /// deleting a configuration also deletes its duel areas.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("DuelConfigurationId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

            // The navigation is placed on the principal (onDependent false) as the
            // DuelConfiguration.RawDuelAreas collection. DuelArea gets no inverse reference, which
            // is why the foreign key above is only a shadow property.
            var rawDuelAreas = principalEntityType.AddNavigation("RawDuelAreas",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration).GetProperty("RawDuelAreas", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelConfiguration).GetField("<RawDuelAreas>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                eagerLoaded: false);

            // The key is returned so the caller can register it with the model alongside the other
            // relations.
            return runtimeForeignKey;
        }

        /// <summary>
        /// Links FirstPlayerGateId to the principal's "Id" key. No deleteBehavior is passed, so
        /// this relation uses AddForeignKey's default and not Cascade.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("FirstPlayerGateId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType);

            // The reference navigation sits on DuelArea itself (onDependent true) and points to a
            // single ExitGate. Only the property is given, with no backing field, and no inverse
            // collection is added on ExitGate.
            var rawFirstPlayerGate = declaringEntityType.AddNavigation("RawFirstPlayerGate",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea).GetProperty("RawFirstPlayerGate", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Same shape as CreateForeignKey2, but for SecondPlayerGateId. A duel area can refer to
        /// two or three distinct gates through separate foreign keys, each with its own navigation.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey3(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SecondPlayerGateId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType);

            // RawSecondPlayerGate is a second independent reference to ExitGate. Its separate
            // foreign key lets EF Core tell it apart from the other gate navigations.
            var rawSecondPlayerGate = declaringEntityType.AddNavigation("RawSecondPlayerGate",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea).GetProperty("RawSecondPlayerGate", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links SpectatorsGateId to the ExitGate key. Like the other gate relations, it is
        /// optional and has no explicit delete behavior.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey4(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("SpectatorsGateId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType);

            // The last gate navigation on DuelArea. It is not eagerly loaded, so it stays unset
            // until the query includes it or it is loaded explicitly.
            var rawSpectatorsGate = declaringEntityType.AddNavigation("RawSpectatorsGate",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DuelArea).GetProperty("RawSpectatorsGate", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                eagerLoaded: false);

            return runtimeForeignKey;
        }

        /// <summary>
        /// Sets the relational mapping for the entity. It must be applied to the same runtime
        /// entity type returned by Create.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // Null function, SQL query and view annotations mean the entity maps neither to a
            // table-valued function, a raw SQL query nor a view, only to the table set below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Queries and commands for this entity are qualified with the "config" schema, for
            // example config."DuelArea".
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "DuelArea");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

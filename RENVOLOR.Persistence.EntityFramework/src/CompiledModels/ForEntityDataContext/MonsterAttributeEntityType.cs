/*
 * Tells Entity Framework Core how MonsterAttribute rows are stored. Create registers the entity
 * type on the given runtime model with its four properties, the Id primary key and one index per
 * foreign-key column. CreateForeignKey1 links each row to an attribute definition, and
 * CreateForeignKey2 links it to the monster definition that owns it. CreateAnnotations maps the
 * type to the MonsterAttribute table in the config schema. The foreign-key methods look properties
 * up by name on both entity types, so Create must already have run for this type and for the
 * principal type passed in. The class holds no state; all results live in the RuntimeModel.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class MonsterAttributeEntityType
    {
        /// <summary>
        /// Returns the new entity type for the caller to pass to the foreign-key and annotation
        /// methods; baseEntityType stays null unless a caller supplies one.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // These counts match the calls below: four AddProperty calls, one navigation declared
            // on this type (RawAttributeDefinition), two foreign keys, two AddIndex calls and one
            // key. Keep them in step when adding or removing members.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.MonsterAttribute",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterAttribute),
                baseEntityType,
                propertyCount: 4,
                navigationCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Id is filled on insert by the Guid v7 generator whenever it still equals the
            // sentinel. Because afterSaveBehavior is Throw, changing the key of an already-saved
            // row raises an error instead of issuing an update.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterAttribute).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterAttribute).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                valueGeneratorFactory: new global::RENVOLOR.Persistence.EntityFramework.GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps PostgreSQL from generating the column, so the client-side
            // generator above is the only source of Id values.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Because this property is nullable, the link to an attribute definition is optional,
            // and a row may exist without one.
            var attributeDefinitionId = runtimeEntityType.AddProperty(
                "AttributeDefinitionId",
                typeof(global::System.Guid?),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterAttribute).GetProperty("AttributeDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterAttribute).GetField("<AttributeDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            attributeDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // There is no CLR property or field here, so this is a shadow property whose value EF
            // Core tracks itself. MonsterAttribute has no navigation back to its monster
            // definition; the link exists only through MonsterDefinition.RawAttributes.
            var monsterDefinitionId = runtimeEntityType.AddProperty(
                "MonsterDefinitionId",
                typeof(global::System.Guid?),
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                nullable: true);
            monsterDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The property and its backing field are read from the DataModel.Configuration
            // MonsterAttribute type. With DeclaredOnly, the lookup finds only members declared on
            // that exact type.
            var value = runtimeEntityType.AddProperty(
                "Value",
                typeof(float),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterAttribute).GetProperty("Value", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MonsterAttribute).GetField("<Value>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: 0f);
            value.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The single-column Id key is the only key. It is also the target any other entity
            // would use to reference a MonsterAttribute.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Each foreign-key column gets its own index, so attributes can be found by definition
            // or by owning monster without a full scan.
            var index = runtimeEntityType.AddIndex(
                new[] { attributeDefinitionId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { monsterDefinitionId });

            return runtimeEntityType;
        }

        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // The relationship goes from AttributeDefinitionId to the principal's Id key. No
            // delete behavior or required flag is passed here, unlike CreateForeignKey2.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("AttributeDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType);

            // The navigation is declared on the dependent side only, as the RawAttributeDefinition
            // reference. The principal gets no collection of these attributes.
            var attributesCollection = declaringEntityType.AddNavigation("RawAttributeDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterAttribute).GetProperty("RawAttributeDefinition", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // Cascade means that deleting a monster definition also deletes its attribute rows.
            // For example, a definition with three attributes removes all three rows along with
            // itself.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MonsterDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

            // The navigation is placed on the principal as the RawAttributes collection, which is
            // why navigationCount in Create counts only the dependent-side reference.
            var rawAttributesCollection = principalEntityType.AddNavigation("RawAttributes",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.MonsterAttribute>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetProperty("RawAttributes", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetField("<RawAttributes>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view entries leave the type mapped only to the
            // table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "MonsterAttribute");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }

    }
}

/*
 * Describes to Entity Framework Core the join row that links a monster definition to a drop item
 * group. Create registers two Guid properties that together form the composite primary key, plus
 * an index on DropItemGroupId. CreateForeignKey1 ties each row to a DropItemGroup, and
 * CreateForeignKey2 ties it to a MonsterDefinition that lists its rows through
 * JoinedDropItemGroups. CreateAnnotations maps the type to the MonsterDefinitionDropItemGroup
 * table in the config schema. The foreign-key methods find properties by name, so Create must
 * already have run on both entity types involved.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternalAttribute]
    public class MonsterDefinitionDropItemGroupEntityType
    {
        /// <summary>
        /// Builds the join entity type on the given model. The caller then supplies this instance
        /// as the declaring type to both foreign-key methods.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts match the members added here and in the foreign-key methods: two
            // properties, the DropItemGroup and MonsterDefinition navigations, two foreign keys,
            // one AddIndex call and one key.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup),
                baseEntityType,
                propertyCount: 2,
                navigationCount: 2,
                foreignKeyCount: 2,
                unnamedIndexCount: 1,
                keyCount: 1);

            // No value generation is configured, so the caller must set both key values before
            // insert. afterSaveBehavior Throw forbids changing a saved link in place; to re-link,
            // delete the row and add a new one.
            var monsterDefinitionId = runtimeEntityType.AddProperty(
                "MonsterDefinitionId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup).GetProperty("MonsterDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup).GetField("<MonsterDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None stops PostgreSQL from generating this column; the value always comes
            // from the application.
            monsterDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // This property has the same rules as MonsterDefinitionId: it is required, set by the
            // application, and cannot change after saving.
            var dropItemGroupId = runtimeEntityType.AddProperty(
                "DropItemGroupId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup).GetProperty("DropItemGroupId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup).GetField("<DropItemGroupId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None applies here as well, so the database never supplies a
            // DropItemGroupId.
            dropItemGroupId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The composite key allows each monster-and-group pair only once. Adding the same pair
            // twice conflicts with the existing row.
            var key = runtimeEntityType.AddKey(
                new[] { monsterDefinitionId, dropItemGroupId });
            runtimeEntityType.SetPrimaryKey(key);

            // No separate index on MonsterDefinitionId is needed because it leads the composite
            // key, whose index already serves lookups by that column. DropItemGroupId is second in
            // the key, so it gets its own index.
            var index = runtimeEntityType.AddIndex(
                new[] { dropItemGroupId });

            return runtimeEntityType;
        }

        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // The relationship is required and cascading, so deleting a drop item group removes
            // every join row that points at it. The monster definitions themselves are left in
            // place.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("DropItemGroupId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                required: true);

            // Only the dependent side gets a navigation here. DropItemGroup gets no collection
            // back to the join rows.
            var dropItemGroupNavigation = declaringEntityType.AddNavigation("DropItemGroup",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup).GetProperty("DropItemGroup", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup).GetField("<DropItemGroup>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // The relationship is required and cascading. For example, deleting a monster
            // definition that has two join rows deletes both rows, but not the two drop item
            // groups.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MonsterDefinitionId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                required: true);

            // The MonsterDefinition reference on the join row and JoinedDropItemGroups on the
            // principal are both bound to this one foreign key, making them inverses of each
            // other.
            var monsterDefinitionNavigation = declaringEntityType.AddNavigation("MonsterDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup).GetProperty("MonsterDefinition", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup).GetField("<MonsterDefinition>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

            // The principal-side collection is backed by its auto-property field and accessed
            // through that field when EF Core populates or reads it.
            var joinedDropItemGroupsCollection = principalEntityType.AddNavigation("JoinedDropItemGroups",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinitionDropItemGroup>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetProperty("JoinedDropItemGroups", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MonsterDefinition).GetField("<JoinedDropItemGroups>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField);

            return runtimeForeignKey;
        }

        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view entries mean the type is mapped only to the
            // table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "MonsterDefinitionDropItemGroup");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }

    }
}

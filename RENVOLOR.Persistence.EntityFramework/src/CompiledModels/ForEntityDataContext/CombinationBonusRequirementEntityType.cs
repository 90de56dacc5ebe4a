/*
 * Builds the Entity Framework Core runtime metadata that maps CombinationBonusRequirement rows to
 * the "CombinationBonusRequirement" table in the "config" schema on PostgreSQL through Npgsql.
 * Create registers five properties, the Guid primary key and one index for each of the two foreign
 * key columns. CreateForeignKey1 and CreateForeignKey2 then attach this type to its two
 * principals, and CreateAnnotations fixes the table mapping. Create must run first, because both
 * foreign key methods find their columns by name with FindProperty, and each principal must
 * already have its "Id" key.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class CombinationBonusRequirementEntityType
    {
        /// <summary>
        /// The capacities passed to AddEntityType match what is added. There are five AddProperty
        /// calls, one key and two unnamed indexes. The type has two foreign keys but one
        /// navigation, because only RawOptionType is declared on this type; RawRequirements lives
        /// on the principal.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CombinationBonusRequirement",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CombinationBonusRequirement),
                baseEntityType,
                propertyCount: 5,
                navigationCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // The key is filled on add by the generator from GuidV7ValueGeneratorFactory when Id
            // still equals the sentinel. Because afterSaveBehavior is Throw, changing Id on an
            // entity that has been saved raises an error instead of writing the change.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CombinationBonusRequirement).GetProperty("Id", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CombinationBonusRequirement).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic),
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                valueGeneratorFactory: new global::RENVOLOR.Persistence.EntityFramework.GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // With a strategy of None, Npgsql gives the column no identity or serial default,
            // which leaves the value to the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // No property or field is given, so ItemOptionCombinationBonusId exists only as a
            // shadow property in EF Core's metadata. Its value is set through the RawRequirements
            // relationship rather than from the entity object.
            var itemOptionCombinationBonusId = runtimeEntityType.AddProperty(
                "ItemOptionCombinationBonusId",
                typeof(global::System.Nullable<global::System.Guid>),
                nullable: true);
            itemOptionCombinationBonusId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // MinimumCount and SubOptionType are reflected from the DataModel
            // CombinationBonusRequirement type, not from the persistence type. With DeclaredOnly,
            // their property and backing field must be declared on that DataModel type. The
            // sentinel of 0 marks an unset value for these ints.
            var minimumCount = runtimeEntityType.AddProperty(
                "MinimumCount",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement).GetProperty("MinimumCount", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement).GetField("<MinimumCount>k__BackingField", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic),
                sentinel: 0);
            minimumCount.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // OptionTypeId is a nullable Guid, so a requirement may carry no option type. With no
            // value, no row in the option type table is referenced.
            var optionTypeId = runtimeEntityType.AddProperty(
                "OptionTypeId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CombinationBonusRequirement).GetProperty("OptionTypeId", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CombinationBonusRequirement).GetField("<OptionTypeId>k__BackingField", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic),
                nullable: true);
            optionTypeId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var subOptionType = runtimeEntityType.AddProperty(
                "SubOptionType",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement).GetProperty("SubOptionType", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement).GetField("<SubOptionType>k__BackingField", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic),
                sentinel: 0);
            subOptionType.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The key is built from Id alone and becomes the primary key. CreateForeignKey1 and
            // CreateForeignKey2 look up the principals' keys in the same way, through FindKey on
            // their "Id" property.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // These are non-unique indexes on the two foreign key columns, one for each
            // relationship created below.
            var index = runtimeEntityType.AddIndex(
                new[] { itemOptionCombinationBonusId });

            var index0 = runtimeEntityType.AddIndex(
                new[] { optionTypeId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links each requirement to an ItemOptionCombinationBonus through the shadow column. With
        /// Cascade, deleting a bonus also deletes its requirements. The principal gets the
        /// RawRequirements collection, while the dependent gets no navigation back.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemOptionCombinationBonusId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

            // onDependent false puts this navigation on the principal, ItemOptionCombinationBonus.
            // Its ICollection of requirements is reached through the RawRequirements property and
            // its backing field.
            var rawRequirements = principalEntityType.AddNavigation("RawRequirements",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.CombinationBonusRequirement>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionCombinationBonus).GetProperty("RawRequirements", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionCombinationBonus).GetField("<RawRequirements>k__BackingField", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic));
            return runtimeForeignKey;
        }

        /// <summary>
        /// Links a requirement to an ItemOptionType through OptionTypeId. With ClientSetNull,
        /// deleting a tracked option type sets OptionTypeId to null on loaded requirements in
        /// memory. No cascade rule applies to rows that are not loaded.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("OptionTypeId") },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.ClientSetNull);

            // This navigation sits on the dependent and is bound only through the RawOptionType
            // property. Because no backing field is given, EF Core reads and writes the value
            // through that property.
            var rawOptionType = declaringEntityType.AddNavigation("RawOptionType",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionType),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CombinationBonusRequirement).GetProperty("RawOptionType", global::System.Reflection.BindingFlags.DeclaredOnly | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic));
            return runtimeForeignKey;
        }

        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // Setting function, SQL query, view and view schema to null maps the entity only to
            // the table named below.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Table and schema together place the rows in config.CombinationBonusRequirement.
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "CombinationBonusRequirement");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

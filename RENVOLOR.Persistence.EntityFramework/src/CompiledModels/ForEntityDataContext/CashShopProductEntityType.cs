/*
 * Builds the EF Core runtime metadata for CashShopProduct rows. Create registers the nine scalar
 * properties, the primary key and two indexes. CreateForeignKey1 and CreateForeignKey2 then link
 * the product to its package and to its item definition, and CreateAnnotations maps the type to
 * the config.CashShopProduct table. The foreign key methods look up properties by name on the
 * entity type that Create returned, so Create must run first, and each principal entity type must
 * already hold a key on its Id property. The methods keep no state of their own; they only mutate
 * the RuntimeModel and entity type objects passed to them.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
    /// <summary>
    /// Marked as EF Core internal API: the static methods are called while a RuntimeModel is
    /// assembled, not by application code.
    /// </summary>
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class CashShopProductEntityType
    {
        /// <summary>
        /// Adds the entity type to the model and returns it so the caller can pass it to the
        /// foreign key and annotation methods. baseEntityType stays null unless the caller supplies
        /// a parent entity type.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts describe everything this entity type ends up owning. That is nine
            // AddProperty calls, one key and two AddIndex calls below, plus the one navigation
            // (RawItemDefinition) and the two foreign keys attached later by CreateForeignKey1 and
            // CreateForeignKey2.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.CashShopProduct",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopProduct),
                baseEntityType,
                propertyCount: 9,
                navigationCount: 1,
                foreignKeyCount: 2,
                unnamedIndexCount: 2,
                keyCount: 1);

            // Primary key Guid, filled on insert by the generator from
            // GuidV7ValueGeneratorFactory.Create when Id still equals the sentinel.
            // PropertySaveBehavior.Throw makes EF throw if a saved entity's Id is changed and
            // saved again.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopProduct).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopProduct).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // Strategy None keeps Npgsql from turning the column into an identity or serial
            // column, so the key value comes only from the client-side generator above.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // No propertyInfo or fieldInfo, so this is a shadow property: its value lives only in
            // EF's change tracker and is set through the RawProducts relationship rather than
            // through a CLR member.
            var cashShopPackageId = runtimeEntityType.AddProperty(
                "CashShopPackageId",
                typeof(global::System.Nullable<global::System.Guid>),
                nullable: true);
            cashShopPackageId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Reflection targets RENVOLOR.DataModel.Configuration.CashShopProduct, the type that
            // declares Duration. With DeclaredOnly, GetProperty and GetField would not find a
            // member declared on another type. ValueGenerated.Never means EF always sends the
            // entity's own value.
            var duration = runtimeEntityType.AddProperty(
                "Duration",
                typeof(global::System.TimeSpan),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopProduct).GetProperty("Duration", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopProduct).GetField("<Duration>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                sentinel: new global::System.TimeSpan(0L));
            // Each scalar column repeats the None strategy so Npgsql applies no identity or
            // sequence to it.
            duration.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Unlike the shadow package key, this foreign key column is a real property with a
            // backing field on the persistence model type. Null means the product has no item
            // definition.
            var itemDefinitionId = runtimeEntityType.AddProperty(
                "ItemDefinitionId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopProduct).GetProperty("ItemDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopProduct).GetField("<ItemDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                nullable: true);
            itemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Stored as a byte, so the level range is 0 to 255; larger values cannot be assigned
            // in the CLR type.
            var itemLevel = runtimeEntityType.AddProperty(
                "ItemLevel",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopProduct).GetProperty("ItemLevel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopProduct).GetField("<ItemLevel>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                sentinel: (byte)0);
            itemLevel.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Price and the sequence and quantity columns below are plain int values the
            // application sets itself. EF generates none of them.
            var price = runtimeEntityType.AddProperty(
                "Price",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopProduct).GetProperty("Price", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopProduct).GetField("<Price>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                sentinel: 0);
            price.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Like ProductSequence below, PriceSequence is mapped the same way as Price; only the
            // name and accessor differ.
            var priceSequence = runtimeEntityType.AddProperty(
                "PriceSequence",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopProduct).GetProperty("PriceSequence", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopProduct).GetField("<PriceSequence>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                sentinel: 0);
            priceSequence.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var productSequence = runtimeEntityType.AddProperty(
                "ProductSequence",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopProduct).GetProperty("ProductSequence", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopProduct).GetField("<ProductSequence>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                sentinel: 0);
            productSequence.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Quantity is the last of the nine properties declared in propertyCount.
            var quantity = runtimeEntityType.AddProperty(
                "Quantity",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopProduct).GetProperty("Quantity", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.CashShopProduct).GetField("<Quantity>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
                sentinel: 0);
            quantity.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Single-column key on id; SetPrimaryKey makes it the key that FindKey on Id resolves
            // when another entity type points at CashShopProduct.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);

            // Unnamed index on the package foreign key column, used for lookups of a package's
            // products.
            var index0 = runtimeEntityType.AddIndex(
                new[] { cashShopPackageId });

            // Unnamed index on the item definition foreign key column; together with index0 it
            // makes up the two indexes declared in unnamedIndexCount.
            var index1 = runtimeEntityType.AddIndex(
                new[] { itemDefinitionId });

            return runtimeEntityType;
        }

        /// <summary>
        /// Links CashShopPackageId to the principal's Id key. The principal key is found by
        /// property name, so the principal entity type must already have been created with a key on
        /// Id. Cascade deletes a package's products when the package is deleted.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("CashShopPackageId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade);

            // The navigation lives on the principal (onDependent false):
            // CashShopPackage.RawProducts is the collection of its products, bound through its
            // auto-property backing field. CashShopProduct itself gets no navigation back to the
            // package.
            var rawProducts = principalEntityType.AddNavigation("RawProducts",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.CashShopProduct>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopPackage).GetProperty("RawProducts", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopPackage).GetField("<RawProducts>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Links ItemDefinitionId to the item definition's Id key. With ClientSetNull, deleting an
        /// item definition makes EF null the foreign key only on products it is tracking; the
        /// delete behavior set here does not null rows it isn't tracking.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey2(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ItemDefinitionId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.ClientSetNull);

            // Reference navigation on the dependent side (onDependent true). Only propertyInfo is
            // given, so EF reads and writes it through the RawItemDefinition property rather than
            // through a field. It is the single navigation counted in navigationCount.
            var rawItemDefinition = declaringEntityType.AddNavigation("RawItemDefinition",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CashShopProduct).GetProperty("RawItemDefinition", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// Adds the relational mapping annotations; it needs the entity type returned by Create.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // The null function, SQL query and view annotations mean the type maps only to a
            // table, not to a function, raw query or view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "config");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            // Together with the schema annotation above, the rows live in config.CashShopProduct.
            runtimeEntityType.AddAnnotation("Relational:TableName", "CashShopProduct");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

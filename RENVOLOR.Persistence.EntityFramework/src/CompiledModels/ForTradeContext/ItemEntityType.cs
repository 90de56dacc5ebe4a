/*
 * Registers the Item entity in Entity Framework Core's runtime model and maps it to a PostgreSQL
 * table. Create adds the entity type to the given RuntimeModel with its fifteen scalar properties,
 * a primary key on Id and one index on Serial, then returns the new RuntimeEntityType.
 * CreateAnnotations takes that same object, attaches the relational mapping to table Item in
 * schema data, and hands it to the Customize hook. Each property is bound through its
 * auto-property backing field. Four properties are looked up on the persistence-layer Item class
 * and the rest on the domain Item class, depending on which class declares each member. Every
 * property carries an Npgsql annotation that turns off database-side value generation.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public partial class ItemEntityType
    {
        /// <summary>
        /// Adds Item to the given model and returns the entity type, which the caller passes on to
        /// CreateAnnotations. When baseEntityType is left null, Item is a root type; a non-null
        /// value places it under that type in an inheritance hierarchy. After Id, the properties
        /// are added in alphabetical order. The locals they return are reused at the end to build
        /// the key and the index, so a property has to be added before any key or index that names
        /// it.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The name string and the CLR type both identify the persistence-layer Item. The
            // counts state how many members the type is built to hold: propertyCount 15 matches
            // the fifteen AddProperty calls below, and unnamedIndexCount 1 and keyCount 1 match
            // the single Serial index and the Id key. Adding or removing a property, key or index
            // therefore means updating the matching count here.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.Item",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item),
                baseEntityType,
                propertyCount: 15,
                navigationCount: 2,
                complexPropertyCount: 0,
                unnamedIndexCount: 1,
                keyCount: 1);

            // Id is the only property with value generation. With OnAdd and the Guid.Empty
            // sentinel, an Item inserted while Id still equals the sentinel gets a value from the
            // generator that GuidV7ValueGeneratorFactory().Create supplies; any other Id is kept
            // as set. beforeSaveBehavior Save sends the value in the insert. afterSaveBehavior
            // Throw makes saving a change to Id on an already stored Item fail.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                concurrencyToken: false,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            // The None strategy keeps the Npgsql provider from mapping Id to an identity or serial
            // column, so PostgreSQL does not produce the key. The same annotation is repeated on
            // each property that follows.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // DefinitionId is a nullable Guid with no sentinel, because null is its CLR default
            // and stands for no value. Because of DeclaredOnly, GetProperty and GetField find a
            // member only on the exact class that declares it. That is why DefinitionId,
            // ItemStorageId and StorePriceItemDefinitionId are looked up on the persistence Item,
            // while the others use the domain Item.
            var definitionId = runtimeEntityType.AddProperty(
                "DefinitionId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetProperty("DefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetField("<DefinitionId>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            definitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Durability and most of the following properties are bound to
            // RENVOLOR.DataModel.Entities.Item. PreferField makes EF read and write the
            // auto-property backing field directly rather than going through the property
            // accessors. The sentinel 0d is the double default. For a property without value
            // generation like this one, it changes behaviour only where a database default is
            // configured.
            var durability = runtimeEntityType.AddProperty(
                "Durability",
                typeof(double),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetProperty("Durability", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetField("<Durability>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: 0d);
            durability.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // HasSkill is a non-nullable bool whose sentinel false equals its CLR default, so a
            // new Item that never sets it is stored as false.
            var hasSkill = runtimeEntityType.AddProperty(
                "HasSkill",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetProperty("HasSkill", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetField("<HasSkill>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: false);
            hasSkill.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // ItemSlot, Level and PentagramElement are bytes, so their stored values range from 0
            // to 255. Each uses (byte)0 as its sentinel, the default for an unset field.
            var itemSlot = runtimeEntityType.AddProperty(
                "ItemSlot",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetProperty("ItemSlot", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetField("<ItemSlot>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            itemSlot.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // ItemStorageId is nullable, so an Item can be stored with no storage id at all.
            var itemStorageId = runtimeEntityType.AddProperty(
                "ItemStorageId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetProperty("ItemStorageId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetField("<ItemStorageId>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            itemStorageId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var level = runtimeEntityType.AddProperty(
                "Level",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetProperty("Level", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetField("<Level>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            level.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var pentagramElement = runtimeEntityType.AddProperty(
                "PentagramElement",
                typeof(byte),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetProperty("PentagramElement", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetField("<PentagramElement>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: (byte)0);
            pentagramElement.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // PentagramErrtels is the only string property. As a reference type it is nullable and
            // has no sentinel, and no maximum length is set on it here.
            var pentagramErrtels = runtimeEntityType.AddProperty(
                "PentagramErrtels",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetProperty("PentagramErrtels", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetField("<PentagramErrtels>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            pentagramErrtels.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // PetExperience and SocketCount are non-nullable ints with sentinel 0, so an Item that
            // never sets them is stored with 0.
            var petExperience = runtimeEntityType.AddProperty(
                "PetExperience",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetProperty("PetExperience", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetField("<PetExperience>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: 0);
            petExperience.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Serial is a nullable Guid and the only property the index below covers. Items
            // without a serial store null in that column.
            var serial = runtimeEntityType.AddProperty(
                "Serial",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetProperty("Serial", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetField("<Serial>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            serial.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var socketCount = runtimeEntityType.AddProperty(
                "SocketCount",
                typeof(int),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetProperty("SocketCount", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetField("<SocketCount>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: false,
                sentinel: 0);
            socketCount.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // StorePrice is a nullable int, so an Item can be stored with no price at all rather
            // than a price of 0.
            var storePrice = runtimeEntityType.AddProperty(
                "StorePrice",
                typeof(global::System.Nullable<int>),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetProperty("StorePrice", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetField("<StorePrice>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            storePrice.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // StorePriceCoinType holds a nullable CashShopCoinType, so null stands for no coin
            // type, separately from any value of the enum.
            var storePriceCoinType = runtimeEntityType.AddProperty(
                "StorePriceCoinType",
                typeof(global::System.Nullable<global::RENVOLOR.DataModel.Configuration.CashShopCoinType>),
                propertyInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetProperty("StorePriceCoinType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.DataModel.Entities.Item).GetField("<StorePriceCoinType>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            storePriceCoinType.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // StorePriceItemDefinitionId is the last of the four properties declared on the
            // persistence Item, and like the others it is a nullable Guid.
            var storePriceItemDefinitionId = runtimeEntityType.AddProperty(
                "StorePriceItemDefinitionId",
                typeof(global::System.Nullable<global::System.Guid>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetProperty("StorePriceItemDefinitionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Item).GetField("<StorePriceItemDefinitionId>k__BackingField", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            storePriceItemDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key is made of Id alone. AddKey takes the property object created above
            // rather than a name, so Id has to be added first.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            // SetPrimaryKey marks this key as the entity's primary key, the key EF uses to
            // identify and track each Item instance.
            runtimeEntityType.SetPrimaryKey(key);

            // AddIndex is called without a unique flag, so the index on Serial is non-unique.
            // Several Items may share a serial or leave it null.
            var index = runtimeEntityType.AddIndex(
                new[] { serial });

            // The caller receives the same instance that CreateAnnotations later expects as its
            // argument.
            return runtimeEntityType;
        }

        /// <summary>
        /// Call this only with the entity type that Create returned, after its properties, key and
        /// index exist. It sets the relational annotations for the type and then calls Customize.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            // The null entries for FunctionName, SqlQuery, ViewName and ViewSchema state that Item
            // is not mapped to a database function, a raw SQL query or a view.
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            // Schema data together with TableName Item makes the provider address the table as
            // data.Item in SQL.
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "Item");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);

            // Customize runs last, so an implementation can change or override any annotation set
            // above. If no part of the partial class implements it, C# drops the call entirely.
            Customize(runtimeEntityType);
        }

        /// <summary>
        /// This partial method has no access modifier and returns void, so implementing it is
        /// optional. An implementation in another part of ItemEntityType receives the fully
        /// annotated entity type.
        /// </summary>
        static partial void Customize(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType);
    }
}

/*
 * Maps the LetterHeader entity onto a PostgreSQL table for Entity Framework Core. Create registers
 * the entity type with its six scalar properties, a primary key on Id and an index on ReceiverId.
 * CreateForeignKey1 then ties ReceiverId to a Character's Id and adds the navigations on both
 * sides. CreateAnnotations places the type in the LetterHeader table of the "data" schema.
 * CreateForeignKey1 finds properties and keys by name, so Create must already have run for both
 * LetterHeader and the principal type before it is called.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
    public class LetterHeaderEntityType
    {
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
        {
            // The counts match the calls that follow on this type: six AddProperty calls, the
            // Receiver navigation, one foreign key, the unnamed ReceiverId index and the Id key.
            // RawLetters is added to the principal type, so it is not counted here.
            var runtimeEntityType = model.AddEntityType(
                "RENVOLOR.Persistence.EntityFramework.Model.LetterHeader",
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LetterHeader),
                baseEntityType,
                sharedClrType: false,
                indexerPropertyInfo: null,
                propertyCount: 6,
                navigationCount: 1,
                foreignKeyCount: 1,
                unnamedIndexCount: 1,
                keyCount: 1);

            // PreferField makes EF read and write the backing field <Id>k__BackingField rather
            // than going through the property. With ValueGenerated.OnAdd, a newly added entity
            // gets its Id on the client from the GuidV7ValueGeneratorFactory generator.
            // PropertySaveBehavior.Throw makes any change to Id after it has been saved raise an
            // exception. DeclaredOnly restricts the reflection lookup to members declared on that
            // exact type, so Id is resolved on RENVOLOR.Interfaces.LetterHeader and not on the
            // mapped Model.LetterHeader.
            var id = runtimeEntityType.AddProperty(
                "Id",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Interfaces.LetterHeader).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Interfaces.LetterHeader).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
                valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
                valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create);
            // The None strategy gives this column no Npgsql identity or serial generation, so its
            // value comes only from the client-side generator.
            id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);
            
            // LetterDate has no value generation and no after-save rule, so the value set in code
            // is written as given and can be updated later.
            var letterDate = runtimeEntityType.AddProperty(
                "LetterDate",
                typeof(global::System.DateTime),
                propertyInfo: typeof(global::RENVOLOR.Interfaces.LetterHeader).GetProperty("LetterDate", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Interfaces.LetterHeader).GetField("<LetterDate>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: new global::System.DateTime(1, 1, 1, 0, 0, 0, 0, global::System.DateTimeKind.Unspecified));
            // Every property in this type carries the same None annotation, so no column here gets
            // database-side generation.
            letterDate.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // ReadFlag is a non-nullable bool, so every row stores an explicit true or false.
            var readFlag = runtimeEntityType.AddProperty(
                "ReadFlag",
                typeof(bool),
                propertyInfo: typeof(global::RENVOLOR.Interfaces.LetterHeader).GetProperty("ReadFlag", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Interfaces.LetterHeader).GetField("<ReadFlag>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: false);
            readFlag.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Unlike the other properties, ReceiverId is declared on Model.LetterHeader itself, so
            // its property and backing field are looked up on that class. It is the foreign key
            // column that CreateForeignKey1 links to Character.
            var receiverId = runtimeEntityType.AddProperty(
                "ReceiverId",
                typeof(global::System.Guid),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LetterHeader).GetProperty("ReceiverId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LetterHeader).GetField("<ReceiverId>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"));
            receiverId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // Passing nullable: true lets SenderName hold NULL. It and Subject are the only
            // nullable properties in this type.
            var senderName = runtimeEntityType.AddProperty(
                "SenderName",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.Interfaces.LetterHeader).GetProperty("SenderName", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Interfaces.LetterHeader).GetField("<SenderName>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            senderName.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            var subject = runtimeEntityType.AddProperty(
                "Subject",
                typeof(string),
                propertyInfo: typeof(global::RENVOLOR.Interfaces.LetterHeader).GetProperty("Subject", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Interfaces.LetterHeader).GetField("<Subject>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
                propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
                nullable: true);
            subject.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

            // The primary key has Id as its single column. CreateForeignKey1 does not use it,
            // because that method resolves the principal's Id key on Character.
            var key = runtimeEntityType.AddKey(
                new[] { id });
            runtimeEntityType.SetPrimaryKey(key);
            // The unnamed index on ReceiverId covers the foreign key column, which is the column
            // used to fetch a receiver's letters.
            var index = runtimeEntityType.AddIndex(
                new[] { receiverId });

            return runtimeEntityType;
        }

        /// <summary>
        /// The declaring type is LetterHeader and the principal is Character, as the Receiver
        /// navigation type shows. The method returns the new foreign key after it has added both
        /// navigations to it.
        /// </summary>
        public static global::Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
        {
            // With required: true, every letter header must reference a receiver.
            // DeleteBehavior.Cascade makes deleting a Character also delete its letter headers.
            var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("ReceiverId")! },
                principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
                principalEntityType,
                deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
                required: true);

            // Receiver is the navigation on the dependent side. Because fieldInfo is null, EF
            // reaches it through the public property.
            var character = declaringEntityType.AddNavigation("Receiver",
                runtimeForeignKey,
                onDependent: true,
                typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.LetterHeader).GetProperty("Receiver", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: null);

            // RawLetters is the inverse collection on Character, typed as IList<LetterHeader>, and
            // is accessed through its backing field. Both navigations share runtimeForeignKey, so
            // EF treats them as the two ends of one relationship.
            var letterHeaders = principalEntityType.AddNavigation("RawLetters",
                runtimeForeignKey,
                onDependent: false,
                typeof(global::System.Collections.Generic.IList<global::RENVOLOR.Persistence.EntityFramework.Model.LetterHeader>),
                propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character).GetProperty("RawLetters", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly)!,
                fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Character).GetField("<RawLetters>k__BackingField", global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly));

            return runtimeForeignKey;
        }

        /// <summary>
        /// The type is mapped to table LetterHeader in schema "data". The null function, SQL query
        /// and view entries leave it mapped to that table only.
        /// </summary>
        public static void CreateAnnotations(global::Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
        {
            runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
            runtimeEntityType.AddAnnotation("Relational:Schema", "data");
            runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
            runtimeEntityType.AddAnnotation("Relational:TableName", "LetterHeader");
            runtimeEntityType.AddAnnotation("Relational:ViewName", null);
            runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
        }
    }
}

/*
 * Builds EF Core runtime metadata for the spawn wave entity: its seven columns, primary key, index
 * and foreign key to a mini game definition, plus a table mapping in the config schema. Create
 * adds the entity type and its properties to the shared RuntimeModel and returns that type.
 * CreateForeignKey1 then links it to the principal definition type and adds the RawSpawnWaves
 * collection navigation on that principal. CreateAnnotations attaches the relational table
 * mapping. CreateForeignKey1 finds properties and keys by name, so it must run after Create has
 * added MiniGameDefinitionId and after the principal's Id key exists.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
  [Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
  public class MiniGameSpawnWaveEntityType
  {
    /// <summary>
    /// Returns the new entity type so the caller can pass it to CreateForeignKey1 and
    /// CreateAnnotations. baseEntityType defaults to null, which registers the type with no base
    /// type.
    /// </summary>
    public static Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType Create(Microsoft.EntityFrameworkCore.Metadata.RuntimeModel model, Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType baseEntityType = null)
    {
      // The counts size the type's internal collections and match what follows: seven AddProperty
      // calls (Id, Description, EndTime, Message, MiniGameDefinitionId, StartTime, WaveNumber),
      // one key, one index and one foreign key. The foreign key is added later by
      // CreateForeignKey1. Adding a property here without updating propertyCount breaks that
      // match.
      var runtimeEntityType = model.AddEntityType(
          "RENVOLOR.Persistence.EntityFramework.Model.MiniGameSpawnWave",
          typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameSpawnWave),
          baseEntityType,
          propertyCount: 7,
          navigationCount: 0,
          skipNavigationCount: 0,
          derivedTypesCount: 0,
          foreignKeyCount: 1,
          unnamedIndexCount: 1,
          keyCount: 1);

      // PreferField makes EF read and write the auto-property backing field directly, bypassing
      // any setter logic. OnAdd with the factory's Create means EF asks that factory for a key
      // when an added entity still holds the sentinel. afterSaveBehavior Throw makes any change to
      // the key after saving raise an exception rather than being persisted.
      var id = runtimeEntityType.AddProperty(
          "Id",
          typeof(global::System.Guid),
          propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameSpawnWave).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameSpawnWave).GetField("<Id>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
          nullable: false,
          sentinel: new global::System.Guid("00000000-0000-0000-0000-000000000000"),
          concurrencyToken: false,
          valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAdd,
          beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
          afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Throw,
          valueGeneratorFactory: new global::RENVOLOR.Persistence.EntityFramework.GuidV7ValueGeneratorFactory().Create);
      // Strategy None tells the Npgsql provider not to use an identity or serial column, so the
      // key comes only from the client-side factory above. The same annotation is repeated on each
      // column below for the same reason.
      id.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

      // LocalizedString cannot be stored as-is, so this column depends on the converter set just
      // below to become text in the database.
      var description = runtimeEntityType.AddProperty(
          "Description",
          typeof(global::RENVOLOR.Interfaces.LocalizedString),
          propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave).GetProperty("Description", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave).GetField("<Description>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
          nullable: false,
          sentinel: null,
          concurrencyToken: false,
          valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
          beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
          afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
      // Writing stores the wrapped Value and turns a null Value into the same provider value used
      // as the sentinel on the next line. Reading wraps the stored text in a new LocalizedString,
      // so a round trip yields a fresh instance rather than the original object.
      description.SetValueConverter(new global::Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter<global::RENVOLOR.Interfaces.LocalizedString, string>((global::System.Linq.Expressions.Expression<global::System.Func<global::RENVOLOR.Interfaces.LocalizedString, string>>)((global::RENVOLOR.Interfaces.LocalizedString value) => value.Value ?? ""), (global::System.Linq.Expressions.Expression<global::System.Func<string, global::RENVOLOR.Interfaces.LocalizedString>>)((string value) => new global::RENVOLOR.Interfaces.LocalizedString(value))));
      // The sentinel is given as a provider-side value and goes through the converter, because the
      // CLR sentinel above is null while the column is non-nullable.
      description.SetSentinelFromProviderValue("");
      description.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

      // EndTime is stored as a TimeSpan, with zero ticks as its sentinel. No check here ties it to
      // StartTime, so any ordering between the two has to be enforced elsewhere.
      var endTime = runtimeEntityType.AddProperty(
          "EndTime",
          typeof(global::System.TimeSpan),
          propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave).GetProperty("EndTime", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave).GetField("<EndTime>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
          nullable: false,
          sentinel: new global::System.TimeSpan(0L),
          concurrencyToken: false,
          valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
          beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
          afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
      endTime.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

      // Message uses the same non-nullable text conversion and provider-side sentinel as
      // Description.
      var message = runtimeEntityType.AddProperty(
          "Message",
          typeof(global::RENVOLOR.Interfaces.LocalizedString),
          propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave).GetProperty("Message", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave).GetField("<Message>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
          nullable: false,
          sentinel: null,
          concurrencyToken: false,
          valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
          beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
          afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
      message.SetValueConverter(new global::Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter<global::RENVOLOR.Interfaces.LocalizedString, string>((global::System.Linq.Expressions.Expression<global::System.Func<global::RENVOLOR.Interfaces.LocalizedString, string>>)((global::RENVOLOR.Interfaces.LocalizedString value) => value.Value ?? ""), (global::System.Linq.Expressions.Expression<global::System.Func<string, global::RENVOLOR.Interfaces.LocalizedString>>)((string value) => new global::RENVOLOR.Interfaces.LocalizedString(value))));
      message.SetSentinelFromProviderValue("");
      message.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

      // With no propertyInfo or fieldInfo, this is a shadow property: EF tracks it in the change
      // tracker only, and the CLR class has no member for it. It is nullable, so the relationship
      // itself allows a row with no owning definition. CreateForeignKey1 finds it by this exact
      // name.
      var miniGameDefinitionId = runtimeEntityType.AddProperty(
          "MiniGameDefinitionId",
          typeof(global::System.Guid?),
          propertyInfo: null,
          fieldInfo: null,
          propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
          nullable: true,
          sentinel: null,
          concurrencyToken: false,
          valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
          beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
          afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
      miniGameDefinitionId.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

      // StartTime shares EndTime's mapping, with zero ticks as the sentinel.
      var startTime = runtimeEntityType.AddProperty(
          "StartTime",
          typeof(global::System.TimeSpan),
          propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave).GetProperty("StartTime", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave).GetField("<StartTime>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
          nullable: false,
          sentinel: new global::System.TimeSpan(0L),
          concurrencyToken: false,
          valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
          beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
          afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
      startTime.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

      // WaveNumber is a byte, so it can only hold values from 0 to 255. A value of 0 equals the
      // sentinel.
      var waveNumber = runtimeEntityType.AddProperty(
          "WaveNumber",
          typeof(byte),
          propertyInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave).GetProperty("WaveNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          fieldInfo: typeof(global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave).GetField("<WaveNumber>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
          nullable: false,
          sentinel: (byte)0,
          concurrencyToken: false,
          valueGenerated: global::Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.Never,
          beforeSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save,
          afterSaveBehavior: global::Microsoft.EntityFrameworkCore.Metadata.PropertySaveBehavior.Save);
      waveNumber.AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

      // The primary key consists solely of Id. CreateForeignKey1 does not use this key; it looks
      // up the principal's Id key instead.
      var key = runtimeEntityType.AddKey(
          new[] { id });
      runtimeEntityType.SetPrimaryKey(key);

      // This unnamed index on the foreign key column is the one counted by unnamedIndexCount. It
      // supports looking up all waves of one definition and the cascading delete.
      var index = runtimeEntityType.AddIndex(
          new[] { miniGameDefinitionId });

      return runtimeEntityType;
    }

    /// <summary>
    /// Precondition: declaringEntityType must already have MiniGameDefinitionId, and
    /// principalEntityType must already have a key on its Id property.
    /// </summary>
    public static Microsoft.EntityFrameworkCore.Metadata.RuntimeForeignKey CreateForeignKey1(Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType declaringEntityType, Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType principalEntityType)
    {
      // unique false lets one definition own many waves. Cascade means deleting a definition also
      // deletes its waves when EF applies the delete.
      var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("MiniGameDefinitionId") },
          principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id") }),
          principalEntityType,
          deleteBehavior: global::Microsoft.EntityFrameworkCore.DeleteBehavior.Cascade,
          unique: false);

      // The navigation lives on the principal (onDependent false) as an ICollection. The wave side
      // gets no navigation back, which matches navigationCount 0 in Create. eagerLoaded false
      // means the collection is filled only when a query asks for it.
      var rawSpawnWaves = principalEntityType.AddNavigation("RawSpawnWaves",
          runtimeForeignKey,
          onDependent: false,
          typeof(global::System.Collections.Generic.ICollection<global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameSpawnWave>),
          propertyInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition).GetProperty("RawSpawnWaves", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          fieldInfo: typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MiniGameDefinition).GetField("<RawSpawnWaves>k__BackingField", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.DeclaredOnly),
          propertyAccessMode: global::Microsoft.EntityFrameworkCore.PropertyAccessMode.PreferField,
          eagerLoaded: false);

      return runtimeForeignKey;
    }

    /// <summary>
    /// Separate from Create so the relational mapping can be attached once the entity type exists.
    /// </summary>
    public static void CreateAnnotations(Microsoft.EntityFrameworkCore.Metadata.RuntimeEntityType runtimeEntityType)
    {
      // Null function, SQL query and view settings leave the entity mapped only to the table named
      // here.
      runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
      // Rows live in the config schema, so any raw SQL against this table must qualify it with
      // that schema.
      runtimeEntityType.AddAnnotation("Relational:Schema", "config");
      runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
      // The table name is set explicitly, so renaming the CLR type does not change the table it
      // maps to.
      runtimeEntityType.AddAnnotation("Relational:TableName", "MiniGameSpawnWave");
      runtimeEntityType.AddAnnotation("Relational:ViewName", null);
      runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
    }
  }
}

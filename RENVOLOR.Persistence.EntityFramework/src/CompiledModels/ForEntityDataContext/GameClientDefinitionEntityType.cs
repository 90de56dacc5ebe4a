/*
 * Builds the runtime Entity Framework Core metadata for the game client definition entity, so the
 * model need not be built by convention at startup. Create registers the entity type, its seven
 * scalar properties and its Guid primary key on the given RuntimeModel and returns the type.
 * CreateAnnotations must then be called with that returned type to attach the relational table
 * mapping. Each property is bound to both its public property and its compiler-generated backing
 * field, and PreferField makes EF read and write through the field.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext
{
	using RENVOLOR.Network.PlugIns;
	using RENVOLOR.Persistence.EntityFramework.Model;
	using Microsoft.EntityFrameworkCore;
	using Microsoft.EntityFrameworkCore.Infrastructure;
	using Microsoft.EntityFrameworkCore.Metadata;
	using System;
	using System.Reflection;

	[EntityFrameworkInternal]
	public class GameClientDefinitionEntityType
	{
		public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType? baseEntityType = null)
		{
			// The propertyCount and keyCount values match the seven AddProperty calls and the
			// single AddKey call below, so adding or removing a property or key means updating
			// them as well; baseEntityType is passed straight through.
			var runtimeEntityType = model.AddEntityType(
				"RENVOLOR.Persistence.EntityFramework.Model.GameClientDefinition",
				typeof(GameClientDefinition),
				baseEntityType,
				propertyCount: 7,
				keyCount: 1);

			// Id gets a new version 7 Guid from GuidV7ValueGeneratorFactory when an entity is
			// added while Id still holds the sentinel value; PropertySaveBehavior.Throw makes any
			// change to Id after the row has been saved raise an error.
			var id = runtimeEntityType.AddProperty(
				"Id",
				typeof(Guid),
				propertyInfo: typeof(GameClientDefinition).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				fieldInfo: typeof(GameClientDefinition).GetField("<Id>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				PropertyAccessMode.PreferField,
				nullable: false,
				valueGenerated: ValueGenerated.OnAdd,
				beforeSaveBehavior: PropertySaveBehavior.Save,
				afterSaveBehavior: PropertySaveBehavior.Throw,
				valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
				sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
			// ValueGenerationStrategy None keeps Npgsql from adding database-side generation, so
			// the client-side generator above is the only source of Id values.
			id.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

			// From here on, the property and backing-field lookups use the DataModel configuration
			// type with DeclaredOnly, so these members must be declared directly on that type and
			// not inherited by it.
			var Description = runtimeEntityType.AddProperty(
				"Description",
				typeof(string),
				propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameClientDefinition).GetProperty("Description", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameClientDefinition).GetField("<Description>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				PropertyAccessMode.PreferField);
			Description.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

			// Episode and Season use 0 as their sentinel, the byte value EF treats as not yet set.
			var Episode = runtimeEntityType.AddProperty(
				"Episode",
				typeof(byte),
				propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameClientDefinition).GetProperty("Episode", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameClientDefinition).GetField("<Episode>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				PropertyAccessMode.PreferField,
				sentinel: (byte)0);
			Episode.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

			var Language = runtimeEntityType.AddProperty(
				"Language",
				typeof(ClientLanguage),
				propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameClientDefinition).GetProperty("Language", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameClientDefinition).GetField("<Language>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				PropertyAccessMode.PreferField);
			// The Language sentinel is given as the stored provider value 0 rather than as a
			// ClientLanguage value, so EF converts it through the property's value mapping before
			// comparing.
			Language.SetSentinelFromProviderValue(0);
			Language.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

			var Season = runtimeEntityType.AddProperty(
				"Season",
				typeof(byte),
				propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameClientDefinition).GetProperty("Season", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameClientDefinition).GetField("<Season>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				PropertyAccessMode.PreferField,
				sentinel: (byte)0);
			Season.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

			// Serial and Version are marked nullable, so a null array is accepted and stored as
			// NULL.
			var Serial = runtimeEntityType.AddProperty(
				"Serial",
				typeof(byte[]),
				propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameClientDefinition).GetProperty("Serial", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameClientDefinition).GetField("<Serial>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				PropertyAccessMode.PreferField,
				nullable: true);
			Serial.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

			var Version = runtimeEntityType.AddProperty(
				"Version",
				typeof(byte[]),
				propertyInfo: typeof(RENVOLOR.DataModel.Configuration.GameClientDefinition).GetProperty("Version", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				fieldInfo: typeof(RENVOLOR.DataModel.Configuration.GameClientDefinition).GetField("<Version>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)!,
				PropertyAccessMode.PreferField,
				nullable: true);
			Version.AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.None);

			// Id alone forms the primary key, matching keyCount 1 above.
			var key = runtimeEntityType.AddKey(
				new[] { id });
			runtimeEntityType.SetPrimaryKey(key);

			return runtimeEntityType;
		}

		/// <summary>
		/// Must be called with the entity type returned by Create; it maps the entity to the
		/// GameClientDefinition table in the config schema.
		/// </summary>
		public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
		{
			// The null function, SQL query and view annotations record that the entity is mapped
			// only to the table, not to a function, raw query or view.
			runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
			runtimeEntityType.AddAnnotation("Relational:Schema", "config");
			runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
			runtimeEntityType.AddAnnotation("Relational:TableName", "GameClientDefinition");
			runtimeEntityType.AddAnnotation("Relational:ViewName", null);
			runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
		}
	}
}

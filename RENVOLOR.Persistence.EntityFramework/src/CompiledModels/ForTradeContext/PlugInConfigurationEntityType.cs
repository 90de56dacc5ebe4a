/*
 * Describes to Entity Framework Core's runtime model how PlugInConfiguration rows map to
 * PostgreSQL. Create registers the entity type on the given RuntimeModel with six properties and a
 * primary key on Id, binding each property to its CLR property and field by reflection.
 * CreateAnnotations then attaches the table mapping to the entity type that Create returned, so
 * Create has to run first.
 */
using System;
using System.Reflection;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

using RENVOLOR.Persistence.EntityFramework.Model;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForTradeContext
{
#pragma warning disable 219, 612, 618
#nullable disable

	[global::Microsoft.EntityFrameworkCore.Infrastructure.EntityFrameworkInternal]
	public class PlugInConfigurationEntityType
	{
		/// <summary>
		/// The counts passed to AddEntityType match the six AddProperty calls and the single AddKey
		/// below, so adding or removing a property or key means changing them too. baseEntityType
		/// is passed straight through, so the default null registers the type with no base type.
		/// </summary>
		public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
		{
			var runtimeEntityType = model.AddEntityType(
				"RENVOLOR.Persistence.EntityFramework.Model.PlugInConfiguration",
				typeof(PlugInConfiguration),
				baseEntityType,
				propertyCount: 6,
				keyCount: 1);

			// Id is filled on insert by the generator that the factory's Create method supplies.
			// PropertySaveBehavior.Throw makes SaveChanges throw if Id is changed after the entity
			// has been saved.
			var id = runtimeEntityType.AddProperty(
				"Id",
				typeof(Guid),
				propertyInfo: typeof(PlugInConfiguration).GetProperty("Id", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public),
				fieldInfo: typeof(PlugInConfiguration).GetField("<Id>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic),
				valueGenerated: ValueGenerated.OnAdd,
				afterSaveBehavior: PropertySaveBehavior.Throw,
				valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
				sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
			// With the Npgsql strategy set to None, the column is not a serial or identity column,
			// so the database does not produce key values itself. The same annotation on each
			// property below keeps them plain columns.
			id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

			// These properties are declared on RENVOLOR.PlugIns.PlugInConfiguration, hence the
			// DeclaredOnly lookups on that type. Renaming a property or its backing field there
			// breaks the lookup.
			var customConfiguration = runtimeEntityType.AddProperty(
				"CustomConfiguration",
				typeof(string),
				propertyInfo: typeof(RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("CustomConfiguration", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public),
				fieldInfo: typeof(RENVOLOR.PlugIns.PlugInConfiguration).GetField("_customConfiguration", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic),
				nullable: true);
			customConfiguration.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

			var customPlugInSource = runtimeEntityType.AddProperty(
				"CustomPlugInSource",
				typeof(string),
				propertyInfo: typeof(RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("CustomPlugInSource", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public),
				fieldInfo: typeof(RENVOLOR.PlugIns.PlugInConfiguration).GetField("<CustomPlugInSource>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic),
				nullable: true);
			customPlugInSource.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

			var externalAssemblyName = runtimeEntityType.AddProperty(
				"ExternalAssemblyName",
				typeof(string),
				propertyInfo: typeof(RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("ExternalAssemblyName", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public),
				fieldInfo: typeof(RENVOLOR.PlugIns.PlugInConfiguration).GetField("<ExternalAssemblyName>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic),
				nullable: true);
			externalAssemblyName.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

			// IsActive and TypeId are the only non-nullable properties here, so their columns are
			// required. IsActive and CustomConfiguration bind to explicitly named fields, and the
			// other properties bind to auto-property backing fields.
			var isActive = runtimeEntityType.AddProperty(
				"IsActive",
				typeof(bool),
				propertyInfo: typeof(RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("IsActive", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public),
				fieldInfo: typeof(RENVOLOR.PlugIns.PlugInConfiguration).GetField("_isActive", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic),
				nullable: false,
				sentinel: false);
			isActive.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

			var typeId = runtimeEntityType.AddProperty(
				"TypeId",
				typeof(Guid),
				propertyInfo: typeof(RENVOLOR.PlugIns.PlugInConfiguration).GetProperty("TypeId", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public),
				fieldInfo: typeof(RENVOLOR.PlugIns.PlugInConfiguration).GetField("<TypeId>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic),
				nullable: false,
				sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
			typeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

			// The primary key is Id alone. AddKey only registers the key, and SetPrimaryKey is
			// what makes it the key EF uses to identify tracked entities.
			var key = runtimeEntityType.AddKey(
				new[] { id });
			runtimeEntityType.SetPrimaryKey(key);

			return runtimeEntityType;
		}

		/// <summary>
		/// Maps the entity to the PlugInConfiguration table in the config schema. The null
		/// function, SQL query and view annotations mean rows are read from and written to that
		/// table rather than to a function, raw query or view.
		/// </summary>
		public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
		{
			runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
			runtimeEntityType.AddAnnotation("Relational:Schema", "config");
			runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
			runtimeEntityType.AddAnnotation("Relational:TableName", "PlugInConfiguration");
			runtimeEntityType.AddAnnotation("Relational:ViewName", null);
			runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
		}
	}
#pragma warning restore 219, 612, 618
#nullable restore
}

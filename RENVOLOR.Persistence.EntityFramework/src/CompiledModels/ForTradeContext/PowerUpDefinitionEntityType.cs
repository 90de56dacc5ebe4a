/*
 * Describes to Entity Framework Core's runtime model how PowerUpDefinition rows map to PostgreSQL.
 * Create registers three properties, the Id primary key and a unique index on BoostId.
 * CreateForeignKey1 then links BoostId to the principal type's Id and adds the RawBoost
 * navigation, and CreateAnnotations sets the table mapping. CreateForeignKey1 looks up BoostId and
 * the principal's Id by name, so both entity types must already exist from their Create calls
 * before it runs.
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
	public class PowerUpDefinitionEntityType
	{
		/// <summary>
		/// navigationCount and foreignKeyCount reserve room for the navigation and the foreign key
		/// that CreateForeignKey1 adds later. Nothing in this method adds them.
		/// </summary>
		public static RuntimeEntityType Create(RuntimeModel model, RuntimeEntityType baseEntityType = null)
		{
			var runtimeEntityType = model.AddEntityType(
				"RENVOLOR.Persistence.EntityFramework.Model.PowerUpDefinition",
				typeof(PowerUpDefinition),
				baseEntityType,
				propertyCount: 3,
				navigationCount: 1,
				foreignKeyCount: 1,
				unnamedIndexCount: 1,
				keyCount: 1);

			var id = runtimeEntityType.AddProperty(
				"Id",
				typeof(Guid),
				propertyInfo: typeof(PowerUpDefinition).GetProperty("Id", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public),
				fieldInfo: typeof(PowerUpDefinition).GetField("<Id>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic),
				valueGenerated: ValueGenerated.OnAdd,
				afterSaveBehavior: PropertySaveBehavior.Throw,
				valueGeneratorFactory: new GuidV7ValueGeneratorFactory().Create,
				sentinel: new Guid("00000000-0000-0000-0000-000000000000"));
			id.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

			// BoostId and TargetAttributeId are both nullable Guids. Only BoostId takes part in
			// the index and the foreign key set up in this file.
			var boostId = runtimeEntityType.AddProperty(
				"BoostId",
				typeof(Guid?),
				propertyInfo: typeof(PowerUpDefinition).GetProperty("BoostId", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public),
				fieldInfo: typeof(PowerUpDefinition).GetField("<BoostId>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic),
				nullable: true);
			boostId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

			var targetAttributeId = runtimeEntityType.AddProperty(
				"TargetAttributeId",
				typeof(Guid?),
				propertyInfo: typeof(PowerUpDefinition).GetProperty("TargetAttributeId", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public),
				fieldInfo: typeof(PowerUpDefinition).GetField("<TargetAttributeId>k__BackingField", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic),
				nullable: true);
			targetAttributeId.AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.None);

			var key = runtimeEntityType.AddKey(
				new[] { id });
			runtimeEntityType.SetPrimaryKey(key);

			// The unique index lets each boost row belong to at most one power-up definition.
			// BoostId is nullable, and PostgreSQL by default does not treat NULLs as equal in a
			// unique index, so many definitions may have no boost.
			var index = runtimeEntityType.AddIndex(
				new[] { boostId },
				unique: true);

			return runtimeEntityType;
		}

		/// <summary>
		/// The relationship is one-to-one (unique: true, matching the index) and optional because
		/// BoostId is nullable. Cascade means deleting the principal row also deletes the dependent
		/// PowerUpDefinition. RawBoost sits on the dependent side and resolves through BoostId to a
		/// PowerUpDefinitionValue.
		/// </summary>
		public static RuntimeForeignKey CreateForeignKey1(RuntimeEntityType declaringEntityType, RuntimeEntityType principalEntityType)
		{
			var runtimeForeignKey = declaringEntityType.AddForeignKey(new[] { declaringEntityType.FindProperty("BoostId")! },
				principalEntityType.FindKey(new[] { principalEntityType.FindProperty("Id")! })!,
				principalEntityType,
				deleteBehavior: DeleteBehavior.Cascade,
				unique: true);

			var rawBoost = declaringEntityType.AddNavigation("RawBoost",
				runtimeForeignKey,
				onDependent: true,
				typeof(PowerUpDefinitionValue),
				propertyInfo: typeof(PowerUpDefinition).GetProperty("RawBoost", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public));

			return runtimeForeignKey;
		}

		/// <summary>
		/// Places the PowerUpDefinition table in the config schema, the same schema
		/// PlugInConfiguration uses.
		/// </summary>
		public static void CreateAnnotations(RuntimeEntityType runtimeEntityType)
		{
			runtimeEntityType.AddAnnotation("Relational:FunctionName", null);
			runtimeEntityType.AddAnnotation("Relational:Schema", "config");
			runtimeEntityType.AddAnnotation("Relational:SqlQuery", null);
			runtimeEntityType.AddAnnotation("Relational:TableName", "PowerUpDefinition");
			runtimeEntityType.AddAnnotation("Relational:ViewName", null);
			runtimeEntityType.AddAnnotation("Relational:ViewSchema", null);
		}
	}
#pragma warning restore 219, 612, 618
#nullable restore
}

using File = System.IO.File;
using RENVOLOR.DataModel;
using RENVOLOR.AttributeSystem;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Json;
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Immutable;
using System.Linq.Expressions;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

namespace RENVOLOR.Persistence.EntityFramework.Model
{
	/// <summary>
	/// JsonConverter implementation to serialize an instance of the <see cref="ItemRequirementFormula"/> class.
	/// </summary>
	[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
	internal sealed class ItemRequirementFormulaReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemRequirementFormula>
	{
		/// <summary>
		/// Defines an array of all possible properties in this converter class.
		/// </summary>
		private static readonly ReferenceResolvingProperty[] PropertyDescriptions
			= new ReferenceResolvingProperty[]
			{
				new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
				new ReferenceResolvingProperty("AttributeId", typeof(System.Guid?), false),
				new ReferenceResolvingProperty("RawAttribute", typeof(AttributeDefinition), false),
				new ReferenceResolvingProperty("Attribute", typeof(RENVOLOR.AttributeSystem.AttributeDefinition), false),
				new ReferenceResolvingProperty("KeepBase", typeof(bool), false),
				new ReferenceResolvingProperty("Add", typeof(int), false),
				new ReferenceResolvingProperty("LevelWeight", typeof(int), false),
				new ReferenceResolvingProperty("Percent", typeof(int), false),
				new ReferenceResolvingProperty("LevelRequirementBasis", typeof(bool), false),
			};

		/// <inheritdoc/>
		public ItemRequirementFormulaReferenceResolvingConverter(System.Type[] ignoredTypes)
			: base(PropertyDescriptions, ignoredTypes)
		{
		}

		/// <inheritdoc/>
		protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemRequirementFormula target, JsonSerializerOptions options)
		{
			switch (index)
			{
				case 0: // #System.Guid
					target.Id = ReadValue<System.Guid>(ref reader, options);
					break;
				case 1: // #System.Guid
					var id1 = ReadValue<System.Guid?>(ref reader, options);
					if (id1!.HasValue)
					target.AttributeId = id1;
					break;
				case 2: // #RENVOLOR.AttributeSystem.AttributeDefinition
					var value2 = ReadValue<AttributeDefinition?>(ref reader, options);
					if (value2 is not null)
					target.RawAttribute = value2;
					break;
				case 3: // #RENVOLOR.AttributeSystem.AttributeDefinition
					var value3 = ReadValue<RENVOLOR.AttributeSystem.AttributeDefinition?>(ref reader, options);
					if (value3 is not null)
					target.Attribute = value3;
					break;
				case 4: // #System.Boolean
					target.KeepBase = ReadValue<System.Boolean>(ref reader, options);
					break;
				case 5: // #System.Int32
					target.Add = ReadValue<System.Int32>(ref reader, options);
					break;
				case 6: // #System.Int32
					target.LevelWeight = ReadValue<System.Int32>(ref reader, options);
					break;
				case 7: // #System.Int32
					target.Percent = ReadValue<System.Int32>(ref reader, options);
					break;
				case 8: // #System.Boolean
					target.LevelRequirementBasis = ReadValue<System.Boolean>(ref reader, options);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(index), index, null);
			}
		}

		/// <inheritdoc/>
		protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemRequirementFormula target, JsonSerializerOptions options)
		{
			throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

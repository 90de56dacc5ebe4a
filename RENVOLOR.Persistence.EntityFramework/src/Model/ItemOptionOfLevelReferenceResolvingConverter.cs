using File = System.IO.File;
using RENVOLOR.DataModel;
using RENVOLOR.Interfaces;
using RENVOLOR.DataModel.Attributes;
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
	/// JsonConverter implementation to serialize an instance of the <see cref="ItemOptionOfLevel"/> class.
	/// </summary>
	[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
	internal sealed class ItemOptionOfLevelReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemOptionOfLevel>
	{
		/// <summary>
		/// Defines an array of all possible properties in this converter class.
		/// </summary>
		private static readonly ReferenceResolvingProperty[] PropertyDescriptions
			= new ReferenceResolvingProperty[]
			{
				new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
				new ReferenceResolvingProperty("PowerUpDefinitionId", typeof(System.Guid?), false),
				new ReferenceResolvingProperty("RawPowerUpDefinition", typeof(PowerUpDefinition), false),
				new ReferenceResolvingProperty("PowerUpDefinition", typeof(RENVOLOR.DataModel.Attributes.PowerUpDefinition), false),
				new ReferenceResolvingProperty("Level", typeof(int), false),
				new ReferenceResolvingProperty("RequiredItemLevel", typeof(int), false),
			};

		/// <inheritdoc/>
		public ItemOptionOfLevelReferenceResolvingConverter(System.Type[] ignoredTypes)
			: base(PropertyDescriptions, ignoredTypes)
		{
		}

		/// <inheritdoc/>
		protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemOptionOfLevel target, JsonSerializerOptions options)
		{
			switch (index)
			{
				case 0: // #System.Guid
					target.Id = ReadValue<System.Guid>(ref reader, options);
					break;
				case 1: // #System.Guid
					var id1 = ReadValue<System.Guid?>(ref reader, options);
					if (id1!.HasValue)
					target.PowerUpDefinitionId = id1;
					break;
				case 2: // #RENVOLOR.DataModel.Attributes.PowerUpDefinition
					var value2 = ReadValue<PowerUpDefinition?>(ref reader, options);
					if (value2 is not null)
					target.RawPowerUpDefinition = value2;
					break;
				case 3: // #RENVOLOR.DataModel.Attributes.PowerUpDefinition
					var value3 = ReadValue<RENVOLOR.DataModel.Attributes.PowerUpDefinition?>(ref reader, options);
					if (value3 is not null)
					target.PowerUpDefinition = value3;
					break;
				case 4: // #System.Int32
					target.Level = ReadValue<System.Int32>(ref reader, options);
					break;
				case 5: // #System.Int32
					target.RequiredItemLevel = ReadValue<System.Int32>(ref reader, options);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(index), index, null);
			}
		}

		/// <inheritdoc/>
		protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemOptionOfLevel target, JsonSerializerOptions options)
		{
			throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

using File = System.IO.File;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Json;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Immutable;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

namespace RENVOLOR.Persistence.EntityFramework.Model
{
	/// <summary>
	/// JsonConverter implementation to serialize an instance of the <see cref="ItemOptionDefinition"/> class.
	/// </summary>
	[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
	internal sealed class ItemOptionDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemOptionDefinition>
	{
		/// <summary>
		/// Defines an array of all possible properties in this converter class.
		/// </summary>
		private static readonly ReferenceResolvingProperty[] PropertyDescriptions
			= new ReferenceResolvingProperty[]
			{
				new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
				new ReferenceResolvingProperty("RawPossibleOptions", typeof(IncreasableItemOption), true),
				new ReferenceResolvingProperty("Name", typeof(RENVOLOR.Interfaces.LocalizedString), false),
				new ReferenceResolvingProperty("AddsRandomly", typeof(bool), false),
				new ReferenceResolvingProperty("AddChance", typeof(float), false),
				new ReferenceResolvingProperty("MaximumOptionsPerItem", typeof(int), false),
			};

		/// <inheritdoc/>
		public ItemOptionDefinitionReferenceResolvingConverter(System.Type[] ignoredTypes)
			: base(PropertyDescriptions, ignoredTypes)
		{
		}

		/// <inheritdoc/>
		protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemOptionDefinition target, JsonSerializerOptions options)
		{
			switch (index)
			{
				case 0: // #System.Guid
					target.Id = ReadValue<System.Guid>(ref reader, options);
					break;
				case 2: // #RENVOLOR.Interfaces.LocalizedString
					target.Name = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
					break;
				case 3: // #System.Boolean
					target.AddsRandomly = ReadValue<System.Boolean>(ref reader, options);
					break;
				case 4: // #System.Single
					target.AddChance = ReadValue<System.Single>(ref reader, options);
					break;
				case 5: // #System.Int32
					target.MaximumOptionsPerItem = ReadValue<System.Int32>(ref reader, options);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(index), index, null);
			}
		}

		/// <inheritdoc/>
		protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemOptionDefinition target, JsonSerializerOptions options)
		{
			switch (index)
			{
				case 1: // #RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption
					var value1 = ReadValue<IncreasableItemOption?>(ref reader, options);
					if (value1 is not null && target.RawPossibleOptions is System.Collections.Generic.ICollection<IncreasableItemOption> collection1 && !collection1.Contains(value1))
						collection1.Add(value1);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(index), index, null);
			}
		}
	}
}

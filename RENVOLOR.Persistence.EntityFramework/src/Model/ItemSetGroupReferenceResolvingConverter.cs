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
	/// JsonConverter implementation to serialize an instance of the <see cref="ItemSetGroup"/> class.
	/// </summary>
	[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
	internal sealed class ItemSetGroupReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemSetGroup>
	{
		/// <summary>
		/// Defines an array of all possible properties in this converter class.
		/// </summary>
		private static readonly ReferenceResolvingProperty[] PropertyDescriptions
			= new ReferenceResolvingProperty[]
			{
				new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
				new ReferenceResolvingProperty("RawItems", typeof(ItemOfItemSet), true),
				new ReferenceResolvingProperty("OptionsId", typeof(System.Guid?), false),
				new ReferenceResolvingProperty("RawOptions", typeof(ItemOptionDefinition), false),
				new ReferenceResolvingProperty("Options", typeof(RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition), false),
				new ReferenceResolvingProperty("Name", typeof(RENVOLOR.Interfaces.LocalizedString), false),
				new ReferenceResolvingProperty("AlwaysApplies", typeof(bool), false),
				new ReferenceResolvingProperty("CountDistinct", typeof(bool), false),
				new ReferenceResolvingProperty("MinimumItemCount", typeof(int), false),
				new ReferenceResolvingProperty("SetLevel", typeof(int), false),
			};

		/// <inheritdoc/>
		public ItemSetGroupReferenceResolvingConverter(System.Type[] ignoredTypes)
			: base(PropertyDescriptions, ignoredTypes)
		{
		}

		/// <inheritdoc/>
		protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemSetGroup target, JsonSerializerOptions options)
		{
			switch (index)
			{
				case 0: // #System.Guid
					target.Id = ReadValue<System.Guid>(ref reader, options);
					break;
				case 2: // #System.Guid
					var id2 = ReadValue<System.Guid?>(ref reader, options);
					if (id2!.HasValue)
					target.OptionsId = id2;
					break;
				case 3: // #RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition
					var value3 = ReadValue<ItemOptionDefinition?>(ref reader, options);
					if (value3 is not null)
					target.RawOptions = value3;
					break;
				case 4: // #RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition
					var value4 = ReadValue<RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition?>(ref reader, options);
					if (value4 is not null)
					target.Options = value4;
					break;
				case 5: // #RENVOLOR.Interfaces.LocalizedString
					target.Name = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
					break;
				case 6: // #System.Boolean
					target.AlwaysApplies = ReadValue<System.Boolean>(ref reader, options);
					break;
				case 7: // #System.Boolean
					target.CountDistinct = ReadValue<System.Boolean>(ref reader, options);
					break;
				case 8: // #System.Int32
					target.MinimumItemCount = ReadValue<System.Int32>(ref reader, options);
					break;
				case 9: // #System.Int32
					target.SetLevel = ReadValue<System.Int32>(ref reader, options);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(index), index, null);
			}
		}

		/// <inheritdoc/>
		protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemSetGroup target, JsonSerializerOptions options)
		{
			switch (index)
			{
				case 1: // #RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet
					var value1 = ReadValue<ItemOfItemSet?>(ref reader, options);
					if (value1 is not null && target.RawItems is System.Collections.Generic.ICollection<ItemOfItemSet> collection1 && !collection1.Contains(value1))
						collection1.Add(value1);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(index), index, null);
			}
		}
	}
}

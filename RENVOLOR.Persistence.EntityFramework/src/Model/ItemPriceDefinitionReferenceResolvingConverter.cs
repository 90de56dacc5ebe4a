using File = System.IO.File;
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
	/// JsonConverter implementation to serialize an instance of the <see cref="ItemPriceDefinition"/> class.
	/// </summary>
	[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
	internal sealed class ItemPriceDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemPriceDefinition>
	{
		/// <summary>
		/// Defines an array of all possible properties in this converter class.
		/// </summary>
		private static readonly ReferenceResolvingProperty[] PropertyDescriptions
			= new ReferenceResolvingProperty[]
			{
				new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
				new ReferenceResolvingProperty("RawPricePerLevel", typeof(ItemLevelPrice), true),
				new ReferenceResolvingProperty("Name", typeof(RENVOLOR.Interfaces.LocalizedString), false),
				new ReferenceResolvingProperty("BasePriceFormula", typeof(System.String), false),
				new ReferenceResolvingProperty("QuantityScaling", typeof(RENVOLOR.DataModel.Configuration.Items.ItemPriceQuantityScaling), false),
				new ReferenceResolvingProperty("Modifiers", typeof(RENVOLOR.DataModel.Configuration.Items.ItemPriceModifiers), false),
				new ReferenceResolvingProperty("SellingPriceRounding", typeof(RENVOLOR.DataModel.Configuration.Items.ItemPriceRounding), false),
				new ReferenceResolvingProperty("CraftingReferencePrice", typeof(System.Int64?), false),
			};

		/// <inheritdoc/>
		public ItemPriceDefinitionReferenceResolvingConverter(System.Type[] ignoredTypes)
			: base(PropertyDescriptions, ignoredTypes)
		{
		}

		/// <inheritdoc/>
		protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemPriceDefinition target, JsonSerializerOptions options)
		{
			switch (index)
			{
				case 0: // #System.Guid
					target.Id = ReadValue<System.Guid>(ref reader, options);
					break;
				case 2: // #RENVOLOR.Interfaces.LocalizedString
					target.Name = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
					break;
				case 3: // #System.String
					var value3 = ReadValue<System.String?>(ref reader, options);
					if (value3 is not null)
					target.BasePriceFormula = value3;
					break;
				case 4: // #RENVOLOR.DataModel.Configuration.Items.ItemPriceQuantityScaling
					target.QuantityScaling = ReadValue<RENVOLOR.DataModel.Configuration.Items.ItemPriceQuantityScaling>(ref reader, options);
					break;
				case 5: // #RENVOLOR.DataModel.Configuration.Items.ItemPriceModifiers
					target.Modifiers = ReadValue<RENVOLOR.DataModel.Configuration.Items.ItemPriceModifiers>(ref reader, options);
					break;
				case 6: // #RENVOLOR.DataModel.Configuration.Items.ItemPriceRounding
					target.SellingPriceRounding = ReadValue<RENVOLOR.DataModel.Configuration.Items.ItemPriceRounding>(ref reader, options);
					break;
				case 7: // #System.Int64
					var value7 = ReadValue<System.Int64?>(ref reader, options);
					if (value7!.HasValue)
					target.CraftingReferencePrice = value7;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(index), index, null);
			}
		}

		/// <inheritdoc/>
		protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemPriceDefinition target, JsonSerializerOptions options)
		{
			switch (index)
			{
				case 1: // #RENVOLOR.DataModel.Configuration.Items.ItemLevelPrice
					var value1 = ReadValue<ItemLevelPrice?>(ref reader, options);
					if (value1 is not null && target.RawPricePerLevel is System.Collections.Generic.ICollection<ItemLevelPrice> collection1 && !collection1.Contains(value1))
						collection1.Add(value1);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(index), index, null);
			}
		}
	}
}

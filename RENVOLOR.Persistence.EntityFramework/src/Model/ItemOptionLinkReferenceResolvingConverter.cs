using File = System.IO.File;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;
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
	/// JsonConverter implementation to serialize an instance of the <see cref="ItemOptionLink"/> class.
	/// </summary>
	[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
	internal sealed class ItemOptionLinkReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemOptionLink>
	{
		/// <summary>
		/// Defines an array of all possible properties in this converter class.
		/// </summary>
		private static readonly ReferenceResolvingProperty[] PropertyDescriptions
			= new ReferenceResolvingProperty[]
			{
				new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
				new ReferenceResolvingProperty("ItemOptionId", typeof(System.Guid?), false),
				new ReferenceResolvingProperty("RawItemOption", typeof(IncreasableItemOption), false),
				new ReferenceResolvingProperty("ItemOption", typeof(RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption), false),
				new ReferenceResolvingProperty("Level", typeof(int), false),
				new ReferenceResolvingProperty("Index", typeof(int), false),
			};

		/// <inheritdoc/>
		public ItemOptionLinkReferenceResolvingConverter(System.Type[] ignoredTypes)
			: base(PropertyDescriptions, ignoredTypes)
		{
		}

		/// <inheritdoc/>
		protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemOptionLink target, JsonSerializerOptions options)
		{
			switch (index)
			{
				case 0: // #System.Guid
					target.Id = ReadValue<System.Guid>(ref reader, options);
					break;
				case 1: // #System.Guid
					var id1 = ReadValue<System.Guid?>(ref reader, options);
					if (id1!.HasValue)
					target.ItemOptionId = id1;
					break;
				case 2: // #RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption
					var value2 = ReadValue<IncreasableItemOption?>(ref reader, options);
					if (value2 is not null)
					target.RawItemOption = value2;
					break;
				case 3: // #RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption
					var value3 = ReadValue<RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption?>(ref reader, options);
					if (value3 is not null)
					target.ItemOption = value3;
					break;
				case 4: // #System.Int32
					target.Level = ReadValue<System.Int32>(ref reader, options);
					break;
				case 5: // #System.Int32
					target.Index = ReadValue<System.Int32>(ref reader, options);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(index), index, null);
			}
		}

		/// <inheritdoc/>
		protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemOptionLink target, JsonSerializerOptions options)
		{
			throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

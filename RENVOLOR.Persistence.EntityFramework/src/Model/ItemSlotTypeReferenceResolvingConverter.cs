using File = System.IO.File;
using RENVOLOR.DataModel;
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
	/// JsonConverter implementation to serialize an instance of the <see cref="ItemSlotType"/> class.
	/// </summary>
	[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
	internal sealed class ItemSlotTypeReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemSlotType>
	{
		/// <summary>
		/// Defines an array of all possible properties in this converter class.
		/// </summary>
		private static readonly ReferenceResolvingProperty[] PropertyDescriptions
			= new ReferenceResolvingProperty[]
			{
				new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
				new ReferenceResolvingProperty("itemSlots", typeof(System.String), false),
				new ReferenceResolvingProperty("Description", typeof(RENVOLOR.Interfaces.LocalizedString), false),
			};

		/// <inheritdoc/>
		public ItemSlotTypeReferenceResolvingConverter(System.Type[] ignoredTypes)
			: base(PropertyDescriptions, ignoredTypes)
		{
		}

		/// <inheritdoc/>
		protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemSlotType target, JsonSerializerOptions options)
		{
			switch (index)
			{
				case 0: // #System.Guid
					target.Id = ReadValue<System.Guid>(ref reader, options);
					break;
				case 1: // #System.String
					var value1 = ReadValue<System.String?>(ref reader, options);
					if (value1 is not null)
					target.RawItemSlots = value1;
					break;
				case 2: // #RENVOLOR.Interfaces.LocalizedString
					target.Description = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(index), index, null);
			}
		}

		/// <inheritdoc/>
		protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemSlotType target, JsonSerializerOptions options)
		{
			throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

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
	/// JsonConverter implementation to serialize an instance of the <see cref="ItemOptionType"/> class.
	/// </summary>
	[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
	internal sealed class ItemOptionTypeReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemOptionType>
	{
		/// <summary>
		/// Defines an array of all possible properties in this converter class.
		/// </summary>
		private static readonly ReferenceResolvingProperty[] PropertyDescriptions
			= new ReferenceResolvingProperty[]
			{
				new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
				new ReferenceResolvingProperty("Name", typeof(RENVOLOR.Interfaces.LocalizedString), false),
				new ReferenceResolvingProperty("Description", typeof(RENVOLOR.Interfaces.LocalizedString), false),
				new ReferenceResolvingProperty("IsVisible", typeof(bool), false),
			};

		/// <inheritdoc/>
		public ItemOptionTypeReferenceResolvingConverter(System.Type[] ignoredTypes)
			: base(PropertyDescriptions, ignoredTypes)
		{
		}

		/// <inheritdoc/>
		protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemOptionType target, JsonSerializerOptions options)
		{
			switch (index)
			{
				case 0: // #System.Guid
					target.Id = ReadValue<System.Guid>(ref reader, options);
					break;
				case 1: // #RENVOLOR.Interfaces.LocalizedString
					target.Name = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
					break;
				case 2: // #RENVOLOR.Interfaces.LocalizedString
					target.Description = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
					break;
				case 3: // #System.Boolean
					target.IsVisible = ReadValue<System.Boolean>(ref reader, options);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(index), index, null);
			}
		}

		/// <inheritdoc/>
		protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemOptionType target, JsonSerializerOptions options)
		{
			throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

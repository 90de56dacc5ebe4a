using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class GameMapTerrainVariantReferenceResolvingConverter : ReferenceResolvingConverterBase<GameMapTerrainVariant>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("Number", typeof(short), false),
		new ReferenceResolvingProperty("Description", typeof(string), false),
		new ReferenceResolvingProperty("TerrainData", typeof(byte[]), false)
	];
	public GameMapTerrainVariantReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, GameMapTerrainVariant target, JsonSerializerOptions options) {
		switch (index) {
			case 0:
				Guid id = ReadValue<Guid>(ref reader, options);
				target.Id = id;
				break;
			case 1: {
					short number = ReadValue<short>(ref reader, options);
					target.Number = number;
					break;
				}
			case 2: {
					string description = ReadValue<string>(ref reader, options);
					if (description is not null)
					{
						target.Description = description;
					}
					break;
				}
			case 3: {
					byte[] terrainData = ReadValue<byte[]>(ref reader, options);
					if (terrainData is not null)
					{
						target.TerrainData = terrainData;
					}
					break;
				}
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, GameMapTerrainVariant target, JsonSerializerOptions options) {
		switch (index) {
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}
}

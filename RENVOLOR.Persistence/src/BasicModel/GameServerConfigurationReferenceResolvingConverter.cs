using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class GameServerConfigurationReferenceResolvingConverter : ReferenceResolvingConverterBase<GameServerConfiguration>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("maps", typeof(GameMapDefinition), true),
		new ReferenceResolvingProperty("MaximumPlayers", typeof(short), false)
	];
	public GameServerConfigurationReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, GameServerConfiguration target, JsonSerializerOptions options) {
		switch (index) {
			case 0:
				Guid id = ReadValue<Guid>(ref reader, options);
				target.Id = id;
				break;
			case 2: {
					short maximumPlayers = ReadValue<short>(ref reader, options);
					target.MaximumPlayers = maximumPlayers;
					break;
				}
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, GameServerConfiguration target, JsonSerializerOptions options) {
		switch (index) {
			case 1: {
					GameMapDefinition item = ReadValue<GameMapDefinition>(ref reader, options);
					if (item is not null)
					{
						ICollection<GameMapDefinition> col = target.RawMaps;
						if (!col.Contains(item)) col.Add(item);
					}
					break;
				}
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}
}

using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class GameServerEndpointReferenceResolvingConverter : ReferenceResolvingConverterBase<GameServerEndpoint>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("client", typeof(GameClientDefinition), false),
		new ReferenceResolvingProperty("AlternativePublishedPort", typeof(int), false),
		new ReferenceResolvingProperty("NetworkPort", typeof(int), false)
	];
	public GameServerEndpointReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, GameServerEndpoint target, JsonSerializerOptions options) {
		switch (index) {
			case 0:
				Guid id = ReadValue<Guid>(ref reader, options);
				target.Id = id;
				break;
			case 1: {
					GameClientDefinition client = ReadValue<GameClientDefinition>(ref reader, options);
					if (client is not null)
					{
						target.RawClient = client;
					}
					break;
				}
			case 2: {
					int alternativePublishedPort = ReadValue<int>(ref reader, options);
					target.AlternativePublishedPort = alternativePublishedPort;
					break;
				}
			case 3: {
					int networkPort = ReadValue<int>(ref reader, options);
					((ServerEndpoint)target).NetworkPort = networkPort;
					break;
				}
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, GameServerEndpoint target, JsonSerializerOptions options) {
		switch (index) {
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}
}

using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class GameServerDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<GameServerDefinition>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("endpoints", typeof(GameServerEndpoint), true),
		new ReferenceResolvingProperty("joinRequirements", typeof(AttributeRequirement), true),
		new ReferenceResolvingProperty("serverConfiguration", typeof(GameServerConfiguration), false),
		new ReferenceResolvingProperty("gameConfiguration", typeof(GameConfiguration), false),
		new ReferenceResolvingProperty("ServerID", typeof(byte), false),
		new ReferenceResolvingProperty("Description", typeof(string), false),
		new ReferenceResolvingProperty("ExperienceRate", typeof(float), false),
		new ReferenceResolvingProperty("PvpEnabled", typeof(bool), false)
	];
	public GameServerDefinitionReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, GameServerDefinition target, JsonSerializerOptions options) {
		switch (index) {
			case 0:
				Guid id = ReadValue<Guid>(ref reader, options);
				target.Id = id;
				break;
			case 3: {
					GameServerConfiguration serverConfiguration = ReadValue<GameServerConfiguration>(ref reader, options);
					if (serverConfiguration is not null)
					{
						target.RawServerConfiguration = serverConfiguration;
					}
					break;
				}
			case 4: {
					GameConfiguration gameConfiguration = ReadValue<GameConfiguration>(ref reader, options);
					if (gameConfiguration is not null)
					{
						target.RawGameConfiguration = gameConfiguration;
					}
					break;
				}
			case 5: {
					byte serverID = ReadValue<byte>(ref reader, options);
					target.ServerID = serverID;
					break;
				}
			case 6: {
					string description = ReadValue<string>(ref reader, options);
					if (description is not null)
					{
						target.Description = description;
					}
					break;
				}
			case 7: {
					float experienceRate = ReadValue<float>(ref reader, options);
					target.ExperienceRate = experienceRate;
					break;
				}
			case 8: {
					bool pvpEnabled = ReadValue<bool>(ref reader, options);
					target.PvpEnabled = pvpEnabled;
					break;
				}
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, GameServerDefinition target, JsonSerializerOptions options) {
		switch (index) {
			case 1: {
					GameServerEndpoint item = ReadValue<GameServerEndpoint>(ref reader, options);
					if (item is not null)
					{
						ICollection<GameServerEndpoint> col = target.RawEndpoints;
						if (!col.Contains(item)) col.Add(item);
					}
					break;
				}
			case 2: {
					AttributeRequirement item = ReadValue<AttributeRequirement>(ref reader, options);
					if (item is not null)
					{
						ICollection<AttributeRequirement> col = target.RawJoinRequirements;
						if (!col.Contains(item)) col.Add(item);
					}
					break;
				}
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}
}

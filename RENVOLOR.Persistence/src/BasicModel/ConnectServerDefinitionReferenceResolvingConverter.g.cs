using System;
using System.Text.Json;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ConnectServerDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<ConnectServerDefinition> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = {
		new ReferenceResolvingProperty("client", typeof(GameClientDefinition), false),
		new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
		new ReferenceResolvingProperty("ServerId", typeof(global::System.Byte), false),
		new ReferenceResolvingProperty("Description", typeof(global::System.String), false),
		new ReferenceResolvingProperty("DisconnectOnUnknownPacket", typeof(global::System.Boolean), false),
		new ReferenceResolvingProperty("MaximumReceiveSize", typeof(global::System.Byte), false),
		new ReferenceResolvingProperty("ClientListenerPort", typeof(global::System.Int32), false),
		new ReferenceResolvingProperty("Timeout", typeof(global::System.TimeSpan), false),
		new ReferenceResolvingProperty("CurrentPatchVersion", typeof(global::System.Byte[]), false),
		new ReferenceResolvingProperty("PatchAddress", typeof(global::System.String), false),
		new ReferenceResolvingProperty("MaxConnectionsPerAddress", typeof(global::System.Int32), false),
		new ReferenceResolvingProperty("CheckMaxConnectionsPerAddress", typeof(global::System.Boolean), false),
		new ReferenceResolvingProperty("MaxConnections", typeof(global::System.Int32), false),
		new ReferenceResolvingProperty("ListenerBacklog", typeof(global::System.Int32), false),
		new ReferenceResolvingProperty("MaxFtpRequests", typeof(global::System.Int32), false),
		new ReferenceResolvingProperty("MaxIpRequests", typeof(global::System.Int32), false),
		new ReferenceResolvingProperty("MaxServerListRequests", typeof(global::System.Int32), false),
	};

	public ConnectServerDefinitionReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ConnectServerDefinition target, JsonSerializerOptions options) {
		switch (index) {
			case 0: {
				GameClientDefinition client = ReadValue<GameClientDefinition>(ref reader, options);
				if (client is not null) target.RawClient = client;
				break;
			}
			case 1: {
				global::System.Guid id = ReadValue<global::System.Guid>(ref reader, options);
				target.Id = id;
				break;
			}
			case 2: {
				byte serverId = ReadValue<byte>(ref reader, options);
				target.ServerId = serverId;
				break;
			}
			case 3: {
				string? description = ReadValue<string?>(ref reader, options);
				if (description is not null) target.Description = description;
				break;
			}
			case 4: {
				bool disconnectOnUnknownPacket = ReadValue<bool>(ref reader, options);
				target.DisconnectOnUnknownPacket = disconnectOnUnknownPacket;
				break;
			}
			case 5: {
				byte maximumReceiveSize = ReadValue<byte>(ref reader, options);
				target.MaximumReceiveSize = maximumReceiveSize;
				break;
			}
			case 6: {
				int clientListenerPort = ReadValue<int>(ref reader, options);
				target.ClientListenerPort = clientListenerPort;
				break;
			}
			case 7: {
				global::System.TimeSpan timeout = ReadValue<global::System.TimeSpan>(ref reader, options);
				target.Timeout = timeout;
				break;
			}
			case 8: {
				byte[]? currentPatchVersion = ReadValue<byte[]?>(ref reader, options);
				if (currentPatchVersion is not null) target.CurrentPatchVersion = currentPatchVersion;
				break;
			}
			case 9: {
				string? patchAddress = ReadValue<string?>(ref reader, options);
				if (patchAddress is not null) target.PatchAddress = patchAddress;
				break;
			}
			case 10: {
				int maxConnectionsPerAddress = ReadValue<int>(ref reader, options);
				target.MaxConnectionsPerAddress = maxConnectionsPerAddress;
				break;
			}
			case 11: {
				bool checkMaxConnectionsPerAddress = ReadValue<bool>(ref reader, options);
				target.CheckMaxConnectionsPerAddress = checkMaxConnectionsPerAddress;
				break;
			}
			case 12: {
				int maxConnections = ReadValue<int>(ref reader, options);
				target.MaxConnections = maxConnections;
				break;
			}
			case 13: {
				int listenerBacklog = ReadValue<int>(ref reader, options);
				target.ListenerBacklog = listenerBacklog;
				break;
			}
			case 14: {
				int maxFtpRequests = ReadValue<int>(ref reader, options);
				target.MaxFtpRequests = maxFtpRequests;
				break;
			}
			case 15: {
				int maxIpRequests = ReadValue<int>(ref reader, options);
				target.MaxIpRequests = maxIpRequests;
				break;
			}
			case 16: {
				int maxServerListRequests = ReadValue<int>(ref reader, options);
				target.MaxServerListRequests = maxServerListRequests;
				break;
			}
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ConnectServerDefinition target, JsonSerializerOptions options) {
		switch (index) {
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

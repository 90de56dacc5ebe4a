using System;
using System.Text.Json;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ConfigurationUpdateStateReferenceResolvingConverter : ReferenceResolvingConverterBase<ConfigurationUpdateState> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = {
		new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
		new ReferenceResolvingProperty("InitializationKey", typeof(global::System.String), false),
	};

	public ConfigurationUpdateStateReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ConfigurationUpdateState target, JsonSerializerOptions options) {
		switch (index) {
			case 0: {
				global::System.Guid id = ReadValue<global::System.Guid>(ref reader, options);
				target.Id = id;
				break;
			}
			case 1: {
				string? initializationKey = ReadValue<string?>(ref reader, options);
				if (initializationKey is not null) target.InitializationKey = initializationKey;
				break;
			}
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ConfigurationUpdateState target, JsonSerializerOptions options) {
		switch (index) {
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

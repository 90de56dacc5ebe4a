using System;
using System.Text.Json;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ConfigurationUpdateReferenceResolvingConverter : ReferenceResolvingConverterBase<ConfigurationUpdate> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = {
		new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
		new ReferenceResolvingProperty("Key", typeof(global::System.Guid), false),
		new ReferenceResolvingProperty("Version", typeof(global::System.Int32), false),
		new ReferenceResolvingProperty("Name", typeof(global::RENVOLOR.Interfaces.LocalizedString), false),
		new ReferenceResolvingProperty("Description", typeof(global::RENVOLOR.Interfaces.LocalizedString), false),
		new ReferenceResolvingProperty("CreatedAt", typeof(global::System.Nullable<global::System.DateTime>), false),
		new ReferenceResolvingProperty("UpdatedAt", typeof(global::System.Nullable<global::System.DateTime>), false),
		new ReferenceResolvingProperty("InstalledAt", typeof(global::System.Nullable<global::System.DateTime>), false),
	};

	public ConfigurationUpdateReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ConfigurationUpdate target, JsonSerializerOptions options) {
		switch (index) {
			case 0: {
				global::System.Guid id = ReadValue<global::System.Guid>(ref reader, options);
				target.Id = id;
				break;
			}
			case 1: {
				global::System.Guid key = ReadValue<global::System.Guid>(ref reader, options);
				target.Key = key;
				break;
			}
			case 2: {
				int version = ReadValue<int>(ref reader, options);
				target.Version = version;
				break;
			}
			case 3: {
				global::RENVOLOR.Interfaces.LocalizedString name = ReadValue<global::RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
				target.Name = name;
				break;
			}
			case 4: {
				global::RENVOLOR.Interfaces.LocalizedString description = ReadValue<global::RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
				target.Description = description;
				break;
			}
			case 5: {
				global::System.DateTime? createdAt = ReadValue<global::System.DateTime?>(ref reader, options);
				if (createdAt.HasValue) target.CreatedAt = createdAt.Value;
				break;
			}
			case 6: {
				global::System.DateTime? updatedAt = ReadValue<global::System.DateTime?>(ref reader, options);
				if (updatedAt.HasValue) target.UpdatedAt = updatedAt.Value;
				break;
			}
			case 7: {
				global::System.DateTime? installedAt = ReadValue<global::System.DateTime?>(ref reader, options);
				if (installedAt.HasValue) target.InstalledAt = installedAt.Value;
				break;
			}
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ConfigurationUpdate target, JsonSerializerOptions options) {
		switch (index) {
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

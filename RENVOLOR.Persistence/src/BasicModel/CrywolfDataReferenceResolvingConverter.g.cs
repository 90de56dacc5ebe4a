using System;
using System.Text.Json;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CrywolfDataReferenceResolvingConverter : ReferenceResolvingConverterBase<CrywolfData> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = {
		new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
		new ReferenceResolvingProperty("IsOccupied", typeof(global::System.Boolean), false),
		new ReferenceResolvingProperty("IsWarRunning", typeof(global::System.Boolean), false),
		new ReferenceResolvingProperty("WarStart", typeof(global::System.Nullable<global::System.DateTime>), false),
		new ReferenceResolvingProperty("LastBattleEnd", typeof(global::System.Nullable<global::System.DateTime>), false),
	};

	public CrywolfDataReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CrywolfData target, JsonSerializerOptions options) {
		switch (index) {
			case 0: {
				global::System.Guid id = ReadValue<global::System.Guid>(ref reader, options);
				target.Id = id;
				break;
			}
			case 1: {
				bool isOccupied = ReadValue<bool>(ref reader, options);
				target.IsOccupied = isOccupied;
				break;
			}
			case 2: {
				bool isWarRunning = ReadValue<bool>(ref reader, options);
				target.IsWarRunning = isWarRunning;
				break;
			}
			case 3: {
				global::System.DateTime? warStart = ReadValue<global::System.DateTime?>(ref reader, options);
				if (warStart.HasValue) target.WarStart = warStart.Value;
				break;
			}
			case 4: {
				global::System.DateTime? lastBattleEnd = ReadValue<global::System.DateTime?>(ref reader, options);
				if (lastBattleEnd.HasValue) target.LastBattleEnd = lastBattleEnd.Value;
				break;
			}
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, CrywolfData target, JsonSerializerOptions options) {
		switch (index) {
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

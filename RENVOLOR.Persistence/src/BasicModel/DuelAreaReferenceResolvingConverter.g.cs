using System;
using System.Text.Json;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class DuelAreaReferenceResolvingConverter : ReferenceResolvingConverterBase<DuelArea> {
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = {
		new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
		new ReferenceResolvingProperty("firstPlayerGate", typeof(ExitGate), false),
		new ReferenceResolvingProperty("secondPlayerGate", typeof(ExitGate), false),
		new ReferenceResolvingProperty("spectatorsGate", typeof(ExitGate), false),
		new ReferenceResolvingProperty("Index", typeof(global::System.Int16), false),
	};

	public DuelAreaReferenceResolvingConverter(global::System.Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, DuelArea target, JsonSerializerOptions options) {
		switch (index) {
			case 0: {
				global::System.Guid id = ReadValue<global::System.Guid>(ref reader, options);
				target.Id = id;
				break;
			}
			case 1: {
				ExitGate firstPlayerGate = ReadValue<ExitGate>(ref reader, options);
				if (firstPlayerGate is not null) target.RawFirstPlayerGate = firstPlayerGate;
				break;
			}
			case 2: {
				ExitGate secondPlayerGate = ReadValue<ExitGate>(ref reader, options);
				if (secondPlayerGate is not null) target.RawSecondPlayerGate = secondPlayerGate;
				break;
			}
			case 3: {
				ExitGate spectatorsGate = ReadValue<ExitGate>(ref reader, options);
				if (spectatorsGate is not null) target.RawSpectatorsGate = spectatorsGate;
				break;
			}
			case 4: {
				short duelAreaIndex = ReadValue<short>(ref reader, options);
				target.Index = duelAreaIndex;
				break;
			}
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, DuelArea target, JsonSerializerOptions options) {
		switch (index) {
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}
}

using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class GateReferenceResolvingConverter : ReferenceResolvingConverterBase<Gate>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("X1", typeof(byte), false),
		new ReferenceResolvingProperty("Y1", typeof(byte), false),
		new ReferenceResolvingProperty("X2", typeof(byte), false),
		new ReferenceResolvingProperty("Y2", typeof(byte), false)
	];
	public GateReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, Gate target, JsonSerializerOptions options) {
		switch (index) {
			case 0:
				Guid id = ReadValue<Guid>(ref reader, options);
				target.Id = id;
				break;
			case 1: {
					byte x1 = ReadValue<byte>(ref reader, options);
					target.X1 = x1;
					break;
				}
			case 2: {
					byte y1 = ReadValue<byte>(ref reader, options);
					target.Y1 = y1;
					break;
				}
			case 3: {
					byte x2 = ReadValue<byte>(ref reader, options);
					target.X2 = x2;
					break;
				}
			case 4: {
					byte y2 = ReadValue<byte>(ref reader, options);
					target.Y2 = y2;
					break;
				}
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, Gate target, JsonSerializerOptions options) {
		switch (index) {
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}
}

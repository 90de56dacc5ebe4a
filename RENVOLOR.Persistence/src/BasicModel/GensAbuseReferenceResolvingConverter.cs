using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class GensAbuseReferenceResolvingConverter : ReferenceResolvingConverterBase<GensAbuse>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("KillerId", typeof(Guid), false),
		new ReferenceResolvingProperty("VictimId", typeof(Guid), false),
		new ReferenceResolvingProperty("KillCount", typeof(int), false),
		new ReferenceResolvingProperty("LastKillAt", typeof(DateTime), false)
	];
	public GensAbuseReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, GensAbuse target, JsonSerializerOptions options) {
		switch (index) {
			case 0:
				Guid id = ReadValue<Guid>(ref reader, options);
				target.Id = id;
				break;
			case 1: {
					Guid killerId = ReadValue<Guid>(ref reader, options);
					target.KillerId = killerId;
					break;
				}
			case 2: {
					Guid victimId = ReadValue<Guid>(ref reader, options);
					target.VictimId = victimId;
					break;
				}
			case 3: {
					int killCount = ReadValue<int>(ref reader, options);
					target.KillCount = killCount;
					break;
				}
			case 4: {
					DateTime lastKillAt = ReadValue<DateTime>(ref reader, options);
					target.LastKillAt = lastKillAt;
					break;
				}
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, GensAbuse target, JsonSerializerOptions options) {
		switch (index) {
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}
}

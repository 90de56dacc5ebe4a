#nullable disable
namespace RENVOLOR.Persistence.EntityFramework.Model;

using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class WarpInfoReferenceResolvingConverter : ReferenceResolvingConverterBase<WarpInfo>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
        new("Id", typeof(global::System.Guid), isList: false),
        new("GateId", typeof(global::System.Nullable<global::System.Guid>), isList: false),
        new("RawGate", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate), isList: false),
        new("Gate", typeof(global::RENVOLOR.DataModel.Configuration.ExitGate), isList: false),
        new("Index", typeof(int), isList: false),
        new("Name", typeof(global::RENVOLOR.Interfaces.LocalizedString), isList: false),
        new("Costs", typeof(int), isList: false),
        new("LevelRequirement", typeof(int), isList: false)
    };

    public WarpInfoReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, WarpInfo target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                global::System.Guid resolvedId = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = resolvedId;
                break;
            case 1:
                global::System.Nullable<global::System.Guid> resolvedGateId = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (resolvedGateId is not null)
                {
                    target.GateId = resolvedGateId;
                }
                break;
            case 2:
                global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate resolvedRawGate = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ExitGate>(ref reader, options);
                if (resolvedRawGate is not null)
                {
                    target.RawGate = resolvedRawGate;
                }
                break;
            case 3:
                global::RENVOLOR.DataModel.Configuration.ExitGate resolvedGate = ReadValue<global::RENVOLOR.DataModel.Configuration.ExitGate>(ref reader, options);
                if (resolvedGate is not null)
                {
                    target.Gate = resolvedGate;
                }
                break;
            case 4:
                int resolvedIndex = ReadValue<int>(ref reader, options);
                target.Index = resolvedIndex;
                break;
            case 5:
                global::RENVOLOR.Interfaces.LocalizedString resolvedName = ReadValue<global::RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                target.Name = resolvedName;
                break;
            case 6:
                int resolvedCosts = ReadValue<int>(ref reader, options);
                target.Costs = resolvedCosts;
                break;
            case 7:
                int resolvedLevelRequirement = ReadValue<int>(ref reader, options);
                target.LevelRequirement = resolvedLevelRequirement;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, WarpInfo target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}

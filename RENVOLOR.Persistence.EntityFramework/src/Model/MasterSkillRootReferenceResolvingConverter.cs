#nullable disable
namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

/// <summary>
/// Generated reference-resolving converter for <c>MasterSkillRoot</c>.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MasterSkillRootReferenceResolvingConverter : ReferenceResolvingConverterBase<MasterSkillRoot>
{
    /// <inheritdoc />
    public MasterSkillRootReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    /// <inheritdoc />
    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MasterSkillRoot target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var value_0 = ReadValue<Guid>(ref reader, options);
                target.Id = value_0;
                break;
            case 1:
                var value_1 = ReadValue<global::RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                target.Name = value_1;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    /// <inheritdoc />
    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MasterSkillRoot target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }

    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("Name", typeof(global::RENVOLOR.Interfaces.LocalizedString), false),
    ];
}

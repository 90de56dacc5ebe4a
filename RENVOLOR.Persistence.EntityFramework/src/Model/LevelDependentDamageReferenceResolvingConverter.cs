#nullable disable
namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

/// <summary>
/// Generated reference-resolving converter for <c>LevelDependentDamage</c>.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class LevelDependentDamageReferenceResolvingConverter : ReferenceResolvingConverterBase<LevelDependentDamage>
{
    /// <inheritdoc />
    public LevelDependentDamageReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    /// <inheritdoc />
    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, LevelDependentDamage target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var value_0 = ReadValue<Guid>(ref reader, options);
                target.Id = value_0;
                break;
            case 1:
                var value_1 = ReadValue<Int32>(ref reader, options);
                target.Level = value_1;
                break;
            case 2:
                var value_2 = ReadValue<Int32>(ref reader, options);
                target.Damage = value_2;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    /// <inheritdoc />
    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, LevelDependentDamage target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }

    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("Level", typeof(Int32), false),
        new("Damage", typeof(Int32), false),
    ];
}

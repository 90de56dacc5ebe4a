using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace RENVOLOR.Web.Shared.Inputs;

/// <summary>
/// A text input for values which the framework inputs don't cover (e.g. <see cref="byte"/>, <see cref="TimeSpan"/>,
/// <see cref="Guid"/> or flag enums); the text is converted by the <see cref="TypeConverter"/> of the type, in the
/// invariant culture.
/// </summary>
/// <typeparam name="TValue">The type of the value.</typeparam>
public class InputParsed<TValue> : InputBase<TValue>
{
    private static readonly TypeConverter Converter = TypeDescriptor.GetConverter(typeof(TValue));

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddMultipleAttributes(1, this.AdditionalAttributes);
        builder.AddAttribute(2, "type", "text");
        builder.AddAttribute(3, "class", this.CssClass);
        builder.AddAttribute(4, "value", this.CurrentValueAsString);
        builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder<string?>(this, value => this.CurrentValueAsString = value, this.CurrentValueAsString));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
    }

    /// <inheritdoc />
    protected override string? FormatValueAsString(TValue? value) =>
        value is null ? null : Converter.ConvertToInvariantString(value);

    /// <inheritdoc />
    protected override bool TryParseValueFromString(string? value, out TValue result, [NotNullWhen(false)] out string? validationErrorMessage)
    {
        try
        {
            result = string.IsNullOrEmpty(value) && default(TValue) is null
                ? default!
                : (TValue)Converter.ConvertFromString(null, CultureInfo.InvariantCulture, value ?? string.Empty)!;
            validationErrorMessage = null;
            return true;
        }
        catch (Exception ex) when (ex is FormatException or NotSupportedException or ArgumentException or OverflowException || ex.InnerException is FormatException or OverflowException)
        {
            result = default!;
            validationErrorMessage = $"The {this.DisplayName ?? this.FieldIdentifier.FieldName} field is not valid.";
            return false;
        }
    }
}

using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.Shared.Inputs;

/// <summary>
/// A select of a referenced object, e.g. an item definition, out of the objects of its type in the cascaded
/// persistence context.
/// </summary>
/// <typeparam name="TValue">The type of the referenced object.</typeparam>
public class LookupField<TValue> : InputBase<TValue?>
    where TValue : class
{
    private List<TValue> _options = new();

    /// <summary>
    /// Gets or sets the persistence context which holds the objects to choose from.
    /// </summary>
    [CascadingParameter]
    public IContext? PersistenceContext { get; set; }

    /// <summary>
    /// Gets the caption of an object: its name, designation or description, or that of its item, else its text.
    /// </summary>
    /// <param name="value">The object.</param>
    /// <returns>The caption.</returns>
    public static string CaptionOf(object value)
    {
        foreach (var name in new[] { "Name", "Designation", "Description", "ItemDefinition" })
        {
            if (value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance) is { } property
                && property.GetIndexParameters().Length == 0
                && TextOf(property.GetValue(value)) is { Length: > 0 } caption)
            {
                return caption;
            }
        }

        return value.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Gets the text of a value; a localized one without neutral text, as a name entered with its translations alone
    /// (an item's on the item definitions page), gives its English one, and an item its caption.
    /// </summary>
    private static string? TextOf(object? value) => value switch
    {
        LocalizedString { ValueInNeutralLanguage: null or "" } localized => localized.GetTranslation(CultureInfo.GetCultureInfo("en")),
        ItemDefinition item => CaptionOf(item),
        _ => value?.ToString(),
    };

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync().ConfigureAwait(true);
        try
        {
            if (this.PersistenceContext is { } context)
            {
                this._options = (await context.GetAsync<TValue>().ConfigureAwait(true)).OrderBy(CaptionOf).ToList();
            }
        }
        catch (ObjectDisposedException)
        {
            // The form's page was left while this loaded, and its context ended with it.
            return;
        }

        // The current value is offered even when the context doesn't hold it.
        if (this.Value is { } value && !this._options.Contains(value))
        {
            this._options.Insert(0, value);
        }
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "select");
        builder.AddMultipleAttributes(1, this.AdditionalAttributes);
        builder.AddAttribute(2, "class", this.CssClass);
        builder.AddAttribute(3, "value", this.CurrentValueAsString);
        builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder<string?>(this, value => this.CurrentValueAsString = value, this.CurrentValueAsString));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(5, "option");
        builder.AddAttribute(6, "value", string.Empty);
        builder.CloseElement();
        for (var i = 0; i < this._options.Count; i++)
        {
            builder.OpenElement(7, "option");
            builder.AddAttribute(8, "value", i.ToString(CultureInfo.InvariantCulture));
            builder.AddContent(9, CaptionOf(this._options[i]));
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <inheritdoc />
    protected override string FormatValueAsString(TValue? value) =>
        value is null ? string.Empty : this._options.IndexOf(value).ToString(CultureInfo.InvariantCulture);

    /// <inheritdoc />
    protected override bool TryParseValueFromString(string? value, out TValue? result, [NotNullWhen(false)] out string? validationErrorMessage)
    {
        validationErrorMessage = null;
        if (string.IsNullOrEmpty(value))
        {
            result = null;
            return true;
        }

        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var index) && index >= 0 && index < this._options.Count)
        {
            result = this._options[index];
            return true;
        }

        result = null;
        validationErrorMessage = $"The {this.DisplayName ?? this.FieldIdentifier.FieldName} field is not valid.";
        return false;
    }
}

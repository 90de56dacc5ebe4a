using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Describes one property of chat command arguments, as registered for its arguments type.
/// </summary>
public sealed class ChatCommandArgumentProperty
{
    private readonly Action<ArgumentsBase, object> setterDelegate;

    /// <summary>
    /// Initializes a new instance of the <see cref="ChatCommandArgumentProperty"/> class.
    /// </summary>
    /// <param name="name">The property name.</param>
    /// <param name="propertyType">The property type.</param>
    /// <param name="argumentDefinition">The argument definition.</param>
    /// <param name="validValuesDefinition">The valid values.</param>
    /// <param name="valueRangeDefinition">The valid range.</param>
    /// <param name="valueReferenceDefinition">The value reference.</param>
    /// <param name="setterDelegate">Sets the value into the arguments object.</param>
    public ChatCommandArgumentProperty(
        string name,
        Type propertyType,
        ArgumentAttribute? argumentDefinition,
        ValidValuesAttribute? validValuesDefinition,
        RangeAttribute? valueRangeDefinition,
        ValueReferenceAttribute? valueReferenceDefinition,
        Action<ArgumentsBase, object> setterDelegate)
    {
        this.Name = name;
        this.PropertyType = propertyType;
        this.ArgumentDefinition = argumentDefinition;
        this.ValidValuesDefinition = validValuesDefinition;
        this.ValueRangeDefinition = valueRangeDefinition;
        this.ValueReferenceDefinition = valueReferenceDefinition;
        this.setterDelegate = setterDelegate;
    }

    /// <summary>
    /// Gets the property name.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the property type.
    /// </summary>
    public Type PropertyType { get; }

    /// <summary>
    /// Gets the argument definition.
    /// </summary>
    public ArgumentAttribute? ArgumentDefinition { get; }

    /// <summary>
    /// Gets the valid values.
    /// </summary>
    public ValidValuesAttribute? ValidValuesDefinition { get; }

    /// <summary>
    /// Gets the valid range.
    /// </summary>
    public RangeAttribute? ValueRangeDefinition { get; }

    /// <summary>
    /// Gets the value reference.
    /// </summary>
    public ValueReferenceAttribute? ValueReferenceDefinition { get; }

    /// <summary>
    /// Gets the short name which is shown in the usage.
    /// </summary>
    public string ShortName => this.ArgumentDefinition?.ShortName ?? this.Name.ToLowerInvariant();

    /// <summary>
    /// Gets a value indicating whether the argument must be given.
    /// </summary>
    public bool IsRequired => this.ArgumentDefinition?.IsRequired ?? true;

    /// <summary>
    /// Converts the text into the property type, checks it and sets it into the arguments object.
    /// </summary>
    /// <param name="arguments">The arguments object.</param>
    /// <param name="text">The text of the argument.</param>
    /// <exception cref="ArgumentException">The text is not a valid value of this argument.</exception>
    public void SetValue(ArgumentsBase arguments, string text)
    {
        if (this.ValidValuesDefinition is { } validValues
            && !validValues.Values.Contains(text, StringComparer.OrdinalIgnoreCase))
        {
            throw new ArgumentException($"The value '{text}' of <{this.ShortName}> must be one of: {string.Join(", ", validValues.Values)}.");
        }

        object value;
        try
        {
            var targetType = Nullable.GetUnderlyingType(this.PropertyType) ?? this.PropertyType;
            value = targetType.IsEnum
                ? Enum.Parse(targetType, text, true)
                : Convert.ChangeType(text, targetType, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception ex) when (ex is FormatException or OverflowException or InvalidCastException or ArgumentException)
        {
            throw new ArgumentException($"The value '{text}' of <{this.ShortName}> is not a valid {this.PropertyType.Name}.", ex);
        }

        if (this.ValueRangeDefinition is { } range && !range.IsValid(value))
        {
            throw new ArgumentException($"The value '{text}' of <{this.ShortName}> must be between {range.Minimum} and {range.Maximum}.");
        }

        this.setterDelegate(arguments, value);
    }
}

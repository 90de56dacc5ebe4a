using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.Attributes;

/// <summary>
/// The attribute system of a player: the stat attributes of the account and the character, the base values and
/// relationships of the character class and of the game configuration, and the power-ups of the equipped items.
/// </summary>
public sealed class ItemAwareAttributeSystem : AttributeSystem.AttributeSystem, IDisposable
{
    private IReadOnlyList<PowerUpWrapper> itemSetPowerUps = [];

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemAwareAttributeSystem"/> class.
    /// </summary>
    /// <param name="account">The account.</param>
    /// <param name="character">The character.</param>
    /// <param name="configuration">The game configuration, with the global base values and relationships.</param>
    public ItemAwareAttributeSystem(Account account, Character character, GameConfiguration? configuration = null)
        : base(
            (account.Attributes ?? []).Concat(character.Attributes ?? []),
            (character.CharacterClass?.BaseAttributeValues ?? []).Concat(configuration?.GlobalBaseAttributeValues ?? []),
            (character.CharacterClass?.AttributeCombinations ?? []).Concat(configuration?.GlobalAttributeCombinations ?? []))
    {
    }

    /// <summary>
    /// Gets the power-ups of each equipped item.
    /// </summary>
    public IDictionary<Item, IReadOnlyList<PowerUpWrapper>> ItemPowerUps { get; } = new Dictionary<Item, IReadOnlyList<PowerUpWrapper>>();

    /// <summary>
    /// Gets or sets the power-ups of the complete item sets; the power-ups which are replaced are removed.
    /// </summary>
    public IReadOnlyList<PowerUpWrapper> ItemSetPowerUps
    {
        get => this.itemSetPowerUps;
        set
        {
            foreach (var powerUp in this.itemSetPowerUps)
            {
                powerUp.Dispose();
            }

            this.itemSetPowerUps = value;
        }
    }

    /// <summary>
    /// Creates the element of a power-up definition, whose value may depend on other attributes of this system.
    /// </summary>
    /// <param name="powerUpDefinition">The power-up definition.</param>
    /// <returns>The element.</returns>
    public IElement CreateElement(PowerUpDefinition powerUpDefinition)
    {
        var boost = powerUpDefinition.Boost ?? throw new ArgumentException("The power-up has no boost value.", nameof(powerUpDefinition));
        IElement constant = boost.ConstantValue is { } constantValue
            ? new ConstantElement(constantValue.Value, constantValue.AggregateType)
            : new ConstantElement(boost.Value, boost.AggregateType);
        if (boost.RelatedValues is not { Count: > 0 } relatedValues)
        {
            return constant;
        }

        var elements = relatedValues.Select(relationship => (IElement)new AttributeRelationshipElement(
                [this.GetOrCreateAttribute(relationship.InputAttribute!)],
                relationship.OperandAttribute is { } operand ? this.GetOrCreateAttribute(operand) : new ConstantElement(relationship.InputOperand),
                relationship.InputOperator))
            .Prepend(constant)
            .ToArray();
        return new SumElement(elements, constant.AggregateType, boost.MaximumValue);
    }

    /// <summary>
    /// Sets the value of a stat attribute; an attribute which isn't a stat of the character gets it as its base value.
    /// </summary>
    /// <param name="definition">The attribute definition.</param>
    /// <param name="value">The value.</param>
    public void SetStatAttribute(AttributeDefinition definition, float value)
    {
        this[definition] = value;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        foreach (var powerUp in this.ItemPowerUps.Values.SelectMany(p => p))
        {
            powerUp.Dispose();
        }

        this.ItemPowerUps.Clear();
        this.ItemSetPowerUps = [];
    }

    internal sealed class SumElement : IElement
    {
        private readonly IElement[] elements;

        private readonly float? maximumValue;

        public SumElement(IElement[] elements, AggregateType aggregateType, float? maximumValue)
        {
            this.elements = elements;
            this.AggregateType = aggregateType;
            this.maximumValue = maximumValue;
            foreach (var element in elements)
            {
                element.ValueChanged += (sender, args) => this.ValueChanged?.Invoke(this, args);
            }
        }

        public event EventHandler? ValueChanged;

        public float Value
        {
            get
            {
                var sum = this.elements.Sum(e => e.Value);
                return this.maximumValue is { } maximum ? Math.Min(sum, maximum) : sum;
            }
        }

        public AggregateType AggregateType { get; }
    }
}

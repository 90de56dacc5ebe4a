using RENVOLOR.AttributeSystem;

namespace RENVOLOR.GameLogic.Attributes;

/// <summary>
/// A power-up element which adds itself to its target attribute while it is alive and removes itself when disposed.
/// </summary>
public sealed class PowerUpWrapper : IElement, IDisposable
{
    private readonly IElement element;

    private readonly AttributeDefinition targetAttribute;

    private readonly IAttributeSystem attributeSystem;

    private bool disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="PowerUpWrapper"/> class and adds it to the target attribute.
    /// </summary>
    /// <param name="element">The wrapped element.</param>
    /// <param name="targetAttribute">The target attribute.</param>
    /// <param name="attributeSystem">The attribute system.</param>
    public PowerUpWrapper(IElement element, AttributeDefinition targetAttribute, IAttributeSystem attributeSystem)
    {
        this.element = element;
        this.targetAttribute = targetAttribute;
        this.attributeSystem = attributeSystem;
        element.ValueChanged += this.OnValueChanged;
        attributeSystem.AddElement(this, targetAttribute);
    }

    /// <inheritdoc />
    public event EventHandler? ValueChanged;

    /// <inheritdoc />
    public float Value => this.element.Value;

    /// <inheritdoc />
    public AggregateType AggregateType => this.element.AggregateType;

    /// <inheritdoc />
    public void Dispose()
    {
        if (this.disposed)
        {
            return;
        }

        this.disposed = true;
        this.element.ValueChanged -= this.OnValueChanged;
        this.attributeSystem.RemoveElement(this, this.targetAttribute);
    }

    private void OnValueChanged(object? sender, EventArgs e) => this.ValueChanged?.Invoke(this, e);
}

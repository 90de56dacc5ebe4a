using RENVOLOR.AttributeSystem;

namespace RENVOLOR.GameLogic;

/// <summary>
/// An object which can attack.
/// </summary>
public interface IAttacker : ILocateable
{
    /// <summary>
    /// Gets the attributes.
    /// </summary>
    IAttributeSystem Attributes { get; }
}

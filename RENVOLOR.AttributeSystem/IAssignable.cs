namespace RENVOLOR.AttributeSystem;

/// <summary>
/// An object which takes over the values of another object of its type, keeping its own identity.
/// </summary>
public interface IAssignable
{
    /// <summary>
    /// Assigns the values of the other object to this one.
    /// </summary>
    /// <param name="other">The object whose values are taken.</param>
    /// <param name="gameConfiguration">The game configuration which holds the referenced objects.</param>
    void AssignValuesOf(object other, object? gameConfiguration);
}

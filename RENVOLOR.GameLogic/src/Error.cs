namespace RENVOLOR.GameLogic;

/// <summary>
/// Creates the exceptions of the game logic.
/// </summary>
internal static class Error
{
    /// <summary>
    /// Creates the exception for a property which should have been initialized, but is <c>null</c>.
    /// </summary>
    /// <param name="owner">The object which holds the property.</param>
    /// <param name="propertyName">The name of the property.</param>
    /// <returns>The exception.</returns>
    public static InvalidOperationException NotInitializedProperty(object owner, string propertyName) =>
        new($"The property {propertyName} of {owner.GetType().Name} '{owner}' is not initialized.");
}

namespace RENVOLOR.Persistence;

/// <summary>
/// Whether the connected persistence already contains initialized data.
/// </summary>
public enum DataInitializationState
{
    /// <summary>The state could not be determined.</summary>
    Unknown = 0,

    /// <summary>The GameConfiguration infrastructure is missing or empty.</summary>
    NotInitialized = 1,

    /// <summary>Essential configuration data already exists.</summary>
    Initialized = 2
}

namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// Carries the result of an administrator-initiated Castle Siege control action.
/// </summary>
/// <param name="IsSuccess">Gets a value indicating whether the administration request was handled successfully.</param>
/// <param name="Error">Gets the administration error when the request was not handled successfully.</param>
public sealed record CastleSiegeAdministrationResult(bool IsSuccess, CastleSiegeAdministrationError Error)
{
    /// <summary>
    /// Gets a successful administration result.
    /// </summary>
    public static CastleSiegeAdministrationResult Succeeded { get; } = new(true, CastleSiegeAdministrationError.None);

    /// <summary>
    /// Creates a failed administration result.
    /// </summary>
    /// <param name="error">The administration error.</param>
    /// <returns>The failed administration result.</returns>
    public static CastleSiegeAdministrationResult Failed(CastleSiegeAdministrationError error) => new(false, error);
}

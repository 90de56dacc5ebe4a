namespace RENVOLOR.Persistence;

/// <summary>
///     One vault-jewel bank credit: the jewel key, the signed amount, and the
///     destination's capacity.
/// </summary>
/// <param name="JewelKey">The key of the vault jewel asset.</param>
/// <param name="Delta">Signed credit amount.</param>
/// <param name="Capacity">Maximum balance.</param>
public sealed record JewelBankDelta(string JewelKey, int Delta, int Capacity);

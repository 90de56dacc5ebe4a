namespace RENVOLOR.GameLogic.PlugIns.GiftCodes
{
    /// <summary>
    /// Quién quiere canjear el código: la cuenta, el personaje con el que está jugando
    /// y de dónde viene.
    /// </summary>
    /// <param name="Login">La cuenta que canjea.</param>
    /// <param name="CharacterId">El personaje con el que está jugando.</param>
    /// <param name="CharacterName">Su nombre.</param>
    /// <param name="Level">Su nivel.</param>
    /// <param name="Resets">Los resets que trae encima.</param>
    /// <param name="ClassNumber">Su clase.</param>
    /// <param name="NetworkAddress">De dónde se conecta.</param>
    /// <param name="DeviceId">El identificador del cliente, si lo hay.</param>
    public sealed record GiftCodeRedeemer(
        string Login,
        string CharacterId,
        string CharacterName,
        int Level,
        int Resets,
        int ClassNumber,
        string? NetworkAddress = null,
        string? DeviceId = null);
}

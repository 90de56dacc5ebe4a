using System;

namespace RENVOLOR.GameLogic.PlugIns.GiftCodes
{
    /// <summary>El resultado de un intento de canjear un código.</summary>
    /// <param name="Result">Qué dijo el registro.</param>
    /// <param name="Code">La definición del código, cuando lo hay.</param>
    /// <param name="Entry">El registro que ya quedó escrito, cuando lo hay.</param>
    /// <param name="Coins">Las monedas que faltan de abonar, si el código trae.</param>
    /// <param name="Owed">El premio en ítems que sigue pendiente, si lo hay.</param>
    /// <param name="TriesLeft">Los intentos que le quedan a la cuenta en su ventana.</param>
    /// <param name="RetryAtUtc">Cuándo puede volver a intentar, si se le acabaron los intentos.</param>
    public sealed record GiftCodeOutcome(
        GiftCodeResult Result,
        GiftCodeDefinition? Code = null,
        GiftCodeLogEntry? Entry = null,
        GiftCodePendingCoins? Coins = null,
        GiftCodeOwedReward? Owed = null,
        int TriesLeft = 0,
        DateTime? RetryAtUtc = null);
}

using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.GiftCodes
{
    /// <summary>
    /// Las monedas que el código trae y que todavía no están abonadas.
    /// </summary>
    public sealed class GiftCodePendingCoins
    {
        /// <summary>De qué moneda son.</summary>
        public CashShopCoinType CoinType { get; set; }

        /// <summary>Cuántas.</summary>
        public int Amount { get; set; }

        /// <summary>La referencia con la que quedan anotadas, para no abonarlas dos veces.</summary>
        public string Reference { get; set; } = string.Empty;

        /// <summary>La cuenta a la que se abonan.</summary>
        public string Login { get; set; } = string.Empty;

        /// <summary>El motivo que queda anotado.</summary>
        public string Reason { get; set; } = string.Empty;
    }
}

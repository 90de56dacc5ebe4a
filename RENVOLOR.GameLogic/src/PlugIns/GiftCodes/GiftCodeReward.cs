using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.GiftCodes
{
    /// <summary>
    /// El premio: monedas del Cash Shop, dinero del juego e ítems.
    /// </summary>
    public class GiftCodeReward
    {
        /// <summary>Cuántas monedas del Cash Shop trae el código.</summary>
        [Range(0, 1_000_000)]
        public int Coins { get; set; }

        /// <summary>De qué moneda son esas monedas.</summary>
        public CashShopCoinType CoinType { get; set; } = CashShopCoinType.GoblinPoints;

        /// <summary>El zen que trae encima.</summary>
        [Range(0, 2_000_000_000)]
        public int Zen { get; set; }

        /// <summary>Los ítems con los que se entrega el código.</summary>
        public List<GiftCodeItem> Items { get; set; } = new();

        /// <summary>No hay nada que entregar: ni monedas, ni zen, ni ítems.</summary>
        [JsonIgnore]
        public bool IsEmpty => Coins <= 0 && !HasGoods;

        /// <summary>Hay algo que meter en el inventario: zen o ítems.</summary>
        [JsonIgnore]
        public bool HasGoods => Zen > 0 || Items.Any(i => i.Count > 0);
    }
}

using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.GiftCodes
{
    /// <summary>
    /// El premio en ítems que todavía no se entregó al personaje.
    /// </summary>
    public sealed class GiftCodeOwedReward
    {
        /// <summary>El identificador del código.</summary>
        public string CodeId { get; set; } = string.Empty;

        /// <summary>El código escrito.</summary>
        public string Code { get; set; } = string.Empty;

        /// <summary>Los ítems que siguen pendientes.</summary>
        public List<GiftCodeItem> Items { get; set; } = new();

        /// <summary>El dinero que estaba en el premio, si lo había.</summary>
        public int Zen { get; set; }

        /// <summary>La referencia con la que se le anotó el regalo.</summary>
        public string Reference { get; set; } = string.Empty;
    }
}

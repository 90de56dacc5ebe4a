using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.GiftCodes
{
    /// <summary>
    /// Configuración de los códigos de regalo.
    /// </summary>
    public class GiftCodesConfiguration
    {
        /// <summary>La zona horaria en la que corren los límites por día y por semana. Por defecto la de Sydney.</summary>
        [StringLength(64)]
        public string TimeZone { get; set; } = "Australia/Sydney";

        /// <summary>Cuántos códigos falsos se aguantan en una ventana antes de esperar un rato.</summary>
        [Range(1, 1000)]
        public int WrongTriesLimit { get; set; } = 5;

        /// <summary>Cuánto dura esa ventana, en minutos.</summary>
        [Range(1, 10_080)]
        public int WrongTriesWindowMinutes { get; set; } = 60;

        /// <summary>Si la página web permite canjear códigos.</summary>
        public bool AllowWebsite { get; set; } = true;

        /// <summary>Si se muestran los códigos públicos.</summary>
        public bool ShowPublicCodes { get; set; } = true;

        /// <summary>Cuántos registros de códigos se guardan.</summary>
        [Range(10, 100_000)]
        public int LogKept { get; set; } = 5000;

        /// <summary>Dónde guarda los registros, relativo a la carpeta de ejecución.</summary>
        [StringLength(260)]
        public string FileName { get; set; } = "../save/gift-codes.json";
    }
}

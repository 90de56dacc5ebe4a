/*
 * Carries a cash shop coin grant. Coin type and amount are nullable so that Required rejects
 * missing values instead of accepting defaults, and the coin type is written as its enum name in
 * JSON.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.Web.AdminPanel.API;

public class CashShopCoinGrantRequest
{
    internal const Int32 ReasonMaximumLength = 200;
    internal const Int32 ReferenceMaximumLength = 100;

    [Required]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public CashShopCoinType? CoinType { get; set; }

    [Required] public Int32? Amount { get; set; }

    [MaxLength(ReasonMaximumLength)] public String? Reason { get; set; }

    [MaxLength(ReferenceMaximumLength)] public String? Reference { get; set; }
}

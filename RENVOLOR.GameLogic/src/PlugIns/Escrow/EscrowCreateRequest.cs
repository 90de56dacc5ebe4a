using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// The seller's request to create an escrow contract, the JSON text of the escrow command's create action: the
/// kind (<c>InGame</c>, <c>DirectVnd</c> or <c>HostVnd</c>), the buyer, the goods (bag slots and Zen), the price and,
/// for the VND kinds, the seller's bank account.
/// </summary>
public sealed class EscrowCreateRequest
{
    /// <summary>Gets or sets the kind of the contract; <c>InGame</c> unless a VND kind is named.</summary>
    public string Kind { get; set; } = "InGame";

    /// <summary>Gets or sets the login or character name of the buyer; empty for any buyer.</summary>
    public string Buyer { get; set; } = string.Empty;

    /// <summary>Gets or sets the bag slots of the items held in escrow.</summary>
    public List<byte> Slots { get; set; } = [];

    /// <summary>Gets or sets the Zen held in escrow.</summary>
    public long Zen { get; set; }

    /// <summary>Gets or sets the currency of an in-game contract's price (its name or number).</summary>
    [JsonConverter(typeof(JsonStringEnumConverter<EscrowCurrency>))]
    public EscrowCurrency Currency { get; set; } = EscrowCurrency.WCoinC;

    /// <summary>Gets or sets the price, in VND for the VND kinds.</summary>
    public long Price { get; set; }

    /// <summary>Gets or sets the hours until the contract expires; 0 for the configured default.</summary>
    public int Hours { get; set; }

    /// <summary>Gets or sets a value indicating whether a high value is confirmed.</summary>
    public bool Confirm { get; set; }

    /// <summary>Gets or sets the bank number (BIN) of the seller's account, for the VND kinds.</summary>
    public string BankBin { get; set; } = string.Empty;

    /// <summary>Gets or sets the bank name of the seller's account, for the VND kinds.</summary>
    public string BankName { get; set; } = string.Empty;

    /// <summary>Gets or sets the seller's account number, for the VND kinds.</summary>
    public string BankAccount { get; set; } = string.Empty;

    /// <summary>Gets or sets the name on the seller's account, for the VND kinds.</summary>
    public string BankHolder { get; set; } = string.Empty;

    /// <summary>Gets or sets the seller's bond in coins of a direct VND contract.</summary>
    public long Bond { get; set; }

    /// <summary>Gets or sets the secret which signs the payment webhook of a direct VND contract; empty for none.</summary>
    public string Secret { get; set; } = string.Empty;
}

using System.Collections.Generic;

namespace RENVOLOR.GameLogic;

/// <summary>A licence package in the public catalogue. <see cref="Prices"/> maps a currency code to
/// the package's price in that currency.</summary>
public sealed record HubLicencePackage(string Id, string Kind, string NameEn, string NameVi,
    string DescriptionEn, string DescriptionVi, int MaxPlayers, int AddPlayers,
    IReadOnlyList<string> Seasons, string Billing, int? DurationDays,
    IReadOnlyDictionary<string, long> Prices, bool Highlight, int Order, string Addon = "",
    int AddFolders = 0);

/// <summary>The purchasable packages and which payment methods are available. <see cref="Error"/>
/// describes why the catalogue could not be loaded.</summary>
public sealed record HubLicenceCatalogue(bool Ok, IReadOnlyList<HubLicencePackage> Packages,
    bool Stripe, bool PayOs, string Error, bool Bank = false);

/// <summary>Bank-transfer details for a purchase: the receiving bank and account, the amount to pay,
/// the transfer note and the order it pays for.</summary>
public sealed record HubBankTransfer(string Bin, string BankName, string Account, string AccountName,
    long Amount, string Note, string Order);

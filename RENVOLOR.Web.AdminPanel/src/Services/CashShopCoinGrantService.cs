using System.Security.Cryptography;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>How a grant was brought in over the surfaces this backs up.</summary>
public enum CashShopCoinGrantStatus
{
    /// <summary>The coins are added to the account as an ordered request.</summary>
    Created,
    /// <summary>The reference was already brought in; nothing changed.</summary>
    AlreadyGranted,
    /// <summary>No account carries the requested name.</summary>
    AccountNotFound,
    /// <summary>The reference is already recorded as another account's.</summary>
    ReferenceUsedByOtherAccount,
    /// <summary>The same reference was given different coins or a different account.</summary>
    ReferenceConflict,
}

/// <summary>How an applied grant reached the game.</summary>
public enum CashShopCoinDeliveryStatus
{
    /// <summary>The account was offline; the worker's next start brought it in.</summary>
    Offline,
    /// <summary>A running server applied it and the client updated.</summary>
    Applied,
    /// <summary>The server kept the request; it is applied by the worker's next start.</summary>
    Pending,
}

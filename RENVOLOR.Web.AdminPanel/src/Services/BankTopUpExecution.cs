namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>The outcome of registering a deposit announced by the panel itself.</summary>
public enum BankTopUpCreateResult
{
    Created,
    /// <summary>The account option is off; nothing was recorded.</summary>
    Off,
    /// <summary>There is no such account.</summary>
    AccountNotFound,
    /// <summary>The amount does not round to at least the configured minimum.</summary>
    BadAmount,
    /// <summary>The transfer is not addressed to one of the configured accounts.</summary>
    UnknownBankAccount,
    /// <summary>Too many recorded transfers are still waiting for an account.</summary>
    TooMany,
}

/// <summary>The outcome of crediting a bank transfer.</summary>
public enum BankTopUpResult
{
    /// <summary>
    /// The values take their numbers from this order; new outcomes go at the end so any stored or
    /// sent number keeps its meaning.
    /// </summary>
    Credited,
    AlreadyCredited,
    NoAccountInMessage,
    AccountNotFound,
    BelowMinimum,
    BelowRequested,
    NotFound,
    Rejected,
    MissingTransferId,
    WrongRecipientOrCurrency,
    ReferenceConflict,
}

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>The kind of failure an admin operation reports.</summary>
public enum AdminOperationErrorKind
{
    /// <summary>The data changed underneath the request; the caller should retry.</summary>
    Conflict,
    /// <summary>The actor may use the panel, but not this.</summary>
    Forbidden,
    /// <summary>
    /// Carries no retry advice; Conflict is the kind whose caller should retry.
    /// </summary>
    InvalidInput,
    /// <summary>A dependency or the server is not reachable right now.</summary>
    Unavailable,
    /// <summary>
    /// The operation was started and then lost track of its result. It may still have
    /// completed; do not send it again without the result in hand.
    /// </summary>
    Uncertain,

    // The other names the callers use for the kinds above.
    Validation = InvalidInput,
    ValidationFailed = InvalidInput,
    Concurrency = Conflict,
    ConcurrencyConflict = Conflict,
    PreconditionFailed = Conflict,
    AccessDenied = Forbidden,
    Unauthorized = Forbidden,
}

/// <summary>The kinds of content that can be activated.</summary>
public enum ContentActivationType
{
    /// <summary>
    /// The values take their numbers from this order, so new kinds go at the end to keep existing
    /// numbers.
    /// </summary>
    Maps,
    CharacterClasses,
    Monsters,
    Items,
    MiniGames,
}

/// <summary>Who receives a gift box.</summary>
public enum GiftBoxAudienceKind
{
    Account,
    List,
    Everyone,
    Single = Account,
    SingleAccount = Account,
    ExplicitAccountList = List,
    EveryoneExisting = Everyone,
}

/// <summary>The context one operation runs in.</summary>
public interface IAdminOperationContext
{
    /// <summary>
    /// Awaited per operation, so the actor is resolved when the operation runs.
    /// </summary>
    ValueTask<AdminActor> GetActorAsync(CancellationToken cancellationToken);
}

/// <summary>The read side the panel shows.</summary>
public interface IAdminReadModel
{
    IReadOnlyList<PlayerCountSample> PlayerHistory { get; }

    ValueTask<IReadOnlyList<ConfigurationSearchHit>> SearchConfigurationAsync(string text, CancellationToken cancellationToken);

    ValueTask<int> GetPendingUpdatesAsync(CancellationToken cancellationToken);
}

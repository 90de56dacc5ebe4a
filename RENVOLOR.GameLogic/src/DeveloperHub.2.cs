/*
 * Plain mutable records for developer hub bookkeeping, with no behaviour of their own:
 * DeveloperHubState is the root and holds at most one DeveloperHubRequest and one
 * DeveloperHubPurchase, alongside nullable timestamps, a list of withdrawn licences and cached
 * package data.
 */
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic;

public sealed class DeveloperHubPurchase
{
    public string PackageId { get; set; } = string.Empty;
    public string Order { get; set; } = string.Empty;
    public string Provider { get; set; } = string.Empty;

    /// <summary>
    /// No initialiser, so a new purchase reads DateTime.MinValue here until it is set; the same
    /// holds for NextCheckUtc.
    /// </summary>
    public DateTime StartedUtc { get; set; }

    public string PreviousLicenceId { get; set; } = string.Empty;
    public int PreviousRevision { get; set; }
    public string HubStatus { get; set; } = string.Empty;
    public int Attempts { get; set; }
    public DateTime NextCheckUtc { get; set; }
    public DateTime? LastCheckUtc { get; set; }
    public HubBankTransfer? Bank { get; set; }
}

public sealed class DeveloperHubRequest
{
    public string Id { get; set; } = string.Empty;
    public string Token { get; set; } = string.Empty;
    public DateTime SentUtc { get; set; }
    /// <summary>
    /// A new request starts as "open", unlike the other string properties, which start empty.
    /// </summary>
    public string Status { get; set; } = "open";
    public DateTime? LastCheckUtc { get; set; }
    public DateTime? CheckBaseUtc { get; set; }
    public DateTime? NotBeforeUtc { get; set; }
}

public sealed class DeveloperHubState
{
    public DateTime? LastWeeklyUtc { get; set; }
    public DateTime? LastWeeklyTryUtc { get; set; }
    public DeveloperHubRequest? Request { get; set; }
    public DateTime? GraceStartedUtc { get; set; }
    public DateTime? SetupReportedUtc { get; set; }
    public DateTime? SetupTriedUtc { get; set; }
    public DateTime? LastHubReachUtc { get; set; }
    public DateTime? FirstHubUnreachableUtc { get; set; }
    public string? AutoErrorKey { get; set; }
    /// <summary>
    /// Starts as an empty list, so a new state holds no null here, though the public setter can
    /// still replace it.
    /// </summary>
    public List<string> WithdrawnLicences { get; set; } = new();
    public DeveloperHubPurchase? Purchase { get; set; }
    public bool TrialUsed { get; set; }
    public string HostName { get; set; } = string.Empty;
    public string HostContact { get; set; } = string.Empty;

    public string? PackagesJson { get; set; }
    public DateTime? PackagesFetchedUtc { get; set; }
    public RENVOLOR.Interfaces.HubFolderLimits? FolderLimits { get; set; }
}

using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.DuplicateItems;

/// <summary>Settings of the duplicate-item check.</summary>
public sealed class DuplicateItemsConfiguration
{
    /// <summary>The state file of the cases.</summary>
    [StringLength(260)]
    public string FileName { get; set; } = "renvolor-state.json";

    /// <summary>Whether items of an open case are refused in trades, shops and storage moves.</summary>
    public bool FreezeDuplicates { get; set; } = true;

    /// <summary>Minutes between two scans of the database; five at the least.</summary>
    [Range(5, 10080)]
    public int ScanIntervalMinutes { get; set; } = 60;
}

/// <summary>The persisted state of the duplicate-item check: the last scan and every case found.</summary>
public sealed class DuplicateItemsData
{
    /// <summary>When the last scan finished; null before the first.</summary>
    public DateTime? LastScanUtc { get; set; }

    /// <summary>How many items got their missing serial in the last scan.</summary>
    public int LastScanSerialsGiven { get; set; }

    /// <summary>The open and the resolved cases.</summary>
    public List<DuplicateItemCase> Cases { get; set; } = [];
}

/// <summary>Items that share one serial, held until an administrator resolves the case.</summary>
public sealed class DuplicateItemCase
{
    public Guid Serial { get; set; }
    public DateTime FoundAtUtc { get; set; }
    public List<DuplicateItemCaseEntry> Items { get; set; } = [];
    public bool Resolved { get; set; }
    public DateTime? ResolvedAtUtc { get; set; }
    public string ResolvedBy { get; set; } = string.Empty;
    public string Note { get; set; } = string.Empty;
}

/// <summary>One item of a case: where it lies and whose it is.</summary>
public sealed class DuplicateItemCaseEntry
{
    public Guid ItemId { get; set; }
    public string Place { get; set; } = string.Empty;
    public string CharacterName { get; set; } = string.Empty;
    public string AccountLogin { get; set; } = string.Empty;
    public string ItemName { get; set; } = string.Empty;
    public int Level { get; set; }
}

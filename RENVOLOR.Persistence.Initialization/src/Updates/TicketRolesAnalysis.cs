/*
 * Gathers the findings of a check for update 13-50 / 13-51 into one object and turns them into a
 * text report. A slot conflict stops the update unless it is created with Blocks set to false.
 * Block reasons, conflicts and notes are only added to; they are read back by IsBlocked and
 * BuildReport.
 */
using RENVOLOR.DataModel.Configuration.Items;
using System.Text;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Конфликт позиции инвентаря или хранилища, занятой предметом.
/// </summary>
internal sealed record TicketGridConflict(
    string Owner,
    string Grid,
    Guid ItemId,
    string Item,
    byte Slot,
    string Reason,
    string RuntimeOutcome,
    bool CanBeMoved,
    bool Blocks = true);

/// <summary>
/// Перемещение предмета магазина из одного слота в другой.
/// </summary>
internal sealed record ShopItemRelocation(Guid ItemId, byte FromSlot, byte ToSlot);

/// <summary>
/// Результат анализа обновления 13-50 / 13-51: отчет и признак блокировки.
/// </summary>
internal sealed class TicketRolesAnalysis
{
    public TicketRoleState State { get; set; }

    public List<string> BlockReasons { get; } = [];

    public List<TicketGridConflict> Conflicts { get; } = [];

    public List<ShopItemRelocation> ShopRelocations { get; } = [];

    public ItemDefinition? Covenant { get; set; }

    public ItemDefinition? ScrollOfBlood { get; set; }

    public List<string> Notes { get; } = [];

    /// <summary>
    /// Blocked if any reason is listed or any conflict has Blocks set; non-blocking conflicts are
    /// only reported.
    /// </summary>
    public bool IsBlocked => BlockReasons.Count > 0 || Conflicts.Any(conflict => conflict.Blocks);

    public string BuildReport()
    {
        var report = new StringBuilder();

        // Every later entry starts with AppendLine, so the report has no trailing newline.
        report.Append("state of 13-50 / 13-51: ").Append(State).Append('.');

        foreach (var reason in BlockReasons)
        {
            report.AppendLine().Append("  - ").Append(reason);
        }

        foreach (var conflict in Conflicts)
        {
            // Gives a line like "  - Owner / Grid / item <guid> (Item) / slot 5: Reason;
            // RuntimeOutcome".
            report.AppendLine()
                .Append("  - ").Append(conflict.Owner)
                .Append(" / ").Append(conflict.Grid)
                .Append(" / item ").Append(conflict.ItemId)
                .Append(" (").Append(conflict.Item).Append(')')
                .Append(" / slot ").Append(conflict.Slot).Append(": ")
                .Append(conflict.Reason).Append("; ")
                .Append(conflict.RuntimeOutcome);

            if (conflict.Blocks)
            {
                report.Append(" [stops the update]");
            }
        }

        // Notes come last, marked with "*" instead of "-", and never affect IsBlocked.
        foreach (var note in Notes)
        {
            report.AppendLine().Append("  * ").Append(note);
        }

        return report.ToString();
    }
}

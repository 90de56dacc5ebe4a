/*
 * Two synchronous operations: AssignMissing returns an int, and FindDuplicates returns
 * DuplicateItemRow entries.
 */
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.Persistence;

public interface IItemSerialDatabase
{
    int AssignMissing();
    IReadOnlyList<DuplicateItemRow> FindDuplicates();
}

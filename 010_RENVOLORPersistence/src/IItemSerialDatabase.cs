using RENVOLOR.DataModel.Admin;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Database;

namespace RENVOLOR.Persistence;

/// <summary>
/// Item serial checks: filling absent serials and reporting duplicated item rows.
/// </summary>
public interface IItemSerialDatabase
{
    int AssignMissing();
    IReadOnlyList<DuplicateItemRow> FindDuplicates();
}

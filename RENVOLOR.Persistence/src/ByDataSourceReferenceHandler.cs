using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence;

/// <summary>
/// A reference handler which resolves the references that are not part of the JSON document
/// (e.g. configuration objects referenced by a plug-in configuration) by their id in a data source.
/// </summary>
public class ByDataSourceReferenceHandler : IdReferenceHandler
{
    private readonly IDataSource _dataSource;

    /// <summary>
    /// Initializes a new instance of the <see cref="ByDataSourceReferenceHandler"/> class.
    /// </summary>
    /// <param name="dataSource">The data source of the referenced objects.</param>
    public ByDataSourceReferenceHandler(IDataSource dataSource)
    {
        this._dataSource = dataSource;
    }

    /// <inheritdoc />
    protected override object? ResolveUnknownReference(string referenceId)
    {
        return Guid.TryParse(referenceId, out var id) ? this._dataSource.Get(id) : null;
    }
}

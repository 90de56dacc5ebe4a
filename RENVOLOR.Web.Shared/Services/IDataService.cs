namespace RENVOLOR.Web.Shared.Services;

/// <summary>
/// Provides the rows of a <see cref="Components.DataTable{T}"/> page by page.
/// </summary>
/// <typeparam name="T">The type of the rows.</typeparam>
public interface IDataService<T>
{
    /// <summary>
    /// Occurs when the data changed, e.g. because of another search filter, and shown rows should be loaded again.
    /// </summary>
    event Action? DataChanged;

    /// <summary>
    /// Gets the rows of a range.
    /// </summary>
    /// <param name="offset">The number of rows to skip.</param>
    /// <param name="count">The maximum number of rows to return.</param>
    /// <returns>The rows of the range; fewer than <paramref name="count"/> at the end.</returns>
    Task<List<T>> GetAsync(int offset, int count);
}

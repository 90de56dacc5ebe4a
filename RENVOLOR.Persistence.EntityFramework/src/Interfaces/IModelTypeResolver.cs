namespace RENVOLOR.Persistence.EntityFramework.Interfaces;

/// <summary>
/// A persistence model type which is not derived from its data model type, but converted from and
/// to it.
/// </summary>
/// <typeparam name="TModel">The persistence model type.</typeparam>
/// <typeparam name="TData">The data model type.</typeparam>
public interface IModelTypeResolver<TModel, TData>
    where TModel : IModelTypeResolver<TModel, TData>
    where TData : class
{
    /// <summary>
    /// Creates the data model object with the values of this object.
    /// </summary>
    /// <returns>The data model object.</returns>
    TData? AsDatabaseModel();
}

using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.Json;

/// <summary>
/// Keeps the references of one serialization or deserialization, across nested serializer calls.
/// Objects which implement <see cref="IIdentifiable"/> are referenced by their <see cref="IIdentifiable.Id"/>.
/// </summary>
public class IdReferenceHandler : ReferenceHandler, IIdReferenceHandler
{
    /// <summary>
    /// Initializes a new instance of the <see cref="IdReferenceHandler"/> class.
    /// </summary>
    public IdReferenceHandler()
    {
        this.Current = new IdReferenceResolver(this);
    }

    /// <inheritdoc />
    public ReferenceResolver Current { get; }

    /// <inheritdoc />
    public override ReferenceResolver CreateResolver() => this.Current;

    /// <summary>
    /// Resolves a reference which was not added during this deserialization.
    /// </summary>
    /// <param name="referenceId">The reference id.</param>
    /// <returns>The referenced object, or <c>null</c> if it is unknown.</returns>
    protected virtual object? ResolveUnknownReference(string referenceId) => null;

    private sealed class IdReferenceResolver(IdReferenceHandler handler) : ReferenceResolver
    {
        private readonly Dictionary<string, object> _objectsById = new();
        private readonly Dictionary<object, string> _idsByObject = new(ReferenceEqualityComparer.Instance);

        public override void AddReference(string referenceId, object value)
        {
            this._objectsById[referenceId] = value;
        }

        public override string GetReference(object value, out bool alreadyExists)
        {
            alreadyExists = this._idsByObject.TryGetValue(value, out var id);
            if (!alreadyExists)
            {
                id = value is IIdentifiable identifiable && identifiable.Id != Guid.Empty
                    ? identifiable.Id.ToString()
                    : (this._idsByObject.Count + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                this._idsByObject.Add(value, id);
            }

            return id!;
        }

        public override object ResolveReference(string referenceId)
        {
            return this._objectsById.TryGetValue(referenceId, out var value)
                ? value
                : handler.ResolveUnknownReference(referenceId)
                  ?? throw new System.Text.Json.JsonException($"The reference '{referenceId}' is unknown.");
        }
    }
}

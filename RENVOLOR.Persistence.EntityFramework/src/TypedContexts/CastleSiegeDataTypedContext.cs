namespace RENVOLOR.Persistence.EntityFramework.TypedContexts;

/// <summary>The context of <see cref="Model.CastleSiegeData"/>.</summary>
public class CastleSiegeDataTypedContext() : TypedContext(typeof(Model.CastleSiegeData));

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// An <see cref="IConfigurationUpdatePlugIn"/> and the ones it depends on form a cycle.
/// </summary>
public sealed class CircularUpdateDependencyException(IConfigurationUpdatePlugIn plugin)
    : InvalidOperationException($"A circular dependency was detected involving update '{plugin.Name}'.");

/*
 * Value type that names another update by its GUID, with an optional minimum version. The implicit
 * conversions let a bare Guid or a (Guid, int) tuple be written wherever a dependency is expected.
 */
using System;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Describes a dependency on another update, optionally pinned by version.
/// </summary>
public readonly struct UpdateDependency
{
    public UpdateDependency(Guid key, int? minVersion = null)
    {
        this.Key = key;
        this.MinVersion = minVersion;
    }

    public Guid Key { get; }

    public int? MinVersion { get; }

    public static implicit operator UpdateDependency(Guid key) => new UpdateDependency(key);

    public static implicit operator UpdateDependency((Guid Key, int Version) dependency) => new UpdateDependency(dependency.Key, dependency.Version);
}

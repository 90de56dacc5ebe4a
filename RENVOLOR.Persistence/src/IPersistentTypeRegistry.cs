/*
 * Exposes the registered PersistentType entries as a list that can only be read.
 */
using System.Collections.Generic;

namespace RENVOLOR.Persistence;

public interface IPersistentTypeRegistry
{
    IReadOnlyList<PersistentType> Types { get; }
}

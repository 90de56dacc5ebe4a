/*
 * Disposes a lazy value only if it was already created, so this never forces creation.
 */
using System;
using System.Runtime.CompilerServices;

namespace RENVOLOR.GameLogic;

public static class LazyExtensions
{
    public static void DisposeIfCreated<T>(this Lazy<T> lazy) where T : IDisposable
    {
        if (lazy.IsValueCreated)
        {
            lazy.Value.Dispose();
        }
    }
}

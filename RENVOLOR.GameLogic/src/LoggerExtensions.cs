/*
 * Logging scope helpers. One turns name-value tuples into key-value pairs for a structured scope.
 * The other opens a "GameServer {id}" scope for server contexts and returns null otherwise, which
 * a using statement accepts.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic;

public static class LoggerExtensions
{
    public static global::System.IDisposable BeginScope(this ILogger logger, params (string, object)[] values)
    {
        return logger.BeginScope(values.Select(((string Name, object Value) pair) => new KeyValuePair<string, object>(pair.Name, pair.Value)));
    }

    public static global::System.IDisposable BeginScope(this ILogger logger, IGameContext gameContext)
    {
        if (gameContext is IGameServerContext gameServerContext)
        {
            return Microsoft.Extensions.Logging.LoggerExtensions.BeginScope(logger, "GameServer {id}", gameServerContext.Id);
        }
        return null;
    }
}

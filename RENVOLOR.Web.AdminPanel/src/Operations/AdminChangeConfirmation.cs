/*
 * Gives each mutation two steps. Preview stores a SHA-256 digest of the actor id, frontend,
 * operation, arguments and change under a random token that is valid for five minutes. Consume
 * removes that token and rejects it if it has expired or if its digest differs from one recomputed
 * from the caller's inputs. _pending is the only shared state. A successful apply therefore needs
 * a prior Preview with identical inputs, and each token can pass Consume at most once.
 */
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Nito.AsyncEx;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Two-step mutation confirmation: preview binds actor, operation and normalized arguments; apply consumes it.</summary>
public sealed class AdminChangeConfirmation
{
    private readonly TimeProvider _time;
    /// <summary>
    /// Tokens are uppercase hex from Convert.ToHexString, and the ordinal comparer means a
    /// lowercased token will not match.
    /// </summary>
    private readonly ConcurrentDictionary<string, Confirmation> _pending = new(StringComparer.Ordinal);

    internal AsyncLock Gate { get; } = new();

    public AdminChangeConfirmation(TimeProvider time) => _time = time;

    internal JsonObject Preview(AdminActor actor, string operation, object arguments, JsonObject change)
    {
        // Locking keeps the expiry purge, the quota counts and the insert together, so concurrent
        // previews cannot exceed the caps. Consume needs no lock because TryRemove hands a given
        // token to only one caller.
        lock (_pending) return CreatePreview(actor, operation, arguments, change);
    }

    internal void Consume(AdminActor actor, string operation, object arguments, JsonObject change, string? token)
    {
        // Take first: failed applies with wrong arguments must not leave their token usable.
        // Actor, operation, normalized arguments AND the previewed change all have to match.
        if (token is null || !_pending.TryRemove(token, out var confirmation) ||
            confirmation.ExpiresAt <= _time.GetUtcNow() ||
            confirmation.Digest != Binding(actor, operation, arguments, change))
            throw new AdminOperationException("The confirmation is invalid, expired, already used, or the state changed. Request a new preview.", AdminOperationErrorKind.Conflict);
    }

    private static string Binding(AdminActor actor, string operation, object arguments, JsonObject change)
    {
        // Only Id and Frontend identify the actor, so the same account previewing on one frontend
        // cannot apply on another. Any difference in the serialized arguments or change, such as
        // state that moved since the preview, yields a different digest.
        var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { actor.Id, actor.Frontend, operation, arguments, change }));
        return Convert.ToHexString(SHA256.HashData(bytes));
    }

    private JsonObject CreatePreview(AdminActor actor, string operation, object arguments, JsonObject change)
    {
        foreach (var expired in _pending.Where(p => p.Value.ExpiresAt <= _time.GetUtcNow()))
            _pending.TryRemove(expired.Key, out _);
        // There are two caps: 1024 outstanding tokens overall, and 64 per pair of actor id and
        // frontend.
        if (_pending.Count >= 1024 || _pending.Count(p => p.Value.ActorId == actor.Id && p.Value.Frontend == actor.Frontend) >= 64)
            throw new AdminOperationException("Too many outstanding previews. Wait for them to expire.", AdminOperationErrorKind.Unavailable);

        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        // Consume rejects a token at or after this instant, so the effective lifetime is just
        // under five minutes.
        var expiresAt = _time.GetUtcNow().AddMinutes(5);
        _pending[token] = new(Binding(actor, operation, arguments, change), expiresAt, actor.Id, actor.Frontend);
        return new JsonObject
        {
            ["summary"] = "Preview only. Review the diff, then repeat exactly the same arguments with apply=true and the confirmationToken.",
            ["change"] = change.DeepClone(),
            ["affectedObjects"] = 1,
            ["restartRequired"] = !operation.StartsWith("characters_", StringComparison.Ordinal),
            ["restartGuidance"] = "Changes use the existing configuration notification path. Restart affected game servers when their subsystem does not reload these settings.",
            ["confirmationToken"] = token,
            ["expiresAt"] = expiresAt.ToString("O")
        };
    }

    private sealed record Confirmation(string Digest, DateTimeOffset ExpiresAt, string ActorId, string Frontend);
}

/*
 * Backs the admin panel's News Manager, which loads, saves, deletes and re-announces news posts
 * kept in a NewsStore whose file name comes from the news plug-in's stored configuration. Every
 * public method runs under the administrator role. The write methods first pass the
 * AdminChangeExecution gate when write settings were supplied, then run their work through the
 * executor with an operation name and a small parameter object. Each operation re-reads the
 * configuration through ReadConfigurationAsync instead of caching it, so a changed file name or
 * notice switch applies from the next call on. Broadcasts go to the game server contexts the
 * server provider lists at that moment.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.News;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using System.Text.Json;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Admin panel News Manager operations.
/// </summary>
public sealed class NewsAdminOperations
{
    /// <summary>
    /// Used only to read the news plug-in's configuration row; the posts themselves are kept in the
    /// NewsStore file.
    /// </summary>
    private readonly RENVOLOR.Persistence.IPersistenceContextProvider _persistence;
    private readonly IServerProvider _servers;
    private readonly AdminOperationExecutor _executor;
    /// <summary>
    /// Optional; when it is null, the write methods skip the AdminChangeExecution gate and go
    /// straight to the executor.
    /// </summary>
    private readonly AdminWriteSettings? _writeSettings;

    public NewsAdminOperations(RENVOLOR.Persistence.IPersistenceContextProvider persistence, IServerProvider servers, AdminOperationExecutor executor, AdminWriteSettings? writeSettings = null)
    {
        _persistence = persistence;
        _servers = servers;
        _executor = executor;
        _writeSettings = writeSettings;
    }

    [NotExposedToAgents("Admin panel News Manager UI only.")]
    public async ValueTask<(bool pluginActive, NewsConfiguration config, IReadOnlyList<NewsPost> posts)> LoadAsync(CancellationToken cancellationToken)
    {
        // Load asserts the role directly instead of going through ExecuteAsync, because it changes
        // nothing.
        await _executor.RequireAsync(RENVOLOR.Persistence.AdminAuth.AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        var (active, config) = await ReadConfigurationAsync(cancellationToken).ConfigureAwait(false);
        // Lists every post in the store, including ones scheduled for later; the plug-in's active
        // flag is returned separately next to them.
        var posts = NewsStore.Open(config.FileName).ListAll();
        return (active, config, posts);
    }

    /// <summary>
    /// Creates or updates a post. <paramref name="sydneyPublishLocal"/> is Sydney local date/time.
    /// The stable broadcast is pushed to the live servers when it is published, the topic notice is on, and the
    /// author ticked "Announce in chat".
    /// </summary>
    [NotExposedToAgents("Admin panel News Manager UI only.")]
    public async ValueTask<(NewsPost post, int serversNotified)> SavePostAsync(NewsPost post, string? sydneyPublishLocal, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(post);
        if (_writeSettings is not null)
        {
            // Runs before ExecuteAsync, so a refused change gate throws before the operation is
            // started.
            await AdminChangeExecution.RequireAsync(_executor, _writeSettings, RENVOLOR.Persistence.AdminAuth.AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        }
        // The logged parameter object holds the id, titles, flags and the raw Sydney time, but not
        // the bodies, image URL or author.
        return await _executor.ExecuteAsync(
            RENVOLOR.Persistence.AdminAuth.AdminRoles.Administrator,
            "news.savePost",
            new
            {
                post.Id,
                post.TitleEn,
                post.TitleVi,
                post.IsPinned,
                post.NotifyInChat,
                sydneyPublishLocal
            },
            async actor =>
            {
                var (active, config) = await ReadConfigurationAsync(cancellationToken).ConfigureAwait(false);
                // The Sydney local string is converted to UTC here, and this converted value, not
                // the incoming post's PublishAtUtc, is the one that gets stored.
                var publishAt = NewsStore.ParseSydneyToUtc(sydneyPublishLocal);
                // A fresh copy is built so the caller's object is left untouched; a blank or
                // whitespace author falls back to the acting admin's name.
                var toSave = new NewsPost
                {
                    Id = post.Id,
                    TitleEn = post.TitleEn,
                    TitleVi = post.TitleVi,
                    BodyEn = post.BodyEn,
                    BodyVi = post.BodyVi,
                    ImageUrl = post.ImageUrl,
                    PublishAtUtc = publishAt,
                    IsPinned = post.IsPinned,
                    NotifyInChat = post.NotifyInChat,
                    Author = string.IsNullOrWhiteSpace(post.Author) ? actor.Name : post.Author
                };
                // Upsert returns the stored post, and the broadcast check below reads that
                // returned value rather than the input.
                var saved = NewsStore.Open(config.FileName).Upsert(toSave);

                // Push to the live servers only for posts that are live now and asked for a chat announcement.
                var notified = 0;
                // All four conditions must hold: the plug-in is active, the config's notice switch
                // is on, the author opted in, and the publish time is not in the future. A post
                // scheduled one hour ahead is saved with notified = 0 and is not announced by this
                // call.
                if (active && config.ChatNoticeOnPublish && saved.NotifyInChat && saved.PublishAtUtc <= DateTime.UtcNow)
                {
                    notified = await BroadcastToServersAsync(saved).ConfigureAwait(false);
                }
                return (saved, notified);
            },
            cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Re-announces a post to every live server ("Broadcast now").</summary>
    [NotExposedToAgents("Admin panel News Manager UI only.")]
    public async ValueTask<(bool found, int serversNotified)> BroadcastPostAsync(string id, CancellationToken cancellationToken)
    {
        if (_writeSettings is not null)
        {
            await AdminChangeExecution.RequireAsync(_executor, _writeSettings, RENVOLOR.Persistence.AdminAuth.AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        }
        return await _executor.ExecuteAsync(
            RENVOLOR.Persistence.AdminAuth.AdminRoles.Administrator,
            "news.broadcastPost",
            new { id },
            async _ =>
            {
                // Unlike SavePostAsync, a re-announce ignores both the plug-in's active flag and
                // the post's NotifyInChat setting.
                var (_, config) = await ReadConfigurationAsync(cancellationToken).ConfigureAwait(false);
                var post = NewsStore.Open(config.FileName).Get(id);
                if (post is null)
                {
                    // An unknown id is reported as (false, 0) rather than thrown.
                    return (false, 0);
                }
                var notified = await BroadcastToServersAsync(post).ConfigureAwait(false);
                return (true, notified);
            },
            cancellationToken,
            result => result.Item1).ConfigureAwait(false);
    }

    [NotExposedToAgents("Admin panel News Manager UI only.")]
    public async ValueTask<bool> DeletePostAsync(string id, CancellationToken cancellationToken)
    {
        if (_writeSettings is not null)
        {
            await AdminChangeExecution.RequireAsync(_executor, _writeSettings, RENVOLOR.Persistence.AdminAuth.AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        }
        return await _executor.ExecuteAsync(
            RENVOLOR.Persistence.AdminAuth.AdminRoles.Administrator,
            "news.deletePost",
            new { id },
            async _ =>
            {
                var (_, config) = await ReadConfigurationAsync(cancellationToken).ConfigureAwait(false);
                // Delete's boolean result is returned as is and is also handed to the executor
                // through the selector below.
                return NewsStore.Open(config.FileName).Delete(id);
            },
            cancellationToken,
            deleted => deleted).ConfigureAwait(false);
    }

    /// <summary>
    /// Pushes a topic notice + stable broadcast message to every live server context, exactly like the plug-in's
    /// own live announcements (<see cref="NewsPlugIn.BroadcastPostAsync"/>). Returns the count of servers reached.
    /// </summary>
    private async ValueTask<int> BroadcastToServersAsync(NewsPost post)
    {
        var count = 0;
        // Only entries that expose a game server context are counted; any other servers the
        // provider lists are skipped. An exception from one broadcast ends the loop, and servers
        // reached before it have already been notified.
        foreach (var server in _servers.Servers.OfType<IGameServerContextProvider>())
        {
            await NewsPlugIn.BroadcastPostAsync(server.Context, post).ConfigureAwait(false);
            count++;
        }
        return count;
    }

    private async ValueTask<(bool active, NewsConfiguration config)> ReadConfigurationAsync(CancellationToken cancellationToken)
    {
        // A new context is created for each call and disposed in the finally block if it
        // implements IDisposable.
        var context = _persistence.CreateNewTypedContext(typeof(PlugInConfiguration));
        try
        {
            var configurations = await context.GetAsync<PlugInConfiguration>(cancellationToken).ConfigureAwait(false);
            // The news row is found by the plug-in type's GUID, and the first match is used.
            var configuration = configurations.FirstOrDefault(c => c.TypeId == typeof(NewsPlugIn).GUID);
            if (configuration is null)
            {
                // With no stored configuration row, the plug-in counts as active with default
                // settings.
                return (true, new NewsConfiguration());
            }
            NewsConfiguration? parsed = null;
            // Empty or malformed JSON falls back to default settings while keeping the row's
            // IsActive flag. Only a JsonException is caught; any other error still propagates.
            if (!string.IsNullOrWhiteSpace(configuration.CustomConfiguration))
            {
                try
                {
                    parsed = configuration.GetConfiguration<NewsConfiguration>();
                }
                catch (JsonException)
                {
                    parsed = null;
                }
            }
            return (configuration.IsActive, parsed ?? new NewsConfiguration());
        }
        finally
        {
            (context as IDisposable)?.Dispose();
        }
    }
}
